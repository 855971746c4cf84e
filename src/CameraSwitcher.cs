/*
 * Cycles the enabled camera one step per ChangeCamera call, wrapping from the last camera back to
 * the first.
 */
using UnityEngine;

public class CameraSwitcher : MonoBehaviour {

	public Camera[] cameras;
	int current = 0;

	// Receives HudMenuListener's "ChangeCamera" message.
	void ChangeCamera() {
		cameras[current].enabled = false;
		current = (current + 1) % cameras.Length;
		cameras[current].enabled = true;
	}
}
