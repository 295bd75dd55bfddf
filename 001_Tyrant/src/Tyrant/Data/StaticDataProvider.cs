/*
 * Serves a list of models mapped from an XML string by a mapper type, with lookup by ID.
 */
using System.Collections.Generic;
using System.Linq;

using Tyrant.Utils;

namespace Tyrant.Data
{
    public class StaticDataProvider<TModel, TMapper> : IDataProvider<TModel>
        where TModel : GameModel
        where TMapper : IDataMapper, new()
    {
        private List<TModel> _dataSource;
        private readonly string _xmlData;

        public StaticDataProvider(string xmlData)
        {
            _xmlData = xmlData;

            // Called here so SelectAll and FindByID have data right after construction.
            Refresh();
        }

        public List<TModel> SelectAll()
        {
            return _dataSource;
        }

        public TModel FindByID(int id)
        {
            // Returns the first match, or null when no model has that ID.
            return _dataSource.Find(o => o.ID == id);
        }

        public void Refresh()
        {
            var model = new TMapper();

            var xmlDoc = _xmlData.ToXmlDoc();

            _dataSource = model.Map(xmlDoc).Cast<TModel>().ToList();
        }
    }
}
