/*
 * Store grid that takes its entries from the controller and marks the base grid dirty when new
 * data or IAP items arrive. Start announces that the grid is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class StoreGrid : SwipeGrid {
	
	void Awake(){
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		// Broadcast after base.Start so that listeners see an initialized grid.
		Messenger.Broadcast("STORE_GRID_READY");
		Messenger.AddListener("IAP_ITEMS_UPDATED", this.onIAPUpdated);
	}
	
	void OnDestroy() {
		Messenger.RemoveListener("IAP_ITEMS_UPDATED", this.onIAPUpdated);
	}
	
	public void RefreshData (){
	}
	
	void onIAPUpdated() {
		// Only sets the base class's dirty flag; the data source is left unchanged.
		this._dirty = true;
	}
	
	public void SetData(List<DataObject> items) {
		this._dataSource = items;
		// The new list replaces the old one, and the grid is marked dirty.
		this._dirty = true;
	}
	
}
