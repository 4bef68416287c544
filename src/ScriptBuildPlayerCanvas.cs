/*
 * Turns this object to face the camera tagged MainCamera after every frame's updates.
 */
using UnityEngine;

public class ScriptBuildPlayerCanvas : MonoBehaviour {

	void Start () {
		
	}
	
	void LateUpdate () {
        transform.LookAt(GameObject.FindGameObjectWithTag("MainCamera").transform);
	}
}
