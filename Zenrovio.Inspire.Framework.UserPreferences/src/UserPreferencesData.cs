/*
 * Wraps a private copy of a user preferences XML document and reads and writes single preferences
 * in it. Each preference is found by an id attribute equal to the UserPreference's integer value,
 * and its setting is kept in a value attribute. Reads go through one lazily created XPathNavigator
 * over the live document, so writes made through SelectSingleNode are seen by later reads.
 * XmlDocument is not serialized directly: its text is copied into a string field only while
 * serializing and parsed back after deserializing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.XPath;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    [Serializable]
    public class UserPreferencesData
    {
        // private member data
        [NonSerialized]
        private XmlDocument m_userPreferencesXmlDoc;

        // text form of the document, filled only while the object is serialized.
        private string m_userPreferencesXml;

        // the deep clone copy ctor doesn't clone the XPathNavigator,
        // but will generate a new one upon access.
        [NonSerialized]
        private XPathNavigator m_xpNav;

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            m_userPreferencesXml = m_userPreferencesXmlDoc.OuterXml;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            m_userPreferencesXml = null;
        }

        /// <summary>
        /// Runs after the fields are restored; m_xpNav comes back null, so xpNav builds a new
        /// navigator over this reloaded document on first use.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            m_userPreferencesXmlDoc = new XmlDocument();
            m_userPreferencesXmlDoc.PreserveWhitespace = true;
            m_userPreferencesXmlDoc.LoadXml(m_userPreferencesXml);
            m_userPreferencesXml = null;
        }

        // private zero-argument ctor, this form not allowed.
        private UserPreferencesData()
        {
        }

        // client creation ctor
        public UserPreferencesData(XmlDocument userPreferencesXML)
        {
            if (userPreferencesXML == null)
            {
                throw new ArgumentNullException("'userPreferencesXML'");
            }

            // The caller's document is cloned so that later edits on either side do not affect the
            // other.
            m_userPreferencesXmlDoc = (XmlDocument)userPreferencesXML.Clone();
        }

        private XPathNavigator xpNav
        {
            get
            {
                if (m_xpNav == null)
                {
                    m_xpNav = m_userPreferencesXmlDoc.CreateNavigator();
                }

                return m_xpNav;
            }
        }

        private XPathNodeIterator GetNodeById(int id)
        {
            string xpath = string.Format(
                CultureInfo.InvariantCulture, "//*[@id='{0}']",
                id.ToString(CultureInfo.InvariantCulture));
            // The navigator is shared between calls, so it is reset to the root before each query.
            xpNav.MoveToRoot();
            return xpNav.Select(xpath);
        }

        private string GetValueAttributeById(int id)
        {
            XPathNodeIterator xpni = GetNodeById(id);

            // HasPreference runs the same lookup but returns false instead of throwing.
            if (!xpni.MoveNext())
            {
                throw new InvalidUserPreferenceException("node not found: id=" + id.ToString(CultureInfo.InvariantCulture));
            }

            if (!xpni.Current.MoveToAttribute("value", string.Empty))
            {
                throw new InvalidUserPreferenceException("value not found: id=" + id.ToString(CultureInfo.InvariantCulture));
            }

            return xpni.Current.Value;
        }

        private XmlElement GetElementById(int id)
        {
            XPathNodeIterator xpni = GetNodeById(id);

            if (!xpni.MoveNext())
            {
                throw new InvalidUserPreferenceException("node not found: id=" + id.ToString(CultureInfo.InvariantCulture));
            }

            if (xpni.Current.NodeType != XPathNodeType.Element)
            {
                throw new InvalidUserPreferenceException("element not found: id=" + id.ToString(CultureInfo.InvariantCulture));
            }

            // The navigator comes from an XmlDocument, so its current node can be turned back into
            // the underlying XmlElement.
            return (XmlElement)((IHasXmlNode)xpni.Current).GetNode();
        }

        public bool HasPreference(UserPreference preference)
        {
            return GetNodeById((int)preference).MoveNext();
        }

        public int GetIntPreference(UserPreference preference)
        {
            // Parses with the current culture and throws FormatException when the stored text is
            // not an integer.
            return Convert.ToInt32(GetValueAttributeById((int)preference), CultureInfo.CurrentCulture);
        }

        public bool GetBoolPreference(UserPreference preference)
        {
            string storedValue = GetValueAttributeById((int)preference);
            // Only the exact texts 1 and true count as set; True, yes or an empty value all read
            // as false. SetBoolPreference writes 1 or 0.
            return ("1" == storedValue || "true" == storedValue);
        }

        public string GetStringPreference(UserPreference preference)
        {
            return GetValueAttributeById((int)preference);
        }

        /// <summary>
        /// Gets the complete xml, including start and end node tags, for this preference.
        /// </summary>
        public string GetOuterXmlPreference(UserPreference preference)
        {
            return GetElementById((int)preference).OuterXml;
        }

        public bool SetIntPreference(UserPreference preference, int newValue)
        {
            return SetStringPreference(preference, newValue.ToString(CultureInfo.InvariantCulture));
        }

        public bool SetBoolPreference(UserPreference preference, bool newValue)
        {
            bool retValue = (newValue ? SetIntPreference(preference, 1) : SetIntPreference(preference, 0));
            return retValue; 
        }

       

        // return value === a modification has been made
        public bool SetStringPreference(UserPreference preference, string newValue)
        {
            bool retValue = false;

            string xpath = string.Format(
                CultureInfo.InvariantCulture, "//*[@id='{0}']",
                ((int)preference).ToString(CultureInfo.InvariantCulture));

            XmlNode xmlNode = m_userPreferencesXmlDoc.SelectSingleNode(xpath);

            if (xmlNode == null)
            {
                throw new InvalidUserPreferenceException(string.Format(CultureInfo.InvariantCulture, "Xpath of '{0}' didn't return a valid node", xpath));
            }

            // The matched node must carry a value attribute. The method returns true only on a
            // real change: if the stored value is 5, SetIntPreference with 5 leaves the document
            // alone and returns false.
            if (xmlNode.Attributes["value"].InnerText != newValue)
            {
                xmlNode.Attributes["value"].InnerText = newValue;
                retValue = true;
            }

            return retValue;
        }

        // return value === a modification has been made 
        public bool SetInnerXmlPreference(UserPreference preference, string newXml)
        {
            bool retValue = false;

            string xpath = string.Format(
                CultureInfo.InvariantCulture, "//*[@id='{0}']",
                ((int)preference).ToString(CultureInfo.InvariantCulture));

            XmlNode xmlNode = m_userPreferencesXmlDoc.SelectSingleNode(xpath);

            if (xmlNode == null)
            {
                throw new InvalidUserPreferenceException(string.Format(CultureInfo.InvariantCulture, "Xpath of '{0}' didn't return a valid node", xpath));
            }

            // Compares against the node's current inner XML text and replaces all its children
            // only on a change; markup that does not parse makes the InnerXml setter throw
            // XmlException.
            if (!newXml.Equals(xmlNode.InnerXml))
            {
                xmlNode.InnerXml = newXml;
                retValue = true;
            }

            return retValue;
        }

        public UserPreferencesData DeepClone()
        {
            // The constructor clones the document again, so the copy shares neither nodes nor a
            // navigator with this instance.
            return new UserPreferencesData(m_userPreferencesXmlDoc);
        }

        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        public void WriteTo(System.Xml.XmlTextWriter tw)
        {
            m_userPreferencesXmlDoc.WriteTo(tw);
        }

        public override string ToString()
        {
            return m_userPreferencesXmlDoc.OuterXml;
        }
    }
}
