/*
 * Builds Mission objects from mission XML. The document overload walks the root's mission
 * children, and the element overload reads one mission's child elements into fields and nested
 * lists. Both overloads are virtual, so a subclass can select different root children while
 * reusing the per-element mapping. Repeated container elements such as speech, deck and rewards
 * are all merged or appended in document order, not just the first one.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class MissionMapper : IDataMapper
{

    public virtual List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> missions = new List<GameModel>();

        // SelectNodes returns only element children named mission, so the XmlElement cast yields
        // an element for each node.
        foreach (XmlNode node in doc.DocumentElement.SelectNodes("mission")) {
            missions.Add(Map(node as XmlElement) as Mission);
        }
        return missions;
    }

    public virtual GameModel Map(XmlElement element) {

        Mission mission = new Mission();
        mission.ID = element.NodeToInt("id");
        mission.Name = element.NodeToString("name");
        mission.Picture = element.NodeToString("picture");
        mission.LocationID = element.NodeToInt("location_id");
        mission.NumToComplete = element.NodeToInt("num_to_complete");
        mission.X = element.NodeToInt("x");
        mission.Y = element.NodeToInt ("y");
        mission.CombatBG = element.NodeToString("combatBG");
        mission.Monster = element.NodeToString("monster");
        // flip_x is an attribute on the monster element, and only the value 1 sets the flag; any
        // other value leaves it false.
        mission.FlipMonsterX = element.AttributeToInt("monster", "flip_x") == 1;
        mission.DestinationID = element.NodeToInt("destination_id");
        mission.MissionType = element.NodeToInt("mission_type");

        mission.XP = element.NodeToInt("xp");
        mission.Energy = element.NodeToInt("energy");
        mission.Money = element.NodeToInt("money");
        mission.CommanderID = element.NodeToInt("commander");

        mission.Desc = element.NodeToString("desc");

        mission.Speech = new List<MissionSpeechLine>();
        // Lines from every speech block are flattened into one list in document order. Each line
        // takes its text from its own content, and a line without a commander attribute gets the 0
        // passed as the default.
        foreach (XmlNode node in element.SelectAllNodes("speech")) {
            foreach(XmlNode line in node.SelectAllNodes("line")) {
                MissionSpeechLine msg = new MissionSpeechLine {
                    CommanderID = line.OwnAttributeToInt("commander", 0),
                    Speech = line.OwnNodeToString(string.Empty)
                };
                mission.Speech.Add(msg);
            }
        }

        mission.SpeechComplete = new List<MissionSpeechLine>();
        // Uses the same flattening as Speech, for the lines shown when the mission is complete.
        foreach (XmlNode node in element.SelectAllNodes("speechComplete")) {
            foreach(XmlNode line in node.SelectAllNodes("line")) {
                MissionSpeechLine msg = new MissionSpeechLine {
                    CommanderID = line.OwnAttributeToInt("commander", 0),
                    Speech = line.OwnNodeToString(string.Empty)
                };
                mission.SpeechComplete.Add(msg);
            }
        }

        mission.Banter = element.NodeToString("banter");

        mission.Deck = new List<Card>();
        foreach (XmlNode node in element.SelectAllNodes("deck")) {
            // Each card of a deck entry becomes a bare Card with only ID set; the rest of its stats
            // are not filled in here.
            foreach (XmlNode card in node.SelectAllNodes("card")) {
                mission.Deck.Add(new Card{ID = card.OwnNodeToInt(0)});
            }
        }

        mission.Rewards = new List<MissionReward>();
        // Each rewards element becomes its own MissionReward, so a single mission can hold several
        // rewards.
        foreach (XmlNode node in element.SelectAllNodes("rewards")) {
            MissionReward reward = new MissionReward();
            reward.Gold = node.NodeToInt("gold");
            reward.Cards = new List<int>();

            // The item is stored on the mission, not on the reward. If several rewards blocks each
            // hold an item, the last one read wins.
            if(node.NodeToInt("item") > 0) {
                mission.ItemID = node.NodeToInt("item");
            }
            // Only a positive card ID is added, so each reward's Cards list holds zero or one
            // entry.
            if (node.NodeToInt("card") > 0) {
                reward.Cards.Add(node.NodeToInt("card"));
            }
            reward.Stars = new List<MissionStar>();
            foreach (XmlNode starNode in node.SelectAllNodes("star")) {
                MissionStar star = new MissionStar();
                star.ID = starNode.NodeToInt("id");
                star.Reqs = new List<MissionStarReq>();
                // Each req takes its type and amount from attributes on the req element itself,
                // not from child elements.
                foreach (XmlNode reqNode in starNode.SelectAllNodes("req")) {
                    MissionStarReq req = new MissionStarReq();
                    req.StarTypeID = reqNode.OwnAttributeToInt("type");
                    req.Amount = reqNode.OwnAttributeToInt("amount");
                    star.Reqs.Add(req);
                }
                reward.Stars.Add(star);
            }
            mission.Rewards.Add(reward);
        }
        mission.ReqMissionID = element.NodeToInt("req");

        return mission;
    }
}
