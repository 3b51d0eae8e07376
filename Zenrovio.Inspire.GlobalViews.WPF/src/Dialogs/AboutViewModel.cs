/*
 * Backs the About dialog with read-only values computed from global state: the version manager,
 * translator, skin resources, office system root and target-audience preferences. Most properties
 * query these sources on every read, while the version provider and the three address texts are
 * built on first use and then cached in fields. The only behaviour is closing: CloseCommand runs
 * ExecuteClose, which goes through FireCloseCommandExecuted to raise CloseCommandExecuted with
 * this object as sender. Nothing here raises change notifications for the computed values, so a
 * bound view shows what they held when it read them.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using InspireStringEnums;
using System.ComponentModel;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// Backs the About dialog; most values are read from global managers each time the property is
	/// read.
	/// </summary>
	public class AboutViewModel : PropertyChangedViewModel
	{
		#region Private Fields
		/// <summary>
		/// Assigned in the constructor; the public setter allows it to be swapped later.
		/// </summary>
		private DelegateCommand _closeCommand;
        /// <summary>
        /// Null until the VersionNumberProvider property first runs; every version, audience and
        /// locale value then reads from this one instance.
        /// </summary>
        private VersionNumberProvider _versionNumberProvider;
        /// <summary>
        /// These three address caches share one rule: null means not loaded yet, and after the
        /// first read the translated text is never fetched again for this instance.
        /// </summary>
        private string _manufacturerAddress;
        private string _switzerlandAddress;
        private string _euAddress;
        #endregion Private Fields

        #region Construction / destruction

        public AboutViewModel()
        {
            // The constructor's only setup; everything else is computed lazily when a property is
            // read.
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        #endregion

        #region Commands

        public DelegateCommand CloseCommand
        {
            get
            {
                return _closeCommand;
            }
            set
            {
                _closeCommand = value;
                // Raises a change notification so bindings pick up a replaced command object.
                RaisePropertyChanged(() => this.CloseCommand);
            }
        }

        #endregion //Commands

        #region Events

        /// <summary>
        /// Raised only through FireCloseCommandExecuted; this class does not close anything itself.
        /// </summary>
        public event EventHandler CloseCommandExecuted;

        #endregion //Events

        #region Private Methods

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private void ExecuteClose(object obj)
        {
            this.FireCloseCommandExecuted();
        }

        #endregion //Private Methods

        #region Event Methods

        private void FireCloseCommandExecuted()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler handler = CloseCommandExecuted;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion //Event Methods

        public Brush Logo
        {
            get
            {
                // The cast below fails if the skin resource under the chosen key is not a Brush.
                String logoKey = "toolbarLogo";
                // Audiences containing "Prinovan" use a separate skin resource, e.g. key
                // "toolbarLogoPrinovanGroup".
                if (UITranslator.Context.targetAudience.Contains("Prinovan"))
                {
                    logoKey += "PrinovanGroup";
                }
                return (Brush)SkinResources.CurrentSkinResources[logoKey];
            }
        }

        public string CopyrightText
        {
            get
            {
                InspireStringKeys copyrightStringKey;
                string manuf = PFSVersionManager.Instance.Manufacturer;
                if (manuf == "Pelvitix")
                    copyrightStringKey = InspireStringKeys.AboutView_CopyrightInformationContentTextPelvitix_ID;
                else if (manuf == "SyleVo")
                {
                    copyrightStringKey = InspireStringKeys.AboutView_CopyrightInformationContentTextSyleVo_ID;
                }
                else
                {
                    copyrightStringKey = InspireStringKeys.AboutView_CopyrightInformationContentText_ID;
                }
                // The year is read on every access and is the template's single format argument.
                var year = DateTime.Now.Year;
                return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(copyrightStringKey), year);
            }
        }

        /// <summary>
        /// Provides the the PFS version display label to the About Dialog based on the active profile. 
        /// </summary>
        public string InspireVersion
        {
            get
            {
                // Always goes through the cached provider, so it returns the text built from the
                // values present on first use.
                return VersionNumberProvider.PFSVersionDisplay;
            }
        }

        /// <summary>
        /// The version, target audience and locale properties all share this instance.
        /// </summary>
        private VersionNumberProvider VersionNumberProvider
        {
            get
            {
                // Created once on first use and reused, so later changes to the manufacturer or
                // display text are not picked up.
                if (_versionNumberProvider == null)
                {
                    _versionNumberProvider = new Zenrovio.Inspire.Framework.GlobalResources.VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText);
                }
                return _versionNumberProvider;
            }
        }

        public string NoahVersionLabel
        {
            get
            {
                // The translated label takes the office system's display name as its only
                // argument, formatted with the current culture.
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AboutView_NoahVersion_ID), OfficeSystemManager.CurrentRoot.OfficeSystemDisplayName);
            }
        }

        public string NoahVersion
        {
            get
            {
                // Read from the current office system root on every access, with no caching.
                return OfficeSystemManager.CurrentRoot.Version;
            }
        }

        public string LaunchMode
        {
            get
            {
                // Passed straight through from the version manager with no translation.
                return PFSVersionManager.Instance.VersionDisplayText;
            }
        }

        public string TargetAudience
        {
            get
            {
                // Copied to a local so the lambda compares against a single fixed value.
                string targAud = this.VersionNumberProvider.TargetAudience;
                // Yields null when no entry matches.
                return UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetTargetAudienceList().Where(ta => ta.Name == targAud).Select(ta => ta.Description).FirstOrDefault();
            }
        }

        public string Locale
        {
            get
            {
                // Same lookup pattern as TargetAudience: a locale missing from the list yields
                // null.
                return UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetLocaleList(VersionNumberProvider.TargetAudience).Where(ta => ta.Name == VersionNumberProvider.Locale).Select(ta => ta.Description).FirstOrDefault();
            }
        }
        /// <summary>
        /// Must list the same manufacturers as UDI, which returns an empty string for any other.
        /// </summary>
        public bool UDISupported
        {
            get
            {
                string manuf = PFSVersionManager.Instance.Manufacturer;
                // An exact, case-sensitive match on the manufacturer string; any other value
                // returns false.
                switch (manuf)
                {
                    case "Zenrovio":
                    case "Brarilio":
                    case "TaldaVan":
                    case "SyleDor":
                    case "Prinovan Group":
                    case "SyleVo":
                    case "Telriria":
                    case "Torrefen":
                    case "Dravenia":
                        return true;
                    default:
                        return false;
                }
            }
        }
        public string UDI
        {
            get
            {
                // Each identifier is a fixed prefix followed by the short version after "(10)".
                string PFSversion = VersionNumberProvider.PFSVersionDisplayShort;
                // Matched by exact string; these cases must stay in step with UDISupported.
                string manuf = PFSVersionManager.Instance.Manufacturer;
                switch (manuf)
                {
                    case "Zenrovio":
                        return "(01)00842318117175(10)" + PFSversion;
                    case "Brarilio":
                        return "(01)00842318117182(10)" + PFSversion;
                    case "TaldaVan":
                        return "(01)00842318117199(10)" + PFSversion;
                    case "SyleDor":
                        return "(01)00842318117205(10)" + PFSversion;
                    case "Prinovan Group":
                        return "(01)00842318117212(10)" + PFSversion;
                    case "SyleVo":
                        return "(01)00842318193599(10)" + PFSversion;
                    case "Telriria":
                        return "(01)00842318197344(10)" + PFSversion;
                    case "Torrefen":
                        return "(01)00842318198990(10)" + PFSversion;
                    case "Dravenia":
                        return "(01)00842318199003(10)" + PFSversion;
                    default:
                        // An unknown manufacturer gets an empty identifier, which agrees with
                        // UDISupported returning false.
                        return string.Empty;
                }
                
            }
        }
        public string ManufacturerAddress
        {
            get
            {
                // Null acts as the "not loaded" marker, so the assignment inside the return fills
                // the cache and returns its value in one step.
                if (_manufacturerAddress == null)
                {
                    // Translated text holds literal backslash-r-backslash-n sequences; they are
                    // turned into real line breaks and the result is cached.
                    return _manufacturerAddress = UITranslator.GetString(InspireStringKeys.AboutView_ManufacturerAddressContentTextZenrovio_ID).Replace(@"\r\n", "\r\n");
                }
                else
                {
                    return _manufacturerAddress;
                }
            }
        }
        /// <summary>
        /// Compares the localized description returned by TargetAudience, not the audience name.
        /// </summary>
        public bool HasSwitzerlandInformation
        {
            // Exact string comparison; when no audience entry matches, TargetAudience is null and
            // this yields false.
            get { return TargetAudience == "Zenrovio Switzerland"; }
        }

        public string SwitzerlandAddress
        {
            get
            {
                if (_switzerlandAddress == null)
                {
                    // Same lazy caching and line-break conversion as ManufacturerAddress, using
                    // the translation key for this address.
                    return _switzerlandAddress = UITranslator.GetString(InspireStringKeys.AboutView_ManufacturerAddressContentTextZenrovioSwitzerland_ID).Replace(@"\r\n", "\r\n");
                }
                else
                {
                    return _switzerlandAddress;
                }
            }
        }

        public bool HasEUInformation
        {
            get
            {
                // SyleVo never shows the EU address; Zenrovio hides it only when the audience
                // description is "VA".
                switch (PFSVersionManager.Instance.Manufacturer)
                {
                    case "SyleVo": return false;
                    // A null TargetAudience is not equal to "VA", so the EU address is still shown
                    // when no audience entry matches.
                    case "Zenrovio": return TargetAudience != "VA";
                    // Every manufacturer other than the two named cases shows the EU address.
                    default: return true;
                }
            }
        }
        public string EUAddress
        {
            get
            {
                if (_euAddress == null)
                {
                    // Same lazy caching and line-break conversion as the other address properties.
                    return _euAddress = UITranslator.GetString(InspireStringKeys.AboutView_ManufacturerAddressContentTextEu_ID).Replace(@"\r\n", "\r\n");
                }
                else
                {
                    return _euAddress;
                }
            }
        }
    }
}
