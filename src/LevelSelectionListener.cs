/*
 * Drives one button of the NGUI level-selection screen; a level button's object name is its level
 * number, and the other buttons are told apart by name as well. Start restores the last chosen
 * level from PlayerPrefs, falling back to 1, and scrolls the panel to that level's button. Update
 * pulses the chosen button's scale every frame. OnClick starts a level only when the saved unlock
 * count allows it, writing CurrentLevel and Constants.selectedLevel before swapping the whole
 * screen for the loading prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionListener : MonoBehaviour {

	/// <summary>
	/// Current horizontal and vertical scale factors of the pulse; both start at normal size and
	/// always change together.
	/// </summary>
	float x = 1f, y = 1f;
	/// <summary>
	/// Direction of the pulse: true while growing, false while shrinking.
	/// </summary>
	bool zoomIn = true;

	// Use this for initialization
	void Start () { 
		
		// A missing key reads as 0, which is not a valid level.
		Constants.selectedLevel = PlayerPrefs.GetInt( "CurrentLevel", 0 );
		
		
		// Nothing saved yet: use level 1 and store it so later reads agree.
		if(Constants.selectedLevel == 0) {
			Constants.selectedLevel = 1;
			PlayerPrefs.SetInt("CurrentLevel", 1 );
		}


		
		// Concatenating with "" turns the level number into text for comparison with this object's
		// name, so only the chosen level's button continues.
		if( this.gameObject.name == "" + Constants.selectedLevel ) {
			
			
			// Only buttons for levels above 3 scroll the panel; for levels 1 to 3 the panel keeps
			// its position.
			if( Constants.selectedLevel > 3 ) {
				
				var _panel = NGUITools.FindInParents<UIPanel>(gameObject);
				
				var _scrollView = _panel.GetComponent<UIScrollView>();
				
				// The button's position in the panel's local space, negated, is the panel offset
				// that brings the button to the panel's origin.
				var _targetPosition = -_panel.cachedTransform.InverseTransformPoint(transform.position);
				
				// On an axis the scroll view cannot move, keep the panel's current offset so the
				// spring moves only along scrollable axes.
				if(!_scrollView.canMoveHorizontally) _targetPosition.x = _panel.cachedTransform.localPosition.x;
				if(!_scrollView.canMoveVertically)   _targetPosition.y = _panel.cachedTransform.localPosition.y;
				
				// Animates the panel toward the target with spring strength 6 instead of jumping
				// there.
				SpringPanel.Begin(_panel.cachedGameObject, _targetPosition, 6);
				
			}
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Names shorter than three characters are read as level numbers, which skips "BackButton"
		// and "NextButton"; any such short name must be digits only for int.Parse to succeed.
		if( this.gameObject.name.Length < 3 ) {
			if( int.Parse(this.gameObject.name) == Constants.selectedLevel ) {
				AnimateButton();
			}
		}
	}

	void OnClick() {
		
		switch (gameObject.name) {
			
			
		        

		        case "1":
		                        // Level n opens only when UnlockedLevels + 2 > n, that is when
		                        // UnlockedLevels is at least n - 1: with the default 0 only level
		                        // 1 passes, and with 3 saved, levels 1 to 4 pass. A click on a
		                        // locked level does nothing. Every numbered case below follows
		                        // this pattern with its own number.
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 1 ) {
		                                // Saving first means Start restores this choice the next
		                                // time the screen opens.
		                                PlayerPrefs.SetInt(  "CurrentLevel", 1 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								// Every level sets scenetoload to 1; which level to play is
								// carried only by Constants.selectedLevel.
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;

		        case "2":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 2 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 2 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                        break;

		        case "3":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 3 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 3 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                        break;

		        case "4":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 4 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 4 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;

		        case "5":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 5 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 5 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;

		        case "6":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 6 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 6 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "7":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 7 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 7 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "8":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 8 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 8 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "9":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 9 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 9 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "10":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 10 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 10 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "11":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 11 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 11 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "12":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 12 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 12 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "13":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 13 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 13 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "14":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 14 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 14 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "15":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 15 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 15 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "16":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 16 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 16 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;
				
			case "17":
					if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 17 ) {
				                PlayerPrefs.SetInt(  "CurrentLevel", 17 );
						Constants.selectedLevel = int.Parse(gameObject.name);
						Constants.scenetoload = 1;
						InitializeMission();
					}
				break;
		        case "18":
		                        if( PlayerPrefs.GetInt( "UnlockedLevels", 0 ) + 2 > 18 ) {
		                                PlayerPrefs.SetInt(  "CurrentLevel", 18 );
								Constants.selectedLevel = int.Parse(gameObject.name);
								Constants.scenetoload = 1;
								InitializeMission();
		                        }
		                break;

		        case "BackButton":
		                InitializeMenu();
		                break;


		        // Starts the mission for whatever Constants.selectedLevel already holds, with no
		        // unlock check and no PlayerPrefs write.
		        case "NextButton":
		                InitializeMission();
		                break;
					
			default:
				break;
			
			
		}//switch
		
	}//OnClick
	
	/// <summary>
	/// Finds the level-selection screen by its tag and destroys it, releases assets that are no
	/// longer referenced, then creates the Loading prefab from Resources.
	/// </summary>
	void InitializeMission() {
		
		Destroy(GameObject.FindGameObjectWithTag("LevelSelection").gameObject );
		Resources.UnloadUnusedAssets();
		Instantiate(Resources.Load("Menu/Loading"));

	}
	
	/// <summary>
	/// Same teardown as InitializeMission, but it creates the main-menu prefab and does not unload
	/// assets.
	/// </summary>
	void InitializeMenu() {
		
		Destroy(GameObject.FindGameObjectWithTag("LevelSelection").gameObject );
		Instantiate(Resources.Load("Menu/MainMenu"));
	}
	
	/// <summary>
	/// Runs once per frame for the chosen button, so the pulse speed follows the frame rate: at
	/// 0.005 per frame the scale climbs from 1 past 1.15 in about 31 frames, then falls until below
	/// 1 and climbs again.
	/// </summary>
	void AnimateButton() {
		
		
		
		if( zoomIn ) {
			x += 0.005f;
			y += 0.005f;
		} else {
			
			x -= 0.005f;
			y -= 0.005f;
		}
		
		
		
		// The limits are crossed by one step before the direction flips, giving a range of roughly
		// 0.995 to 1.155.
		if( x > 1.15f && y > 1.15f ) {
			
			zoomIn = false;
		} else if( x < 1 && y < 1 ) {
			
			zoomIn = true;
			
		}
		
		// Only x and y pulse; z keeps the scale the object already has.
		transform.localScale = new Vector3( x, y, transform.localScale.z );
		
	}
	
	
}
