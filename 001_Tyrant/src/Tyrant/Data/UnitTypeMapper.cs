/*
 * Reads each unitType under the root into a UnitType, taking the ID, name and image from child
 * elements.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class UnitTypeMapper : IDataMapper
{
    public UnitTypeMapper()
    {
    }
		
    #region IDataMapper implementation
    /// <summary>
    /// Each result is cast to UnitType before it is added. SelectNodes yields only element nodes,
    /// so the XmlElement cast succeeds.
    /// </summary>
    public List<GameModel> Map (XmlDocument doc)
    {
        List<GameModel> units = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("unitType")) {
            units.Add(Map(node as XmlElement) as UnitType);
        }
        return units;
    }
    public GameModel Map (XmlElement element)
    {
        return new UnitType
        {
            ID = element.NodeToInt("id"),
            Name = element.NodeToString("name"),
            Image = element.NodeToString("image")
        };
    }
    #endregion
}
