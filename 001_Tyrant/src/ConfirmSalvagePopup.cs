using UnityEngine;

/// <summary>
/// Asks before a salvage, showing the salvage points it gives. Its OK and Cancel buttons go to
/// SalvagePanel.SalvageConfirmTapped and SalvageCancelTapped, which close it.
/// </summary>
public class ConfirmSalvagePopup : Popup
{
    public void OpenPopup(int salvageAmount)
    {
        DetailText = "Salvaging this card gives " + salvageAmount + " salvage points.";
        OpenPopup();
    }
}
