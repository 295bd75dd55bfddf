using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class LocationMapper : IDataMapper {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("location")) {
        models.Add (Map (obj as XmlElement) as Location);
      }
      return models;
    }

    
    public GameModel Map (XmlElement element) {
      return new Location {
        ID = element.NodeToInt ("id"),
        Name = element.NodeToString ("name"),
        MapBG = element.NodeToString ("mapBG"),
        EffectX = element.AttributeToInt ("effect", "x"),
        EffectY = element.AttributeToInt ("effect", "y"),
        Nav = element.NodeToString ("nav"),
        ReqMissionID = element.NodeToInt ("req")
      };
    }
    #endregion

  }
}
