using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
	//The XML files are laid out the same, just with different root level names.
	public class LockedMissionMapper : MissionMapper 
	{
		#region IDataMapper implementation
		/// <summary>
		/// Only the root child name differs. Each lockedMission element goes through the inherited
		/// mission element mapping.
		/// </summary>
		public override List<GameModel> Map (XmlDocument doc) {
			var models = new List<GameModel> ();
			foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("lockedMission")) {
				models.Add (Map (obj as XmlElement) as Mission);
			}
			return models;
		}
		#endregion

	}
}
