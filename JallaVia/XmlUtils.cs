/*
 * Reads and builds System.Xml nodes with forgiving defaults. The GetAttribute overloads return the
 * caller's default when the node, its attributes, the attribute or a non-blank value is missing;
 * the generic form converts the text to T and falls back to the default when conversion fails.
 * GetNodeValue returns the text of an XPath-selected node, and the Create helpers make nodes owned
 * by a document without attaching them.
 */
using System;
using System.Xml;
using System.ComponentModel;


namespace JallaVia
{

    public static class XmlUtils
    {
        public static string GetAttribute(XmlNode node, string Name)
        {
            return GetAttribute(node, Name, "");
        }

        public static string GetAttribute(XmlNode node, string Name, string DefaultValue)
        {
            if (null == node || null == node.Attributes) return DefaultValue;
            XmlAttribute attr = node.Attributes[Name];
            if (null == attr) return DefaultValue;
            string v = attr.Value;
            if (null == v) return DefaultValue;
            // A whitespace-only value counts as absent, so "  " yields the default just like a
            // missing attribute.
            if (string.IsNullOrWhiteSpace(v)) return DefaultValue;
            return v;
        }
        public static T GetAttribute<T>(XmlNode node, string Name)
        {
            return GetAttribute<T>(node, Name, default(T));
        }
        public static T GetAttribute<T>(XmlNode node, string Name, T DefaultValue)
        {
            if (null == node || null == node.Attributes) return DefaultValue;
            XmlAttribute attr = node.Attributes[Name];
            if (null == attr) return DefaultValue;
            string v = attr.Value;
            if (null == v) return DefaultValue;
            if (string.IsNullOrWhiteSpace(v)) return DefaultValue;
            try
            {
                // ChangeType uses the invariant culture; when it fails, the invariant-culture
                // converter is tried next, which also handles enums and types with a
                // TypeConverter.
                return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                try
                {
                    // The second attempt handles cases such as an enum member's name; if both
                    // attempts fail, e.g. "abc" as int, the default is returned instead of an
                    // exception.
                    return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(v);
                }
                catch (Exception)
                {
                    return DefaultValue;
                }
            }
        }

        public static object GetNodeValue(XmlNode Node, string Key, object DefaultValue)
        {
            if (null == Node) return DefaultValue;
            try
            {
                // Key is an XPath expression relative to Node; an invalid expression throws and is
                // caught below, giving the default.
                XmlNode n = Node.SelectSingleNode(Key);
                if (null == n) return DefaultValue;
                // The result is a string here but whatever DefaultValue is on the other paths, so
                // callers may see either type.
                return n.InnerText;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }

        public static XmlAttribute CreateAttribute(XmlDocument doc, string Name, object Value)
        {
            XmlAttribute attr = doc.CreateAttribute(Name);
            // A null Value leaves the attribute's value empty; the attribute is not added to any
            // element.
            if (null != Value) attr.Value = Value.ToString();
            return attr;
        }
        public static XmlElement CreateElement(XmlDocument doc, string name)
        {
            XmlElement _e = doc.CreateElement(name);
            return _e;
        }
        public static XmlElement CreateElement(XmlDocument doc, string name, XmlElement value)
        {
            XmlElement _e = doc.CreateElement(name);
            _e.AppendChild(value);
            return _e;
        }
        public static XmlElement CreateElement(XmlDocument doc, string name, string value)
        {
            XmlElement _e = doc.CreateElement(name);
            // InnerText stores the value as text, so markup characters are escaped when written
            // rather than parsed.
            _e.InnerText = value;
            return _e;
        }
    }
}
