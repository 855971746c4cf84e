using UnityEngine;

public class GameManager : MonoBehaviour {

	public int enemiesLeft;

	// The round is complete once no enemy is left on the map; it unlocks the next level.
	public void UpdateEnemies() {
		enemiesLeft = MapController.Count;
		if (enemiesLeft == 0) {
			Constants.isParkingComplete = true;
			if (PlayerPrefs.GetInt("CurrentLevel", 0) > PlayerPrefs.GetInt("UnlockedLevels", 0)) {
				PlayerPrefs.SetInt("UnlockedLevels", PlayerPrefs.GetInt("CurrentLevel", 0));
			}
		}
	}
}
