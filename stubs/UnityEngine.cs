// Stand-in for the Unity engine: the members the game's scripts call, and Engine.Frame, which plays one frame.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {

public class Object {
	public string name;

	public static Object Instantiate (Object original) {
		var go = original as GameObject ?? ((Component)original).gameObject;
		var copy = Copy (go, null, go.name + "(Clone)");
		foreach (var b in copy.Tree ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ())
			Engine.Send (b, "Awake");
		return original is Component c ? copy.components[go.components.IndexOf (c)] : copy;
	}

	static GameObject Copy (GameObject original, Transform parent, string name) {
		var go = new GameObject (name) { tag = original.tag };
		go.SetActive (original.activeSelf);
		go.transform.parent = parent;
		go.transform.localPosition = original.transform.localPosition;
		go.transform.localScale = original.transform.localScale;
		// Components are copied with MemberwiseClone, so fields that point at objects inside the
		// copied hierarchy still point at the originals, unlike Unity, which remaps them to the
		// clones.
		foreach (var c in original.components.Skip (1))
			go.components.Add (c.Clone (go));
		foreach (var child in original.transform.children)
			Copy (child.gameObject, go.transform, child.gameObject.name);
		return go;
	}

	public static void Destroy (Object obj, float t = 0) {
		Engine.destroys.Add ((obj, Time.time + t));
	}

