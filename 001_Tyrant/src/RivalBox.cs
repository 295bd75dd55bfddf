/*
 * Swipeable card for one rival. It shows the rival commander's portrait with a row of level pips,
 * plus the rival's name, gold, sp, rating and first item, and darkens the card while it sits at
 * the side. Tapping the centred card opens the stamina refill popup, or the protection warning
 * with confirmBattle as its callback, or starts a hunting battle at once, and then plays a small
 * scale pulse. Six pips are created once and reused, and those beyond the commander's level count
 * are hidden.
 */
using UnityEngine;
using System.Collections;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class RivalBox : SwipeElement
{
	const int MAX_UPGRADE_LEVELS = 6;
	
	public tk2dSprite portrait;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	public tk2dSprite spIcon;
	public tk2dTextMesh spText;
	public tk2dSprite goldIcon;
	public tk2dTextMesh goldText;
	public tk2dSprite itemIcon;
	
	public tk2dSprite blackOut;
    
    public AudioClip buttonTappedSound;

	string user_id;

    public LoseProtectionPopup protectionPopup;
    public StaminaRefillPopup refillPopup;

	public string LevelIconOnSprite;
	public string LevelIconOffSprite;
	public Transform LevelIconsCenter;
	public tk2dSprite LevelIconTemplate;
	public Vector3 LevelIconOffset;
	
	tk2dSprite[] _levelIcons;

	public override void UpdateElement(int index, DataObject data)
	{
		_index = index;
		
		ServiceRivalData rivalData = data as ServiceRivalData;
		
		user_id = rivalData.user_id;

		Card card = Managers.Card.GetCardByID(rivalData.commander);
		
		// If the commander card isn't found, the portrait and pips keep what they showed for the
		// previous rival.
		if (card)
		{
			Managers.Sprite.SwapSprite(portrait, TSprite.Card, card.Picture);

			// totalLevels is upgrades plus one, so a card with 2 upgrades shows 3 pips, Level of
			// them lit.
			RefreshLevelIcons(card.Level, card.TotalUpgrades + 1);
		}		
		
		nameLabel.text = rivalData.name;
		
		if (rivalData.gold != 0)
		{
			goldIcon.gameObject.SetActive(true);
			goldText.gameObject.SetActive(true);
			
			goldText.text = rivalData.gold + string.Empty;
		}
		else
		{
			goldIcon.gameObject.SetActive(false);
			goldText.gameObject.SetActive(false);
		}
		
		if (rivalData.sp != 0)
		{
			spIcon.gameObject.SetActive(true);
			spText.gameObject.SetActive(true);
			
			spText.text = rivalData.sp + string.Empty;
		}
		else
		{
			spIcon.gameObject.SetActive(false);
			spText.gameObject.SetActive(false);
		}
		
		// The rating gets group separators, so 12345 shows as 12,345.
		trophyLabel.text = rivalData.rating.ToString("#,##0");

		if (rivalData.items.Count > 0)
		{
			Item i = Managers.Item.GetItemByID(rivalData.items[0].itemID);
			Managers.Sprite.SwapSprite(itemIcon, TSprite.UI, i.picture);
			itemIcon.gameObject.SetActive(true);
		}
		else
		{
			itemIcon.gameObject.SetActive(false);
		}
		
		if (_isSide)
        {
			blackOut.gameObject.SetActive(true);
        }
        else
        {
            blackOut.gameObject.SetActive(false);
        }
	}

	void CreateLevelIcons(int totalLevels)
	{
		_levelIcons = new tk2dSprite[totalLevels];
		
		for (int i = 0; i < totalLevels; i++)
		{
			var icon = (tk2dSprite)Instantiate(LevelIconTemplate);
			icon.transform.parent = LevelIconsCenter;
			Managers.Sprite.SwapSprite(icon, TSprite.UI, LevelIconOffSprite);
			_levelIcons[i] = icon;
		}
	}
	
	void RefreshLevelIcons(int currentLevel, int totalLevels)
	{
		// Pips are built on first use with room for the maximum and reused on every later update.
		if (_levelIcons == null || _levelIcons.Length == 0)
		{
			CreateLevelIcons(MAX_UPGRADE_LEVELS);
		}

		if (_levelIcons.Length == 0) return;
					
		LevelIconsCenter.localPosition = ScreenUtil.ToWholeVector(new Vector3((portrait.GetBounds().center.x + LevelIconOffset.x), LevelIconsCenter.localPosition.y, LevelIconsCenter.localPosition.z));

		// Pips are centred on LevelIconsCenter: with icon width 20 and 3 pips, offsetX is 30 + 10
		// = 40, so the point starts at -40 and the pips land at -20, 0 and 20.
		int iconWidth = (int)(_levelIcons[0].GetBounds().size.x * this.transform.localScale.x);
		int offsetX = iconWidth * totalLevels/2;
		offsetX += iconWidth/2;
		var point = new Vector3(-offsetX, 0, 0);

		int count = 1;
		foreach (var li in _levelIcons)
		{
			// count starts at 1 so it lines up with level numbers; pips past totalLevels are
			// hidden.
			if (count > totalLevels)
			{
				li.gameObject.SetActive(false);
				continue;
			}
			
			Managers.Sprite.SwapSprite(li, TSprite.UI, count <= currentLevel ? LevelIconOnSprite : LevelIconOffSprite);
			li.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(point.x + iconWidth, point.y, point.z));
			li.transform.localScale = this.transform.localScale;

			point = li.transform.localPosition;
			count++;

			li.gameObject.SetActive(true);
		}
	}

	public override void OnTapped()
	{
		if (_isSide) return;

        Managers.Audio.PlaySound(buttonTappedSound);

	    if (Managers.Player.Stamina < 1)
	    {
            refillPopup.OpenPopup();
	    }
		else if (Managers.Player.isProtected())
		{
            protectionPopup.OpenPopup(confirmBattle);
		}
		else
		{
			confirmBattle();
		}

        // The hashtable keeps the scale from before the 108% bump, so the tween shrinks the box
        // back to it over 0.1 seconds.
        var ht = new Hashtable();
        ht.Add("scale", transform.localScale);
        ht.Add("time", 0.1);
        iTween.ScaleTo(gameObject, ht);
        transform.localScale *= 1.08f;
	}

    public void confirmBattle()
    {
        Managers.Combat.CombatType = TCombatType.Hunting;
		Managers.Combat.targetID = user_id;
        // Unlike ReportBox, no report timestamp is sent.
        Managers.Combat.timestamp = string.Empty;

        Managers.ScreenMgr.NavigateTo(TScreen.Battle);
    }
}
