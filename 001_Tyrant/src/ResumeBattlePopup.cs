/// <summary>
/// A popup whose yes and no buttons both play the tap sound and then close it.
/// </summary>
public class ResumeBattlePopup : Popup {
    private void Start() {
    }

    public void OpenPopup(StoreController controller, string name, string desc, int goldPrice, int warBondPrice) {
        base.OpenPopup();
    }
    
    public void YesTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        
        ClosePopup();
    }
    
    public void NoTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        
        // Close our popup.
        ClosePopup();
    }
}
