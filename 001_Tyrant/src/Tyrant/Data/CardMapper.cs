using System;
using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class CardMapper : IDataMapper {
    #region IDataMapper implementation
    /// <summary>
    /// Each unit is flattened into its base card followed by one card per upgrade. For example, a
    /// unit with 2 upgrades yields 3 models, all with TotalUpgrades 2.
    /// </summary>
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("unit")) {
        var item = Map (obj as XmlElement) as Card;
        item.TotalUpgrades = obj.SelectNodes ("upgrade").Count;
        models.Add (item);
        // Upgrades chain from the card before them, not from the base card, so a value set on
        // upgrade 1 carries into upgrade 2.
        Card previousCard = item;
        foreach (XmlNode upgradeObj in obj.SelectNodes("upgrade"))
        {
          var upgradedCard = MapUpgrade (item, previousCard, upgradeObj as XmlElement);
          upgradedCard.TotalUpgrades = item.TotalUpgrades;
          models.Add (upgradedCard);
          previousCard = upgradedCard;
        }
      }
      return models;
    }

    
    public GameModel Map (XmlElement element) {
      var item = new Card ();
      item.ID = element.NodeToInt ("id");
      // The base card is its own parent, and every upgrade in its chain points ParentID at it.
      item.ParentID = item.ID;
      item.Name = element.NodeToString ("name");
      // The base card is always level 1. Upgrades default to the previous level plus 1, so levels
      // run 1, 2, 3 unless given.
      item.Level = 1;
      item.Picture = element.NodeToString ("picture");
      item.Attack = element.NodeToInt ("attack");
      item.Health = element.NodeToInt ("health");
      item.Cost = element.NodeToInt ("cost");
      item.Reserve = element.NodeToInt ("reserve");
      item.FusionLevel = element.NodeToInt ("fusion_level");
      item.Rarity = element.NodeToInt ("rarity");
      item.IsUnique = element.NodeToBool ("unique");
      item.GoldCost = element.NodeToInt ("gold_cost");
      item.Type = element.NodeToInt("type");
      item.CardSet = element.NodeToInt("set");
      item.Skills = new List<CardSkill> ();

      foreach (XmlNode node in element.SelectAllNodes ("skill")) {
        item.Skills.Add (new CardSkill {
          SkillID = node.OwnAttributeToString ("id"),
          X = node.OwnAttributeToInt ("x"),
          Y = node.OwnAttributeToInt ("y"),
          S = node.OwnAttributeToString ("s"),
          All = node.OwnAttributeToInt("all")
        });
      }
      return item;
    }

    /// <summary>
    /// Any field missing from the upgrade element falls back to the previous step's value. Name and
    /// FusionLevel always come from the base card.
    /// </summary>
    private Card MapUpgrade(Card parentCard, Card prevUpgrade, XmlElement element) {
      var item = new Card ();
      item.ParentID = parentCard.ID;
      item.UpgradeParentID = prevUpgrade.ID;
      item.ID = element.NodeToInt ("card_id");
      item.Name = parentCard.Name;
      item.Level = element.NodeToInt ("level", prevUpgrade.Level + 1);
      item.Picture = element.NodeToString ("picture", prevUpgrade.Picture);
      item.Attack = element.NodeToInt ("attack", prevUpgrade.Attack);
      item.Health = element.NodeToInt ("health", prevUpgrade.Health);
      item.Cost = element.NodeToInt ("cost", prevUpgrade.Cost);
      item.Reserve = element.NodeToInt ("reserve", prevUpgrade.Reserve);
      item.FusionLevel = parentCard.FusionLevel;
      item.Rarity = element.NodeToInt ("rarity", prevUpgrade.Rarity);
      item.IsUnique = element.NodeToBool ("unique", prevUpgrade.IsUnique);
      item.GoldCost = element.NodeToInt ("gold_cost", prevUpgrade.GoldCost);
      item.Type = element.NodeToInt ("type", prevUpgrade.Type);
      item.CardSet = element.NodeToInt("set", prevUpgrade.CardSet);
      var newSkillNodeList = element.SelectAllNodes ("skill");
      // Any skill element replaces all inherited skills; they are not merged. Without one, the
      // list is shared by reference with the previous card, so changing it changes every card that
      // shares it.
      if (newSkillNodeList.Count > 0) {
        item.Skills = new List<CardSkill> ();
        foreach (XmlNode node in newSkillNodeList) {
          var skillID = node.OwnAttributeToString ("id");
          item.Skills.Add (new CardSkill {
            SkillID = skillID,
            X = node.OwnAttributeToInt ("x"),
            Y = node.OwnAttributeToInt ("y"),
            S = node.OwnAttributeToString ("s"),
            All = node.OwnAttributeToInt("all")
          });
        }
      }
      else
      {
        //Set the skills of the prev upgrade for if there is no new skill element in xml
        item.Skills = prevUpgrade.Skills; 
      }
      return item;
    }

    private void RemoveExistingSkill(List<CardSkill> skills, string skillID)
    {
      // Walks backwards so RemoveAt does not shift unvisited items. Every match is removed, not
      // just the first.
      for (var i = skills.Count - 1; i >= 0; i--) {
        if (skills[i].SkillID == skillID)
        {
          skills.RemoveAt(i);
        }
      }
    }
    #endregion

  }
}
