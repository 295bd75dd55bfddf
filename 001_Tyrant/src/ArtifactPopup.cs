/*
 * Shows crafting blueprints as a paged grid of cards, plus a detail area listing the resources
 * each blueprint needs. ArtifactsPanel adds every blueprint to the grid in Start and opens the
 * latest one the player's hunting level unlocks. Each ArtifactBox cell draws one blueprint and,
 * when tapped while unlocked, hands it back to the panel through ShowArtifact. The panel keeps the
 * shown blueprint, so an inventory update can redraw its owned counts and CompleteTapped crafts
 * that same blueprint.
 */
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;

/// <summary>
/// A cell can get UpdateElement many times, so its card is created only on the first call and tap
/// buttons are added only where none exist yet.
/// </summary>
public class ArtifactBox : GridElement {
    public InventoryCard cardTemplate;
    public ArtifactsPanel mainPanel;
    public tk2dSprite lockImage;
    public tk2dSprite checkImage;
    public tk2dSprite itemPicture;
    public tk2dTextMesh nameLabel;
    public AudioClip itemButtonSound;

    protected InventoryCard _cardDetail;
    protected Tyrant.Data.Blueprint _blueprint;
    public float cardScale = 0.7f;

    public override void UpdateElement(int index, DataObject data){
        _index = index;
        _blueprint = data as Tyrant.Data.Blueprint;
        // Builds the card on first use only; later calls reload the existing card with the new
        // blueprint.
        CreateCardDetail();
        AttachButton(itemPicture.gameObject);

        _cardDetail.LoadCard(_blueprint.card);
        _cardDetail.Show();

        itemPicture.gameObject.SetActive(false);
        // A blueprint is locked while its req exceeds the player's hunting level. The lock
        // sprite's active state is also what onItemTapped checks to refuse taps.
        if(_blueprint.req <= Managers.Player.HuntingLevel)
        {    
            lockImage.gameObject.SetActive(false);
        }
        else
        {
            lockImage.gameObject.SetActive(true);
        }
        
        // The check mark compares the blueprint's ID, not its req, with the hunting level.
        if(_blueprint.ID <= Managers.Player.HuntingLevel)
        {
            checkImage.gameObject.SetActive(true);
        }
        else
        {
            checkImage.gameObject.SetActive(false);
        }
        
        nameLabel.text = _cardDetail.CardData.Name;

    }

    protected void CreateCardDetail(){
        if(_cardDetail == null){
            var newCard = Instantiate(cardTemplate) as InventoryCard;
            newCard.ShowInventoryOwned = false;

            newCard.transform.parent = this.gameObject.transform;
            // Offsets scale with cardScale: at the default 0.7 the card sits at (-56, -77), one
            // unit in front on z.
            newCard.transform.localPosition = new Vector3(-80f*cardScale, -110f*cardScale, -1f);
            newCard.transform.localScale = new Vector3(cardScale,cardScale,cardScale);
            // Tapping the card itself also sends onItemTapped, just like tapping itemPicture.
            AttachButton(newCard.gameObject);
            _cardDetail = newCard;
        }
    }

    protected void AttachButton(GameObject go)
    {
        // UpdateElement attaches to itemPicture on every call, so this guard keeps a second
        // tk2dButton from stacking on the same object.
        if (go.GetComponent<tk2dButton>() != null) return;

        tk2dButton button = go.AddComponent<tk2dButton>();
        button.viewCamera = Camera.main;
        button.buttonDownSprite = string.Empty;
        button.buttonUpSprite = string.Empty;
        button.buttonPressedSprite = string.Empty;
        button.targetScale = 1f;
        // Empty sprite names and a target scale of 1 leave the visuals as they are; a tap only
        // sends onItemTapped to this box.
        button.targetObject = this.gameObject;
        button.messageName = "onItemTapped";
    }

