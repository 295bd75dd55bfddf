/*
 * Mission data as MissionMapper reads it: map placement, costs and payouts, speech before and
 * after completion, the enemy deck, star rewards and combat visuals. MissionReward groups the
 * gold, card IDs and stars of one rewards block.
 */
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data;

public class Mission : GameModel
{
    public Mission()
    {
    }

    public string Picture { get; set; }

    public int LocationID { get; set; }

    public int NumToComplete { get; set; }

    public int X { get; set; }

    public int Y { get; set; }

    public int XP { get; set; }

    public int Energy { get; set; }

    public int Money { get; set; }

    public int ItemID { get; set; }

    public int CommanderID { get; set; }

    public int MissionType { get; set; }

    public List<MissionSpeechLine> Speech { get; set; }

    public List<MissionSpeechLine> SpeechComplete { get; set; }

    public string Banter { get; set; }

    /// <summary>
    /// When MissionMapper fills this list, each card carries only its ID.
    /// </summary>
    public List<Card> Deck { get; set; }

    public List<MissionReward> Rewards { get; set; }

    public int ReqMissionID { get; set; }

    // combat details
    public string CombatBG { get; set; }

    public string Monster { get; set; }

    public bool FlipMonsterX { get; set; }

    public int DestinationID { get; set; }

    /// <summary>
    /// Needs Speech, Deck and Rewards to be non-null, as MissionMapper sets them. With only the
    /// default constructor they stay null, and this method throws.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "[Mission: Picture={0}, LocationID={1}, NumToComplete={2}, X={3}, Y={4}, XP={5}, Energy={6}, Money={7}, CommanderID={8}, Speech={9}, Banter={10}, Deck={11}, Rewards={12}, ReqMissionID={13}]",
            Picture, LocationID, NumToComplete, X, Y, XP, Energy, Money, CommanderID, Speech.Count, Banter, Deck.Count,
            Rewards.Count, ReqMissionID);
    }

}

public class MissionReward
{
    public MissionReward()
    {
    }

    public int Gold { get; set; }

    public List<int> Cards { get; set; }

    public List<MissionStar> Stars { get; set; }

    /// <summary>
    /// Shows only the first card ID and the first star, or "0" when a list is empty. Cards and
    /// Stars must both be non-null.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[CardReward: Gold={0}, Cards={1}, Stars={2}]", Gold,
            Cards.Count > 0 ? Cards[0].ToString() : "0", Stars.Count > 0 ? Stars[0].ToString() : "0");
    }
}
