using System.Xml;
using UnityEngine;

namespace Tyrant.Utils
{
    /// <summary>
    /// Parses the static data XML, either downloaded text or a bundled text asset.
    /// </summary>
    public static class XMLParser
    {
        public static XmlDocument ToXmlDoc(this string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        public static XmlDocument ToXmlDoc(TextAsset textAsset)
        {
            return textAsset.text.ToXmlDoc();
        }
    }
}
