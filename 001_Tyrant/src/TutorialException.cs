/*
 * A component listed under the tutorial menu; its code has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Exception")]
public class TutorialException : MonoBehaviour {

    void Start() {

	}
}
