/*
 * Starts Flurry analytics and Heyzap ads, keeps this object across scene loads, prefetches an
 * interstitial and tries to show it at boot, then asks a promotion server which other game to
 * advertise. The promotion images download separately into static Constants sprites, together with
 * a store URL, for menus to use.
 */
using UnityEngine;
using Analytics;
using BestHTTP;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour {

	private IAnalytics service = null;

	/// <summary>
	/// Field names must match the server's JSON keys, since JsonUtility maps fields by name.
	/// </summary>
	class CrossPromotionDownloadedData {
		public string packageName;
		public string mainMenuAdLink;
		public string subMenuHorozontalAdLink;
		public string subMenuVerticalAdLink;
		public string popUpMenuAdLink;
		public string quitMenuAdLink;
	}

	private string _androidApiKey = "YOUR_FLURRY_API_KEY";

	/// <summary>
	/// Counts interstitial availability checks made by ShowBootupAds.
	/// </summary>
	int bootupCounter = 1;
	void Start() {
		// Keeps pending boot-ad retries from being dropped when another scene loads.
		DontDestroyOnLoad (this.gameObject);
		service = MonoSingleton<Flurry>.Instance;
		service.SetLogLevel (LogLevel.All);
		service.StartSession ("", _androidApiKey);

		Heyzap.HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID",0);

		LoadInstertitialsAds ();
		ShowBootupAds ();
		LoadMyCrossPromotionAds ();

	}

	/// <summary>
	/// Handles the promotion reply; a null response from a failed request is ignored.
	/// </summary>
	public void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		if (response == null) return;
		CrossPromotionDownloadedData crossPromotionDownloadedData = JsonUtility.FromJson<CrossPromotionDownloadedData>(response.DataAsText);
		// The server is promoting this same game, so no sprites or store URL are set.
		if(Constants.PakageName == crossPromotionDownloadedData.packageName){
			return;
		}
		Constants.CrossPromotionGameUrl = "market://details?id="+crossPromotionDownloadedData.packageName;
		// Each of the three downloads sets its sprite only if a texture arrived, so any of them
		// may stay unset; the pivot (0,0) is the bottom-left corner.
		new HTTPRequest( new System.Uri(crossPromotionDownloadedData.mainMenuAdLink.ToString()),
			(newRequest, newResponse) => {
			if (newResponse == null || newResponse.DataAsTexture2D == null) return;
			Constants.MenuAdsSprite = Sprite.Create(newResponse.DataAsTexture2D, new Rect(0, 0, newResponse.DataAsTexture2D.width, newResponse.DataAsTexture2D.height), new Vector2(0, 0));
		}).Send();

		new HTTPRequest( new System.Uri(crossPromotionDownloadedData.subMenuHorozontalAdLink.ToString()),
			(newRequest, newResponse) => {
			if (newResponse == null || newResponse.DataAsTexture2D == null) return;
			Constants.SubmenuSprite = Sprite.Create(newResponse.DataAsTexture2D, new Rect(0, 0, newResponse.DataAsTexture2D.width, newResponse.DataAsTexture2D.height), new Vector2(0, 0));
		}).Send();

		new HTTPRequest( new System.Uri(crossPromotionDownloadedData.quitMenuAdLink.ToString()),
			(newRequest, newResponse) => {
			if (newResponse == null || newResponse.DataAsTexture2D == null) return;
			Constants.QuitAdsSprite = Sprite.Create(newResponse.DataAsTexture2D, new Rect(0, 0, newResponse.DataAsTexture2D.width, newResponse.DataAsTexture2D.height), new Vector2(0, 0));
		}).Send();

	}

	public void LoadMyCrossPromotionAds(){
		// Posts the package and platform; OnRequestFinished handles the reply.
		HTTPRequest request = new HTTPRequest(new System.Uri(Constants.PromoServerUrl), HTTPMethods.Post, OnRequestFinished);
		request.AddField("package", "com.example.bikeracing");
		request.AddField("platform", "android");
		request.Send();
	}

	void HideBanner(){
	}

	public static void LoadInstertitialsAds(){
		Heyzap.HZInterstitialAd.Fetch ();
	}

	public static void ShowInstertitialsAds(){
		Heyzap.HZInterstitialAd.Show ();
	} 

	public static void LoadVideoAds(){
		Heyzap.HZVideoAd.Fetch ();
	}

	public static void ShowVideoAds(){
		// Falls back to an interstitial when no video is loaded.
		if (Heyzap.HZVideoAd.IsAvailable ())
			Heyzap.HZVideoAd.Show ();
		else
			Heyzap.HZInterstitialAd.Show ();
	}

	public static void LoadAllAds(){
		Heyzap.HZVideoAd.Fetch ();
		Heyzap.HZInterstitialAd.Fetch ();
	}

	/// <summary>
	/// Retries once a second: the counter runs from 1 to 8 over seven retries, so there are at most
	/// eight checks before it gives up.
	/// </summary>
	void ShowBootupAds(){
		if (Heyzap.HZInterstitialAd.IsAvailable ()) {
			Heyzap.HZInterstitialAd.Show ();
		} else {
			if (bootupCounter < 8) {
				Invoke ("ShowBootupAds", 1);
				bootupCounter++;
			}
		}
	}

}
