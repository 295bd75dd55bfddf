/*
 * Card data model holding stats, rarity, faction type, set and skills, plus properties that derive
 * the card's kind, its rarity labels and a sort key from those fields. The kind comes only from ID
 * ranges, so the ID alone decides whether a card is a commander, structure, action or assault.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class Card : GameModel
{
    public Card()
    {
        Name = string.Empty;
        Skills = new List<CardSkill>();
    }

    public int Level { get; set; }

    public int ParentID { get; set; }

    public int UpgradeParentID { get; set; }

    public int TotalUpgrades { get; set; }

    public string Picture { get; set; }

    public int Attack { get; set; }

    public int Health { get; set; }

    public int Cost { get; set; }

    public int Reserve { get; set; }

    public bool IsUnique { get; set; }

    /// <summary>
    /// The ranges are half-open: IDs 1000–1999 are commanders, 2000–2999 structures and 3000–3999
    /// actions. Every other ID, below 1000 or from 4000 up, counts as assault, so each ID falls
    /// into exactly one kind.
    /// </summary>
    public bool IsCommander => ID >= 1000 && ID < 2000;

    public bool IsStructure => ID >= 2000 && ID < 3000;

    public bool IsAction => ID >= 3000 && ID < 4000;

    public bool IsAssault => ID < 1000 || ID >= 4000;

    public int FusionLevel { get; set; }

    public int Rarity { get; set; }


    /// <summary>
    /// This switch and the capitalized one below give different words for the same Rarity number,
    /// for example 2 is "uncommon" here but "Rare" below. Values outside 1–5 fall back to common in
    /// both.
    /// </summary>
    public string RarityDescription =>
        Rarity switch
        {
            1 => "common",
            2 => "uncommon",
            3 => "rare",
            4 => "legendary",
            5 => "vindicator",
            _ => "common",
        };

    public string RarityDescriptionCamelCase =>
        Rarity switch
        {
            1 => "Common",
            2 => "Rare",
            3 => "Epic",
            4 => "Legendary",
            5 => "Vindicator",
            _ => "Common",
        };

    public int GoldCost { get; set; }

    public int Type { get; set; }

    public int CardSet { get; set; }

    public List<CardSkill> Skills { get; set; }

    /// <summary>
    /// Only action cards have no health, and a Cost of zero means the card has no delay.
    /// </summary>
    public bool UsesHealth => !IsAction;

    public bool HasDelay => Cost > 0;

    /// <summary>
    /// Packs kind, rarity and faction into separate digit positions, so an ascending sort puts
    /// commanders last and then orders by rarity, faction and ID. Example: a commander with ID
    /// 1005, Rarity 3 and Imperial type gives 1000000 + 300000 + 2*10000 + 1005 = 1321005.
    /// </summary>
    public int SortField => (IsCommander ? 1000000 : 0) + Rarity * 100000 + FactionToSortID() * 10000 + ID;

    /// <summary>
    /// Gives the faction digit that SortField uses; any Type not listed maps to 6.
    /// </summary>
    private int FactionToSortID()
    {
        return Type switch
        {
            CardType.Imperial => 2,
            CardType.Raider => 3,
            CardType.Bloodthirsty => 1,
            CardType.Xeno => 5,
            CardType.Righteous => 4,
            _ => 6,
        };
    }

    /// <summary>
    /// Adds the card's own fields after the ID, Name and Desc text that GameModel produces.
    /// </summary>
    public override string ToString()
    {
        return base.ToString() +
               string.Format(
                   "[Card: Level={0}, UpgradeParentID={1}, Picture={2}, Attack={3}, Health={4}, Cost={5}, Reserve={6}, IsUnique={7}, Rarity={8}, GoldCost={9}, Type={10}, CardSet={11}, Skills={12}]",
                   Level, UpgradeParentID, Picture, Attack, Health, Cost, Reserve, IsUnique, Rarity, GoldCost, Type,
                   CardSet, Skills);
    }
}
