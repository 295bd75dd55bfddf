/*
 * Grid row showing one reinforcement card. UpdateElement builds a scaled card visual on first use,
 * then reloads it with each new card and hides the plain item picture. AttachButton can turn a
 * child object into a tap target that sends "onItemTapped" back to this box.
 */
using UnityEngine;
using Tyrant.Data;

public class ReinforcementBox : GridElement
{
    #region Protected Fields
    
    protected InventoryCard _cardDetail;
    protected Card          _card;
    
    #endregion


    #region Public Fields
    
    public InventoryCard    cardTemplate;
    public tk2dSprite       itemPicture;
    public tk2dTextMesh     nameLabel;
    public AudioClip        itemButtonSound;
    public float            cardScale = 0.7f;

    #endregion


    #region Public Methods

    // Use this to update the row with the new data
    public override void UpdateElement(int index, Tyrant.Utils.DataObject data)
    {
        _index  = index;
        // The data is expected to be a Card, which LoadCard then displays.
        _card   = data as Card;
        
        // The visual is created once and reused on every update of this box.
        CreateCardDetail();

        _cardDetail.CloseDetail();
        _cardDetail.LoadCard(_card);
        _cardDetail.Show();

        // The card visual replaces the item picture, so the picture is always hidden.
        itemPicture.gameObject.SetActive(false);
    }

    #endregion


    #region Private Methods

    protected void CreateCardDetail()
    {
        if (_cardDetail == null)
        {
            _cardDetail                 = Instantiate(cardTemplate) as InventoryCard;
            _cardDetail.ShowInventoryOwned  = false;
            _cardDetail.transform.parent    = gameObject.transform;
            // With cardScale 0.7 the card sits at (-56, -77, -1) relative to the box, so offset
            // and size scale together.
            _cardDetail.transform.localPosition = new Vector3(-80 * cardScale, -110 * cardScale, -1f);
            _cardDetail.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
        }
    }

    protected void AttachButton(GameObject go)
    {
        // Returns early when a button is already present, so repeated calls add only one.
        if (go.GetComponent<tk2dButton>() != null)
            return;

        var button              = go.AddComponent<tk2dButton>();
        button.viewCamera       = Camera.main;
        // Empty sprite names and a target scale of 1 mean the button changes no sprite and does
        // not resize when pressed.
        button.buttonDownSprite = string.Empty;
        button.buttonUpSprite   = string.Empty;
        button.buttonPressedSprite = string.Empty;
        button.targetScale      = 1f;
        button.targetObject     = gameObject;
        button.messageName      = "onItemTapped";
    }

    #endregion
}
