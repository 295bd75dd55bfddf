/*
 * The component whose object TutorialElement switches on and off as its highlight; it has no code.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Highlight")]
public class TutorialHighlight : MonoBehaviour {

	void Start() {
	
	}
}
