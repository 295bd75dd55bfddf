/*
 * Unity component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class UserData : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
