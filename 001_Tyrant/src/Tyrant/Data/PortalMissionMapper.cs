/*
 * Maps portal elements instead of mission elements at the document root, then reuses
 * MissionMapper's per-element reading, so each portal becomes a Mission with the same fields.
 */
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data;

public class PortalMissionMapper : MissionMapper
{
	public override List<GameModel> Map(XmlDocument doc)
    {
        List<GameModel> missions = new List<GameModel>();

        foreach (XmlNode node in doc.DocumentElement.SelectNodes("portal")) {
            missions.Add(Map(node as XmlElement) as Mission);
        }
        return missions;
    }
}
