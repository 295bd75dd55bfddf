/*
 * Card view that adds a title, a type description, an owned count, a new marker and a skill detail
 * panel on top of UICard. The detail text lists each skill with a description chosen by its
 * faction and all-targets fields. While the detail is open, the view can step through upgrade
 * levels. OpenDetail records the starting card ID and CloseDetail reloads that card, so level
 * browsing never lasts beyond the panel.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Tyrant.Data;
using TyrantIAP.Data;
using Tyrant.Session;
using Tyrant.Player.Data;
using Tyrant.Server.Data;

[AddComponentMenu("Tyrant/Combat/Inventory Card")]
public class InventoryCard : UICard {
    public tk2dTextMesh CardTitleSlot;
    public tk2dTextMesh CardDescriptionSlot;
    public tk2dTextMesh InventoryQuantitySlot;
    public tk2dSprite NewIconSlot;

    public tk2dSlicedSprite LevelIndicator;
    public tk2dButton NextLevelButton;
    public tk2dButton PrevLevelButton;
    public bool ShowLevelButtons;
	private int	oldCardID;

    public bool IsNew;

    /// <summary>
    /// Base setup runs only when Managers is ready, but the level indicator is hidden either way.
    /// </summary>
    protected override void Awake() {
        if (Managers.IsReady) {
            base.Awake();
        }
        SetLevelButtonsActive(false);
    }
    protected override void Start()
    {
        base.Start();
    }

    public override void Refresh(bool refreshAll = true)
    {
        base.Refresh(refreshAll);

        if (_CardData == null)
            return;

        if (refreshAll)
        {
            if (CardTitleSlot != null)
                CardTitleSlot.text = _CardData.Name;

            if (CardDescriptionSlot != null)
            {
                String UniqueString = _CardData.IsUnique ? "Unique " : String.Empty;
                String desc = UniqueString + GetCardTypeDescription(_CardData.Type);
                CardDescriptionSlot.text = desc;
            }
        }

        if (InventoryQuantitySlot != null)
        {
            // For example, quantity 3 shows "x3". The count is hidden at 1 or below, or when
            // ShowInventoryOwned is off.
            InventoryQuantitySlot.text = "x" + Quantity;
            InventoryQuantitySlot.gameObject.SetActive(ShowInventoryOwned && Quantity > 1);
        }

        if (NewIconSlot != null)
        {
            NewIconSlot.gameObject.SetActive(IsNew);
        }
    }

    /// <summary>
    /// Only LevelIndicator is toggled; the next and previous buttons are not touched here.
    /// </summary>
    public void SetLevelButtonsActive(bool active) {
        if (LevelIndicator) {
            LevelIndicator.gameObject.SetActive(active);
        }
    }

    protected override void RefreshDetail()
    {
        DetailSlot.CardTitle = _CardData.Name;

		String UniqueString = _CardData.IsUnique ? "Unique " : String.Empty;
        DetailSlot.CardDescription = UniqueString + _CardData.RarityDescriptionCamelCase + " " + GetCardTypeDescription(_CardData.Type);

        DetailSlot.Attack = _CardData.Attack.ToString();
        DetailSlot.Health = _CardData.Health.ToString();
        DetailSlot.InventoryQuantity = Quantity;

        StringBuilder sb = new StringBuilder();
        string desc;
        foreach (CardSkill skill in _CardData.Skills)
        {
            Tyrant.Data.SkillType type = Managers.Card.GetSkillTypeByID(skill.SkillID);
            // A Y above zero picks the faction text, or the all-faction text when All is nonzero.
            // Otherwise an All above zero picks DescAll, and everything else gets Desc. The type
            // name replaces " y " only when it has spaces on both sides, so "all y units" becomes
            // "all <type> units".
            if (skill.Y > 0 && skill.All == 0)
            {
                desc = type.DescFaction.Replace(" y ", " " + GetCardTypeDescription(skill.Y) + " ");
            }
            else if (skill.Y > 0)
            {
                desc = type.DescAllFaction.Replace(" y ", " " + GetCardTypeDescription(skill.Y) + " ");
            }
            else if (skill.All > 0)
            {
                desc = type.DescAll;
            }
            else
            {
                desc = type.Desc;
            }

            sb.Append(type.Name);
            sb.Append(":");
            sb.Append(" ");
            sb.Append(desc);
            // Each entry ends with two newlines, so the full text ends in a blank line.
            sb.Append("\n\n");
        }

        DetailSlot.Skills = sb.ToString();
    }

    public void OnNextLevelTapped() {
        Card nextCard = Managers.Card.GetNextCardUpgrade(Managers.Card.GetCardByID(CardID));
        // Nothing loads when there is no next upgrade or when it is the current card.
        if (nextCard && nextCard.ID != CardID) {
            LoadLeveledCard(nextCard);
        }
    }

    public void OnPrevLevelTapped() {
        ArrayList upgrades = Managers.Card.GetPrevUpgrades(CardID);
        // Loads the card at index 1 of the list, and only when the list holds more than one entry.
        if (upgrades.Count > 1) {
            LoadLeveledCard(Managers.Card.GetCardByID((int)upgrades[1]));
        }
    }

    public void LoadLeveledCard(Card card) {
        base.LoadCard(card);
    }

    public override void LoadCard(Card card)
    {
            base.LoadCard(card);
    }

    public override void OpenDetail() {
       // Zero means no card is recorded, so stepping through levels and reopening keeps the first
       // ID.
       if(oldCardID == 0)
	       oldCardID = CardID;
        DetailSlot.gameObject.SetActive(false);
        base.OpenDetail();
        if (ShowLevelButtons) {
            SetLevelButtonsActive(true);
        }
    }

    public override void CloseDetail() {
		// Restores the card shown before level browsing when the detail was open and the ID has
		// changed.
		if(_isDetailOpen && oldCardID != CardID)
			base.LoadCard(Managers.Card.GetCardByID(oldCardID));	

		oldCardID = 0;
        base.CloseDetail();
        SetLevelButtonsActive(false);
    }
}
