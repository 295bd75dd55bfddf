/*
 * Loops a drag hint between two tutorial elements. Prompt resolves the actor and target IDs among
 * all loaded TutorialElements. AnimatePrompt plays the tap animation and particles, snaps to the
 * actor at the tutorial layer, and tweens to the target after DragDelay. The tween's completion
 * calls AnimatePrompt again with the remembered pair, so the hint repeats until either element is
 * null or destroyed.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Drag Prompt")]
public class TutorialDragPrompt : MonoBehaviour {
	public float DragDelay = 0.25f;
	public float DragSpeed = 1.0f;

	public Animation TapAnimation;
	public ParticleSystem TapParticles;

	protected TutorialElement _lastActor;
	protected TutorialElement _lastTarget;

	void Start() {
	
	}
	
	private TutorialElement ElementByID(string elementID) {
		TutorialElement[] elements = FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[];
		foreach(TutorialElement element in elements) {
			if(element.ElementID == elementID) { return element; }
		}
		return null;
	}

	public bool Prompt(string actorID, string targetID) {
		TutorialElement actor = ElementByID(actorID); 
		TutorialElement target = ElementByID(targetID);

		
		// Both IDs are looked up before either check. A failed lookup clears that remembered
		// element, which ends any loop already running at its next completion.
		if(actor == null) { 
			_lastActor = null;
			Debug.LogWarning("unknown tutorial element: "+actorID);
			return false;
		}
		
		if(target == null) { 
			_lastTarget = null;
			Debug.LogWarning("unknown tutorial element: "+targetID);
			return false;
		}
		
		return AnimatePrompt(actor, target);
	}
	
	public bool AnimatePrompt(TutorialElement actor, TutorialElement target) {
		if(actor == null || target == null) { 
			return false;
		}

		_lastActor = actor;
		_lastTarget = target;
	
		TapAnimation.Play();
		TapParticles.Play();
		
		transform.position = new Vector3(actor.transform.position.x, actor.transform.position.y, Managers.ScreenMgr.TutorialLayer);
		
		Hashtable hash = new Hashtable();
		hash.Add("x", target.transform.position.x);
		hash.Add("y", target.transform.position.y);
		hash.Add("z", Managers.ScreenMgr.TutorialLayer);
		hash.Add("time", DragSpeed);
		hash.Add("delay", DragDelay);
		// oncompletetarget makes iTween call OnPromptComplete on this object, which restarts the
		// drag.
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncomplete", "OnPromptComplete");
		iTween.MoveTo(gameObject, hash);

		return true;
	}
	
	private void OnPromptComplete() {
		AnimatePrompt(_lastActor, _lastTarget);
	}
}
