/*
 * Reads each update child of the root into a NewsUpdate, taking the ID, date, title, picture and
 * text from child elements.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class NewsUpdateMapper : IDataMapper
{

    public List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> updates = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("update")) {
            updates.Add(Map(node as XmlElement) as NewsUpdate);
        }
        return updates;
    }

    public GameModel Map(XmlElement element) {

        NewsUpdate model = new NewsUpdate();
        model.ID = element.NodeToInt("id");
        model.Date= element.NodeToString("date");
        model.Title = element.NodeToString("title");
        // XML element names are case-sensitive, so only a capitalized Picture element is read
        // here, unlike the lowercase names around it.
        model.Picture = element.NodeToString("Picture");
        model.Text = element.NodeToString("text");

        return model;
    }
}
