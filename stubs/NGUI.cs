// Stand-in for NGUI, the UI kit: the widget fields the scripts set and read, and SpringPanel's move.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}

public class UIButton : MonoBehaviour {
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UIPanel : MonoBehaviour {
	public Transform cachedTransform => transform;
	public GameObject cachedGameObject => gameObject;
}

public class UIScrollView : MonoBehaviour {
	public bool canMoveHorizontally, canMoveVertically;
}

public static class NGUITools {
	public static T FindInParents<T> (GameObject go) where T : Component {
		for (var t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<T> () != null)
				return t.GetComponent<T> ();
		return null;
	}
}

public class SpringPanel : MonoBehaviour {
	public Vector3 target;
	public float strength;

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength) {
		var sp = go.GetComponent<SpringPanel> () ?? go.AddComponent<SpringPanel> ();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	/// <summary>
	/// Moves localPosition by a fraction strength × deltaTime of the gap each frame; NGUI's
	/// SpringPanel also shifts the panel's clip offset to match.
	/// </summary>
	void Update () {
		var left = target - transform.localPosition;
		enabled = left.magnitude > 0.01f;
		transform.localPosition = enabled ? transform.localPosition + left * System.Math.Min (1, strength * Time.deltaTime) : target;
	}
}
