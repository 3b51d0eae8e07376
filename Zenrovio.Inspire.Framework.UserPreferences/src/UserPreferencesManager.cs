using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Configuration;
using System.Data;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Hia.Audiology;
using System.IO;
using System.Runtime.InteropServices;
using Zenrovio.DataTracking;
using System.Windows.Forms;
using InspireStringEnums;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    public sealed class UserPreferencesManager
    {
        #region Fields

        private UserPreferencesData _UserPreferencesData = null;
        private UserPreferencesData _PendingUpdatePreferences = null;
        private UserPreferencesCollection _PendingPreferencesChanged;
        private readonly IUserPreferenceServices _UserPreferenceServices;
        public const int WM_CLOSE = 0x10;

        #endregion

        #region Methods and Constructors
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string className, string windowName);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        public UserPreferencesManager(IUserPreferenceServices userPreferenceServices)
        {
            _UserPreferenceServices = userPreferenceServices;
            bool doSave = false;

            _UserPreferencesData = null;
            TargetAudienceLocalePreferences TALPrefs = new TargetAudienceLocalePreferences(_UserPreferenceServices);
            XmlDocument officeDoc = _UserPreferenceServices.LoadFromOfficeSystem();
            UserPreferencesData officePrefData = null;
            string targetAudience = string.Empty;
            bool regionAvailableInOfficeSystem = true;
            bool countryAvaliableInOfficeSystem = true;
            bool taFoundInDefaults = true;
            bool taAvailableInOfficeSystem = true;

            //if preferences file exists 
            string clearInspirePreferencesFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ClearInspirePreferences.txt");
            // When this file exists in the user's documents folder, the stored office preferences
            // are ignored for this start, and the branch below rebuilds them from defaults.
            bool doDelete = File.Exists(clearInspirePreferencesFile);
            if (doDelete)
            {
                // The splash window is closed before the target audience handler runs, so any
                // prompt the handler shows is not hidden behind it. A missing window returns
                // IntPtr.Zero and is skipped.
                IntPtr hwnd = FindWindow("InspireSplashScreen", null);
                if (hwnd != IntPtr.Zero)
                {
                    PostMessage(hwnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }

                TrackData.TrackPreferencesCleared();
            }
            else if (officeDoc != null && officeDoc.InnerXml != string.Empty)
            {
                try
                {
                    officePrefData = new UserPreferencesData(officeDoc);
                    targetAudience = officePrefData.GetStringPreference(UserPreference.TargetAudience);
                    if (!TALPrefs.IsTargetAudienceValid(targetAudience) && OfficeSystemSupportsDifferentPreferencesPerManufacturer)
                    {
                        // The invalid target audience is reported only when there is a real choice
                        // to make, that is, when more than one target audience exists or the
                        // default one has more than one locale. With exactly one of each, the
                        // later validation silently replaces the value.
                        if (TALPrefs.GetTargetAudienceList().Count != 1 || TALPrefs.GetLocaleList(TALPrefs.DefaultTargetAudience).Count != 1)
                        {
                            taFoundInDefaults = false;

                            IntPtr hwnd = FindWindow("InspireSplashScreen", null);
                            if (hwnd != IntPtr.Zero)
                            {
                                PostMessage(hwnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                            }

                            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.Msg_UserPreferencesManager_StartupTargetAudienceIsInvalidOrMissing), "", MessageBoxButtons.OK, CustomMessageBoxIcon.None, "", null, false);
                        }
                    }

                    // A missing or unparsable setting counts as true, so target audiences are
                    // filtered by region and country unless the setting is explicitly false.
                    string appSetting = SDKAppSettings.GetAppSettingFromAnywhere("FilterTargetAudiences");
                    bool result;
                    if (!bool.TryParse(appSetting, out result))
                    {
                        result = true;
                    }

                    // Do we have valid Region and Country setting?
                    regionAvailableInOfficeSystem = officePrefData.HasPreference(UserPreference.Region) && officePrefData.GetStringPreference(UserPreference.Region) != string.Empty;
                    countryAvaliableInOfficeSystem = officePrefData.HasPreference(UserPreference.Country) && officePrefData.GetStringPreference(UserPreference.Country) != string.Empty;

                    if (OfficeSystemSupportsDifferentPreferencesPerManufacturer && result && (regionAvailableInOfficeSystem && countryAvaliableInOfficeSystem))
                    {
                        // Validate that Target Audience exists given the Region and Country.
                        // Failing that, it will indicate the the cached user preferences file is invalid,
                        // and we'll attempt to create the user preferences defaults file.
                        // This situation will also arise if a target audience is removed or changed.
                        var regions = TALPrefs.RegionOptions;
                        var countries = TALPrefs.GetCountryOptions(officePrefData.GetStringPreference(UserPreference.Region));

                        // Only the membership test decides the outcome. A stored target audience
                        // that is not offered for the stored country marks the office file as
                        // unusable.
                        taAvailableInOfficeSystem = TALPrefs.GetTargetAudienceList(officePrefData.GetStringPreference(UserPreference.Country)).Any((tal) => tal.Name == targetAudience);
                    }
                }
                catch
                {
                    doDelete = true;
                }
            }

            // Any single failed check falls back to the missing target audience path: no office
            // document, an empty document, an unusable target audience, a blank region or country,
            // a target audience not offered for the stored country, a clear request file, or an
            // exception while reading the office file.
            if (officeDoc == null || officeDoc.InnerXml == string.Empty || !taFoundInDefaults || !regionAvailableInOfficeSystem || !countryAvaliableInOfficeSystem || !taAvailableInOfficeSystem || doDelete)
            {
                //Fire the TargetAudiencePreferenceMissing event when this scenario occurs rather than guessing what target audience the user should have
                MissingTargetAudienceEventArgs args = new MissingTargetAudienceEventArgs();
                FireTargetAudiencePreferenceMissing(args);
                // The defaults are rebuilt from the handler's answer only when it supplies both a
                // target audience and a locale. Both start as empty strings in the event args, so
                // with no handler attached, or a handler that leaves either one blank, this branch
                // is skipped.
                if (args.TargetAudience != string.Empty && args.Locale != string.Empty)
                {
                    officeDoc = LoadUserPreferenceDefaults(args.TargetAudience);
                    if (officeDoc != null)
                    {
                        _UserPreferencesData = new UserPreferencesData(officeDoc);
                        _UserPreferencesData.SetStringPreference(UserPreference.Region, args.Region);
                        _UserPreferencesData.SetStringPreference(UserPreference.Country, args.Country);
                        _UserPreferencesData.SetStringPreference(UserPreference.TargetAudience, args.TargetAudience);
                        _UserPreferencesData.SetStringPreference(UserPreference.Locale, args.Locale);
                        _UserPreferencesData.SetStringPreference(UserPreference.ShipToAccountNumber, args.ShipToNumber);
                        _UserPreferencesData.SetStringPreference(UserPreference.BillToAccountNumber, args.BillToNumber);
                        _UserPreferencesData.SetIntPreference(UserPreference.InspireMode, (int)args.Mode);

                        doSave = true;
                    }
                }

                // This is reached when no handler answered, or when the office document was absent
                // or empty. The defaults for the currently selected target audience then stand in.
                // If the office document held content but failed a check, it is kept as loaded
                // instead, unless a clear was requested or the office file could not be read.
                if (officeDoc == null || officeDoc.InnerXml == string.Empty || (doDelete && _UserPreferencesData == null))
                {
                    officeDoc = LoadUserPreferenceDefaults(TALPrefs.SelectedTargetAudience);
                    doSave = doSave || doDelete;
                }

                // The clear request file is deleted only at the end of this branch. If loading the
                // defaults throws before this point, the file stays and the next start clears the
                // preferences again.
                if (doDelete)
                {
                    File.Delete(clearInspirePreferencesFile);
                }
            }
            else
            {
                // The office document is known to be non-empty here, and officePrefData was built
                // from it. An unusable target audience falls back to the selected one, so a
                // defaults file can still be located.
                XmlDocument defaultsDoc = LoadUserPreferenceDefaults(SafeGetTargetAudience(officePrefData, TALPrefs));

                // Convert.ToInt32 of an empty string throws, so both the office document and the
                // defaults document must carry a numeric version attribute on the root element.
                int officeVersion = Convert.ToInt32(officeDoc.DocumentElement.GetAttribute("version"), CultureInfo.InvariantCulture);
                int defaultsVersion = Convert.ToInt32(defaultsDoc.DocumentElement.GetAttribute("version"),  CultureInfo.InvariantCulture);

                SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                // The hash is computed over the UTF-16 text of the whole defaults document and
                // rendered as dash-separated hex. Any change to the defaults file, even whitespace
                // that survives loading, changes it and triggers the missing preference merge
                // below.
                string defaultsHash = BitConverter.ToString(sha.ComputeHash(Encoding.Unicode.GetBytes(defaultsDoc.OuterXml)));
                string officeDefaultsHash = officeDoc.DocumentElement.GetAttribute("LastDefaultsHash").ToString(CultureInfo.InvariantCulture);

                // Defaults below version 6 are rejected outright. Office files below version 6 are
                // not upgraded step by step; they are replaced by the defaults.
                if (defaultsVersion < 6)
                {
                    throw new System.NotSupportedException($"User preferences file version is not supported by this software - version {defaultsVersion.ToString(CultureInfo.InvariantCulture)}");
                }
                else if (officeVersion < 6)
                {
                    _UserPreferencesData = new UserPreferencesData(defaultsDoc);
                    // Only office files at version 2 or above keep their target audience and
                    // locale. A version 1 file is replaced completely by the defaults, with its
                    // choices dropped.
                    if (officeVersion > 1)
                    {
                        // keep the user's region, language and locale choices
                        _UserPreferencesData.SetStringPreference(UserPreference.TargetAudience, officePrefData.GetStringPreference(UserPreference.TargetAudience));
                        _UserPreferencesData.SetStringPreference(UserPreference.Locale, officePrefData.GetStringPreference(UserPreference.Locale));
                    }

                    doSave = true;
                }
                else if (officeVersion != defaultsVersion)
                {
                    if (officeVersion < defaultsVersion)
                    {
                        // The office file is older than the defaults here, so every distinct
                        // element version above the office version, up to and including the
                        // defaults version, is applied in ascending order. For office 7 and
                        // defaults 9 the loop applies 8, then 9, so a command for 9 always sees
                        // the result of 8.
                        foreach (int i in XDocument.Parse(defaultsDoc.OuterXml)
                                        .Root
                                        .Descendants()
                                        .Where(e =>
                                            e.Attribute("version") != null &&
                                            Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture) > officeVersion &&
                                            Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture) <= defaultsVersion)
                                        .OrderBy(e => Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture))
                                        .Select(e => Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture)).Distinct().ToArray())
                        {
                            //this version in the office is not the same as the version in the defaults file
                            //loop throught the defaults file, pull out all the nodes with an attribute that matches
                            //the defaults version and pull that node into the office file
                            UpgradeOfficeSystemUserPreferences(officeDoc, defaultsDoc, i);
                        }
                    }
                    else if (officeVersion > defaultsVersion)
                    {
                        // The office file is newer than the defaults here, so its distinct element
                        // versions above the defaults version, up to and including the office
                        // version, are undone newest first. For office 9 and defaults 7 that means
                        // versions 9, then 8, so each step reverses a state that no later step
                        // still depends on.
                        foreach (int i in XDocument.Parse(officeDoc.OuterXml)
                                            .Root
                                            .Descendants()
                                            .Where(e =>
                                                e.Attribute("version") != null &&
                                                Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture) > defaultsVersion &&
                                                Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture) <= officeVersion)
                                            .OrderBy(e => Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture))
                                            .Reverse()
                                            .Select(e => Convert.ToInt32(e.Attribute("version").Value, CultureInfo.InvariantCulture))
                                            .Distinct().ToArray())
                        {
                            //We need to determine what we are removing and be sure that all the versions after it are either removed or replaced back to the upgradeFrom
                            //loop throught the office file, pull out all the nodes with an attribute that matches
                            //the office version and are greater then the defaults version
                            //when reversing the process we need to be sure two things take place 1. any new nodes are removed are no longer in the defaults.  2. any nodes that are modify to a higher version are returned to a lower one based on the operation in the uprading commands.  
                            DowngradeOfficeSystemUserPreferences(officeDoc, defaultsDoc, i);
                        }
                    }

                    // The version attribute is stamped only after all steps have run. If a step
                    // throws, the document keeps its old version, and because doSave is never
                    // reached nothing is written back, so the next start retries the same steps.
                    officeDoc.DocumentElement.SetAttribute("version", defaultsVersion.ToString(CultureInfo.InvariantCulture));
                    doSave = true;
                }
                else if (_UserPreferenceServices.IsCheckForMissingPreferencesPerformedOnLoad && officeDefaultsHash.CompareTo(defaultsHash) != 0)
                {
                    doSave = true;

                    //office system preferences may be missing preferences that the latest software is expecting
                    //need to add a default element for those missing preferences
                    //it should have already been determined that the Office Version matches the Defaults Version in our instance, otherwise it would be a totally different case
                }

                // The stored hash is updated only when a save is already due. After an upgrade or
                // downgrade, the missing preference merge also runs, so ids that no step touched
                // are filled in.
                if (doSave && _UserPreferenceServices.IsCheckForMissingPreferencesPerformedOnLoad)
                {
                    officeDoc.DocumentElement.SetAttribute("LastDefaultsHash", defaultsHash);
                    UpdateAnyMissingPreferences(officeDoc, defaultsDoc);
                }
            }

            if (_UserPreferencesData == null)
            {
                _UserPreferencesData = new UserPreferencesData(officeDoc);
            }

            // Validate target audience choice with TAL restrictions
            string effectiveTargetAudience = _UserPreferencesData.GetStringPreference(UserPreference.TargetAudience);
            // Whatever path produced the data, the target audience and locale are checked again
            // here. An unusable target audience resets both to the selected pair. A valid target
            // audience with an unusable locale resets only the locale.
            if (!TALPrefs.IsTargetAudienceValid(effectiveTargetAudience))
            {
                _UserPreferencesData.SetStringPreference(UserPreference.TargetAudience, TALPrefs.SelectedTargetAudience);
                _UserPreferencesData.SetStringPreference(UserPreference.Locale, TALPrefs.GetSelectedLocale(TALPrefs.SelectedTargetAudience));
                doSave = true;
            }
            else if (!TALPrefs.IsLocaleValid(_UserPreferencesData.GetStringPreference(UserPreference.Locale), effectiveTargetAudience))
            {
                _UserPreferencesData.SetStringPreference(UserPreference.Locale, TALPrefs.GetDefaultLocale(effectiveTargetAudience));
                doSave = true;
            }

            // This runs after validation, so the restrictions apply to the final target audience.
            if (UpdatePreferenceSelectionsBasedOnTargetAudience())
            {
                doSave = true;
            }

            if (doSave)
            {
                this.SaveToOfficeSystem();
            }

            // Clearing the pending copy means it is cloned lazily from the active data on the next
            // access, so edits always start from the state that was saved.
            this.PendingUpdatePreferences = null;

            _PendingPreferencesChanged = new UserPreferencesCollection();
        }
        //for nodes that are missing like the PFSNETUserPrefernces section 
        private void UpdateAnyMissingPreferences(XmlDocument officeXmlDoc, XmlDocument defaultsXmlDoc)
        {
            XDocument defaultsXD = XDocument.Parse(defaultsXmlDoc.OuterXml);
            XDocument officeXD = XDocument.Parse(officeXmlDoc.OuterXml);

            List<int> officeNodes = officeXD.Root.Descendants().Where(e => {
                return e.Attribute("id") != null;
            }).Select(e => {
                return Convert.ToInt32(e.Attribute("id").Value, CultureInfo.InvariantCulture);
            }).ToList();

            IEnumerable<XElement> missingElements = defaultsXD.Root.Descendants().Where(e => {
                return e.Attribute("id") != null &&
                !officeNodes.Contains(Convert.ToInt32(e.Attribute("id").Value, CultureInfo.InvariantCulture));
            }).ToArray();

            if (missingElements.Count() > 0)
            {
                if (_UserPreferenceServices.IsDebugAssertForMissingPreference)
                {
                    Debug.WriteLine(missingElements.Count());
                }
                foreach (XElement newXE in missingElements)
                {
                    // A copy is added, so the defaults document is left unchanged.
                    officeXD.Root.Add(new XElement(newXE));
                }
                // The merge was done on an XDocument copy, so the caller's XmlDocument is reloaded
                // from it to make the change visible.
                officeXmlDoc.LoadXml(officeXD.ToString());
            }
        }
        /// <summary>
        /// This applies every defaults element whose version equals upgradeVersion. Children of
        /// Commands are operations on the office element named by prefid, and each applied command
        /// is also recorded in the office Commands section so a later downgrade can reverse it. Any
        /// other versioned element replaces or adds the office element with the same id.
        /// </summary>
        private void UpgradeOfficeSystemUserPreferences(XmlDocument officeXmlDoc, XmlDocument defaultsXmlDoc, int upgradeVersion)
        {
            //upgradeVersion is the version number to look for in the defaults file and the version written to the office system 
            XPathNavigator nav = defaultsXmlDoc.CreateNavigator();
            string xpath = string.Format(CultureInfo.InvariantCulture,"//*[@version='{0}']", upgradeVersion.ToString(CultureInfo.InvariantCulture));
            XPathNodeIterator it = nav.Select(xpath);

            XPathNavigator officeSystemNav = officeXmlDoc.CreateNavigator();

            while (it.MoveNext())
            {
                var elem = (XmlElement)((IHasXmlNode)it.Current).GetNode();
                //look for the versions in the defaults and pull those nodes into the office system
                //these values could be coming back as a <Deprecate id = " " version = " " /> if we are running a product that does not find a value after the upgrade
                //and we need to be sure that we are not blowing something away that we are not supposed to like a value set by the enterprise install or something
                if (elem.Name != "PFSNETUserPreferences")
                {

                    if (elem.ParentNode.Name == "Commands")
                    {
                        //perform the new operation
                        switch (elem.ParentNode.Name)
                        {
                            case "Commands":
                                string prefId = elem.Attributes["prefid"].Value;
                                string xpathSelectPref = string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", prefId);
                                XPathNodeIterator prefIt = officeSystemNav.Select(xpathSelectPref);

                                if (prefIt.MoveNext())
                                {
                                    var officeNode = (XmlElement)((IHasXmlNode)prefIt.Current).GetNode();
                                    switch (elem.Name)
                                    {
                                        // A deprecated preference is removed from the office file
                                        // entirely. A downgrade restores it from the defaults.
                                        case "Deprecate":
                                            officeNode.ParentNode.RemoveChild(officeNode);
                                            break;
                                        case "ResetToDefault":
                                            ResetToDefault(nav, xpathSelectPref, officeNode);
                                            break;
                                        // If the user had chosen the removed value, the selection
                                        // goes back to the default value first. Then the option
                                        // child is dropped. Every option child must have a value
                                        // attribute, because one without it throws in the lookup.
                                        case "RemoveOption":
                                            string valueToRemove = elem.Attributes["valueToRemove"].Value;
                                            if (string.Equals(officeNode.Attributes["value"].Value, valueToRemove))
                                            {
                                                ResetToDefault(nav, xpathSelectPref, officeNode);
                                            }
                                            XmlNode officeOptionNode = officeNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => string.Equals(node.Attributes["value"].Value, valueToRemove));
                                            if (officeOptionNode != null)
                                            {
                                                officeNode.RemoveChild(officeOptionNode);
                                            }
                                            break;
                                        case "AddOption":
                                            string id = elem.Attributes["prefid"].Value;
                                            string valueToAdd = elem.Attributes["valueToAdd"].Value;
                                            string versionToAdd = elem.Attributes["version"].Value;
                                            //add the version and value to the node for the id
                                            XmlNode valNode = null;
                                            string defaultsParentXpath = string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", id.ToString(CultureInfo.InvariantCulture));
                                            XPathNodeIterator defaultsParentIt = nav.Select(defaultsParentXpath);
                                            if (defaultsParentIt.MoveNext())
                                            {
                                                var defaultParentNode = ((IHasXmlNode)defaultsParentIt.Current).GetNode();
                                                //for preference 11 we need some special handling
                                                if (id == "11" && valueToAdd == "18") //we need to add NAL-NL2 as a choice
                                                {
                                                    valNode = defaultParentNode.ChildNodes.Cast<XmlNode>().First(node => string.Equals(node.Attributes["FittingFormula"].Value, "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL2"));
                                                }
                                                else
                                                {                                                 
                                                    try
                                                    {
                                                        // First throws InvalidOperationException when
                                                        // nothing matches. The NullReferenceException
                                                        // handler covers only option children without a
                                                        // value attribute.
                                                        valNode = defaultParentNode.ChildNodes.Cast<XmlNode>().First(node => string.Equals(node.Attributes["value"].Value, valueToAdd));
                                                    }
                                                    catch (NullReferenceException ex)
                                                    {
                                                        BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, 
                                                            "Found command to upgrade AddOption with value {0} to preference {1}, but no option with value {0} exists for preference {1}", valueToAdd, id), ex);
                                                        throw ex;
                                                    }
                                                }
                                            }
                                            // The office element is looked up again by prefid,
                                            // which matches id here, and the copied option is
                                            // appended to it. If the defaults lacked the
                                            // preference, valNode is still null and
                                            // DuplicateElement throws.
                                            XPathNodeIterator valDef = officeSystemNav.Select(string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", prefId));
                                            if (valDef.MoveNext())
                                            {
                                                XmlElement valueElem = (XmlElement)((IHasXmlNode)valDef.Current).GetNode();
                                                valueElem.AppendChild(DuplicateElement(officeXmlDoc, (XmlElement)valNode));
                                                int elemVersion = int.Parse(valueElem.Attributes["version"].Value, CultureInfo.InvariantCulture);
                                                int versToAddVal = int.Parse(versionToAdd, CultureInfo.InvariantCulture);
                                                // The element version is only raised, never lowered,
                                                // so adding an older option does not roll back a
                                                // newer element version.
                                                if (elemVersion < versToAddVal)
                                                {
                                                    valueElem.SetAttribute("version", versionToAdd);
                                                }
                                            }
                                            break;
                                    }
                                }
                                // The command is recorded even when the office file lacks the
                                // target preference, so the Commands section always lists every
                                // applied command.
                                AddElementToCommandsNode(officeXmlDoc, elem);
                                break;
                        }
                    }
                    else //we need to determine if the elemet by the id already exists, if so then we are updating, if not then we are appening 
                    {
                        string id = elem.Attributes["id"].Value;
                        XPathNodeIterator officeNode = officeSystemNav.Select(string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", id));
                        if (officeNode.MoveNext() == true)
                        {
                            XmlElement officeValueElement = (XmlElement)((IHasXmlNode)officeNode.Current).GetNode();
                            // This preference is replaced outright when its element name differs
                            // in the defaults, because the element cannot be updated in place.
                            if (officeValueElement.Name != elem.Name && Convert.ToInt32(id, CultureInfo.InvariantCulture) == 11)
                            {
                                officeValueElement.ParentNode.RemoveChild(officeValueElement);
                                officeXmlDoc.DocumentElement.AppendChild(DuplicateElement(officeXmlDoc, elem));
                            }
                            else
                            {
                                //We need to check to see if the node we are updating has child nodes with a value, if so we need to check if the value is being removing 
                                if (elem.ChildNodes.Count > 0 && elem.Attributes["value"] != null)
                                {
                                    //if it is being removed then we need to use the value from the defaults
                                    bool foundValue = false;
                                    string existingOfficeValue = officeValueElement.Attributes["value"].Value;
                                    foreach (XmlElement child in elem.ChildNodes)
                                    {
                                        if (existingOfficeValue == child.Attributes["value"].Value)
                                        {
                                            foundValue = true;
                                            break;
                                        }
                                    }
                                    if (!foundValue)
                                        officeValueElement.Attributes["value"].Value = elem.Attributes["value"].Value;
                                }
                                officeValueElement.Attributes["version"].Value = elem.Attributes["version"].Value;
                                officeValueElement.InnerXml = elem.InnerXml;
                            }
                        }
                        else
                         {
                            //if it doesn't exist then append the node to the bottom of the Value section 
                            officeXmlDoc.DocumentElement.AppendChild(DuplicateElement(officeXmlDoc, elem)); ;
                        }
                    }                    
                }
            }
        }
        /// <summary>
        /// This copies the value attribute of the first element that xpathSelectPref matches in the
        /// navigator's document onto officeElement. When nothing matches, officeElement is left
        /// unchanged.
        /// </summary>
        private static void ResetToDefault(XPathNavigator defaultsXpNav, string xpathSelectPref, XmlElement officeElement)
        {
            //Set the value item to the value the system deems appropriate (basically what's in the defaults file)
            XPathNodeIterator valDefIt = defaultsXpNav.Select(xpathSelectPref);
            if (valDefIt.MoveNext())
            {
                var defaultElem = (XmlElement)((IHasXmlNode)valDefIt.Current).GetNode();
                officeElement.SetAttribute("value", defaultElem.GetAttribute("value"));
            }
        }
        /// <summary>
        /// The element is rebuilt inside destXmlDoc so it can be appended there, because a node
        /// from another document cannot be appended directly. Attributes are copied by name only
        /// and children through InnerXml, so namespace prefixes must already resolve in the
        /// destination.
        /// </summary>
        private XmlElement DuplicateElement(XmlDocument destXmlDoc, XmlElement sourceElement)
        {
            XmlElement retVal = destXmlDoc.CreateElement(sourceElement.Name);
            foreach (XmlAttribute attrib in sourceElement.Attributes)
            {
                XmlAttribute newAttrib = destXmlDoc.CreateAttribute(attrib.Name);
                newAttrib.Value = attrib.Value;
                retVal.Attributes.Append(newAttrib);
            }
            retVal.InnerXml = sourceElement.InnerXml;
            return retVal;
        }
        /// <summary>
        /// The Commands section of the office file is created on first use. Only the first Commands
        /// element found is used.
        /// </summary>
        private void AddElementToCommandsNode(XmlDocument destXmlDoc, XmlElement sourceElement)
        {
            XPathNavigator officeSystemNav = destXmlDoc.CreateNavigator();
            string xpathSelectPref = "//Commands";
            XPathNodeIterator prefIt = officeSystemNav.Select(xpathSelectPref);
            XmlElement commandsNode = null;
            if (prefIt.MoveNext())
            {
                commandsNode = (XmlElement)((IHasXmlNode)prefIt.Current).GetNode();
            }
            if (commandsNode == null)
            {
                commandsNode = destXmlDoc.CreateElement("Commands");
                destXmlDoc.DocumentElement.AppendChild(commandsNode);
            }
            commandsNode.AppendChild(DuplicateElement(destXmlDoc, sourceElement));
        }
        /// <summary>
        /// This reverses the office elements stamped with downgradeVersion. Recorded commands are
        /// inverted using the defaults, and both the commands and any elements the defaults no
        /// longer define are scheduled for removal. Removal waits until iteration ends, because the
        /// iterator walks the live document.
        /// </summary>
        private void DowngradeOfficeSystemUserPreferences(XmlDocument officeXmlDoc, XmlDocument defaultsXmlDoc, int downgradeVersion)
        {
            //downgradeVersion is the version number to look for in the downnormal file and the version to remove from the office system

            //we will need to reverse the logic in the upgrade process for each individual element.  This means we will need a record of the value already in place for this node as we process throught the list from earliest phase to latest phase.
            //also need track if an element was deleted that it is not included in the Download as new value again
            //for a downgrade the version is still the version that is in the defaults not the version from the downgrade

            XPathNavigator nav = officeXmlDoc.CreateNavigator();
            string xpath = string.Format(CultureInfo.InvariantCulture,"//*[@version='{0}']", downgradeVersion.ToString(CultureInfo.InvariantCulture));
            XPathNodeIterator it = nav.Select(xpath);

            XPathNavigator defaultsNav = defaultsXmlDoc.CreateNavigator();
            Hashtable removeValNode = new Hashtable();
            while (it.MoveNext())
            {
                var elem = (XmlElement)((IHasXmlNode)it.Current).GetNode();
                //look for the versions in the defaults and pull those nodes into the office system
                //the nodes in the defaults file are in an order
                if (elem.Name != "PFSNETUserPreferences")
                {

                    if (elem.ParentNode.Name == "Commands")
                    {
                        string prefID = elem.Attributes["prefid"].Value;
                        XPathNodeIterator valDefIt = defaultsNav.Select(string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", prefID));
                        string xpathSelectPref = string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", prefID);
                        if (valDefIt.MoveNext() == true)
                        {
                            XmlElement parentDefaultsElement = (XmlElement)((IHasXmlNode)valDefIt.Current).GetNode();

                            // The inverse of Deprecate puts back the defaults' copy of the
                            // preference, appended at the root.
                            if (elem.Name == "Deprecate")
                            {
                                officeXmlDoc.DocumentElement.AppendChild(DuplicateElement(officeXmlDoc, parentDefaultsElement));
                            }

                            //perform the inverted operation
                            if (elem.Name == "RemoveOption")
                            {
                                string valueToAdd = elem.Attributes["valueToRemove"].Value;
                                XmlNode valNode = parentDefaultsElement.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => string.Equals(node.Attributes["value"].Value, valueToAdd));
                                if (valNode != null)
                                {
                                    XPathNodeIterator valIt = officeXmlDoc.CreateNavigator().Select(string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", prefID));
                                    if (valIt.MoveNext() == true)
                                    {
                                        var officeValueNode = (XmlElement)((IHasXmlNode)valIt.Current).GetNode();
                                        officeValueNode.AppendChild(DuplicateElement(officeXmlDoc, (XmlElement)valNode));
                                    }
                                }
                            }

                            if (elem.Name == "AddOption")
                            {
                                string id = elem.Attributes["prefid"].Value;
                                string valueToRemove = elem.Attributes["valueToAdd"].Value;  //valueToRemove nust be removed from the office system
                                string versionToRemove = elem.Attributes["version"].Value;

                                // The grandparent of the command is the office root, so its
                                // version is the file version that is still being unwound. The
                                // option is removed only when that version is below the command's
                                // version.
                                int definitionVersion = int.Parse(elem.ParentNode.ParentNode.Attributes["version"].Value, CultureInfo.InvariantCulture); ;
                                int versToRemoveval = int.Parse(versionToRemove, CultureInfo.InvariantCulture);

                                //if the version we are processing is the version this is defined (upgrade version) then we need to remove the node, if not then we do nothing
                                //need the onject that we are looking to remove.  
                                if (definitionVersion < versToRemoveval)
                                {
                                    XmlNode defaultPrefNode = null;
                                    XmlNode valNode = null;

                                    string defaultsParentXpath = string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", id.ToString(CultureInfo.InvariantCulture));
                                    XPathNodeIterator defaultsParentIt = defaultsNav.Select(defaultsParentXpath);
                                    if (defaultsParentIt.MoveNext() == true)
                                    {
                                        //remove the version and value to the node for the id
                                        defaultPrefNode = ((IHasXmlNode)defaultsParentIt.Current).GetNode();
                                        valNode = defaultPrefNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => string.Equals(node.Attributes["value"].Value, valueToRemove));
                                    }
                                    // These edits act on the defaults document, which is loaded
                                    // per call and not saved. If the defaults lack prefid,
                                    // defaultPrefNode is null here.
                                    if (string.Equals(defaultPrefNode.Attributes["value"].Value, valueToRemove))
                                    {
                                        ResetToDefault(defaultsNav, xpathSelectPref, defaultPrefNode as XmlElement);
                                    }

                                    if (valNode != null)
                                    {
                                        defaultPrefNode.RemoveChild(valNode);
                                    }
                                    else
                                    {
                                        //for preference 11 we need some special handling
                                        if (id == "11" && valueToRemove == "18") //we need to remove NAL-NL2 as a choice
                                        {
                                            valNode = defaultPrefNode.ChildNodes.Cast<XmlNode>().First(node => string.Equals(node.Attributes["FittingFormula"].Value, "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL2"));
                                            defaultPrefNode.RemoveChild(valNode);
                                        }
                                        else
                                        {
                                            var ex = new ArgumentException(string.Format(CultureInfo.InvariantCulture, 
                                                "Found command to downgrade AddOption with value {0} to preference {1}, but no option with value {0} exists for preference {1}", valueToRemove, id));
                                            BasicLogManager.GetLogger(GetType()).Error("", ex);
                                            throw ex;
                                        }
                                    }

                                }

                            }
                        }
                        // Hashtable.Add throws on a duplicate key. Each element appears only once
                        // per iteration, so each key is unique.
                        removeValNode.Add(elem, elem.ParentNode);

                    }
                    else //no need to adjust if we are merely deleting a node.  the first iteration in the wrong direction will ensure that the original node is inserted back
                    {
                        string id = elem.Attributes["id"].Value;
                        XPathNodeIterator valDefIt = defaultsNav.Select(string.Format(CultureInfo.InvariantCulture, "//*[@id='{0}']", id));

                        if (valDefIt.MoveNext() == true)
                        {
                            // The office element goes back to the defaults definition. The user's
                            // selection survives when it is still among the default options, and
                            // otherwise takes the default value.
                            var elemVal = (XmlElement)((IHasXmlNode)valDefIt.Current).GetNode();
                            //We need to check to see if the node we are updating has child nodes with a value, if so we need to check if the value is being removing 
                            if (elemVal.ChildNodes.Count > 0 && elemVal.Attributes["value"] != null)
                            {
                                //if it is being removed then we need to sue the value that is defaults the value already selected
                                bool foundValue = false;
                                string existingOfficeValue = elem.Attributes["value"].Value;
                                foreach (XmlElement child in elemVal.ChildNodes)
                                {
                                    if (existingOfficeValue == child.Attributes["value"].Value)
                                    {
                                        foundValue = true;
                                        break;
                                    }
                                }
                                if (!foundValue)
                                    elem.Attributes["value"].Value = elemVal.Attributes["value"].Value;
                            }
                            //if not then don't change the value and just set the version
                            elem.Attributes["version"].Value = elemVal.Attributes["version"].Value;
                            elem.InnerXml = elemVal.InnerXml;
                        }
                        else
                        {
                            // The defaults no longer define this id, so the element is dropped
                            // from the office file.
                            removeValNode.Add(elem, elem.ParentNode);
                        }
                    }
                }
            }

            //remove all the nodes that were marked as to remove
            foreach (DictionaryEntry node in removeValNode)
            {
                ((XmlNode)node.Value).RemoveChild((XmlNode)node.Key);
            }

        }

        /// <summary>
        /// This returns true when any preference was changed. For the one target audience named
        /// below, it caps the experience level at 3 when it is 4, resets graphical views above 1 to
        /// 0, and forces the fitting formula to 24.
        /// </summary>
        private bool UpdatePreferenceSelectionsBasedOnTargetAudience()
        {
            bool doSave = false;

            //Restrict experience level, graphical view and fitting formula for this target audience
            if (_UserPreferencesData.GetStringPreference(UserPreference.TargetAudience) == "Medtronic")
            {
                if (GetIntPreference(UserPreference.ExperienceManagerDefaultLevel) == 4)
                {
                    _UserPreferencesData.SetIntPreference(UserPreference.ExperienceManagerDefaultLevel, 3);
                    doSave = true;
                }

                if (GetIntPreference(UserPreference.DefaultGraphicalView) > 1)
                {
                    _UserPreferencesData.SetIntPreference(UserPreference.DefaultGraphicalView, 0);
                    doSave = true;
                }

                if (GetIntPreference(UserPreference.DefaultFittingFormula) != 24)
                {
                    _UserPreferencesData.SetIntPreference(UserPreference.DefaultFittingFormula, 24);
                    doSave = true;
                }
            }

            return doSave;
        }

        #endregion
        #region Events

        /// <summary>
        /// These events hold weak references, so subscribers are not kept alive by this manager.
        /// </summary>
        [WeakEventAttribute("_UserPreferenceChanged")]
        public event UserPreferenceChangedEventHandler UserPreferenceChanged
        {
            add { WeakMulticastDelegate<UserPreferenceChangedEventHandler>.Add(ref _UserPreferenceChanged, value); }
            remove { WeakMulticastDelegate<UserPreferenceChangedEventHandler>.Remove(ref _UserPreferenceChanged, value); }
        }

        private WeakMulticastDelegate<UserPreferenceChangedEventHandler> _UserPreferenceChanged;

        private void FireUserPreferenceChangedEvent(UserPreference changedPreference)
        {
            if (_UserPreferenceChanged != null)
            {
                _UserPreferenceChanged.Invoke(changedPreference);
            }
        }

        public delegate void UserPreferenceChangedEventHandler(UserPreference changedPreference);

        [WeakEventAttribute("_StartUserPreferencesChanged")]
        public event StartUserPreferencesChangedEventHandler StartUserPreferencesChanged
        {
            add { WeakMulticastDelegate<StartUserPreferencesChangedEventHandler>.Add(ref _StartUserPreferencesChanged, value); }
            remove { WeakMulticastDelegate<StartUserPreferencesChangedEventHandler>.Remove(ref _StartUserPreferencesChanged, value); }
        }

        private WeakMulticastDelegate<StartUserPreferencesChangedEventHandler> _StartUserPreferencesChanged;

        private void FireStartUserPreferencesChangedEvent()
        {
            if (_StartUserPreferencesChanged != null)
            {
                _StartUserPreferencesChanged.Invoke();
            }
        }

        public delegate void StartUserPreferencesChangedEventHandler();

        [WeakEventAttribute("_EndUserPreferencesChanged")]
        public event EndUserPreferencesChangedEventHandler EndUserPreferencesChanged
        {
            add { WeakMulticastDelegate<EndUserPreferencesChangedEventHandler>.Add(ref _EndUserPreferencesChanged, value); }
            remove { WeakMulticastDelegate<EndUserPreferencesChangedEventHandler>.Remove(ref _EndUserPreferencesChanged, value); }
        }

        private WeakMulticastDelegate<EndUserPreferencesChangedEventHandler> _EndUserPreferencesChanged;

        private void FireEndUserPreferencesChangedEvent()
        {
            if (_EndUserPreferencesChanged != null)
            {
                _EndUserPreferencesChanged.Invoke();
            }
        }

        public delegate void EndUserPreferencesChangedEventHandler();

        /// <summary>
        /// This event is static, so a handler must be attached before the manager is constructed.
        /// The constructor fires it while it is still loading.
        /// </summary>
        [WeakEventAttribute("_EndUserPreferencesChanged")]
        public static event EventHandler<MissingTargetAudienceEventArgs> TargetAudiencePreferenceMissing
        {
            add { WeakMulticastDelegate<EventHandler<MissingTargetAudienceEventArgs>>.Add(ref _TargetAudiencePreferenceMissing, value); }
            remove { WeakMulticastDelegate<EventHandler<MissingTargetAudienceEventArgs>>.Remove(ref _TargetAudiencePreferenceMissing, value); }
        }

        private static WeakMulticastDelegate<EventHandler<MissingTargetAudienceEventArgs>> _TargetAudiencePreferenceMissing;

        /// <summary>
        /// The sender is passed while the instance is only partly constructed, so handlers should
        /// rely only on the args they fill in.
        /// </summary>
        private void FireTargetAudiencePreferenceMissing(MissingTargetAudienceEventArgs eventArgs)
        {
            if (_TargetAudiencePreferenceMissing != null)
            {
                _TargetAudiencePreferenceMissing.Invoke(this, eventArgs);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The pending copy is created on demand as a deep clone of the active data, so pending
        /// edits never touch the active preferences until they are committed.
        /// </summary>
        private UserPreferencesData PendingUpdatePreferences
        {
            get
            {
                if (_PendingUpdatePreferences == null)
                {
                    _PendingUpdatePreferences = _UserPreferencesData.DeepClone();
                }
                return _PendingUpdatePreferences;
            }
            set
            {
                _PendingUpdatePreferences = value;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Pending reads go through the lazy clone, so reading from Pending with no edits returns a
        /// copy equal to Active.
        /// </summary>
        private UserPreferencesData GetSource(PreferenceSource source)
        {
            UserPreferencesData data;
            switch (source)
            {
                case PreferenceSource.Active:
                    data = _UserPreferencesData;
                    break;
                case PreferenceSource.Pending:
                    data = PendingUpdatePreferences;
                    break;
                default:
                    throw new ArgumentException("'source'");
            }

            return data;
        }

        #region Active preferences

        /// <summary>
        /// Gets the value of the specified integer preference from the current user preference settings.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public int GetIntPreference(UserPreference preference)
        {
            return _UserPreferencesData.GetIntPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified boolean preference from the current user preference settings.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public bool GetBoolPreference(UserPreference preference)
        {
            return _UserPreferencesData.GetBoolPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference from the current user preference settings.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public string GetStringPreference(UserPreference preference)
        {
            return _UserPreferencesData.GetStringPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference that contains XML from the current user preference settings.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public string GetXmlPreference(UserPreference preference)
        {
            return _UserPreferencesData.GetOuterXmlPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference that contains XML into a DataSet from the current user preference settings.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public DataSet GetDatasetPreference(UserPreference preference)
        {
            System.IO.StringReader reader = new System.IO.StringReader(GetXmlPreference(preference));
            DataSet ds = new DataSet();
            ds.ReadXml(reader);

            return ds;
        }

        #endregion

        #region Pending preferences

        /// <summary>
        /// Gets the value of the specified integer preference from the specified preference source.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public int GetIntPreference(PreferenceSource source, UserPreference preference)
        {
            return GetSource(source).GetIntPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified boolean preference from the specified preference source.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public bool GetBoolPreference(PreferenceSource source, UserPreference preference)
        {
            return GetSource(source).GetBoolPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference from the specified preference source.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public string GetStringPreference(PreferenceSource source, UserPreference preference)
        {
            return GetSource(source).GetStringPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference that contains XML from the specified preference source.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public string GetXmlPreference(PreferenceSource source, UserPreference preference)
        {
            return GetSource(source).GetOuterXmlPreference(preference);
        }

        /// <summary>
        /// Gets the value of the specified string preference that contains XML into a DataSet from the specified preference source.
        /// </summary>
        /// <param name="preference"></param>
        /// <returns></returns>
        public DataSet GetDatasetPreference(PreferenceSource source, UserPreference preference)
        {
            System.IO.StringReader reader = new System.IO.StringReader(GetXmlPreference(source, preference));
            DataSet ds = new DataSet();
            ds.ReadXml(reader);

            return ds;
        }

        /// <summary>
        /// </summary>
        /// <param name="preference"></param>
        /// <param name="newValue"></param>
        public void SetPendingIntPreference(UserPreference preference, int newValue)
        {
            // A preference is recorded as changed only when the setter reports a change, and only
            // once, so commit fires one event for each distinct preference.
            if (PendingUpdatePreferences.SetIntPreference(preference, newValue) &&
                !_PendingPreferencesChanged.Contains(preference))
            {
                _PendingPreferencesChanged.Add(preference);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="preference"></param>
        /// <param name="newValue"></param>
        public void SetPendingBoolPreference(UserPreference preference, bool newValue)
        {
            if (PendingUpdatePreferences.SetBoolPreference(preference, newValue) &&
                !_PendingPreferencesChanged.Contains(preference))
            {
                _PendingPreferencesChanged.Add(preference);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="preference"></param>
        /// <param name="newValue"></param>
        public void SetPendingStringPreference(UserPreference preference, string newValue)
        {
            if (PendingUpdatePreferences.SetStringPreference(preference, newValue) &&
                !_PendingPreferencesChanged.Contains(preference))
            {
                _PendingPreferencesChanged.Add(preference);
            }
        }

        /// <summary>
        /// Only the inner XML of the first element in newXml is stored. The trailing read consumes
        /// the rest of the input, so malformed content after that element still raises
        /// XmlException.
        /// </summary>
        public void SetPendingXmlPreference(UserPreference preference, string newXml)
        {
            string innerXml;
            XmlParserContext context = new XmlParserContext(null, null, "", XmlSpace.None);

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                XmlReader reader = XmlReader.Create(new System.IO.StringReader(newXml), settings, context);
                if (!reader.Read())
                    throw new ArgumentException("Invalid XML passed");
                innerXml = reader.ReadInnerXml();
                while (reader.Read()) { if (reader.NodeType == XmlNodeType.None) { } }
            }
            catch (XmlException)
            {
                throw;
            }

            if (PendingUpdatePreferences.SetInnerXmlPreference(preference, innerXml) &&
                !_PendingPreferencesChanged.Contains(preference))
            {
                _PendingPreferencesChanged.Add(preference);
            }
        }

        /// <summary>
        /// Only preferences listed in _PreferencesAllowingOptionsSetInBulk can be rewritten this
        /// way. Existing children are replaced by one element per entry with name and value
        /// attributes, reusing the first existing child's element name, or "Option" when there were
        /// no children. Hashtable order decides the child order, and a null value throws.
        /// </summary>
        public void SetPendingOptionsPreference(UserPreference preference, Hashtable options)
        {
            bool preferenceIsAllowed = false;
            foreach (UserPreference p in _PreferencesAllowingOptionsSetInBulk)
            {
                if (p == preference)
                {
                    preferenceIsAllowed = true;
                    break;
                }
            }

            if (!preferenceIsAllowed)
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "User preference '{0}' not allowed to have its options set by SetPendingOptionsPreferences.", preference.ToString()));

            XmlDocument xmlDoc = new XmlDocument();
            // The active value, not the pending one, is the base, so earlier pending edits to this
            // preference are overwritten.
            xmlDoc.LoadXml(GetXmlPreference(preference));

            XmlNode root = xmlDoc.FirstChild;

            string childName = string.Empty;
            while (root.HasChildNodes)
            {
                if (childName == string.Empty)
                {
                    childName = root.FirstChild.Name;
                }
                root.RemoveChild(root.FirstChild);
            }

            if(childName == string.Empty)
            {
                childName = "Option";
            }

            foreach (DictionaryEntry entry in options)
            {
                XmlElement xmlElement = xmlDoc.CreateElement(childName);
                xmlElement.SetAttribute("name", entry.Key.ToString());
                xmlElement.SetAttribute("value", entry.Value.ToString());

                root.AppendChild(xmlElement);
            }

            SetPendingXmlPreference(preference, root.OuterXml);
        }

        /// <summary>
        /// Commit does nothing when no change was recorded. On failure, the pending changes stay
        /// recorded, and the error is rethrown unless swallowExceptionsFromOfficeSystem is true.
        /// </summary>
        public void CommitPendingUpdates(bool swallowExceptionsFromOfficeSystem)
        {
            try
            {
                if (_PendingPreferencesChanged.Count > 0)
                {
                    this.SetPreferences(PendingUpdatePreferences, _PendingPreferencesChanged);
                    _PendingPreferencesChanged.Clear();
                }
            }
            catch (Exception ex)
            {
                // swallow and log exception
                BasicLogManager.GetLogger(this.GetType()).Info("Error saving user preferences", ex);
                if (!swallowExceptionsFromOfficeSystem)
                {
                    throw new Exception("Error saving user preferences", ex);
                }
            }
        }

        public void AbandonPendingUpdates()
        {
            this.PendingUpdatePreferences = null;

            _PendingPreferencesChanged.Clear();
        }

        #endregion

        /// <summary>
        /// Every preference goes back to its default except region, country, target audience and
        /// locale. Because every enum value is passed as changed, SetPreferences saves and fires an
        /// event for each one.
        /// </summary>
        public void RestoreToDefaults()
        {
            //First, abandon all the pending changes
            this.AbandonPendingUpdates();

            //Second: preserve all TAL variables
            string tal_region = _UserPreferencesData.GetStringPreference(UserPreference.Region);
            string tal_country = _UserPreferencesData.GetStringPreference(UserPreference.Country);
            string tal_ta = _UserPreferencesData.GetStringPreference(UserPreference.TargetAudience);
            string tal_locale = _UserPreferencesData.GetStringPreference(UserPreference.Locale);

            UserPreferencesData defaultPrefs = new UserPreferencesData(LoadUserPreferenceDefaults(tal_ta));

            defaultPrefs.SetStringPreference(UserPreference.Region, tal_region);
            defaultPrefs.SetStringPreference(UserPreference.Country, tal_country);
            defaultPrefs.SetStringPreference(UserPreference.TargetAudience, tal_ta);
            defaultPrefs.SetStringPreference(UserPreference.Locale, tal_locale);
            defaultPrefs.SetStringPreference(UserPreference.Country, tal_country);
            defaultPrefs.SetStringPreference(UserPreference.Region, tal_region);

            //Collect full list of preferences to be changed
            UserPreferencesCollection settingsToChange = new UserPreferencesCollection();
            Array values = Enum.GetValues(typeof(UserPreference));
            for (int i = 0; i < values.Length; i++)
            {
                settingsToChange.Add((UserPreference)values.GetValue(i));
            }

            //Now do the actual update.
            this.SetPreferences(defaultPrefs, settingsToChange);
        }

        private void SaveToOfficeSystem()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_UserPreferencesData.ToString());

            _UserPreferenceServices.SaveToOfficeSystem(doc);
        }

        /// <summary>
        /// The active data is replaced by a clone, so the caller's instance can be edited
        /// afterwards without affecting it. The order is save first, then the start event, one
        /// event per changed preference, and the end event. If the save throws, no events fire, but
        /// the active data has already been replaced.
        /// </summary>
        private void SetPreferences(UserPreferencesData preferencesData, UserPreferencesCollection preferencesChanged)
        {
            if (preferencesChanged.Count == 0)
            {
                return;
            }

            _UserPreferencesData = preferencesData.DeepClone();

            SaveToOfficeSystem();
            FireStartUserPreferencesChangedEvent();
            foreach (UserPreference preference in preferencesChanged)
            {
                FireUserPreferenceChangedEvent(preference);
            }
            FireEndUserPreferencesChangedEvent();
        }

        public string GetUserPreferencesContent()
        {
            return _UserPreferencesData.ToString();
        }

        /// <summary>
        /// The path is rootPath\manufacturer\software_targetAudience.xml. Software comes from the
        /// Software app setting, or "Inspire" when that setting is empty. A missing file throws
        /// FileNotFoundException instead of returning a path.
        /// </summary>
        public static string GetUserPreferenceDefaultsFilename(string rootPath, string manufacturer, string targetAudience)
        {
            string software = ConfigurationManager.AppSettings["Software"];
            if (string.IsNullOrEmpty(software))
                software = "Inspire";

            string filename = Path.Combine(rootPath,
                string.Format(CultureInfo.InvariantCulture,
                    @"{2}\{0}_{1}.xml", software, targetAudience, manufacturer));
            if (!File.Exists(filename))
                throw new FileNotFoundException(filename);

            return filename;
        }

        public string GetUserPreferenceDefaultsFilename(string manufacturer, string targetAudience)
        {
            return GetUserPreferenceDefaultsFilename(_UserPreferenceServices.DefaultPreferencesFilesRootDirectory,
                manufacturer, targetAudience);
        }

        private XmlDocument LoadUserPreferenceDefaults(string targetAudience)
        {
            XmlDocument defaultsDoc = new XmlDocument();

            defaultsDoc.Load(GetUserPreferenceDefaultsFilename(_UserPreferenceServices.Manufacturer, targetAudience));

            return defaultsDoc;
        }

        /// <summary>
        /// An invalid target audience, or any exception while reading it, such as officePrefData
        /// being null, falls back to the selected target audience. The exception is logged.
        /// </summary>
        private string SafeGetTargetAudience(UserPreferencesData prefData, TargetAudienceLocalePreferences TALPrefs)
        {
            try
            {
                string targetAudience = prefData.GetStringPreference(UserPreference.TargetAudience);
                if (!TALPrefs.IsTargetAudienceValid(targetAudience))
                    targetAudience = TALPrefs.SelectedTargetAudience;
                return targetAudience;
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(this.GetType()).Info("Unable to get Target Audience", ex);
                return TALPrefs.SelectedTargetAudience;
            }
        }

        #endregion

        #region Nested Types

        public enum PreferenceSource
        {
            Active = 0,
            Pending = 1,
            // Names that Zenrovio.Inspire.Main uses.
            AppDefaults = 2,
            Local = 3,
        }

        public class MissingTargetAudienceEventArgs : EventArgs
        {
            #region Fields


            #endregion

            #region Methods and Constructors
            public MissingTargetAudienceEventArgs()
            {
                this.Region = string.Empty;
                this.Country = string.Empty;
                this.TargetAudience = string.Empty;
                this.Locale = string.Empty;
                this.ShipToNumber = string.Empty;
                this.BillToNumber = string.Empty;
                this.Mode = InspireMode.Full;
            }

            #endregion
            #region Properties
            /// <summary>
            /// The Region to set on the Generated Prefernce files.
            /// </summary>
            public string Region { internal get; set; }
            /// <summary>
            /// The Country to set on the Generated Prefernce files.
            /// </summary>
            public string Country { internal get; set; }
            /// <summary>
            /// The Target Audience to set on the Generated Prefernce files.
            /// </summary>
            public string TargetAudience { internal get; set; }
            /// <summary>
            /// The Locale to set on the Generated Prefernce files.
            /// </summary>
            public string Locale { internal get; set; }
            /// <summary>
            /// The Ship To Number (generally left blank)
            /// </summary>
            public string ShipToNumber { internal get; set; }
            /// <summary>
            /// The Bill To Number (generally left blank)
            /// </summary>
            public string BillToNumber { internal get; set; }
            /// <summary>
            /// The Inspire Mode to be used for this workstation
            /// </summary>
            public InspireMode Mode { internal get; set; }

            #endregion
        }

        #endregion

        /// <summary>
        /// Flag to Indicate if the Office system supports different preference settings per Manufacturer
        /// NOTE: This flag should only be set at application startup
        /// </summary>
        public static bool OfficeSystemSupportsDifferentPreferencesPerManufacturer;

        private UserPreference[] _PreferencesAllowingOptionsSetInBulk = new UserPreference[] { UserPreference.Contact,UserPreference.ShipToAccountNumber,UserPreference.BillToAccountNumber,UserPreference.PurchaseOrderNumber };
    }
}
