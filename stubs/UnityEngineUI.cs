// Stand-in for Unity's UI module (Button, Image); SceneManagement and DG.Tweening, only named in the scripts' usings, hold an empty class each.
using System;

namespace UnityEngine.UI {

public class Button : Behaviour {
	public ButtonClickedEvent onClick = new ButtonClickedEvent ();

	public class ButtonClickedEvent {
		Action calls;

		public void AddListener (Action call) {
			calls += call;
		}

		public void Invoke () {
			calls?.Invoke ();
		}
	}
}

public class Image : Behaviour {
	public Sprite sprite;
}

}

namespace UnityEngine.SceneManagement {
public static class SceneManager {
}
}

namespace DG.Tweening {
public static class DOTween {
}
}
