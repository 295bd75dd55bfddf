using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class CodexEntryMapper : IDataMapper {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("codex")) {
        var item = Map (obj as XmlElement) as CodexEntry;
        models.Add (item);
      }
      return models;
    }

    public GameModel Map (XmlElement element) {
      // The text element fills Desc, and mission_req fills requireMission.
      return new CodexEntry {
        ID = element.NodeToInt ("id"),
        Name = element.NodeToString ("name"),
        Desc = element.NodeToString("text"),
        category = element.NodeToInt("category"),
        requireMission = element.NodeToInt("mission_req")
      };
    }
    #endregion

  }
}
