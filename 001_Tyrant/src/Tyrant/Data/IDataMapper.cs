/*
 * Turns an XML document into a list of game models.
 */
using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Data
{
    public interface IDataMapper
    {
        List<GameModel> Map(XmlDocument doc);
    }
}
