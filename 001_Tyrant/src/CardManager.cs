/*
 * Loads the static card tables and answers lookups on them. Cards, card sets, skill types and unit
 * types are parsed from the card data, and card levels from the level data. Parsing runs in a
 * coroutine that yields a frame between tables, and the status becomes Started only after all of
 * them are built, so lookups made earlier find null providers or lists. Other methods build
 * owned-card lists, walk upgrade chains and format skill text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Card Manager")]
public class CardManager : GameManager {
	private List<Card> _Cards;
	private List<CardSet> _CardSets;
    private List<SkillType> _SkillTypes;
    private List<UnitType> _UnitTypes;
    private List<CardLevel> _CardLevels;

	private StaticDataProvider<Card, CardMapper> _CardDS;
	private StaticDataProvider<CardSet, CardSetMapper> _CardSetDS;
    private StaticDataProvider<SkillType, SkillTypeMapper> _SkillTypeDS;
    private StaticDataProvider<UnitType, UnitTypeMapper> _UnitTypeDS;
    private StaticDataProvider<CardLevel, CardLevelMapper> _CardLevelDS;
	
	public override void Startup() {
		StartCoroutine(LoadData(Managers.Data.CardsData, Managers.Data.LevelsData, OnDataLoaded));
	}
	
	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Each yield spreads the parsing over several frames. Any table that comes back null is
	/// replaced with an empty list, so the list fields are never null once loading finishes.
	/// </summary>
	private IEnumerator LoadData(string cardData, string levelData, Callback callback) {
		Debug.Log("card data starting to load...");
		yield return 0;

		_CardDS = new StaticDataProvider<Card, CardMapper>(cardData);
		_Cards = _CardDS.SelectAll() ?? new List<Card>();
		yield return 0;

		_CardSetDS = new StaticDataProvider<CardSet, CardSetMapper>(cardData);
		_CardSets = _CardSetDS.SelectAll() ?? new List<CardSet>();
		yield return 0;

        _SkillTypeDS = new StaticDataProvider<SkillType, SkillTypeMapper>(cardData);
        _SkillTypes = _SkillTypeDS.SelectAll() ?? new List<SkillType>();
        yield return 0;

        _UnitTypeDS = new StaticDataProvider<UnitType, UnitTypeMapper>(cardData);
        _UnitTypes = _UnitTypeDS.SelectAll() ?? new List<UnitType>();
        yield return 0;

        _CardLevelDS = new StaticDataProvider<CardLevel, CardLevelMapper>(levelData);
        _CardLevels = _CardLevelDS.SelectAll() ?? new List<CardLevel>();
        yield return 0;

		callback();
	}

	private void OnDataLoaded() {
        Debug.Log("cards loaded");
		_status = TManagerStatus.Started;
	}

	public List<Card> GetAllCards() {
		return _Cards ?? new List<Card>();
	}

	public Card GetCardByID(int cardID) {
		return _CardDS.FindByID(cardID);
	}

    public SkillType GetSkillTypeByID(string skillTypeID) {
        return _SkillTypes.FirstOrDefault(st => st.SkillTypeID == skillTypeID);
    }

    public UnitType GetUnitTypeByID(int unitTypeID) {
        return _UnitTypeDS.FindByID(unitTypeID);
    }

	/// <summary>
	/// With ignoreInventory, an owned card is added once; otherwise it is added Quantity times. For
	/// example, Quantity 3 gives 1 or 3 entries. A quantity of 0 adds nothing either way, and IDs
	/// with no matching card are skipped.
	/// </summary>
	public List<Card> BuildFromCardData(List<ServiceCardData> cardDataList, bool ignoreInventory ) {
		List<Card> cards = new List<Card>();
		foreach(ServiceCardData data in cardDataList) {
			Card card = GetCardByID(data.CardID);
			if(card != null) {
			    if(ignoreInventory && data.Quantity > 0) {
					cards.Add(card);
				} else {
					for(int i = 0; i < data.Quantity; i++) {
						cards.Add(card);
					}
                }
            }
        }
		return cards;
    }

    public CardLevel GetCardLevel(Card card) {
        // Both level and rarity must match; the first such row wins, and null is returned when
        // none matches.
        return _CardLevels.FirstOrDefault(cl => cl.Level == card.Level && cl.Rarity == card.Rarity);
    }

    /// <summary>
    /// The next upgrade is the first card whose UpgradeParentID points to this card, or null if
    /// there is none.
    /// </summary>
    public Card GetNextCardUpgrade (Card card) {
        return _Cards.FirstOrDefault(c => c.UpgradeParentID == card.ID);
    }

    /// <summary>
    /// Follows UpgradeParentID links back from the given card until it reaches a card whose
    /// ParentID equals its own ID, and includes that card last. For example, 30→20→10, with 10 as
    /// the base, returns [30, 20, 10].
    /// </summary>
    public ArrayList GetPrevUpgrades (int card_id) {
        ArrayList result = new ArrayList();
        Card card = GetCardByID (card_id);
        while(card.ParentID != card.ID) {
            result.Add(card.ID);
            card = GetCardByID (card.UpgradeParentID);
        }
        result.Add(card.ID);
        return result;
    }

    /// <summary>
    /// For example, skill "Strike" with All == 1, unit type "Raider" and X == 2 gives "Strike All
    /// Raider 2". When X is 0, the text ends in a trailing space.
    /// </summary>
    public string GetSkillDisplay(int cardID, string skillID) {
        Card card = GetCardByID(cardID);
        SkillType skill = GetSkillTypeByID(skillID);
        if (card == null || skill == null) {
            Debug.LogError("unknown card and skill display. card id: " + cardID + ", skill id: " + skillID);
            return string.Empty;
        }
        CardSkill cardSkill = card.Skills.FirstOrDefault(cs => cs.SkillID == skillID);
        if (cardSkill == null) {
            return string.Empty;
        }
        UnitType ut = GetUnitTypeByID(cardSkill.Y) ?? new UnitType();
        string damageSType = string.Empty;
        if (cardSkill.S != null) {
            SkillType st = GetSkillTypeByID(cardSkill.S);
            if(st) {
                damageSType = st.Name;
            }
        }
        return string.Format("{0}{1}{2}{3} {4}", skill.Name, cardSkill.All == 1 ? " All" : string.Empty, " " + ut.Name, damageSType, cardSkill.X > 0 ? cardSkill.X.ToString() : string.Empty);
    }

	/// <summary>
	/// Set IDs of 0 or less are never treated as visible.
	/// </summary>
	public bool IsVisibleSet(int setID) {
		if(setID > 0) {
			return _CardSetDS.FindByID(setID).Visible;
		}
		return false;
	}
}
