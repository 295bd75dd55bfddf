/*
 * Grid cell for one battle report. It shows win or loss, the opponent's name, how long ago the
 * battle was, the rating change, sp, any item and the revenge button, and keeps the opponent's id
 * and the report time. Tapping battle first checks stamina, then protection, finding an existing
 * popup in the scene or instantiating one from the prefab. Only after those checks does it set up
 * a hunting combat against that opponent with the report's timestamp.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class ReportBox : GridElement 
{
	public tk2dSprite icon;
	public tk2dTextMesh nameLabel;
	public tk2dSprite itemIcon;
	public tk2dSprite spIcon;
	public tk2dTextMesh spText;
	public tk2dSprite trophyIcon;
	public tk2dTextMesh trophyText;
	public tk2dTextMesh timeLabel;
	public tk2dButton revengeButton;

	public AudioClip buttonTappedSound;

    public LoseProtectionPopup protectionPopup;
    public StaminaRefillPopup refillPopup;
	
	string user_id;
	string timestamp;
	
	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		
		ServiceReportData reportData = data as ServiceReportData;
		
		user_id = reportData.user_id;
		timestamp = reportData.time;
		
		if (reportData.victory)
        {
			Managers.Sprite.SwapSprite(icon, TSprite.UI, "icon_victory.png");
        }
        else
        {
			Managers.Sprite.SwapSprite(icon, TSprite.UI, "icon_loss.png");
        }
		
		nameLabel.text = reportData.name;
		
		// The report time is a seconds string: with game time 5000 and a report time of 4400, 600
		// seconds are formatted and followed by ago.
		timeLabel.text = FormatUtils.TimeConcise(Managers.GameTime.seconds - timestamp.ToInt()) + " ago";
		
		if (reportData.rating != 0)
		{
			trophyIcon.gameObject.SetActive(true);
			trophyText.gameObject.SetActive(true);
			
			// Positive ratings get a plus sign, so 12 shows +12. Negative values carry their own
			// minus, and zero hides the icon and text.
			trophyText.text = (reportData.rating > 0 ? "+" : string.Empty) + reportData.rating;
		}
		else
		{
			trophyIcon.gameObject.SetActive(false);
			trophyText.gameObject.SetActive(false);
		}
		
		if (reportData.sp != 0)
		{
			spIcon.gameObject.SetActive(true);
			spText.gameObject.SetActive(true);
			
			spText.text = reportData.sp + string.Empty;
		}
		else
		{
			spIcon.gameObject.SetActive(false);
			spText.gameObject.SetActive(false);
		}
		
		if (reportData.item > 0)
		{
			Item i = Managers.Item.GetItemByID(reportData.item);
			Managers.Sprite.SwapSprite(itemIcon, TSprite.UI, i.picture);
			itemIcon.gameObject.SetActive(true);
		}
		else
		{
			itemIcon.gameObject.SetActive(false);
		}

		revengeButton.gameObject.SetActive(reportData.revenge);
	}

	public void OnBattleButton()
    {
        Managers.Audio.PlaySound(buttonTappedSound);

        if (Managers.Player.Stamina < 1)
        {
            var foundRefillPopup = FindObjectOfType(typeof(StaminaRefillPopup));
            if (foundRefillPopup == null)
            {
                // The field then points at the live instance instead of the prefab, and later taps
                // find it through FindObjectOfType.
                refillPopup = Instantiate(refillPopup) as StaminaRefillPopup;
            }
            else
            {
                refillPopup = (StaminaRefillPopup)foundRefillPopup;
            }
            refillPopup.OpenPopup();
            return;
        }

		if (Managers.Player.isProtected())
		{
            var foundProtectionPopup = FindObjectOfType(typeof(LoseProtectionPopup));
            if (foundProtectionPopup == null)
            {
                protectionPopup = Instantiate(protectionPopup) as LoseProtectionPopup;
            }
            else
            {
                protectionPopup = (LoseProtectionPopup)foundProtectionPopup;
            }
            // The battle starts only after the player confirms losing protection.
            protectionPopup.OpenPopup(confirmBattle);
            return;
		}

        confirmBattle();
    }

    public void confirmBattle()
    {
        Managers.Combat.CombatType = TCombatType.Hunting;
        Managers.Combat.targetID = user_id;
        // The report's timestamp is passed along, whereas RivalBox sends an empty one.
        Managers.Combat.timestamp = timestamp;

        Managers.ScreenMgr.NavigateTo(TScreen.Battle);
    }
}