    public void onItemTapped()
    {
        // Locked blueprints ignore taps: no sound is played and the panel is not changed.
        if(lockImage.gameObject.activeSelf){
            return;
        }
        Managers.Audio.PlaySound(itemButtonSound);
        mainPanel.ShowArtifact(_blueprint);
    }
}
public class ArtifactsPanel : PagedGrid {

    public InventoryCard cardSlot;
    public tk2dSprite itemPicture;
    public tk2dSprite completeButton;
    public AudioClip buttonTappedSound;

    private Tyrant.Data.Blueprint _blueprint;
    public tk2dSprite[] items = new tk2dSprite[8];

    private void Awake(){
        // Subscribed in Awake and removed again in OnDestroy.
        Messenger.AddListener("ITEM_INVENTORY_UPDATED", OnInventoryUpdated);
    }

    protected override void Start() {
        base.Start();
        List<Tyrant.Data.Blueprint> blueprints = Managers.Item.GetAllBlueprints();
        
        int index = 0;
        int selected = 0;
        //Setting page to the last unlocked artifact
        foreach(Tyrant.Data.Blueprint bp in blueprints)
        {
            AddData(bp);
            // Keeps the highest index whose req is within the hunting level. Index 0 is the
            // fallback when nothing later qualifies, because selected starts there.
            if(bp.req <= Managers.Player.HuntingLevel && index > selected){
                selected = index;
                
                // Integer division already floors the value: in a 2x3 grid, index 7 gives 7/6 = 1,
                // which is the second page.
                int page = Mathf.FloorToInt(index/(gridRows * gridCols));
                // _page only moves forward, so it ends on the page of the last unlocked blueprint.
                if(page > _page){
                    _page = page;
                }
            }
            
            index++;
        }

        ShowArtifact(blueprints[selected]);
    }

    private void OnDestroy()
        {
            Messenger.RemoveListener("ITEM_INVENTORY_UPDATED", OnInventoryUpdated);
        }
    public void RefreshData(){
            Managers.Item.getItems();
    }

    private void OnInventoryUpdated()
        {
        // Redraws the shown blueprint so its resource icons switch between dim and bright to match
        // the new owned counts.
        if(_blueprint != null){
            ShowArtifact(_blueprint);
        }
            _dirty = true;
        }

    public void ShowArtifact(Tyrant.Data.Blueprint blueprint){
        _blueprint = blueprint;
        cardSlot.LoadCard(_blueprint.card);
        cardSlot.CloseDetail();
        cardSlot.Show();
        itemPicture.gameObject.SetActive(false);

        // Every slot is enabled here; the loop below then hides the slots past the blueprint's
        // resource count.
        foreach(tk2dSprite it in items){
            it.gameObject.SetActive(true);
        }

        completeButton.gameObject.SetActive(true);

        var numResources = _blueprint.resources.Count;
        // There are eight slots at most, so a blueprint with more resources shows only its first
        // eight. resources[i].Key is used as the item ID.
        for(int i = 0; i < 8; i++){
            if(i < numResources){
                var res = Managers.Item.GetItemByID(_blueprint.resources[i].Key);
                Managers.Sprite.SwapSprite(items[i], TSprite.UI, res.picture);
                items[i].gameObject.SetActive(true);

                int numOwned = Managers.Item.GetNumOwned(res.ID);
                // Resources the player owns none of are drawn at 35% alpha.
                if(numOwned == 0){
                    items[i].color = new Color(1f,1f,1f,0.35f);
                }else{
                    items[i].color = new Color(1f,1f,1f,1f);
                }

            }else{
                items[i].gameObject.SetActive(false);
            }
        }
    }

    public void HideArtifact(){
        cardSlot.Hide();
        itemPicture.gameObject.SetActive(false);

        foreach(tk2dSprite it in items){
            it.gameObject.SetActive(false);
        }

        completeButton.gameObject.SetActive(false);
    }

    public void CompleteTapped(){
        Managers.Audio.PlaySound(buttonTappedSound);
        // Crafts the blueprint last passed to ShowArtifact.
        Managers.Store.CraftItem(_blueprint.ID);
    }

}
