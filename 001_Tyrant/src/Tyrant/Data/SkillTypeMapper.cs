/*
 * Reads each skillType under the root into a SkillType, mostly from child elements of the same
 * name.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class SkillTypeMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> models = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("skillType")) {
            SkillType model = Map(node as XmlElement) as SkillType;
            models.Add(model);
        }
        return models;
    }

    public GameModel Map(XmlElement element) {

        SkillType result = new SkillType();
        // The id is kept as a string in SkillTypeID, so the integer ID inherited from GameModel is
        // left unset.
        result.SkillTypeID = element.NodeToString("id");
        result.Name = element.NodeToString("name");
        result.Desc = element.NodeToString("desc");
        result.DescAll = element.NodeToString("desc_all");
        result.DescFaction = element.NodeToString("desc_faction");
        result.DescAllFaction = element.NodeToString("desc_all_faction");
        result.Anim = element.NodeToString("anim");
        // flipY is an attribute on the anim element. The cost and passive values below are both
        // attributes of a single cardValue element.
        result.AnimFlipY = element.AttributeToBool("anim", "flipY");
        result.TargetAnim = element.NodeToString("target_anim");
        result.LoopAnim = element.NodeToString("loop_anim");
        result.Sound = element.NodeToString("sound");
        result.CardValueCost = element.AttributeToString("cardValue", "cost");
        result.CardValuePassive = element.AttributeToString("cardValue", "passive");

        return result;
    }
}
