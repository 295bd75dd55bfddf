/*
 * Reads each reinforce_group under the root into a ReinforceGroup keyed by its commander_id,
 * collecting the text of each card child as a card ID.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class ReinforceMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> reinforceGroups = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("reinforce_group")) {
            ReinforceGroup model = Map(node as XmlElement) as ReinforceGroup;
            reinforceGroups.Add(model);
        }
        return reinforceGroups;
    }

    public GameModel Map(XmlElement element) {

        ReinforceGroup reinforceGroup= new ReinforceGroup();
        reinforceGroup.ID = element.NodeToInt("commander_id");
        reinforceGroup.cards= new List<int>();
        foreach (XmlNode node in element.SelectAllNodes("card"))
		{
            // 0 is passed as the default value when reading the card element's own text.
            reinforceGroup.cards.Add(node.OwnNodeToInt(0));
        }
        return reinforceGroup;
    }
}
