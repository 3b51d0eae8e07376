/*
 * Wraps the user-preference manager for wireless-access settings: a SharcEnvironment mode, a
 * discovery-toast flag, the RF profile country and a list of ignored serial numbers. Getters read
 * through the manager's Get methods, and setters only queue pending values with SetPending calls,
 * leaving the commit to the manager. The RF locale is stored as the enum member's name, and the
 * ignore list as a small XML document. Two lazily built caches hold the UITranslator string for
 * each locale and the ordered profile list built from those strings. The list depends on the map,
 * which must hold every locale the list asks for.
 */
using System;
using System.Xml;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// This is a CommonDelegate type of User Preference Facade, the difference being to not subscribe to the
    /// Userpreference Manager's Saved event. The reason for not subscribing is that we need to generate the serialized
    /// string on the Get call, so that lists are populated properly.
    /// </summary>
    public class WirelessAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade, ICurrentRFProfileProvider
    {
        #region Member Variables

        /// <summary>
        /// Built once, on the first read of RFProfileList, and never rebuilt, so strings fetched at
        /// that moment stay for this object's lifetime.
        /// </summary>
        private KeyValuePair<RFProfileLocales, string>[] _RFProfileList;

        /// <summary>
        /// Filled on the first read of ProfileToStringMap. It also holds None, which RFProfileList
        /// leaves out.
        /// </summary>
        private Dictionary<RFProfileLocales, string> _ProfileToStringMap;

        #endregion

        #region Public Operations

        /// <summary>
        /// Constructor
        /// </summary>
        public WirelessAccessUserPreferencesFacade()
        {
            // Don't save on a pending commit, need to serialize out the list collection on a get
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The current access environment
        /// </summary>
        public SharcEnvironment SharcEnvironment
        {
            get
            {
                // A cast from int to an enum does no validation, so a stored number outside the
                // two defined members comes back as a bare undefined value.
                return (SharcEnvironment)this.UserPrefManager.GetIntPreference(UserPreference.SharcEnvironment);
            }
            set
            {
                // Queues the value as a pending preference rather than writing it straight to
                // storage.
                this.UserPrefManager.SetPendingIntPreference(UserPreference.SharcEnvironment, (int)value);
            }
        }

        /// <summary>
        /// If set to true, the discovery toast will display at the start of each Wireless Access session.  It can be toggled off via the X-out button.
        /// </summary>
        public bool ShowDiscoveryToast
        {
            get
            {
                return this.UserPrefManager.GetBoolPreference(UserPreference.ShowDiscoveryToast);
            }
            set
            {
                this.UserPrefManager.SetPendingBoolPreference(UserPreference.ShowDiscoveryToast, value);
            }
        }

        /// <summary>
        /// The country of sale to use for RF profiles - read via enum RFProfileLocales
        /// </summary>
        public RFProfileLocales CurrentRFLocale
        {
            get
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for a name that
                // matches no member. It also accepts a numeric string: for example "3" parses to
                // Canada, because Automatic is 0, Australia 1, Brazil 2 and Canada 3.
                return (RFProfileLocales)Enum.Parse(typeof(RFProfileLocales), this.UserPrefManager.GetStringPreference(UserPreference.RFProfileCountry));
            }
            set
            {
                // For a defined value, ToString writes the member name, for example SouthAfrica,
                // which the getter parses back.
                this.UserPrefManager.SetPendingStringPreference(UserPreference.RFProfileCountry, value.ToString());
            }
        }

        /// <summary>
        /// A list of the country of sale profiles to use for RF profiles
        /// </summary>
        public KeyValuePair<RFProfileLocales, string>[] RFProfileList
        {
            get
            {
                // On the first access the list is built from ProfileToStringMap. Any locale
                // missing from that map would throw KeyNotFoundException here.
                if(_RFProfileList == null)
                {
                    List<KeyValuePair<RFProfileLocales, string>> _ProfilesList = new List<KeyValuePair<RFProfileLocales, string>>();

                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Australia, ProfileToStringMap[RFProfileLocales.Australia]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Brazil, ProfileToStringMap[RFProfileLocales.Brazil]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Canada, ProfileToStringMap[RFProfileLocales.Canada]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Colombia, ProfileToStringMap[RFProfileLocales.Colombia]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Europe, ProfileToStringMap[RFProfileLocales.Europe]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.India, ProfileToStringMap[RFProfileLocales.India]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Korea, ProfileToStringMap[RFProfileLocales.Korea]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Mexico, ProfileToStringMap[RFProfileLocales.Mexico]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Philippines, ProfileToStringMap[RFProfileLocales.Philippines]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.SouthAfrica, ProfileToStringMap[RFProfileLocales.SouthAfrica]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Thailand, ProfileToStringMap[RFProfileLocales.Thailand]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.US, ProfileToStringMap[RFProfileLocales.US]));
                    // Sort the localized list
                    _ProfilesList = _ProfilesList.OrderBy(pair => pair.Value).ToList();

                    // The twelve country entries were sorted by display string with the default,
                    // culture-sensitive comparer. Automatic is then pinned first and
                    // NeutralSuperProfile last, so those two stay outside the alphabetical order.
                    // With English names, for example, the result is Automatic, Australia, Brazil,
                    // …, US, NeutralSuperProfile, fourteen entries with None left out.
                    _ProfilesList.Insert(0, new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.Automatic, ProfileToStringMap[RFProfileLocales.Automatic]));
                    _ProfilesList.Add(new KeyValuePair<RFProfileLocales, string>(RFProfileLocales.NeutralSuperProfile, ProfileToStringMap[RFProfileLocales.NeutralSuperProfile]));
                    // The cached array instance is handed to every caller, so an element replaced
                    // by one caller is seen by all later reads.
                    this._RFProfileList = _ProfilesList.ToArray();
                }
                return this._RFProfileList;
            }
        }

        public Dictionary<RFProfileLocales, string> ProfileToStringMap
        {
            get
            {
                if (_ProfileToStringMap == null)
                {
                    // Adds fifteen entries, one for each RFProfileLocales member, so indexing with
                    // any defined value succeeds. An undefined value cast from an int would throw
                    // KeyNotFoundException.
                    _ProfileToStringMap = new Dictionary<RFProfileLocales, string>();
                    _ProfileToStringMap.Add(RFProfileLocales.Automatic, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Automatic));
                    _ProfileToStringMap.Add(RFProfileLocales.Australia, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Australia));
                    _ProfileToStringMap.Add(RFProfileLocales.Brazil, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Brazil));
                    _ProfileToStringMap.Add(RFProfileLocales.Canada, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Canada));
                    _ProfileToStringMap.Add(RFProfileLocales.Colombia, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RFProfileType_Colombia));
                    _ProfileToStringMap.Add(RFProfileLocales.Europe, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Europe));
                    _ProfileToStringMap.Add(RFProfileLocales.India, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RFProfileType_India));
                    _ProfileToStringMap.Add(RFProfileLocales.Korea, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Korea));
                    _ProfileToStringMap.Add(RFProfileLocales.Mexico, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Mexico));
                    _ProfileToStringMap.Add(RFProfileLocales.Philippines, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_Philippines));
                    _ProfileToStringMap.Add(RFProfileLocales.SouthAfrica, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RFProfileType_SouthAfrica));
                    _ProfileToStringMap.Add(RFProfileLocales.Thailand, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RFProfileType_Thailand));
                    _ProfileToStringMap.Add(RFProfileLocales.US, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_US));
                    _ProfileToStringMap.Add(RFProfileLocales.None, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RfProfileType_None));
                    _ProfileToStringMap.Add(RFProfileLocales.NeutralSuperProfile, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RFProfileType_SuperProfile));
                }
                return _ProfileToStringMap;
            }
        }

        /// <summary>
        /// These represent the instruments that we don't want to connect to.
        /// </summary>
        public string[] IgnoreSerialNumberList
        {
            get
            {
                // Rebuilt from the stored XML on each read, so every call returns a new array.
                List<string> serialNumberList = new List<string>();

                string ignoreXml = this.UserPrefManager.GetXmlPreference(UserPreference.IgnoreSerialNumberList);
                XmlDocument xmlDoc = new XmlDocument();
                // Throws XmlException if the stored string is not well-formed XML.
                xmlDoc.LoadXml(ignoreXml);

                // The XPath matches SerialNumber children of an IgnoreSerialNumbers element at any
                // depth. This is the shape the setter writes under its IgnoreSerialNumberList
                // root.
                foreach (XmlElement serialNumberElement in xmlDoc.SelectNodes("//IgnoreSerialNumbers/SerialNumber"))
                {
                    ulong temp;

                    // Keeps only entries that parse as an unsigned 64-bit integer, and returns the
                    // original text rather than the parsed number. For example "00123" is returned
                    // as "00123", while "A1" and "-5" are dropped. Surrounding whitespace passes
                    // the parse and stays in the returned text.
                    if (ulong.TryParse(serialNumberElement.InnerText, out temp))
                    {
                        serialNumberList.Add(serialNumberElement.InnerText);
                    }
                }

                return serialNumberList.ToArray();
            }
            set
            {
                // The setter makes no numeric check, so non-numeric entries are stored but later
                // dropped by the getter. Each assignment replaces the whole stored list; entries
                // are not merged with the ones already stored.
                XmlDocument stringBldr = new XmlDocument();

                XmlElement ignoreSerialNumberList = stringBldr.CreateElement("IgnoreSerialNumberList");
                stringBldr.AppendChild(ignoreSerialNumberList);

                XmlElement ignoreSerialNumbersElement = stringBldr.CreateElement("IgnoreSerialNumbers");
                ignoreSerialNumberList.AppendChild(ignoreSerialNumbersElement);

                // A null array or a null element throws NullReferenceException. An empty array
                // stores only the two wrapper elements.
                foreach (string ignoreSerialNumber in value)
                {
                    CreateTextElement(stringBldr, ignoreSerialNumbersElement, "SerialNumber", ignoreSerialNumber.ToString(CultureInfo.InvariantCulture));
                }
                this.UserPrefManager.SetPendingXmlPreference(UserPreference.IgnoreSerialNumberList, stringBldr.OuterXml);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Convenience method for creating XML elements
        /// </summary>
        /// <param name="doc">The xml doc containing the node</param>
        /// <param name="parentNode">The parent node</param>
        /// <param name="elementName">The name of the node being created and appended</param>
        /// <param name="elementText">The contents of the node being created and appended</param>
        private void CreateTextElement(XmlDocument doc, XmlNode parentNode, string elementName, string elementText)
        {
            XmlElement element = doc.CreateElement(elementName);
            XmlText textNode = doc.CreateTextNode(elementText);

            // The element is attached to its parent before it gets its text, which gives the same
            // tree as the reverse order. Special characters are escaped when OuterXml serializes
            // the document.
            parentNode.AppendChild(element);
            element.AppendChild(textNode);
        }   
        
        #endregion
    }
}
