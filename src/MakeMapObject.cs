using UnityEngine;
using UnityEngine.UI;

public class MakeMapObject : MonoBehaviour {

	private Image pointer;

	// Use this for initialization
	void Start () {
		
		pointer = Resources.Load ("Map/EnemyPointer", typeof(Image)) as Image;
		MapController.RegisterMapObject(this.gameObject, pointer);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Requires an object tagged GameManager to exist whenever this object is destroyed.
	/// </summary>
	void OnDestroy() {
		
		MapController.RemoveMapObject (this.gameObject);
		GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager> ().UpdateEnemies ();
	}
}
