/*
 * Swipe grid of guild members. setData converts the member records into the grid's data source and
 * sets _dirty so the grid redraws with them.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant;
using Tyrant.Data;

public class MemberList : SwipeGrid {

	private void Awake() {}
	private void OnDestroy() {}

	bool notifyTutorial;


	protected override void CreateGridSlots()
	{
		base.CreateGridSlots();
		TutorialElement te = _elements[0].gameObject.GetComponent<TutorialElement>();
	}


	public void setData(List<ServiceGuildMemberData> data) {
		
		_dataSource = Tyrant.Utils.DataObject.convertDataList(data);
		_dirty = true;
	}
	


	protected override void Update() {
		base.Update();
	}




}
