using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tyrant.Utils
{
    /// <summary>
    /// Typed readers for server replies. A null node, a missing key or a JSON null gives the
    /// default, and a missing list gives an empty list. The server sends numbers and flags in
    /// several forms, so values are coerced: a number sent as a string reads as a number, a
    /// number reads as text where a string is asked, and a flag reads true/false, 0/1 or any
    /// number above 0 as true.
    /// </summary>
    public static class JSONUtils
    {
        public static string ToJSONString(JSONObject json, string key, string defaultValue)
        {
            return OwnToJSONString(Field(json, key), defaultValue);
        }

        public static int ToJSONInt(JSONObject json, string key, int defaultValue)
        {
            return OwnToJSONInt(Field(json, key), defaultValue);
        }

        public static long ToJSONLong(JSONObject json, string key, long defaultValue)
        {
            double value;
            return ToNumber(Field(json, key), out value) ? (long)value : defaultValue;
        }

        public static bool ToJSONBool(JSONObject json, string key, bool defaultValue)
        {
            JSONObject node = Field(json, key);
            if (node == null) return defaultValue;

            if (node.type == JSONObject.Type.BOOL) return node.b;
            if (node.type == JSONObject.Type.STRING)
            {
                if (string.Equals(node.str, "true", StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(node.str, "false", StringComparison.OrdinalIgnoreCase)) return false;
            }

            double value;
            return ToNumber(node, out value) ? value > 0 : defaultValue;
        }

        /// <summary>
        /// Reads the node itself, for bare values such as list entries.
        /// </summary>
        public static int OwnToJSONInt(JSONObject node, int defaultValue)
        {
            double value;
            return ToNumber(node, out value) ? (int)value : defaultValue;
        }

        public static List<int> ToJSONIntList(JSONObject json, string key)
        {
            List<int> result = new List<int>();
            foreach (JSONObject node in Children(json, key))
            {
                result.Add(OwnToJSONInt(node, 0));
            }
            return result;
        }

        public static List<string> ToJSONStringList(JSONObject json, string key)
        {
            List<string> result = new List<string>();
            foreach (JSONObject node in Children(json, key))
            {
                result.Add(OwnToJSONString(node, string.Empty));
            }
            return result;
        }

        /// <summary>
        /// Maps each child of an array, or each value of an object keyed by id (the child keeps
        /// its key in Key), in the order sent.
        /// </summary>
        public static List<T> ToJSONList<T>(JSONObject json, string key) where T : ServiceData, new()
        {
            List<T> result = new List<T>();
            foreach (JSONObject node in Children(json, key))
            {
                T item = new T();
                item.Map(node);
                result.Add(item);
            }
            return result;
        }

        static JSONObject Field(JSONObject json, string key)
        {
            if (json == null) return null;
            JSONObject node = json.GetField(key);
            if (node == null || node.type == JSONObject.Type.NULL) return null;
            return node;
        }

        static List<JSONObject> Children(JSONObject json, string key)
        {
            JSONObject node = Field(json, key);
            if (node == null || node.list == null) return new List<JSONObject>();
            return node.list;
        }

        static string OwnToJSONString(JSONObject node, string defaultValue)
        {
            if (node != null && node.type == JSONObject.Type.STRING) return node.str;

            double value;
            if (!ToNumber(node, out value)) return defaultValue;
            // Whole numbers print without a decimal point or exponent, e.g. 1700000000.
            if (value == Math.Floor(value) && Math.Abs(value) < 1e15)
                return ((long)value).ToString(CultureInfo.InvariantCulture);
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        static bool ToNumber(JSONObject node, out double value)
        {
            value = 0;
            if (node == null) return false;

            switch (node.type)
            {
                case JSONObject.Type.NUMBER:
                    value = node.n;
                    return true;
                case JSONObject.Type.STRING:
                    return double.TryParse(node.str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                case JSONObject.Type.BOOL:
                    value = node.b ? 1 : 0;
                    return true;
                default:
                    return false;
            }
        }
    }
}
