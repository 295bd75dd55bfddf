/*
 * Reads values out of XML nodes and builds parameter dictionaries for analytics. The node and
 * attribute readers take an XPath selector or the node itself. They return a default (0, empty
 * string or false unless one is passed) only when the node or attribute is absent, and otherwise
 * convert the text with ToInt or ToBool. DataObject gives derived types a bool conversion for null
 * tests. EmptyNodeList stands in when nothing was selected, so callers can loop over the result
 * without a null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Utils
{
    public static class DataExtensions
    {
        /// <summary>
        /// Null or empty text gives 0. Any other text goes to Convert.ToInt32, which throws on text
        /// such as "abc" and on values outside the int range.
        /// </summary>
        public static int ToInt(this string val)
        {
            if (!string.IsNullOrEmpty(val))
                return Convert.ToInt32(val);
            
            return 0;
        }

        /// <summary>
        /// "1" and "0" are handled first because Convert.ToBoolean accepts only "True" and "False"
        /// in any case. Other text, such as "yes", throws. Null or empty text gives false.
        /// </summary>
        public static bool ToBool(this string val)
        {
            if (!string.IsNullOrEmpty(val)) {
                if (val == "1")
                    return true;
                if (val == "0")
                    return false;

                return Convert.ToBoolean(val);
            }
            return false;
        }

        /// <summary>
        /// Lowercases the text, then checks each character against a–z and 0–9. For example, "Ab3"
        /// gives true, while "a_b" or any space gives false. Null or empty text gives false.
        /// </summary>
        public static bool IsAlphaNumeric(this string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;
            
            string alphaNumeric = "abcdefghijklmnopqrstuvwxyz0123456789";
            val = val.ToLower();
            
            for (int i=0; i<val.Length; i++) {
                if (!alphaNumeric.Contains(val.Substring(i,1)))
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Starts a new dictionary that AndParam calls can extend.
        /// </summary>
        public static Dictionary<string,string> WithParamVal(this string key, string val)
        {
            Dictionary<string,string> d = new Dictionary<string, string>();
            d.Add(key,val);
            return d;
        }

        public static Dictionary<string,string> WithParamVal(this string key, int val)
        {
            Dictionary<string,string> d = new Dictionary<string, string>();
            d.Add(key,val.ToString());
            return d;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every key in a chain must be different.
        /// </summary>
        public static Dictionary<string,string> AndParam(this Dictionary<string,string> dict, string key, string val)
        {
            dict.Add(key,val);
            return dict;
        }

        public static Dictionary<string,string> AndParam(this Dictionary<string,string> dict, string key, int val)
        {
            dict.Add(key,val.ToString());
            return dict;
        }

        /// <summary>
        /// Only a null node gives the default. A present node with empty text gives 0 through
        /// ToInt.
        /// </summary>
        public static int OwnNodeToInt(this XmlNode node, int defaultValue)
        {
            if (node == null) return defaultValue;
            return node.InnerText.ToInt();
        }

        public static string OwnNodeToString(this XmlNode node, string defaultValue)
        {
            if (node == null) return defaultValue;
            return node.InnerText;
        }

        public static int NodeToInt(this XmlNode node, string selector)
        {
            return NodeToInt(node, selector,0);
        }

        /// <summary>
        /// The selector is evaluated relative to the node. A present but empty node gives 0, not
        /// defaultValue.
        /// </summary>
        public static int NodeToInt(this XmlNode node, string selector, int defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            return n.InnerText.ToInt();
        }

        public static string NodeToString(this XmlNode node, string selector)
        {
            return NodeToString(node, selector, string.Empty);
        }

        /// <summary>
        /// An empty node gives an empty string, not defaultValue.
        /// </summary>
        public static string NodeToString(this XmlNode node, string selector, string defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            return n.InnerText;
        }

        public static bool NodeToBool(this XmlNode node, string selector)
        {
            return NodeToBool(node, selector, false);
        }
        
        public static bool NodeToBool(this XmlNode node, string selector, bool defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            return n.InnerText.ToBool();
        }

        /// <summary>
        /// Returns the children of the first match. ChildNodes holds text and comment nodes as well
        /// as elements.
        /// </summary>
        public static XmlNodeList NodeToChildren(this XmlNode node, string selector)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return new EmptyNodeList();
            return n.ChildNodes;
        }
        
        public static XmlNodeList SelectAllNodes(this XmlNode node, string selector)
        {
            var n = node.SelectNodes(selector);
            if (n == null) return new EmptyNodeList();
            return n;
        }
        
        public static int AttributeToInt(this XmlNode node, string selector, string attribute)
        {
            return AttributeToInt(node, selector, attribute, 0);
        }
        
        /// <summary>
        /// The default is returned when either the selected node or the attribute is missing.
        /// Otherwise the attribute text goes through ToInt, which can throw.
        /// </summary>
        public static int AttributeToInt(this XmlNode node, string selector, string attribute, int defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            var a = n.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToInt();
        }

        public static string AttributeToString(this XmlNode node, string selector, string attribute)
        {
            return AttributeToString(node, selector, attribute, string.Empty);
        }

        public static string AttributeToString(this XmlNode node, string selector, string attribute, string defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            var a = n.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToString();
        }

        public static bool AttributeToBool(this XmlNode node, string selector, string attribute)
        {
            return AttributeToBool(node, selector, attribute, false);
        }
        
        public static bool AttributeToBool(this XmlNode node, string selector, string attribute, bool defaultValue)
        {
            var n = node.SelectSingleNode(selector);
            if (n == null) return defaultValue;
            var a = n.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToBool();
        }


        public static int OwnAttributeToInt(this XmlNode node, string attribute)
        {
            return OwnAttributeToInt(node, attribute, 0);
        }
        
        /// <summary>
        /// Reads the attribute from the node itself, with no selector. A null node gives the
        /// default.
        /// </summary>
        public static int OwnAttributeToInt(this XmlNode node, string attribute, int defaultValue)
        {
            if (node == null) return defaultValue;
            var a = node.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToInt();
        }
        
        public static string OwnAttributeToString(this XmlNode node, string attribute)
        {
            return OwnAttributeToString(node, attribute, string.Empty);
        }
        
        public static string OwnAttributeToString(this XmlNode node, string attribute, string defaultValue)
        {
            if (node == null) return defaultValue;
            var a = node.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToString();
        }
        
        public static bool OwnAttributeToBool(this XmlNode node, string attribute)
        {
            return OwnAttributeToBool(node, attribute, false);
        }
        
        public static bool OwnAttributeToBool(this XmlNode node, string attribute, bool defaultValue)
        {
            if (node == null) return defaultValue;
            var a = node.Attributes[attribute];
            if (a == null) return defaultValue;
            return a.Value.ToBool();
        }
    }

    /// <summary>
    /// Base for data records. The bool conversion lets a derived record be tested as "if (record)".
    /// </summary>
    public class DataObject
    {
        /// <summary>
        /// Copies the same objects into a new list of the base type, because a List&lt;T&gt; cannot
        /// be used as a List&lt;DataObject&gt;.
        /// </summary>
        public static List<DataObject> convertDataList<T>(List<T> dataList) where T : DataObject
        {
            var results = new List<DataObject>();
            
            foreach (DataObject o in dataList)
                results.Add(o);
            
            return results;
        }

        public static implicit operator bool(DataObject o)
        {
            // A reference comparison, since no == operator is defined here.
            return o != null;
        }
    }

    /// <summary>
    /// Has Count 0, returns null from Item for any index, and its enumerator yields nothing.
    /// </summary>
    public class EmptyNodeList : XmlNodeList
    {
        public override XmlNode Item(Int32 index)
        {
            return null;
        }
        
        public override System.Collections.IEnumerator GetEnumerator()
        {
            return new EmptyNodeListEnumerator();
        }
        
        public override Int32 Count {get{return 0;}}

        public class EmptyNodeListEnumerator : System.Collections.IEnumerator
        {
            public bool MoveNext()
            {
                return false;
            }
            
            public void Reset()
            {
            }
            
            /// <summary>
            /// Throws because no element is ever current.
            /// </summary>
            public object Current {get {throw new InvalidOperationException();}}

        }
    }
}
