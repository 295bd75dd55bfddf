using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class CodexCategoryMapper : IDataMapper {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("category")) {
        var item = Map (obj as XmlElement) as CodexCategory;
        models.Add (item);
      }
      return models;
    }

    public GameModel Map (XmlElement element) {
      // A category is flat: only id, name and picture are read, with no child elements.
      return new CodexCategory {
        ID = element.NodeToInt ("id"),
        Name = element.NodeToString ("name"),
		picture = element.NodeToString ("picture")
      };
    }
    #endregion

  }
}
