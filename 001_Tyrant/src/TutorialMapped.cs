/*
 * Unity component whose Start and Update hooks are both empty, so it has no behavior.
 */
using UnityEngine;

public class TutorialMapped : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
