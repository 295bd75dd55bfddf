/*
 * Reads each star_type under the root into a StarType, filling in its id, name and desc from child
 * elements.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class StarTypeMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> models = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("star_type")) {
            StarType model = Map(node as XmlElement) as StarType;
            models.Add(model);
        }
        return models;
    }

    public GameModel Map(XmlElement element) {

        StarType starType = new StarType();
        starType.ID = element.NodeToInt("id");
        starType.Name = element.NodeToString("name");
        starType.Desc = element.NodeToString("desc");

        return starType;
    }
}
