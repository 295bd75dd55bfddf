using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class ItemMapper : IDataMapper {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("item")) {
        var item = Map (obj as XmlElement) as Item;
        models.Add (item);
      }
      return models;
    }

    public GameModel Map (XmlElement element) {
      // The picture and large_picture elements are read into separate fields. The description
      // element fills Desc.
      return new Item {
        ID = element.NodeToInt ("id"),
        Name = element.NodeToString ("name"),
        Desc = element.NodeToString ("description"),
        picture = element.NodeToString ("picture"),
        pictureLG = element.NodeToString ("large_picture"),
        giveCard = element.NodeToInt("give_card")
      };
    }
    #endregion

  }
}
