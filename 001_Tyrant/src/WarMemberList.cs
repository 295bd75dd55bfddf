/*
 * Vertical list of war member rows that scrolls by finger drag. Refresh reuses or spawns rows and
 * places each one rowHeight below the last. It then fills them, hides rows beyond the data and
 * resets the scroll to 0. A drag that begins inside bg's bounds sets _selected, and drag moves
 * then shift membersList within the content height until drag end clears the flag. Gesture
 * handlers are attached in OnEnable and detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

public class WarMemberList : MonoBehaviour {
	
	public int rowHeight;
	public GameObject bg;
	public Transform membersList;
	public WarMemberBox memberBox;
	
	private List<WarMemberBox> _elements;
	private int _totalHeight;
	
	private bool _selected;
	
	// Unity Methods.
	
	protected void Awake() {
		_elements = new List<WarMemberBox>();
	}
	
	/// Setup and Cleanup
	
	protected void OnEnable()
	{
		// register event listeners
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}
	
	protected void OnDisable()
	{
		// unregister event listeners
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}
	
	
	public void Refresh() {
		
		List<KeyValuePair<string,int>> testList = new List<KeyValuePair<string,int>>();
		
		for (int i=0; i<20; i++) {
			testList.Add(new KeyValuePair<string, int>("Testado #" + i, 1234));
		}
		
		// Spawn elements when necessary.
		for (int i=0; i < testList.Count; i++) {
	
			// Spawn new element if necessary.
			if (i >= _elements.Count)
			{
				// The first row reuses the prefab's existing memberBox, and later rows are clones
				// of it parented under membersList.
				WarMemberBox copy;
				if (i==0) {
					// First one is part of the prefab and already instanced.
					copy = memberBox;
				}
				else {
					// Spawn new boxes.
					copy = GameObject.Instantiate(memberBox) as WarMemberBox;
				}
				
				// Initialize its state	
				copy.transform.parent = membersList;
				// Row i sits at y = -rowHeight * i, so with rowHeight 40 row 3 is at -120.
				copy.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(0, rowHeight * -i, 0));
				copy.transform.localScale = Vector3.one;

				_elements.Add(copy);
				
			}
			_elements[i].UpdateElement(testList[i].Key, testList[i].Value);
		}	

		for (int i=testList.Count; i < _elements.Count; i++) {
			_elements[i].gameObject.SetActive(false);
		}
		
		// The content height drives the drag clamp, so 20 rows at rowHeight 40 give 800.
		_totalHeight = rowHeight * testList.Count;
		setListOffset(0);

	}
	
	
	
	
	protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {
		
		Bounds b = bg.renderer.bounds;
		
		if (fingerPos.x >= b.min.x &&
			fingerPos.x <= b.max.x &&
			fingerPos.y >= b.min.y &&
			fingerPos.y <= b.max.y) {
			
			_selected = true;
		}
		
	}
	
	protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta) {
		if (!_selected) {
			return;
		}
		
		// Adjust list scroll
		float newY = membersList.transform.localPosition.y + delta.y;
		
		// Check for limits
	
		if (newY > _totalHeight - 150) {
			// The clamp keeps the offset between 0 and _totalHeight - 150, so with 800 the list
			// scrolls up to 650. If _totalHeight is under 150, the second check wins and the
			// offset stays at 0.
			newY = _totalHeight  - 150;
		}
		if (newY < 0) {
			newY = 0;
		}
		
		setListOffset(newY);
		
	}
	

	private void setListOffset(float newY) {
		membersList.transform.localPosition = new Vector3(
			membersList.transform.localPosition.x,
			newY,
			membersList.transform.localPosition.z);
	}
	
	
	protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos) {
		_selected = false;
	}
	
}
