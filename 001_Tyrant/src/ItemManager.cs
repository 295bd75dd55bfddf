/*
 * Loads the static item, blueprint and reinforce-group tables from the item data text and keeps
 * the player's item inventory. Startup launches a coroutine that builds the three data providers
 * one frame apart and only then marks the manager Started, which is what the manager startup
 * sequence waits for. Meanwhile the inventory is taken at once from the initialization response
 * and replaced again whenever INITIAL_DATA_UPDATED fires or a GetItems service call succeeds.
 * Every inventory change broadcasts ITEM_INVENTORY_UPDATED so listeners can refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Managers/Item Manager")]
public class ItemManager : GameManager {
/// <summary>
/// Cached copies of each table, null until LoadData fills them; the GetAll getters substitute empty
/// lists while they are null.
/// </summary>
private List<Tyrant.Data.Item> _items;
private List<Tyrant.Data.Blueprint> _blueprints;
private List<Tyrant.Data.ReinforceGroup> _groups;

    private StaticDataProvider<Tyrant.Data.Item,ItemMapper> _itemDS;
    private StaticDataProvider<Tyrant.Data.Blueprint,BlueprintMapper> _blueprintDS;
    private StaticDataProvider<Tyrant.Data.ReinforceGroup,ReinforceMapper> _reinforceDS;
    
    /// <summary>
    /// Holds the list reference passed to UpdateInventory, not a copy, so the caller and this
    /// manager share later edits to it.
    /// </summary>
    protected List<ServiceItemData> _inventory;
    
    public List<ServiceItemData> Inventory {
        get {
            // A fresh empty list is returned while no inventory has arrived, so anything added to
            // it is not kept by the manager.
            return _inventory ?? new List<ServiceItemData>();
        }
    }
    
    public override void Startup() {
        // The coroutine runs over several frames, so Status stays not Started until OnDataLoaded
        // runs at its end.
        StartCoroutine( LoadData( Managers.Data.ItemsData, OnDataLoaded ) );
        // Reads Initialization.LastResponse right away, which works because the start sequence
        // starts InitializationManager before this manager.
        OnInitialDataUpdated(); 
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
    }
    
    public override void Shutdown() {
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }
    
    private void OnInitialDataUpdated() {
        InitResponse response = Managers.Initialization.LastResponse;
        UpdateInventory( response.Items );
    }
        
    public void UpdateInventory( List<ServiceItemData> items ) {
        // Replaces the whole inventory rather than merging, so entries missing from the new list
        // disappear.
        _inventory = items;
        Messenger.Broadcast( "ITEM_INVENTORY_UPDATED" );
    }
    
    public void getItems()
    {
        StartCoroutine( _service.GetItems( OnGetItems ) );
    }
    
    private void OnGetItems( CraftItemResponse response )
    {
        // On a failed result the current inventory is left unchanged and no broadcast is sent.
        if ( response.Response.Result ) {
            UpdateInventory( response.Items );
        }   
    }
    
    /// <summary>
    /// Adds quantity to every entry whose itemID matches, since the loop does not stop at the first
    /// match; with no match a new entry is appended. Example: an entry for id 5 holding 2, after
    /// AddItem(5, 3), holds 5. The quantity sign is not checked.
    /// </summary>
    public void AddItem( int item_id, int quantity )
    {
        ServiceItemData siData = null;
        foreach( ServiceItemData item in _inventory )
        {
            if( item.itemID == item_id ) {
                siData = item;
                siData.quantity += quantity;
            }
        }
        
        if( siData == null ) { 
            siData = new ServiceItemData();
            siData.itemID = item_id;
            siData.quantity = quantity;
            _inventory.Add( siData );
        }
        
        Messenger.Broadcast( "ITEM_INVENTORY_UPDATED" );
    }
    
    /// <summary>
    /// Returns the quantity of the first matching entry, or 0 when the item is not in the
    /// inventory.
    /// </summary>
    public int GetNumOwned( int item_id )
    {
        foreach( ServiceItemData item in _inventory )
        {
            if( item.itemID == item_id ) {
                return item.quantity;
            }
        }
        return 0;
    }
    
        private IEnumerator LoadData(string itemData, Callback callback) {
        Debug.Log( "item data starting to load..." );
        
        // Each yield gives up one frame, so parsing the three tables is spread over separate
        // frames.
        yield return 0;
        _itemDS = new StaticDataProvider<Tyrant.Data.Item,ItemMapper>( itemData );
        _items = _itemDS.SelectAll();
        // Empty lists replace null results, so the getters and callers never see null once loading
        // has finished.
        if( _items == null ) _items = new List<Tyrant.Data.Item>();
        
        yield return 0;
        _blueprintDS = new StaticDataProvider<Tyrant.Data.Blueprint,BlueprintMapper>( itemData );
        _blueprints = _blueprintDS.SelectAll();
        if( _blueprints == null ) _blueprints = new List<Tyrant.Data.Blueprint>();
        // Only the cached blueprint list is sorted ascending by ID; the provider's own data and
        // the other tables keep their load order.
        _blueprints.Sort( CompareID );
        
        yield return 0;
        _reinforceDS = new StaticDataProvider<Tyrant.Data.ReinforceGroup,ReinforceMapper>( itemData );
        _groups = _reinforceDS.SelectAll();
        if( _groups == null ) _groups = new List<Tyrant.Data.ReinforceGroup>();
        yield return 0;
        
        callback();
    }
    
    private static int CompareID( Blueprint a, Blueprint b ) {
        return a.ID.CompareTo( b.ID );
    }
    
    private void OnDataLoaded() {
        Debug.Log( "items loaded" );
        _status = TManagerStatus.Started;
    }
    
    public List<Tyrant.Data.Item> GetAllItems(){
        return _items ?? new List<Tyrant.Data.Item>();
    }
    
    /// <summary>
    /// Uses the provider directly, so this is only valid after LoadData has created _itemDS.
    /// </summary>
    public Tyrant.Data.Item GetItemByID( int itemID ){
        return _itemDS.FindByID( itemID );
    }

    public List<Tyrant.Data.Blueprint> GetAllBlueprints(){
        return _blueprints ?? new List<Tyrant.Data.Blueprint>();
    }
    
    public Tyrant.Data.Blueprint GetBlueprintByID( int itemID ){
        return _blueprintDS.FindByID( itemID );
    }
    
    /// <summary>
    /// Scans the provider's full table, not the sorted cache, and returns the first blueprint whose
    /// card matches; when none matches it returns the blueprint with ID 1.
    /// </summary>
    public Tyrant.Data.Blueprint GetBlueprintByCard( int cardID ){
        foreach( Tyrant.Data.Blueprint b in _blueprintDS.SelectAll() )
        {
            if( b.card == cardID ) return b;
        }
        return _blueprintDS.FindByID(1);
    }
    
    public List<Tyrant.Data.ReinforceGroup> GetAllReinforceGroups(){
        return _groups ?? new List<Tyrant.Data.ReinforceGroup>();
    }
    
        public Tyrant.Data.ReinforceGroup GetReinforceGroupByID( int id ){
        return _reinforceDS.FindByID( id );
    }
}
