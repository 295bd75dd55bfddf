/*
 * Popup that fills the category list before opening and plays the tap sound after closing.
 */
using UnityEngine;

public class CodexPopup : Popup
{
    public CategoryList categoryList;
    
    public override void OpenPopup()
    {
        categoryList.ShowCategories();
        base.OpenPopup();
    }

    public override void CloseButtonTapped()
    {
        base.CloseButtonTapped();

        Managers.Audio.PlaySound(ButtonTappedSound);
    }
}
