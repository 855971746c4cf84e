// The engine's part: builds the objects the game's scenes hold, plays frames and clicks the objects named on standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The server takes a free loopback port, and pointing PromoServerUrl at its ads.php lets the
// cross-promotion requests be answered locally; the using disposes it when the program ends.
using var server = new PromoServer (PromoServer.FreePort ());
Constants.PromoServerUrl = server.Url + "ads.php";

// The components' Awake runs inside the constructor, before the parent is set, so at that moment
// every new object is still a root.
GameObject Make (string name, GameObject parent, params Type[] components) {
	var go = new GameObject (name, components);
	go.transform.parent = parent?.transform;
	return go;
}

// Sixty frames per game second, so Play (4) runs 240 frames; with timeScale 0 the frames still run
// Update, but Time.time stays put.
void Play (float seconds) {
	for (var i = 0; i < seconds * 60; i++)
		Engine.Frame ();
}

Make ("AdsManager", null, typeof (AdsManager)).tag = "AdsManager";
var mainCamera = Make ("Main Camera", null);
mainCamera.tag = "MainCamera";
// Two child cameras, with the second switched off so exactly one is enabled, which the status
// line's First (c => c.enabled) needs.
mainCamera.AddComponent<CameraSwitcher> ().cameras = new[] { Make ("BikeCamera", mainCamera, typeof (Camera)).GetComponent<Camera> (), Make ("TopCamera", mainCamera, typeof (Camera)).GetComponent<Camera> () };
mainCamera.GetComponent<CameraSwitcher> ().cameras[1].enabled = false;
Make ("GameManager", null, typeof (GameManager)).tag = "GameManager";

var mainMenu = Make ("MainMenu", null);
mainMenu.tag = "MainMenu";
foreach (var name in new[] { "PlayButton", "RateUsButton", "MoreAppsButton" })
	Make (name, mainMenu, typeof (MainMenuListener));
var musicButton = Make ("MusicButton", mainMenu, typeof (UIButton));
Make ("Icon", musicButton, typeof (UISprite));
musicButton.AddComponent<MainMenuListener> ();
Make ("MenuAds", Make ("MenuAdsFrame", mainMenu), typeof (Button), typeof (Image), typeof (MyCrossPromotion));

var levelSelection = Make ("LevelSelection", null);
levelSelection.tag = "LevelSelection";
var panel = Make ("Panel", levelSelection, typeof (UIPanel), typeof (UIScrollView));
panel.GetComponent<UIScrollView> ().canMoveVertically = true;
// Eighteen buttons, named by their number and stacked 100 units apart downward, so level 3 sits at
// y = -200.
for (var level = 1; level <= 18; level++)
	Make ("" + level, panel, typeof (LevelSelectionListener)).transform.localPosition = new Vector3 (0, -100 * (level - 1), 0);
Make ("BackButton", levelSelection, typeof (LevelSelectionListener));
Make ("NextButton", levelSelection, typeof (LevelSelectionListener));
Make ("SubMenuBanner", Make ("SubMenuFrame", levelSelection), typeof (Button), typeof (Image), typeof (MyCrossPromotion));

var hud = Make ("HUD", null);
Make ("PauseButton", hud, typeof (Button), typeof (HudMenuListener));
Make ("CameraButton", hud, typeof (Button), typeof (HudMenuListener));

var overlay = Make ("LevelOverlay", null);
Make ("Label", Make ("Description", overlay, typeof (Description)), typeof (UILabel));
Make ("Skip", overlay, typeof (Description));

Make ("Enemy1", null, typeof (MakeMapObject));
Make ("Enemy2", null, typeof (MakeMapObject));

var quitPrompt = Make ("QuitPrompt", null);
Make ("Quit", quitPrompt, typeof (Button), typeof (QuitButtonListener));
Make ("Cancel", quitPrompt, typeof (Button), typeof (QuitButtonListener));
Make ("QuitMenuAd", quitPrompt, typeof (Button), typeof (Image), typeof (MyCrossPromotion));

// Four seconds of frames let every Start run and any timed call due by then fire before the first
// status line.
Play (4);
Console.WriteLine ("Description: " + overlay.GetComponentInChildren<UILabel> ().text + " | cross-promotion: " + Constants.CrossPromotionGameUrl);
string line;
while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
	// Only an active object whose name equals the trimmed line matches, and the earliest created
	// one wins.
	var go = Engine.objects.FirstOrDefault (g => g.name == line.Trim () && g.activeInHierarchy);
	if (go == null) {
		Console.WriteLine ("There is no object named " + line);
		continue;
	}
	try {
		// Enemies are destroyed, Buttons fire their onClick listeners, and anything else gets an
		// OnClick message.
		if (go.GetComponent<MakeMapObject> () != null)
			Object.Destroy (go);
		else if (go.GetComponent<Button> () != null)
			go.GetComponent<Button> ().onClick.Invoke ();
		else
			go.SendMessage ("OnClick");
	} catch (Exception e) {
		// A handler's exception is printed so the loop keeps reading lines.
		Console.WriteLine (e);
	}
	// One second of frames lets queued Destroy and Invoke calls and the Start of new clones happen
	// before the status is printed.
	Play (1);
	Console.WriteLine (line + " -> camera " + mainCamera.GetComponent<CameraSwitcher> ().cameras.First (c => c.enabled).gameObject.name + " | roots: " + string.Join (", ", Engine.objects.Where (g => g.transform.parent == null).Select (g => g.name))
		+ " | timeScale " + Time.timeScale + " | volume " + AudioListener.volume + " | CurrentLevel " + PlayerPrefs.GetInt ("CurrentLevel", 0)
		+ " | UnlockedLevels " + PlayerPrefs.GetInt ("UnlockedLevels", 0) + " | MusicStatus " + PlayerPrefs.GetInt ("MusicStatus", 0));
}
