/*
 * Handles the NGUI main-menu buttons by object name: Play replaces the menu with the
 * level-selection prefab, Rate Us opens the store page, and the music button mutes or unmutes all
 * audio. The mute choice lives in the PlayerPrefs key "MusicStatus", where 1 means muted and 0 or
 * missing means sound on, and Awake reapplies it each time the menu appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuListener : MonoBehaviour {

	
	// Use this for initialization
	void Awake () {
		
		
		// Only the music button's copy restores the audio state.
		if( this.gameObject.name == "MusicButton" ) {
			
			// Start at full volume so that an earlier mute is undone unless the saved status says
			// muted.
			AudioListener.volume = 1f;
			
			if(PlayerPrefs.GetInt("MusicStatus", 0) == 1 ) {
				CheckForSound();
			}
			
		}
		
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnClick() {


		
		
		
		switch (gameObject.name) {
			
			
		        case "PlayButton":
		                Destroy(GameObject.FindGameObjectWithTag("MainMenu").gameObject );
		                Instantiate(Resources.Load("Menu/LevelSelection"));
		                break;
		        case "RateUsButton":
					Application.OpenURL("market://details?id=com.example.game");
		                break;
		        case "MoreAppsButton":
                    break;
		        case "MusicButton":
						ChangeSoundStatus();
					break;
			
		}//switch
		
		
	}//onClick
	
	
	
	/// <summary>
	/// Mutes the global listener and sets "soundoff" for the button's normal, hover and pressed
	/// states, so hovering or pressing does not bring back the other icon.
	/// </summary>
	void CheckForSound() {
		
		AudioListener.volume = 0f;
		gameObject.GetComponentInChildren<UISprite>().spriteName = "soundoff";
		gameObject.GetComponent<UIButton>().normalSprite = "soundoff";
		gameObject.GetComponent<UIButton>().hoverSprite = "soundoff";
		gameObject.GetComponent<UIButton>().pressedSprite = "soundoff";
	}

	
	/// <summary>
	/// Toggles between the two states; the saved flag is flipped along with the new display, so it
	/// always records the state now shown.
	/// </summary>
	void ChangeSoundStatus() {
		

		
		if( PlayerPrefs.GetInt("MusicStatus", 0) == 1 ) {
			AudioListener.volume = 1f;
			gameObject.GetComponentInChildren<UISprite>().spriteName = "soundon";
			gameObject.GetComponent<UIButton>().normalSprite = "soundon";
			gameObject.GetComponent<UIButton>().hoverSprite = "soundon";
			gameObject.GetComponent<UIButton>().pressedSprite = "soundon";
			PlayerPrefs.SetInt("MusicStatus", 0 );
			
		} else {
			AudioListener.volume = 0f;
			gameObject.GetComponentInChildren<UISprite>().spriteName = "soundoff";
			gameObject.GetComponent<UIButton>().normalSprite = "soundoff";
			gameObject.GetComponent<UIButton>().hoverSprite = "soundoff";
			gameObject.GetComponent<UIButton>().pressedSprite = "soundoff";
			PlayerPrefs.SetInt("MusicStatus", 1 );
			
			
		}
	}
}
