/*
 * Shows the commander list together with the player's promotion points, and updates the point
 * count on opening and after every store purchase response, whether it succeeded or failed.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Commander/Commanders Popup")]
public class CommandersPopup : Popup
{
    #region Public Fields
    
    public tk2dTextMesh pointsLabel;

    #endregion


    #region Public Methods

    // Opens the popup panel to show the commanders
    public void ShowCommanders()
    {
        OpenPopup();
        // Points are read after opening, so the label matches the player's current balance.
        UpdatePoints();
    }

    #endregion


    #region Private Methods

    private void UpdatePoints()
    {
        pointsLabel.text = Managers.Player.PromotionPoints.ToString();
    }

    #endregion

    #region View Events

    private void Awake()
    {
        Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
    }

    private void OnDestroy()
    {
        Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
    }

    private void OnPurchase(BuyResponse response)
    {
        UpdatePoints();
    }

    #endregion
}
