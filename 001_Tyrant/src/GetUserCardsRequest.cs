/*
 * Unity component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class GetUserCardsRequest : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
		
	}
}
