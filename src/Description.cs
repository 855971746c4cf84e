/*
 * Sets the current level's description on start, and lets a Skip button close the popup and resume
 * time.
 */
using UnityEngine;


public class Description : MonoBehaviour {

    void Start() {
        if (gameObject.name.Contains("Description")) {
            // Levels are 1-based, so level 1 reads index 0.
            GetComponentInChildren<UILabel>().text = Constants.DescriptionPerLevel[PlayerPrefs.GetInt("CurrentLevel", 0)-1];
        }
    }

   

    void OnClick() {
        switch (gameObject.name) {
            case "Skip":
                // Skip works only during normal play and removes the whole popup hierarchy.
                if (!Constants.isGamePause&&!Constants.isGameOver&&!Constants.isParkingComplete) {
                    Time.timeScale = 1;
                    Destroy(transform.root.gameObject);
                }
                break;
            default:
                break;
        }
    }

    void Update() {

    }

    /// <summary>
    /// Resumes time at once, but removes the object after three seconds.
    /// </summary>
    public void SelfDestroy() {
        Time.timeScale = 1;
        Destroy(gameObject, 3);
    }
}
