using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data
{
  public class GuideMapper : IDataMapper
  {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      // A null document or one with no root yields an empty list instead of being read.
      if (doc == null || doc.DocumentElement == null)
        return models;
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("guide")) {
        models.Add (Map (obj as XmlElement) as Guide);
      }
      return models;
    }

    
    public GameModel Map (XmlElement element) {
      var item = new Guide ();
      item.ID = element.NodeToInt ("id");
      item.Name = element.NodeToString ("name");

      item.Triggers = new List<TutorialFlaqReq> ();
      // Triggers come only from flagreq elements under the first trigger element. They have the
      // same shape as step requirements.
      foreach (XmlNode node in element.SelectSingleNode("trigger").SelectAllNodes ("flagreq")) {
        var requirement = new TutorialFlaqReq {
          ID = node.OwnAttributeToString ("id"),
          Key = node.OwnAttributeToString ("key"),
          Value = node.OwnAttributeToString ("value"),
          Popup = node.OwnAttributeToString ("popup")
        };
        item.Triggers.Add(requirement);
      }

      item.Steps = new List<TutorialStep> ();
      // Steps stay in document order, and their ID comes from step_id, not from position.
      foreach (XmlNode node in element.SelectAllNodes ("step")) {
        var step = new TutorialStep ();
        step.ID = node.NodeToInt ("step_id");
        step.Message = node.NodeToString ("message");
        step.MessageConfirmRequired = node.NodeToBool("confirm");

        // Every step gets fresh requirement, arrow and highlight lists, so a step without such
        // elements has empty lists, not null.
        step.Requirements = new List<TutorialFlaqReq> ();
        foreach (XmlNode reqNode in node.SelectAllNodes ("flagreq")) {
          var requirement = new TutorialFlaqReq {
            ID = reqNode.OwnAttributeToString ("id"),
            Key = reqNode.OwnAttributeToString ("key"),
            Value = reqNode.OwnAttributeToString ("value"),
            Popup = reqNode.OwnAttributeToString ("popup")
          };
          step.Requirements.Add (requirement);
        }

        step.Arrows = new List<TutorialArrow> ();
        foreach (XmlNode arrowNode in node.SelectAllNodes ("arrow")) {
          var arrow = new TutorialArrow {
            ID = arrowNode.OwnAttributeToString ("id"),
            TargetID = arrowNode.OwnAttributeToString ("target_id")
          };
          step.Arrows.Add(arrow);
        }

        step.Highlights = new List<TutorialHighlight> ();
        foreach (XmlNode highlightNode in node.SelectAllNodes ("highlight")) {
          var highlight = new TutorialHighlight {
            ID = highlightNode.OwnAttributeToString ("id"),
          };
          step.Highlights.Add (highlight);
        }

        item.Steps.Add (step);
      }
      return item;
    }
    
    #endregion

  }
}
