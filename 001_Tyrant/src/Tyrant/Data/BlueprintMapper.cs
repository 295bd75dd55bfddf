using System;
using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data {
  public class BlueprintMapper : IDataMapper {
    #region IDataMapper implementation
    /// <summary>
    /// Each blueprint child of the root becomes one Blueprint, kept in document order.
    /// </summary>
    public List<GameModel> Map (XmlDocument doc) {
      var models = new List<GameModel> ();
      foreach (XmlNode obj in doc.DocumentElement.SelectNodes ("blueprint")) {
        var item = Map (obj as XmlElement) as Blueprint;
        models.Add (item);
      }
      return models;
    }

    
    public GameModel Map (XmlElement element) {
      var item = new Blueprint ();
      item.ID = element.NodeToInt ("id");
      item.card = element.NodeToInt ("card_id");
      // 0 is passed as the fallback, so a blueprint with no card_req element still maps.
      item.req = element.NodeToInt ("card_req", 0);

      item.resources = new List<KeyValuePair<int,int>> ();
      foreach (XmlNode node in element.SelectAllNodes ("resource")) {
        item.resources.Add (new KeyValuePair<int,int> (
          node.OwnAttributeToInt ("item_id"),
          node.OwnAttributeToInt ("number"))
        );
      }
      //Guarantee resource is sorted by ascending order of id
      item.resources.Sort (CompareKeys);
      return item;
    }

    /// <summary>
    /// Orders by item id only. List.Sort is not stable, so two resources with the same item id may
    /// come out in either order.
    /// </summary>
    private static int CompareKeys (KeyValuePair<int, int> a, KeyValuePair<int, int> b)
    {
      return a.Key.CompareTo (b.Key);
    }

    
    #endregion

  }
}
