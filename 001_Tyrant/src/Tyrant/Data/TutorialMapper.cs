/*
 * Reads tutorial elements into Tutorial objects, giving each an ID, a name, completion flag
 * requirements and a list of steps. Each step has its own flag requirements, arrows and
 * highlights. Flag requirements take all four fields from attributes, and step contents keep
 * document order. A null document, or one with no root element, yields an empty list.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class TutorialMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> tutorials = new List<GameModel>();

        // Returning early here avoids calling SelectNodes on a null root element.
        if (doc == null || doc.DocumentElement == null) { return tutorials; }
        foreach (XmlNode node in doc.DocumentElement.SelectNodes("tutorial")) {
            tutorials.Add(Map(node as XmlElement) as Tutorial);
        }
        return tutorials;
    }

    public GameModel Map(XmlElement element) {
        Tutorial tutorial = new Tutorial();
        tutorial.ID = element.NodeToInt("id");
        tutorial.Name = element.NodeToString("name");

        tutorial.Completion = new List<TutorialFlaqReq>();
        // Completion flags are read only from the first <completion> child; without one there are
        // none.
        foreach(XmlNode req in element.SelectAllNodes("completion[1]/flagreq") ) {
            TutorialFlaqReq curReq = new TutorialFlaqReq {
                ID = req.OwnAttributeToString("id"),
                Key = req.OwnAttributeToString("key"),
                Value = req.OwnAttributeToString("value"),
                Popup = req.OwnAttributeToString("popup")
            };
            tutorial.Completion.Add(curReq);
        }

        tutorial.Steps = new List<TutorialStep>();
        foreach(XmlNode stepNode in element.SelectAllNodes("step")) {
            TutorialStep step = new TutorialStep();
            // Steps keep document order; step_id is read but the list is not sorted by it.
            step.ID = stepNode.NodeToInt("step_id");
            step.Message = stepNode.NodeToString("message");
            step.MessageConfirmRequired = stepNode.NodeToBool("confirm");
            step.Requirements = new List<TutorialFlaqReq>();
            // These requirements belong to this step and are kept apart from the tutorial's
            // Completion list.
            foreach (XmlNode reqNode in stepNode.SelectAllNodes("flagreq")) {
                TutorialFlaqReq req = new TutorialFlaqReq {
                    ID = reqNode.OwnAttributeToString("id"),
                    Key = reqNode.OwnAttributeToString("key"),
                    Value = reqNode.OwnAttributeToString("value"),
                    Popup = reqNode.OwnAttributeToString("popup")
                };
                step.Requirements.Add(req);
            }
            step.Arrows = new List<TutorialArrow>();
            foreach(XmlNode arrowNode in stepNode.SelectAllNodes("arrow")) {
                TutorialArrow arrow = new TutorialArrow {
                    ID = arrowNode.OwnAttributeToString("id"),
                    TargetID = arrowNode.OwnAttributeToString("target_id")
                };
                step.Arrows.Add(arrow);
            }
            step.Highlights = new List<TutorialHighlight>();
            foreach(XmlNode highlightNode in stepNode.SelectAllNodes("highlight")) {
                // A highlight carries only an id attribute.
                TutorialHighlight highlight = new TutorialHighlight {
                    ID = highlightNode.OwnAttributeToString("id"),
                };
                step.Highlights.Add(highlight);
            }
            tutorial.Steps.Add(step);
        }
        return tutorial;
    }
}
