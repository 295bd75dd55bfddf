using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;
namespace Tyrant.Data
{
	public class CardSetMapper : IDataMapper {
		#region IDataMapper implementation
		public List<GameModel> Map (XmlDocument doc) {
			var models = new List<GameModel> ();
			// Root children are named cardSet in camel case, unlike the other mappers' element
			// names.
			foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("cardSet")) {
				models.Add (Map (obj as XmlElement) as CardSet);
			}
			return models;
		}
		
		public GameModel Map (XmlElement element) {
			var item = new CardSet ();
			item.ID = element.NodeToInt("id");
			item.Name = element.NodeToString ("name");
			// The picture element fills Icon.
			item.Icon = element.NodeToString ("picture");
			item.Visible = element.NodeToBool ("visible");
			return item;
		}
		
		#endregion
	}
}
