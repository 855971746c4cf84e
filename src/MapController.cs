/*
 * A static registry pairs each map object with its own clone of a pointer image, and Count is what
 * GameManager reads to tell whether any object is left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapController : MonoBehaviour {

	static Dictionary<GameObject, Image> mapObjects = new Dictionary<GameObject, Image>();

	public static int Count {
		get { return mapObjects.Count; }
	}

	// Each object gets its own copy of the pointer icon.
	public static void RegisterMapObject(GameObject obj, Image pointer) {
		// Registering the same object again replaces its entry, so Count does not grow.
		mapObjects[obj] = Instantiate(pointer) as Image;
	}

	public static void RemoveMapObject(GameObject obj) {
		Image icon;
		if (mapObjects.TryGetValue(obj, out icon)) {
			Destroy(icon.gameObject);
			mapObjects.Remove(obj);
		}
	}
}