	public static void DontDestroyOnLoad (Object target) {
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public bool activeSelf { get; private set; } = true;
	internal List<Component> components = new List<Component> ();
	internal bool destroyed;

	public GameObject (string name = "GameObject", params Type[] components) {
		this.name = name;
		this.components.Add (new Transform { gameObject = this });
		Engine.objects.Add (this);
		foreach (var type in components)
			AddComponent (type);
	}

	public Transform transform => (Transform)components[0];
	public GameObject gameObject => this;
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public void SetActive (bool value) {
		activeSelf = value;
	}

	/// <summary>
	/// Awake runs here even on an inactive object, unlike Unity, which waits until the object is
	/// first activated.
	/// </summary>
	public Component AddComponent (Type type) {
		var c = (Component)Activator.CreateInstance (type);
		c.gameObject = this;
		components.Add (c);
		Engine.Send (c, "Awake");
		return c;
	}

	public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

	public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

	/// <summary>
	/// Inactive children are searched too, unlike Unity's default, which skips them.
	/// </summary>
	public T GetComponentInChildren<T> () => Tree ().SelectMany (g => g.components.OfType<T> ()).FirstOrDefault ();

	internal IEnumerable<GameObject> Tree () => transform.children.SelectMany (t => t.gameObject.Tree ()).Prepend (this);

	public void SendMessage (string methodName) {
		if (components.OfType<MonoBehaviour> ().ToList ().Count (b => Engine.Send (b, methodName)) == 0)
			Console.WriteLine ("SendMessage " + methodName + " has no receiver!");
	}

	/// <summary>
	/// A tag that is not defined gives null here, unlike Unity, which throws.
	/// </summary>
	public static GameObject FindGameObjectWithTag (string tag) => Engine.objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;

	public T GetComponent<T> () => gameObject.GetComponent<T> ();

	public T GetComponentInChildren<T> () => gameObject.GetComponentInChildren<T> ();

	internal Component Clone (GameObject owner) {
		var c = (Component)MemberwiseClone ();
		c.gameObject = owner;
		return c;
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	public void Invoke (string methodName, float time) {
		Engine.invokes.Add ((this, methodName, Time.time + time));
	}
}

public class Camera : Behaviour {
}

public class Transform : Component {
	Transform parentTransform;
	internal List<Transform> children = new List<Transform> ();
	public Vector3 localPosition;
	public Vector3 localScale = new Vector3 (1, 1, 1);

	public Transform parent {
		get => parentTransform;
		// The local position is kept when the parent changes, unlike Unity's parent setter, which
		// keeps the world position.
		set {
			parentTransform?.children.Remove (this);
			parentTransform = value;
			value?.children.Add (this);
		}
	}

	public Transform root => parent == null ? this : parent.root;
	public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

	public Vector3 InverseTransformPoint (Vector3 position) => position - this.position;
}

public struct Vector2 {
	public float x, y;

	public Vector2 (float x, float y) {
		this.x = x;
		this.y = y;
	}
}

public struct Vector3 {
	public float x, y, z;

	public Vector3 (float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public float magnitude => MathF.Sqrt (x * x + y * y + z * z);

	public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
	public static Vector3 operator - (Vector3 a, Vector3 b) => a + -b;
	public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
}

public struct Rect {
	public float x, y, width, height;

	public Rect (float x, float y, float width, float height) {
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}

public class Texture2D : Object {
	public int width, height;

	public Texture2D (int width, int height) {
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// Checks only that bytes 1 to 3 spell PNG, then reads the IHDR width and height at offsets 16
	/// and 20; no pixels are decoded and JPG gives false, unlike Unity.
	/// </summary>
	public bool LoadImage (byte[] data) {
		if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			return false;
		width = BinaryPrimitives.ReadInt32BigEndian (data.AsSpan (16));
		height = BinaryPrimitives.ReadInt32BigEndian (data.AsSpan (20));
		return true;
	}
}

public class Sprite : Object {
	public Texture2D texture;
	public Rect rect;
	public Vector2 pivot;

	public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
}

public static class PlayerPrefs {
	const string file = "PlayerPrefs.json";
	static Dictionary<string, int> values = File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, int>> (File.ReadAllText (file)) : new Dictionary<string, int> ();

	public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out var value) ? value : defaultValue;

	/// <summary>
	/// Each SetInt rewrites the whole file at once, where Unity writes on PlayerPrefs.Save or on
	/// quit.
	/// </summary>
	public static void SetInt (string key, int value) {
		values[key] = value;
		File.WriteAllText (file, JsonSerializer.Serialize (values));
	}

	public static void DeleteAll () {
		values.Clear ();
		File.Delete (file);
	}
}

public static class Time {
	public static float timeScale = 1, time, deltaTime;
}

public static class AudioListener {
	public static float volume = 1;
}

public static class Application {
	public static List<string> openedURLs = new List<string> ();
	public static bool quitRequested;

	public static void OpenURL (string url) {
		openedURLs.Add (url);
		Console.WriteLine ("Application.OpenURL: " + url);
	}

	public static void Quit () {
		quitRequested = true;
		Console.WriteLine ("Application.Quit");
	}
}

public static class Resources {
	/// <summary>
	/// Gives a fresh empty object named after the last path segment and kept out of Engine.objects,
	/// where Unity loads the asset or gives null.
	/// </summary>
	public static Object Load (string path) {
		var placeholder = new GameObject (path.Substring (path.LastIndexOf ('/') + 1));
		Engine.objects.Remove (placeholder);
		return placeholder;
	}

	public static Object Load (string path, Type systemTypeInstance) => ((GameObject)Load (path)).AddComponent (systemTypeInstance);

	public static void UnloadUnusedAssets () {
	}
}

public static class JsonUtility {
	public static T FromJson<T> (string json) => JsonSerializer.Deserialize<T> (json, new JsonSerializerOptions { IncludeFields = true });
}

public static class Engine {
	public static List<GameObject> objects = new List<GameObject> ();
	internal static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
	internal static List<(Object target, float at)> destroys = new List<(Object, float)> ();
	static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();

	public static void Frame (float deltaTime = 1f / 60) {
		Time.deltaTime = deltaTime * Time.timeScale;
		Time.time += Time.deltaTime;
		var live = objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
		foreach (var b in live.Where (started.Add))
			Send (b, "Start");
		foreach (var b in live)
			Send (b, "Update");
		foreach (var i in invokes.Where (i => i.at <= Time.time).ToList ()) {
			invokes.Remove (i);
			if (!i.target.gameObject.destroyed)
				Send (i.target, i.method);
		}
		foreach (var d in destroys.Where (d => d.at <= Time.time).ToList ()) {
			destroys.Remove (d);
			Remove (d.target);
		}
	}

	public static void Reset () {
		objects.Clear ();
		invokes.Clear ();
		destroys.Clear ();
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Application.quitRequested = false;
		PlayerPrefs.DeleteAll ();
	}

	static void Remove (Object target) {
		if (target is Component c) {
			c.gameObject.components.Remove (c);
			Send (c, "OnDestroy");
			return;
		}
		var go = (GameObject)target;
		go.transform.parent = null;
		foreach (var g in go.Tree ().Where (g => !g.destroyed).ToList ()) {
			g.destroyed = true;
			objects.Remove (g);
			foreach (var b in g.components.OfType<MonoBehaviour> ())
				Send (b, "OnDestroy");
		}
	}

	internal static bool Send (Component target, string method) {
		var m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
		if (m == null)
			return false;
		try {
			m.Invoke (target, null);
		} catch (TargetInvocationException e) {
			Console.WriteLine (e.InnerException);
		}
		return true;
	}
}

}
