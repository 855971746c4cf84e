/*
 * Shows a cross-promotion image on a button chosen by its object name and opens the promoted
 * game's URL when it is clicked. Images come from sprites held in Constants. When the sprite for
 * MenuAds or SubMenuBanner is null, or the name is not recognised, the parent object is hidden,
 * while QuitMenuAd hides only its own image. A click also logs a Flurry event and asks the
 * AdsManager to load cross-promotion ads again.
 */
using UnityEngine;
using UnityEngine.UI;
using Analytics;

public class MyCrossPromotion : MonoBehaviour {

	private Button thisButton;
	
	
	
	// Use this for initialization
	void Start () {
		
		
		// The lambda passes the object's name, so one handler serves every promotion button.
		gameObject.GetComponent<Button> ().onClick.AddListener (() => {OnClick(gameObject.name);});
		
		// A null sprite makes this test fail, and likewise the SubMenuBanner test, so that button
		// falls through to hiding its parent.
		if( this.gameObject.name == "MenuAds" && Constants.MenuAdsSprite != null ) {
			GetComponent<Image>().sprite = Constants.MenuAdsSprite;
		} else if( this.gameObject.name == "SubMenuBanner" && Constants.SubmenuSprite != null ) {
			GetComponent<Image> ().sprite = Constants.SubmenuSprite;
		} else if( this.gameObject.name == "QuitMenuAd" ) {
			if( Constants.QuitAdsSprite != null ) {
				GetComponent<Image> ().sprite = Constants.QuitAdsSprite;
			} else {
				GetComponent<Image> ().enabled = false;
			}
		} else {
			transform.parent.gameObject.SetActive( false );
		}
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	/// <summary>
	/// Lets other code reapply the current Constants.MenuAdsSprite after Start has run.
	/// </summary>
	public void SetMenuAdsImage()
	{
		GetComponent<Image>().sprite = Constants.MenuAdsSprite;
	}
	
	void OnClick(string name) {
		
		switch (name) {
			
			
		        case "MenuAds":
					// All three promotion buttons open the same URL and differ only in the event
					// name they log.
					Application.OpenURL(Constants.CrossPromotionGameUrl.ToString());
					Flurry.Instance.LogEvent("MenuIconClicked");
					GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>().LoadMyCrossPromotionAds();
		        
				break;

		        case "SubMenuBanner":
					Application.OpenURL(Constants.CrossPromotionGameUrl.ToString());
					Flurry.Instance.LogEvent("SubmenuIconClicked");
					GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>().LoadMyCrossPromotionAds();
				break;

		        case "QuitMenuAd":
					Application.OpenURL(Constants.CrossPromotionGameUrl.ToString());
					Flurry.Instance.LogEvent("QuickAdClicked");
					GameObject.FindGameObjectWithTag("AdsManager").GetComponent<AdsManager>().LoadMyCrossPromotionAds();
		                break;


				case "NextButton":
					
					break;
			
		}//switch
		
	}//OnClick
	

	void EnableMenuAds()
	{
	}
	
}
