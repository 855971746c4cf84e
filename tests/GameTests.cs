/*
 * xUnit tests build small scenes by hand in the stub engine, run frames and check the game scripts
 * through the state they leave: tag lookups, cloned objects, PlayerPrefs, Constants fields, time
 * scale, opened URLs and ad counters. Since that state is static, the constructor resets most of
 * it before each test and the assembly attribute turns off parallel runs. Tests that need
 * cross-promotion start a local PromoServer on a free port and point Constants.PromoServerUrl at
 * it.
 */
using System;
using System.Linq;
using Analytics;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {

	/// <summary>
	/// Constants.selectedLevel, Application.openedURLs, the Flurry events and MapController's
	/// registry are not reset here, so tests read only the last URL or event.
	/// </summary>
	public GameTests () {
		Engine.Reset ();
		Constants.isGamePause = Constants.isGameOver = Constants.isParkingComplete = false;
		Constants.scenetoload = 0;
		Constants.CrossPromotionGameUrl = null;
		Constants.MenuAdsSprite = Constants.SubmenuSprite = Constants.QuitAdsSprite = null;
		HZInterstitialAd.slot = new AdSlot ("interstitial");
		HZVideoAd.slot = new AdSlot ("video");
	}

	static GameObject Make (string name, GameObject parent, params Type[] components) {
		var go = new GameObject (name, components);
		go.transform.parent = parent?.transform;
		return go;
	}

	static GameObject Banner (string name) => Make (name, Make (name + "Frame", null), typeof (Button), typeof (Image), typeof (MyCrossPromotion));

	/// <summary>
	/// With timeScale 0 these frames still call Update, but Time.time does not advance, so timed
	/// calls wait.
	/// </summary>
	static void Play (float seconds) {
		for (var i = 0; i < seconds * 60; i++)
			Engine.Frame ();
	}

	/// <summary>
	/// Unlike FindGameObjectWithTag, this finds inactive objects too, so a null result means the
	/// object was destroyed.
	/// </summary>
	static GameObject Find (string name) => Engine.objects.FirstOrDefault (g => g.name == name);

	static void Click (GameObject button) => button.GetComponent<Button> ().onClick.Invoke ();

	static PromoServer StartPromoServer () {
		var server = new PromoServer (PromoServer.FreePort ());
		Constants.PromoServerUrl = server.Url + "ads.php";
		return server;
	}

	[Fact]
	public void PlayButtonOpensLevelSelection () {
		var menu = Make ("MainMenu", null);
		menu.tag = "MainMenu";
		Make ("PlayButton", menu, typeof (MainMenuListener)).SendMessage ("OnClick");
		Play (0.1f);
		// FindGameObjectWithTag matches only active objects, so this passes whether the menu was
		// destroyed or deactivated.
		Assert.Null (GameObject.FindGameObjectWithTag ("MainMenu"));
		// A copy made by Instantiate is named after its original plus (Clone).
		Assert.NotNull (Find ("LevelSelection(Clone)"));
	}

	[Fact]
	public void RateUsOpensTheStorePage () {
		Make ("RateUsButton", null, typeof (MainMenuListener)).SendMessage ("OnClick");
		Assert.Equal ("market://details?id=com.example.game", Application.openedURLs.Last ());
	}

	static GameObject MusicButton () {
		var button = Make ("MusicButton", null, typeof (UIButton));
		Make ("Icon", button, typeof (UISprite));
		button.AddComponent<MainMenuListener> ();
		return button;
	}

	/// <summary>
	/// Packs volume, icon sprite, the button's three sprites and the saved MusicStatus into one
	/// string, so one Assert checks all six.
	/// </summary>
	static string Sound (GameObject button) {
		var ui = button.GetComponent<UIButton> ();
		return AudioListener.volume + " " + button.GetComponentInChildren<UISprite> ().spriteName + " " + ui.normalSprite + " " + ui.hoverSprite + " " + ui.pressedSprite + " " + PlayerPrefs.GetInt ("MusicStatus", 0);
	}

	[Fact]
	public void MusicButtonMutesAndUnmutes () {
		var button = MusicButton ();
		button.SendMessage ("OnClick");
		Assert.Equal ("0 soundoff soundoff soundoff soundoff 1", Sound (button));
		button.SendMessage ("OnClick");
		Assert.Equal ("1 soundon soundon soundon soundon 0", Sound (button));
	}

	[Fact]
	public void MusicButtonWakesMutedWhenSaved () {
		// No frame runs in this test, so the saved muted state has to be applied in Awake, which
		// AddComponent calls at once.
		PlayerPrefs.SetInt ("MusicStatus", 1);
		Assert.Equal ("0 soundoff soundoff soundoff soundoff 1", Sound (MusicButton ()));
	}

	/// <summary>
	/// Level n's button sits at (10, -100 n), and the few frames at the end let Start run.
	/// </summary>
	static void LevelSelection (int levels) {
		var root = Make ("LevelSelection", null);
		root.tag = "LevelSelection";
		var panel = Make ("Panel", root, typeof (UIPanel), typeof (UIScrollView));
		panel.GetComponent<UIScrollView> ().canMoveVertically = true;
		for (var level = 1; level <= levels; level++)
			Make ("" + level, panel, typeof (LevelSelectionListener)).transform.localPosition = new Vector3 (10, -100 * level, 0);
		Make ("BackButton", root, typeof (LevelSelectionListener));
		Make ("NextButton", root, typeof (LevelSelectionListener));
		Play (0.1f);
	}

	[Fact]
	public void FirstStartSavesLevelOne () {
		// With no CurrentLevel saved, level 1 is expected to be saved and selected.
		LevelSelection (2);
		Assert.Equal (1, PlayerPrefs.GetInt ("CurrentLevel", 0));
		Assert.Equal (1, Constants.selectedLevel);
	}

	[Fact]
	public void UnlockedLevelLoadsAndLockedDoesNothing () {
		// With one level unlocked, level 3 is expected to do nothing and level 2 to load, so one
		// level past UnlockedLevels can be started.
		PlayerPrefs.SetInt ("UnlockedLevels", 1);
		LevelSelection (3);
		Find ("3").SendMessage ("OnClick");
		Play (0.1f);
		Assert.Equal ((1, 1, 0), (PlayerPrefs.GetInt ("CurrentLevel", 0), Constants.selectedLevel, Constants.scenetoload));
		Assert.NotNull (GameObject.FindGameObjectWithTag ("LevelSelection"));
		Find ("2").SendMessage ("OnClick");
		Play (0.1f);
		Assert.Equal ((2, 2, 1), (PlayerPrefs.GetInt ("CurrentLevel", 0), Constants.selectedLevel, Constants.scenetoload));
		Assert.Null (GameObject.FindGameObjectWithTag ("LevelSelection"));
		Assert.NotNull (Find ("Loading(Clone)"));
	}

	[Fact]
	public void BackShowsMainMenuAndNextLoadsSavedLevel () {
		// Next is expected to load the saved CurrentLevel, 2 here.
		PlayerPrefs.SetInt ("CurrentLevel", 2);
		LevelSelection (2);
		Find ("BackButton").SendMessage ("OnClick");
		Play (0.1f);
		Assert.NotNull (Find ("MainMenu(Clone)"));
		LevelSelection (2);
		Find ("NextButton").SendMessage ("OnClick");
		Play (0.1f);
		Assert.Equal (2, Constants.selectedLevel);
		Assert.NotNull (Find ("Loading(Clone)"));
	}

	[Fact]
	public void PanelSpringsSavedLevelToItsOriginAlongScrollableAxes () {
		// Button 5 sits at (10, -500), so the panel must move by (0, 500) to bring it to the
		// origin; x stays 0 because only vertical scrolling is on, and exact equality relies on
		// SpringPanel snapping to its target once less than 0.01 away.
		PlayerPrefs.SetInt ("CurrentLevel", 5);
		LevelSelection (6);
		Play (3);
		var panel = Find ("Panel").transform.localPosition;
		Assert.Equal ((0f, 500f), (panel.x, panel.y));
	}

	[Fact]
	public void SelectedButtonPulses () {
		// Only the selected button, 1 on first start, is expected to pulse: over 120 frames its
		// peak scale lies between 1.15 and 1.16 and its last value is smaller.
		LevelSelection (2);
		var scales = Enumerable.Range (0, 120).Select (i => { Engine.Frame (); return Find ("1").transform.localScale.x; }).ToList ();
		Assert.InRange (scales.Max (), 1.15f, 1.16f);
		Assert.True (scales.Last () < scales.Max ());
		Assert.Equal (1f, Find ("2").transform.localScale.x);
	}

	[Fact]
	public void PauseButtonPausesOnlyDuringPlay () {
		// Play lets Start run before the clicks; a pause is expected to be refused during game
		// over or parking complete.
		var pause = Make ("PauseButton", null, typeof (Button), typeof (HudMenuListener));
		Play (0.1f);
		Constants.isGameOver = true;
		Click (pause);
		Constants.isGameOver = false;
		Constants.isParkingComplete = true;
		Click (pause);
		Assert.False (Constants.isGamePause);
		Constants.isParkingComplete = false;
		Click (pause);
		Assert.True (Constants.isGamePause);
		Assert.Equal (0f, Time.timeScale);
		Assert.NotNull (Find ("PauseMenu(Clone)"));
	}

	[Fact]
	public void CameraButtonSwitchesCamera () {
		var mainCamera = Make ("Main Camera", null);
		mainCamera.tag = "MainCamera";
		var cameras = mainCamera.AddComponent<CameraSwitcher> ().cameras = new[] { mainCamera.AddComponent<Camera> (), mainCamera.AddComponent<Camera> () };
		cameras[1].enabled = false;
		var button = Make ("CameraButton", null, typeof (Button), typeof (HudMenuListener));
		Play (0.1f);
		Click (button);
		Assert.Equal ((false, true), (cameras[0].enabled, cameras[1].enabled));
		// The second click wraps back, since current goes 0, 1, 0 through (current + 1) % 2.
		Click (button);
		Assert.Equal ((true, false), (cameras[0].enabled, cameras[1].enabled));
	}

	[Fact]
	public void DescriptionShowsLevelAndSkipResumesOnlyWhenNotPaused () {
		PlayerPrefs.SetInt ("CurrentLevel", 2);
		var overlay = Make ("LevelOverlay", null);
		Make ("Label", Make ("Description", overlay, typeof (Description)), typeof (UILabel));
		var skip = Make ("Skip", overlay, typeof (Description));
		// Update still runs with timeScale 0, so the label is filled while game time is frozen.
		Time.timeScale = 0;
		Play (0.1f);
		Assert.Equal (Constants.DescriptionPerLevel[1], overlay.GetComponentInChildren<UILabel> ().text);
		// A Skip while paused is expected to change nothing; only an unpaused Skip restores time
		// and removes the overlay.
		Constants.isGamePause = true;
		skip.SendMessage ("OnClick");
		Play (0.1f);
		Assert.Equal (0f, Time.timeScale);
		Assert.NotNull (Find ("LevelOverlay"));
		Constants.isGamePause = false;
		skip.SendMessage ("OnClick");
		Play (0.1f);
		Assert.Equal (1f, Time.timeScale);
		Assert.Null (Find ("LevelOverlay"));
	}

	[Fact]
	public void SelfDestroyResumesTimeAndGoesThreeSecondsLater () {
		// SelfDestroy is expected to restore timeScale at once and queue the removal three seconds
		// later, between the 2.9 s and 3.1 s checks.
		Time.timeScale = 0;
		Make ("Overlay", null, typeof (Description)).GetComponent<Description> ().SelfDestroy ();
		Assert.Equal (1f, Time.timeScale);
		Play (2.9f);
		Assert.NotNull (Find ("Overlay"));
		Play (0.2f);
		Assert.Null (Find ("Overlay"));
	}

	[Fact]
	public void LastEnemyGoneCompletesRoundAndUnlocksNextLevel () {
		// CurrentLevel 4 is above UnlockedLevels 2, so clearing the map is expected to raise
		// UnlockedLevels to 4.
		PlayerPrefs.SetInt ("CurrentLevel", 4);
		PlayerPrefs.SetInt ("UnlockedLevels", 2);
		Make ("GameManager", null, typeof (GameManager)).tag = "GameManager";
		var first = Make ("Enemy1", null, typeof (MakeMapObject));
		Make ("Enemy2", null, typeof (MakeMapObject));
		Play (0.1f);
		Assert.Equal (2, MapController.Count);
		// Each enemy is expected to get its own pointer copy, and Destroy takes effect only in a
		// later frame, hence the Play before each check.
		Assert.Equal (2, Engine.objects.Count (g => g.name == "EnemyPointer(Clone)"));
		Object.Destroy (first);
		Play (0.1f);
		Assert.Equal (1, MapController.Count);
		Assert.Single (Engine.objects, g => g.name == "EnemyPointer(Clone)");
		Assert.False (Constants.isParkingComplete);
		Object.Destroy (Find ("Enemy2"));
		Play (0.1f);
		Assert.True (Constants.isParkingComplete);
		Assert.Equal (4, PlayerPrefs.GetInt ("UnlockedLevels", 0));
	}

	[Fact]
	public void CompletingAnEarlierLevelNeverLocksLaterOnes () {
		// CurrentLevel 2 is below UnlockedLevels 5, so the comparison in UpdateEnemies leaves the
		// saved 5 alone.
		PlayerPrefs.SetInt ("CurrentLevel", 2);
		PlayerPrefs.SetInt ("UnlockedLevels", 5);
		Make ("GameManager", null, typeof (GameManager)).GetComponent<GameManager> ().UpdateEnemies ();
		Assert.Equal (5, PlayerPrefs.GetInt ("UnlockedLevels", 0));
	}

	[Fact]
	public void QuitPromptCancelsOrQuits () {
		// Cancel is expected to remove the whole prompt without quitting.
		var prompt = Make ("QuitPrompt", null);
		var quit = Make ("Quit", prompt, typeof (Button), typeof (QuitButtonListener));
		var cancel = Make ("Cancel", prompt, typeof (Button), typeof (QuitButtonListener));
		Play (0.1f);
		Click (cancel);
		Play (0.1f);
		Assert.Null (Find ("QuitPrompt"));
		Assert.False (Application.quitRequested);
		Click (quit);
		Assert.True (Application.quitRequested);
	}

	[Fact]
	public void LaunchStartsAnalyticsAdsAndCrossPromotion () {
		using var server = StartPromoServer ();
		// Flurry.Instance outlives Engine.Reset, so its fields are cleared by hand to show this
		// launch sets them.
		Flurry.Instance.logLevel = null;
		HeyzapAds.publisherId = null;
		Make ("AdsManager", null, typeof (AdsManager)).tag = "AdsManager";
		// Ten seconds covers the two seconds a fetched ad waits before it can show; the session
		// key is the Android key argument, the only one the Flurry stub keeps.
		Play (10);
		Assert.Equal ((LogLevel.All, "YOUR_FLURRY_API_KEY"), (Flurry.Instance.logLevel, Flurry.Instance.sessionKey));
		Assert.NotNull (HeyzapAds.publisherId);
		Assert.Equal (1, HZInterstitialAd.slot.shown);
		// The server's first answer is games[0], citydriver.
		Assert.Equal ("market://details?id=com.example.citydriver", Constants.CrossPromotionGameUrl);
	}

	[Fact]
	public void VideoAdFallsBackToInterstitial () {
		// After 2.1 s both fetched slots are ready: the first ShowVideoAds uses the video, and the
		// second finds it used up and is expected to fall back to an interstitial.
		AdsManager.LoadAllAds ();
		Play (2.1f);
		AdsManager.ShowVideoAds ();
		Assert.Equal ((1, 0), (HZVideoAd.slot.shown, HZInterstitialAd.slot.shown));
		AdsManager.ShowVideoAds ();
		Assert.Equal ((1, 1), (HZVideoAd.slot.shown, HZInterstitialAd.slot.shown));
		AdsManager.LoadVideoAds ();
		AdsManager.LoadInstertitialsAds ();
		Play (2.1f);
		AdsManager.ShowInstertitialsAds ();
		Assert.Equal ((1, 2), (HZVideoAd.slot.shown, HZInterstitialAd.slot.shown));
	}

	[Fact]
	public void CrossPromotionLoadsBannersButNeverItself () {
		using var server = StartPromoServer ();
		var ads = Make ("AdsManager", null, typeof (AdsManager)).GetComponent<AdsManager> ();
		// The sprite sizes come from each banner file's PNG header, read by LoadImage, and the
		// menu sprite covers its whole 512 by 128 texture with pivot 0.
		ads.LoadMyCrossPromotionAds ();
		Assert.Equal ("market://details?id=com.example.citydriver", Constants.CrossPromotionGameUrl);
		var menu = Constants.MenuAdsSprite;
		Assert.Equal ((512f, 128f, 0f, 0f), (menu.rect.width, menu.rect.height, menu.pivot.x, menu.pivot.y));
		Assert.Equal ((480, 80), (Constants.SubmenuSprite.texture.width, Constants.SubmenuSprite.texture.height));
		Assert.Equal ((480, 320), (Constants.QuitAdsSprite.texture.width, Constants.QuitAdsSprite.texture.height));
		// The second answer is games[1], com.example.bikeracing, which equals
		// Constants.PakageName, so the URL and sprites are expected to stay as they were.
		ads.LoadMyCrossPromotionAds ();
		Assert.Equal ("market://details?id=com.example.citydriver", Constants.CrossPromotionGameUrl);
		Assert.Same (menu, Constants.MenuAdsSprite);
	}

	[Fact]
	public void BannersShowLoadedSpritesOrHide () {
		// Only the menu sprite is loaded, so the other banners are expected to hide, the quit ad
		// by disabling its image only.
		Constants.MenuAdsSprite = Sprite.Create (new Texture2D (4, 2), new Rect (0, 0, 4, 2), new Vector2 (0, 0));
		var menu = Banner ("MenuAds");
		var submenu = Banner ("SubMenuBanner");
		var quit = Banner ("QuitMenuAd");
		var other = Banner ("OtherAd");
		Play (0.1f);
		Assert.Same (Constants.MenuAdsSprite, menu.GetComponent<Image> ().sprite);
		Assert.True (menu.transform.parent.gameObject.activeSelf);
		Assert.False (submenu.transform.parent.gameObject.activeSelf);
		Assert.False (quit.GetComponent<Image> ().enabled);
		Assert.True (quit.transform.parent.gameObject.activeSelf);
		Assert.False (other.transform.parent.gameObject.activeSelf);
		Constants.MenuAdsSprite = Sprite.Create (new Texture2D (8, 2), new Rect (0, 0, 8, 2), new Vector2 (0, 0));
		menu.GetComponent<MyCrossPromotion> ().SetMenuAdsImage ();
		Assert.Same (Constants.MenuAdsSprite, menu.GetComponent<Image> ().sprite);
	}

	[Fact]
	public void BannerClickOpensGameLogsAndLoadsNextPromotion () {
		using var server = StartPromoServer ();
		Make ("AdsManager", null, typeof (AdsManager)).tag = "AdsManager";
		var banners = new[] { ("MenuAds", "MenuIconClicked"), ("SubMenuBanner", "SubmenuIconClicked"), ("QuitMenuAd", "QuickAdClicked") };
		foreach (var (name, _) in banners)
			Banner (name);
		Play (0.1f);
		// The server's counter explains these ids: launch gets citydriver; clicks then ask for the
		// next game, bikeracing (this game) is passed over, so the clicks open citydriver,
		// citydriver, truckparking and the last request wraps back to citydriver.
		var opened = new[] { "citydriver", "citydriver", "truckparking" };
		for (var i = 0; i < 3; i++) {
			Click (Find (banners[i].Item1));
			Assert.Equal ("market://details?id=com.example." + opened[i], Application.openedURLs.Last ());
			// Read from the end because the Flurry events are never cleared.
			Assert.Equal (banners[i].Item2, Flurry.Instance.events.Last ());
		}
		Assert.Equal ("market://details?id=com.example.citydriver", Constants.CrossPromotionGameUrl);
	}
}
