using UnityEngine;
using UnityEngine.UI;

public class QuitButtonListener : MonoBehaviour {




	// Use this for initialization
	void Start () {
		
		gameObject.GetComponent<Button> ().onClick.AddListener (() => {OnClick(gameObject.name);});
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	void OnClick(string name) {
		
		switch (name) {
			
			
		        case "Quit":
		                Application.Quit();
		                break;


		        case "Cancel":
		                // Destroys the topmost parent, so the whole prompt hierarchy is removed,
		                // not just this button.
		                Destroy(transform.root.gameObject );
		                break;


		        
			
			
		}//switch
		
	}//OnClick
	
	
}
