using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class CardLevelMapper : IDataMapper {
    #region IDataMapper implementation
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("card_level")) {
        models.Add(Map (obj as XmlElement) as CardLevel);
      }
      return models;
    }

    
    /// <summary>
    /// One card_level element gives one CardLevel, with level, rarity, salvage and sp_cost read as
    /// plain ints.
    /// </summary>
    public GameModel Map (XmlElement element) {
      var item = new CardLevel ();
      item.Level = element.NodeToInt ("level");
      item.Rarity = element.NodeToInt ("rarity");
      item.Salvage = element.NodeToInt ("salvage");
      item.SPCost = element.NodeToInt ("sp_cost"); 
      var tokenNode = element.SelectSingleNode ("token_cost");
      // token_cost is optional. When it is absent, ItemCost is left unset rather than given a
      // placeholder.
      if (tokenNode != null)
      {
        item.ItemCost = new KeyValuePair<int, int> (
          tokenNode.OwnAttributeToInt ("item_id"),
          tokenNode.OwnAttributeToInt ("amount"));
      }
      return item;
    }
    
    #endregion

  }
}
