/*
 * Exposes user preferences to tab-level UI code as typed properties and change events, all routed
 * through the inherited UserPrefManager and getMyDelegate. Getters read through Get*Preference
 * calls and setters stage values through SetPending*Preference calls, so no facade keeps its own
 * copy of a preference value except ReportTabTipForSuccess. Change events hold no handler list
 * here: each add or remove forwards the handler to the object getMyDelegate returns for one
 * UserPreference key. The report facade also builds eight tip objects that cache their text and
 * include flag, and the reserve-gain facade round-trips a DataSet through an XML string
 * preference.
 */
using System.Collections.Generic;
using System.Data;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Xml;
using System.IO;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Adds only change events on top of GeneralAccessUserPreferencesFacade, one per UserPreference
    /// key, so a subscriber here is attached to the same per-key holder that any other code using
    /// getMyDelegate with that key reaches.
    /// </summary>
    public class GeneralTabUserPreferencesFacade : GeneralAccessUserPreferencesFacade
    {
        /// <summary>
        /// Same key and event name as the matching event in OrderOptionsTabUserPreferencesFacade,
        /// so both facades bind to DisplayThresholdsOnSplGraph through getMyDelegate.
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplayThresholdsOnSplGraphChanged
        {
            add { getMyDelegate(UserPreference.DisplayThresholdsOnSplGraph).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayThresholdsOnSplGraph).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DisplayShadingOnSplGraphChanged
        {
            add { getMyDelegate(UserPreference.DisplayShadingOnSplGraph).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayShadingOnSplGraph).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DefaultEAToAdvancedViewChanged
        {
            add { getMyDelegate(UserPreference.DefaultEAToAdvancedView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultEAToAdvancedView).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DefaultGraphicalViewChanged
        {
            add { getMyDelegate(UserPreference.DefaultGraphicalView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultGraphicalView).m_handler -= value; }
        }

        /// <summary>
        /// The event name says Pulsed but the key is InSituAudiometryTone, the same key behind the
        /// InSituAudiometryTonePulsed property further down, so search by key when tracing where it
        /// fires.
        /// </summary>
        public event UserPreferenceChangedEventHandler InSituAudiometryTonePulsedChanged
        {
            add { getMyDelegate(UserPreference.InSituAudiometryTone).m_handler += value; }
            remove { getMyDelegate(UserPreference.InSituAudiometryTone).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler TargetAudienceChanged
        {
            add { getMyDelegate(UserPreference.TargetAudience).m_handler += value; }
            remove { getMyDelegate(UserPreference.TargetAudience).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler LocaleChanged
        {
            add { getMyDelegate(UserPreference.Locale).m_handler += value; }
            remove { getMyDelegate(UserPreference.Locale).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler VoiceLanguageChanged
        {
            add { getMyDelegate(UserPreference.VoiceLanguage).m_handler += value; }
            remove { getMyDelegate(UserPreference.VoiceLanguage).m_handler -= value; }
        }
        
        /// <summary>
        /// Bound to DefaultFittingScreenView; unlike DefaultGraphicalView, this key has no typed
        /// property in the facades shown here.
        /// </summary>
        public event UserPreferenceChangedEventHandler DefaultFittingScreenViewChanged
        {
            add { getMyDelegate(UserPreference.DefaultFittingScreenView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultFittingScreenView).m_handler -= value; }
        }
        
        public event UserPreferenceChangedEventHandler EnableSessionDescriptionPromptChanged
        {
            add { getMyDelegate(UserPreference.EnableSessionDescriptionPrompt).m_handler += value; }
            remove { getMyDelegate(UserPreference.EnableSessionDescriptionPrompt).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DisplayMaxOutputCurveChanged
        {
            add { getMyDelegate(UserPreference.DisplayMaxOutputCurve).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayMaxOutputCurve).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler LaunchMediaPlayerAutomaticallyChanged
        {
            add { getMyDelegate(UserPreference.LaunchMediaPlayerAutomatically).m_handler += value; }
            remove { getMyDelegate(UserPreference.LaunchMediaPlayerAutomatically).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ShowMatricesInSelectProductsChanged
        {
            add { getMyDelegate(UserPreference.ShowMatricesInSelectProducts).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShowMatricesInSelectProducts).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AutomaticFirstFitChanged
        {
            add { getMyDelegate(UserPreference.AutomaticFirstFit).m_handler += value; }
            remove { getMyDelegate(UserPreference.AutomaticFirstFit).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ShowModelingGridChanged
        {
            add { getMyDelegate(UserPreference.ShowModelingGrid).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShowModelingGrid).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ShowOrderIncentiveChanged
        {
            add { getMyDelegate(UserPreference.ShowOrderIncentive).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShowOrderIncentive).m_handler -= value; }
        }

        /// <summary>
        /// The event name uses Devices while the key is MuteDeviceAutomatically; the two names must
        /// not be confused when adding a property for this preference.
        /// </summary>
        public event UserPreferenceChangedEventHandler MuteDevicesAutomaticallyChanged
        {
            add { getMyDelegate(UserPreference.MuteDeviceAutomatically).m_handler += value; }
            remove { getMyDelegate(UserPreference.MuteDeviceAutomatically).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ShowPatientNamesInToastChanged
        {
            add { getMyDelegate(UserPreference.ShowPatientNamesInToast).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShowPatientNamesInToast).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler HearingAidLockCodeChanged
        {
            add { getMyDelegate(UserPreference.HearingAidLockCode).m_handler += value; }
            remove { getMyDelegate(UserPreference.HearingAidLockCode).m_handler -= value; }
        }

        /// <summary>
        /// DisplayLRRLChanged binds to SupportLeftRaiseRightLowerUserControl; the event and key
        /// names differ, so renaming one does not carry over to the other.
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplayLRRLChanged
        {
            add { getMyDelegate(UserPreference.SupportLeftRaiseRightLowerUserControl).m_handler += value; }
            remove { getMyDelegate(UserPreference.SupportLeftRaiseRightLowerUserControl).m_handler -= value; }
        }

        /// <summary>
        /// Binds to SupportDownUpUserControl even though the event is named DisplayDownUpChanged.
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplayDownUpChanged
        {
            add { getMyDelegate(UserPreference.SupportDownUpUserControl).m_handler += value; }
            remove { getMyDelegate(UserPreference.SupportDownUpUserControl).m_handler -= value; }
        }

        /// <summary>
        /// Binds to SupportSprinklerIncreaseUserControl even though the event is named
        /// DisplaySprinklerIncreaseChanged.
        /// </summary>
        public event UserPreferenceChangedEventHandler DisplaySprinklerIncreaseChanged
        {
            add { getMyDelegate(UserPreference.SupportSprinklerIncreaseUserControl).m_handler += value; }
            remove { getMyDelegate(UserPreference.SupportSprinklerIncreaseUserControl).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ShowUserControlsPopupChanged
        {
            add { getMyDelegate(UserPreference.ShowUserControlsPopup).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShowUserControlsPopup).m_handler -= value; }
        }

        /// <summary>
        /// The key is OneWayMemoryLinking, without the Enable prefix the event name carries.
        /// </summary>
        public event UserPreferenceChangedEventHandler EnableOneWayMemoryLinkingChanged
        {
            add { getMyDelegate(UserPreference.OneWayMemoryLinking).m_handler += value; }
            remove { getMyDelegate(UserPreference.OneWayMemoryLinking).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ApplyAutoGainAdjustChanged
        {
            add { getMyDelegate(UserPreference.ApplyAutoGainAdjust).m_handler += value; }
            remove { getMyDelegate(UserPreference.ApplyAutoGainAdjust).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler EnableHardwareAccelerationChanged
        {
            add { getMyDelegate(UserPreference.EnableHardwareAcceleration).m_handler += value; }
            remove { getMyDelegate(UserPreference.EnableHardwareAcceleration).m_handler -= value; }
        }
    }

    /// <summary>
    /// Makes the on-demand address editable only for one target audience and otherwise builds it
    /// from the current UI context.
    /// </summary>
    public class OnDemandUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        /// <summary>
        /// True only when UITranslator.Context.targetAudience equals "VA" under an invariant,
        /// case-insensitive compare, so "va" and "Va" also qualify; a null audience compares
        /// unequal and yields false.
        /// </summary>
        public bool IsOnDemandUrlUserPrefAvailable
        {
            get
            {
                string targetAudience = UITranslator.Context.targetAudience;
                return (string.Compare(targetAudience, "VA", System.StringComparison.InvariantCultureIgnoreCase) == 0);
            }
        }

        public string OnDemandUrl
        {
            get
            {
                // Falls back to a generated address when the audience is not "VA" or the stored
                // string is empty, so outside that audience any previously stored value is ignored
                // entirely.
                if (!IsOnDemandUrlUserPrefAvailable || UserPrefManager.GetStringPreference(UserPreference.OnDemandURL).Length == 0)
                {
                    string url = "http://ondemand-redirect.example/AudiologyOnDemand.aspx";
                    // Appends TargetAudience, Locale and Version as query parameters, each passed
                    // through UrlEncode so spaces or ampersands cannot break the query; for
                    // example a locale "en US" is sent as "en+US".
                    return url + "?TargetAudience=" + System.Web.HttpUtility.UrlEncode(UITranslator.Context.targetAudience) +
                        "&Locale=" + System.Web.HttpUtility.UrlEncode(UITranslator.Context.locale) + "&Version=" +
                        System.Web.HttpUtility.UrlEncode(new VersionNumberProvider().PFSVersionDisplay);
                }

                // Reads the preference a second time rather than reusing the value checked above,
                // and returns it unchanged.
                return UserPrefManager.GetStringPreference(UserPreference.OnDemandURL);
            }

            set
            {
                // Assigning outside the "VA" audience throws NotSupportedException naming the
                // current audience, so callers should test IsOnDemandUrlUserPrefAvailable first.
                if (!IsOnDemandUrlUserPrefAvailable)
                {
                    throw new System.NotSupportedException("OnDemandUrl set property not supported by current target audience: " + UITranslator.Context.targetAudience);
                }
                // Staged as pending; assigning an empty string makes the getter fall back to the
                // generated address.
                UserPrefManager.SetPendingStringPreference(UserPreference.OnDemandURL, value);
            }
        }

        // events

        public event UserPreferenceChangedEventHandler OnDemandUrlChanged
        {
            // Keyed on OnDemandURL, the same key the property reads and stages.
            add { getMyDelegate(UserPreference.OnDemandURL).m_handler += value; }
            remove { getMyDelegate(UserPreference.OnDemandURL).m_handler -= value; }
        }

    }

    /// <summary>
    /// Typed get/set pairs for five display and audiometry preferences; setters stage the value
    /// with no comparison against the current one, unlike the report facade setters below.
    /// </summary>
    public class OrderOptionsAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        public bool DisplayThresholdsOnSplGraph
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayThresholdsOnSplGraph);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayThresholdsOnSplGraph, value);
            }
        }


        public bool DisplayShadingOnSplGraph
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DisplayShadingOnSplGraph);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DisplayShadingOnSplGraph, value);
            }
        }

        public bool DefaultEAToAdvancedView
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.DefaultEAToAdvancedView);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.DefaultEAToAdvancedView, value);
            }
        }

        /// <summary>
        /// Passes the int straight through in both directions with no range check.
        /// </summary>
        public int DefaultGraphicalView
        {
            get
            {
                return UserPrefManager.GetIntPreference(UserPreference.DefaultGraphicalView);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.DefaultGraphicalView, value);
            }
        }

        /// <summary>
        /// Stored under the InSituAudiometryTone key although the property name adds Pulsed.
        /// </summary>
        public bool InSituAudiometryTonePulsed
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.InSituAudiometryTone);
            }
            set
            {
                UserPrefManager.SetPendingBoolPreference(UserPreference.InSituAudiometryTone, value);
            }
        }
    }

    /// <summary>
    /// Adds change events for exactly the five keys its base exposes as properties, using the same
    /// event names and keys as GeneralTabUserPreferencesFacade.
    /// </summary>
    public class OrderOptionsTabUserPreferencesFacade : OrderOptionsAccessUserPreferencesFacade
    {
        // events

        public event UserPreferenceChangedEventHandler DisplayThresholdsOnSplGraphChanged
        {
            // Forwards to the DisplayThresholdsOnSplGraph holder from getMyDelegate, like the
            // event of the same name in GeneralTabUserPreferencesFacade.
            add { getMyDelegate(UserPreference.DisplayThresholdsOnSplGraph).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayThresholdsOnSplGraph).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DisplayShadingOnSplGraphChanged
        {
            add { getMyDelegate(UserPreference.DisplayShadingOnSplGraph).m_handler += value; }
            remove { getMyDelegate(UserPreference.DisplayShadingOnSplGraph).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DefaultEAToAdvancedViewChanged
        {
            add { getMyDelegate(UserPreference.DefaultEAToAdvancedView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultEAToAdvancedView).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler DefaultGraphicalViewChanged
        {
            add { getMyDelegate(UserPreference.DefaultGraphicalView).m_handler += value; }
            remove { getMyDelegate(UserPreference.DefaultGraphicalView).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler InSituAudiometryTonePulsedChanged
        {
            add { getMyDelegate(UserPreference.InSituAudiometryTone).m_handler += value; }
            remove { getMyDelegate(UserPreference.InSituAudiometryTone).m_handler -= value; }
        }
    }

    /// <summary>
    /// Supplies product, manufacturer and version display strings from a single lazily created
    /// instance.
    /// </summary>
    public class PFSVersionManager
    {
        private static PFSVersionManager _Instance;

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private PFSVersionManager() { }

        public static PFSVersionManager Instance
        {
            get
            {
                // Creates the instance on first access and returns that same object on every later
                // access.
                if (_Instance == null)
                {
                    _Instance = new PFSVersionManager();
                }
                return _Instance;
            }
        }

        public string ProductName
        {
            get
            {
                // Fixed value, independent of ManufacturerInfos.
                return "InspireOS";
            }
        }

        public string Manufacturer
        {
            get
            {
                // When OfficeSystemRoot.Instance is null a fixed manufacturer name is returned
                // instead of querying ManufacturerInfos.
                if (Zenrovio.Inspire.OfficeSystem.OfficeSystemRoot.Instance == null)
                {
                    return ("Zenrovio");
                }

                return (ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerName);
            }
        }

        public string VersionDisplayText
        {
            get
            {
                // Unlike Manufacturer there is no fallback here, so this always goes through
                // ManufacturerInfos.Instance.
                return (ManufacturerInfos.Instance.InspireManufacturerInfo.VersionDisplayText);
            }
        }
    }

    /// <summary>
    /// One report tip: caches its text and include flag, stages both back as pending preferences on
    /// change, and stores the default text as an empty string so that empty in storage means use
    /// the default.
    /// </summary>
    public class ReportTabTipForSuccess
    {
        private readonly UserPreferencesManager _userPreferencesManager;
        /// <summary>
        /// Keys for this tip's text and its include flag, fixed at construction.
        /// </summary>
        private readonly UserPreference _textPreference, _includePreference;
        /// <summary>
        /// Cached values; later preference writes made elsewhere are not seen until a new tip is
        /// constructed.
        /// </summary>
        private string _text;
        private bool _include;

        public ReportTabTipForSuccess(UserPreferencesManager userPreferencesManager, UserPreference textPreference, UserPreference includePreference, string defaultText)
        {
            _userPreferencesManager = userPreferencesManager;
            _textPreference = textPreference;
            _includePreference = includePreference;

            // DefaultText must be set before Text is assigned below, since the Text setter
            // compares against it.
            DefaultText = defaultText;

            // Include is loaded before the text because the Text setter may assign Include =
            // false, and that setter compares against the cached _include.
            _include = _userPreferencesManager.GetBoolPreference(_includePreference);
            _text = _userPreferencesManager.GetStringPreference(_textPreference);
            // Whitespace-only text counts as blank too, so "   " is replaced by the default.
            if (string.IsNullOrWhiteSpace(_text))
            {
                // Assigning through the property runs the setter, which stages the default and
                // then, because the result equals DefaultText, overwrites the pending text with
                // string.Empty.
                Text = DefaultText;
            }
        }

        public string DefaultText { get; private set; }

        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                // Culture-sensitive equality; an unchanged value stages nothing.
                if (string.Equals(_text, value, System.StringComparison.CurrentCulture))
                {
                    return;
                }

                _text = value;
                // The raw new value is staged first, before any default substitution below.
                UpdateTextPreference();

                // Only null or empty triggers substitution here, while whitespace-only text is
                // kept as entered.
                if (string.IsNullOrEmpty(_text))
                {
                    // going to be assigning the default to the property, so change that in the pref as well
                    _text = DefaultText;
                    // Clearing the text also switches the tip off; the Include setter stages false
                    // only if it was on.
                    Include = false;
                }

                // Text equal to the default, typed or substituted, is stored as empty; for example
                // with default "A", typing "A" first stages "A" and then overwrites it with "".
                if (string.Equals(_text, DefaultText, System.StringComparison.CurrentCulture))
                {
                    _userPreferencesManager.SetPendingStringPreference(_textPreference, string.Empty);
                }
            }
        }

        public bool Include
        {
            get
            {
                return _include;
            }

            set
            {
                // An unchanged value returns early, so no pending write occurs.
                if (_include == value)
                {
                    return;
                }

                _include = value;
                UpdateIncludePreference();
            }
        }

        private void UpdateTextPreference()
        {
            if (_userPreferencesManager == null) return;
            // Writes the cached text through Text, so the value staged is whatever _text holds
            // when called.
            _userPreferencesManager.SetPendingStringPreference(_textPreference, Text);
        }

        private void UpdateIncludePreference()
        {
            if (_userPreferencesManager == null) return;
            _userPreferencesManager.SetPendingBoolPreference(_includePreference, Include);
        }
    }

    /// <summary>
    /// Report header and tips-for-success settings; each header setter skips unchanged values,
    /// stages the new one as pending and raises LogoDataChanged.
    /// </summary>
    public class ReportTabUserPreferencesFacade : CommonDelegateUserPreferencesFacade, Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider.IReportHeaderLogoDataProvider
    {
        /// <summary>
        /// Builds the tips here so TipsForSuccess is set as soon as construction finishes; base
        /// constructors run first, so UserPrefManager is reached after base initialisation.
        /// </summary>
        public ReportTabUserPreferencesFacade()
        {
            RebuildTipsForSuccess();
        }

        #region ReportHeaderLogo events

        /// <summary>
        /// Raised after any header option, image path, text line or include flag actually changes.
        /// </summary>
        public event System.EventHandler LogoDataChanged;

        private void OnLogoDataChanged()
        {
            // The event field is read once into a local so a handler removed between the null
            // check and the call cannot cause a null invocation.
            var temp = LogoDataChanged;
            if (temp != null)
            {
                temp(this, System.EventArgs.Empty);
            }
        }

        #endregion

        public ReportHeaderOptions ReportHeaderSelectedOption
        {
            get
            {
                // The stored int is cast directly to ReportHeaderOptions; a value outside the
                // defined members is returned as that number, not rejected.
                return (ReportHeaderOptions)UserPrefManager.GetIntPreference(UserPreference.ReportHeaderSelectedOption);
            }
            set
            {
                // Compares with the value read through the getter, so an equal value produces
                // neither a pending write nor an event.
                if (ReportHeaderSelectedOption == value) return;
                UserPrefManager.SetPendingIntPreference(UserPreference.ReportHeaderSelectedOption, (int)value);
                OnLogoDataChanged();
            }
        }

        public string ReportHeaderPersonalImageFilePath
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.ReportHeaderImageFile);
            }
            set
            {
                // The path is compared with InvariantCulture, while the text lines below use
                // CurrentCulture.
                if (string.Equals(ReportHeaderPersonalImageFilePath, value, System.StringComparison.InvariantCulture)) return;
                UserPrefManager.SetPendingStringPreference(UserPreference.ReportHeaderImageFile, value);
                OnLogoDataChanged();
            }
        }

        public string ReportHeaderTextLine1
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.ReportHeaderTextLine1);
            }
            set
            {
                // Same pattern for each of the four text lines: compare, stage if different, then
                // notify.
                if (string.Equals(ReportHeaderTextLine1, value, System.StringComparison.CurrentCulture)) return;
                UserPrefManager.SetPendingStringPreference(UserPreference.ReportHeaderTextLine1, value);
                OnLogoDataChanged();
            }
        }

        public string ReportHeaderTextLine2
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.ReportHeaderTextLine2);
            }
            set
            {
                if (string.Equals(ReportHeaderTextLine2, value, System.StringComparison.CurrentCulture)) return;
                UserPrefManager.SetPendingStringPreference(UserPreference.ReportHeaderTextLine2, value);
                OnLogoDataChanged();
            }
        }

        public string ReportHeaderTextLine3
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.ReportHeaderTextLine3);
            }
            set
            {
                if (string.Equals(ReportHeaderTextLine3, value, System.StringComparison.CurrentCulture)) return;
                UserPrefManager.SetPendingStringPreference(UserPreference.ReportHeaderTextLine3, value);
                OnLogoDataChanged();
            }
        }

        public string ReportHeaderTextLine4
        {
            get
            {
                return UserPrefManager.GetStringPreference(UserPreference.ReportHeaderTextLine4);
            }
            set
            {
                if (string.Equals(ReportHeaderTextLine4, value, System.StringComparison.CurrentCulture)) return;
                UserPrefManager.SetPendingStringPreference(UserPreference.ReportHeaderTextLine4, value);
                OnLogoDataChanged();
            }
        }

        public bool ReportHeaderIncludePatientName
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.ReportHeaderIncludePatientName);
            }
            set
            {
                // Boolean flags follow the same compare, stage, notify order as the text lines.
                if (ReportHeaderIncludePatientName == value) return;
                UserPrefManager.SetPendingBoolPreference(UserPreference.ReportHeaderIncludePatientName, value);
                OnLogoDataChanged();
            }
        }

        public bool ReportHeaderIncludePatientDateOfBirth
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.ReportHeaderIncludePatientDateOfBirth);
            }
            set
            {
                if (ReportHeaderIncludePatientDateOfBirth == value) return;
                UserPrefManager.SetPendingBoolPreference(UserPreference.ReportHeaderIncludePatientDateOfBirth, value);
                OnLogoDataChanged();
            }
        }

        public bool ReportHeaderIncludeSessionDate
        {
            get
            {
                return UserPrefManager.GetBoolPreference(UserPreference.ReportHeaderIncludeSessionDate);
            }
            set
            {
                if (ReportHeaderIncludeSessionDate == value) return;
                UserPrefManager.SetPendingBoolPreference(UserPreference.ReportHeaderIncludeSessionDate, value);
                OnLogoDataChanged();
            }
        }

        #region TipsForSuccess

        /// <summary>
        /// Replaces the tip list with eight new tips, each reading its stored text and include flag
        /// at construction; the first seven take localised default texts and the eighth has an
        /// empty default.
        /// </summary>
        public void RebuildTipsForSuccess()
        {
            // Earlier tip objects are dropped from the list but keep their cached values and still
            // write to the same preference keys if used.
            TipsForSuccess = new List<ReportTabTipForSuccess> 
            {
                new ReportTabTipForSuccess(
                    UserPrefManager, 
                    UserPreference.DeviceGuideTipsForSuccessText1, 
                    UserPreference.DeviceGuideTipsForSuccessInclude1, 
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess1)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText2,
                    UserPreference.DeviceGuideTipsForSuccessInclude2,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess2)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText3,
                    UserPreference.DeviceGuideTipsForSuccessInclude3,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess3)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText4,
                    UserPreference.DeviceGuideTipsForSuccessInclude4,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess4)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText5,
                    UserPreference.DeviceGuideTipsForSuccessInclude5,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess5)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText6,
                    UserPreference.DeviceGuideTipsForSuccessInclude6,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess6)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText7,
                    UserPreference.DeviceGuideTipsForSuccessInclude7,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.REPFMT_Default_TipForSuccess7)),

                new ReportTabTipForSuccess(
                    UserPrefManager,
                    UserPreference.DeviceGuideTipsForSuccessText8,
                    UserPreference.DeviceGuideTipsForSuccessInclude8,
                    string.Empty),
            };
        }

        /// <summary>
        /// Set only by RebuildTipsForSuccess.
        /// </summary>
        public IEnumerable<ReportTabTipForSuccess> TipsForSuccess { get; private set; }

        #endregion
    }

    /// <summary>
    /// Exposes the reserve-gain table as a DataSet parsed from an XML string preference, read from
    /// a chosen preference source.
    /// </summary>
    public class ReserveGainUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        /// <summary>
        /// Chooses which preference store the getter reads; the setter does not use it.
        /// </summary>
        private UserPreferencesManager.PreferenceSource m_preferenceSource;
        public ReserveGainUserPreferencesFacade()
        {
            // The parameterless form reads from the pending source.
            m_preferenceSource = UserPreferencesManager.PreferenceSource.Pending;
        }
        public ReserveGainUserPreferencesFacade(UserPreferencesManager.PreferenceSource preferenceSource)
        {
            m_preferenceSource = preferenceSource;
        }
        public event UserPreferenceChangedEventHandler ReserveGainChanged
        {
            add { getMyDelegate(UserPreference.ReserveGainPreferences).m_handler += value; }
            remove { getMyDelegate(UserPreference.ReserveGainPreferences).m_handler -= value; }
        }

        public DataSet ReserveGain
        {
            get
            {
                // Parser context with no name table or namespace manager, an empty xml:lang and
                // XmlSpace.None.
                var xmlParserConext = new XmlParserContext(null, null, "", XmlSpace.None);
                // Reads the XML from the source picked at construction, which may differ from
                // where the setter writes.
                var xmlString = UserPrefManager.GetXmlPreference(m_preferenceSource, UserPreference.ReserveGainPreferences);
                var xrs = new XmlReaderSettings();

                XmlReader xr = XmlReader.Create(new StringReader(xmlString), xrs, xmlParserConext);

                // A new DataSet is built on every get, with its schema taken from the XML, so
                // edits to a returned set persist only after it is assigned back.
                DataSet gainTable = new DataSet();
                gainTable.ReadXml(xr);
                return gainTable;
            }
            set
            {
                // Always stages to pending regardless of m_preferenceSource; a null value throws
                // NullReferenceException at GetXml.
                UserPrefManager.SetPendingXmlPreference(UserPreference.ReserveGainPreferences, value.GetXml());
            }
        }
    }
}
