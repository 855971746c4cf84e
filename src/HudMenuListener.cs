/*
 * Routes a HUD button's clicks by its GameObject name. The pause button sets the shared Constants
 * pause flag, stops time and spawns a pause menu from Resources. The camera button sends
 * ChangeCamera to the MainCamera-tagged object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HudMenuListener : MonoBehaviour
{
    private Camera FrontCamera;
    private Camera MainCamera;
    private Transform com;

    // Use this for initialization
    void Start()
    {

        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Routing uses the object's name, so renaming a button breaks it; unmatched names do
            // nothing.
            OnClick(gameObject.name);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnClick(string name)
    {
        switch (name)
        {
            case "PauseButton":
                // Ignored once paused, over or parked.
                if (!Constants.isGamePause && !Constants.isGameOver
                    && !Constants.isParkingComplete)
                {
                    PauseGame();
                }
                break;
            case "CameraButton":
                GameObject.FindGameObjectWithTag("MainCamera").gameObject.SendMessage("ChangeCamera");
                break;
        }
    }

    private void PauseGame()
    {
        Constants.isGamePause = true;
        // Zero timeScale freezes scaled updates and physics.
        Time.timeScale = 0;

        Instantiate(Resources.Load("Menu/PauseMenu"));
    }
}
