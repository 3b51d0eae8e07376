/*
 * Holds the audiogram, preset, phoneme and product-recommendation data behind the counseling
 * tools, and raises events when the patient or custom audiogram changes. Audiogram presets are
 * read from an XML file at construction, and phoneme lists are read per locale on first use and
 * cached. OnViewChanged subscribes the model either to the current fitting's audiogram-changed and
 * fitting-exited events or, when no fitting is active, to the audiogram manager's add, remove and
 * update events. Every one of those handlers funnels into UpdatePatientAudiogram, which rebuilds
 * PatientAudiogram and so raises PatientAudiogramChanged. The RecommendManager is built lazily
 * from the user preference selections, and Dispose disposes it.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection.Recommend;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Dispose only disposes the lazily created RecommendManager; the audiogram and event state
    /// needs no cleanup call.
    /// </summary>
    public class CounselingToolsModel : ICounselingToolsModel, IDisposable
    {
        /// <summary>
        /// Stays null until the first UpdatePatientAudiogram call, and is replaced only through the
        /// PatientAudiogram setter so that its PointChanged subscription moves with it.
        /// </summary>
        private FittingAudiogram _patientAudiogram;
        /// <summary>
        /// Starts empty and is never reassigned, so the single PointChanged subscription made in
        /// the constructor stays attached for the model's whole lifetime.
        /// </summary>
        private FittingAudiogram _customAudiogram = new FittingAudiogram(new Audiogram());
        private Dictionary<AudiogramPresetType, AudiogramPreset> _audiogramPresets = new Dictionary<AudiogramPresetType, AudiogramPreset>();
        private List<string> _playingSounds = new List<string>(2);
        /// <summary>
        /// Cache keyed by the locale string. A locale is added only after its file has been parsed,
        /// so a missing file is checked again on every call.
        /// </summary>
        private Dictionary<string, List<Phoneme>> _loadedPhonemeLists = new Dictionary<string, List<Phoneme>>(3);
        /// <summary>
        /// Holds the phonemes for the current locale, or the English fallback. It is resolved once,
        /// on the first read of DisplayablePhonemes, and is not refreshed if the locale changes
        /// afterwards.
        /// </summary>
        private List<Phoneme> _displayablePhonemes;
        private Dictionary<Side, string> _AIDict = new Dictionary<Side, string>();
        private RecommendManager _recommendManager;
        /// <summary>
        /// True while the fitting handlers are attached. BindToChangedEvents reads it to decide
        /// whether the fitting events must be detached before it rebinds.
        /// </summary>
        private bool _boundToFitting;

        /// <summary>
        /// This gets incremented whenever we attach to an event that should cause us to recompute the patient
        /// audiogram and decremented whenever we detach.
        /// </summary>
        private int _externalAudiogramDataChangeEventCount = 0;

        public CounselingToolsModel()
        {
            // The custom audiogram is hooked up before the presets load, and
            // PopulateAudiogramPresets throws if AudiogramPresetData.xml is missing or malformed,
            // so construction itself can fail.
            this.CustomAudiogram.PointChanged += customAudiogram_PointChanged;
            this.PopulateAudiogramPresets();
        }

        public List<string> PlayingSounds
        {
            get { return _playingSounds; }
        }

        public FittingAudiogram PatientAudiogram
        {
            get { return _patientAudiogram; }
            // Moves the PointChanged subscription from the old audiogram to the new one, so edits
            // to a replaced audiogram stop raising events. PatientAudiogramChanged is then raised
            // every time, even when the value is null or the same instance.
            private set
            {
                if (_patientAudiogram != null)
                {
                    _patientAudiogram.PointChanged -= this._patientAudiogram_PointChanged;
                }

                _patientAudiogram = value;

                if (_patientAudiogram != null)
                {
                    _patientAudiogram.PointChanged += this._patientAudiogram_PointChanged;
                }

                OnPatientAudiogramChanged();
            }
        }

        /// <summary>
        /// Forwards each point edit on the current patient audiogram as a PatientAudiogramChanged
        /// event.
        /// </summary>
        private void _patientAudiogram_PointChanged(object sender, EventArgs e)
        {
            this.OnPatientAudiogramChanged();
        }

        public event EventHandler PatientAudiogramChanged;

        /// <summary>
        /// The sender is always null, so handlers have to read PatientAudiogram from the model
        /// rather than from the event.
        /// </summary>
        private void OnPatientAudiogramChanged()
        {
            if (PatientAudiogramChanged != null)
            {
                PatientAudiogramChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a fresh audiogram on every read, with both sides at 0 on every
        /// Audiogram.FREQUENCIES point. The right side comes from CurveCopy of the left curve, and
        /// because each read returns a new instance, handlers attached to one result do not carry
        /// over to the next.
        /// </summary>
        public FittingAudiogram NormalAudiogram
        {
            get
            {
                Audiogram audiogram = new Audiogram();

                Curve leftCurve = this.CreateNormalAudiogramCurve();
                audiogram.SetATLCurve(Side.Left, Audiogram.TranslateATLCurve(leftCurve));

                Curve rightCurve = CommonFittingDataFunctions.CurveCopy(leftCurve);
                audiogram.SetATLCurve(Side.Right, Audiogram.TranslateATLCurve(rightCurve));

                return new FittingAudiogram(audiogram);
            }
        }

        /// <summary>
        /// Creates one point per entry in Audiogram.FREQUENCIES and sets each point to 0 by index.
        /// </summary>
        private Curve CreateNormalAudiogramCurve()
        {
            Curve curve = new Curve(Audiogram.FREQUENCIES);

            for (int i = 0; i < curve.Count; i++)
            {
                curve.SetByIndex(i, 0);
            }

            return curve;
        }

        public FittingAudiogram CustomAudiogram
        {
            get { return _customAudiogram; }
        }

        private void customAudiogram_PointChanged(object sender, EventArgs e)
        {
            this.OnCustomAudiogramChanged();
        }

        public event EventHandler CustomAudiogramChanged;

        /// <summary>
        /// CustomAudiogramChanged is raised on every point edit. CustomAudiogramAvailableChanged
        /// follows only if either side still has points after the edit, so it is raised on each
        /// edit while points exist, not just when points first appear.
        /// </summary>
        private void OnCustomAudiogramChanged()
        {
            if (CustomAudiogramChanged != null)
            {
                CustomAudiogramChanged(null, EventArgs.Empty);
            }

            if (AudiogramContainsPoints(this.CustomAudiogram.Audiogram))
            {
                this.OnCustomAudiogramAvailableChanged();
            }
        }

        public bool CustomAudiogramAvailable
        {
            // Recomputed on every read from the current left and right curves.
            get { return AudiogramContainsPoints(this.CustomAudiogram.Audiogram); }
        }

        public event EventHandler CustomAudiogramAvailableChanged;

        private void OnCustomAudiogramAvailableChanged()
        {
            if (CustomAudiogramAvailableChanged != null)
            {
                CustomAudiogramAvailableChanged(null, EventArgs.Empty);
            }
        }

        public Dictionary<AudiogramPresetType, AudiogramPreset> AudiogramPresets
        {
            // Keyed by preset type and filled once from the XML during construction.
            get { return _audiogramPresets; }
        }

        public List<AudiogramPreset> DefaultAudiogramPresets
        {
            // Each read builds a new list by indexing the dictionary directly, so a preset type
            // absent from AudiogramPresetData.xml throws KeyNotFoundException here. A preset can
            // appear in several groups; for example, GradFlatMild is in both the default and the
            // mild lists.
            get
            {
                return new List<AudiogramPreset>(3)
                {
                    this.AudiogramPresets[AudiogramPresetType.GradFlatMild],
                    this.AudiogramPresets[AudiogramPresetType.GradFlatModerate],
                    this.AudiogramPresets[AudiogramPresetType.RisingSevere]
                };
            }
        }

        public List<AudiogramPreset> MildAudiogramPresets
        {
            get
            {
                return new List<AudiogramPreset>(5)
                {
                    this.AudiogramPresets[AudiogramPresetType.RisingMild],
                    this.AudiogramPresets[AudiogramPresetType.GradFlatMild],
                    this.AudiogramPresets[AudiogramPresetType.SteeplySlopingMild],
                    this.AudiogramPresets[AudiogramPresetType.Precip1500MildMod],
                    this.AudiogramPresets[AudiogramPresetType.Precip2000MildMod]
                };
            }
        }

        public List<AudiogramPreset> ModerateAudiogramPresets
        {
            get
            {
                return new List<AudiogramPreset>(5)
                {
                    this.AudiogramPresets[AudiogramPresetType.Notched],
                    this.AudiogramPresets[AudiogramPresetType.CookieBite],
                    this.AudiogramPresets[AudiogramPresetType.RisingModerate],
                    this.AudiogramPresets[AudiogramPresetType.GradFlatModerate],
                    this.AudiogramPresets[AudiogramPresetType.SteeplySlopingModerate]
                };
            }
        }

        public List<AudiogramPreset> SevereAudiogramPresets
        {
            get
            {
                return new List<AudiogramPreset>(5)
                {
                    this.AudiogramPresets[AudiogramPresetType.RisingSevere],
                    this.AudiogramPresets[AudiogramPresetType.GradFlatSevere],
                    this.AudiogramPresets[AudiogramPresetType.SteeplySlopingSevere],
                    this.AudiogramPresets[AudiogramPresetType.Precip1500ModSev],
                    this.AudiogramPresets[AudiogramPresetType.Precip2000Severe]
                };
            }
        }

        public List<Phoneme> DisplayablePhonemes
        {
            get
            {
                // The translation locale is tried first and "en" second. The result is stored, so
                // later reads skip both lookups, and the throw below happens only when neither
                // locale has a PhonemeData file in the config folder.
                if (_displayablePhonemes == null)
                {
                    _displayablePhonemes = GetDisplayablePhonemesByLocale(Zenrovio.Translation.TranslationManager.Locale);

                    // Fallback to English when pulling phonemes.
                    if (_displayablePhonemes == null)
                    {
                        _displayablePhonemes = GetDisplayablePhonemesByLocale("en");
                    }
                }

                if (_displayablePhonemes == null)
                {
                    throw new Exception("Displayable Phonemes should never be null... They should default to English.");
                }

                return _displayablePhonemes;
            }
        }

        /// <summary>
        /// Returns the cached list if there is one. Otherwise it loads
        /// ConfigPath/PhonemeData-&lt;locale&gt;.xml (for example, locale "en" reads
        /// PhonemeData-en.xml), builds one Phoneme per Phoneme element, and caches the list. When
        /// the file is absent it returns null and caches nothing.
        /// </summary>
        public List<Phoneme> GetDisplayablePhonemesByLocale(string locale)
        {
            List<Phoneme> _phonemes;
            if (!_loadedPhonemeLists.TryGetValue(locale, out _phonemes))
            {
                _phonemes = new List<Phoneme>(5);
                XmlDocument phonemeFile = new XmlDocument();
                string phonemePath = Path.Combine(AppSettings.ConfigPath, String.Format(CultureInfo.InvariantCulture, "{0}-{1}.xml", "PhonemeData", locale));

                // See if this culture has a file before throwing the error.
                if (!File.Exists(phonemePath))
                {
                    // Return null so parrent function can throw a decent error message.
                    return null;
                }

                phonemeFile.Load(phonemePath);
                // "//Phoneme" matches Phoneme elements at any depth. Each element needs Text,
                // Frequency and Level children that contain a text node, or reading
                // FirstChild.Value throws.
                foreach (XmlNode phonemeXmlNode in phonemeFile.SelectNodes("//Phoneme"))
                {
                    string phonemeText = phonemeXmlNode.SelectSingleNode("Text").FirstChild.Value;
                    // XmlConvert parses with invariant formats, so Frequency and Level in the file
                    // use '.' as the decimal separator whatever the UI culture is.
                    int phonemeFrequency = XmlConvert.ToInt32(phonemeXmlNode.SelectSingleNode("Frequency").FirstChild.Value);
                    double phonemeLevel = XmlConvert.ToDouble(phonemeXmlNode.SelectSingleNode("Level").FirstChild.Value);

                    _phonemes.Add(new Phoneme(phonemeText, phonemeFrequency, phonemeLevel));
                }

                // Runs only after every node has parsed, so an exception part-way through leaves
                // the locale uncached and the next call reads the file again.
                _loadedPhonemeLists.Add(locale, _phonemes);
            }

            return _phonemes;
        }

        /// <summary>
        /// Gets a list of culture codes for every culture installed on the system that has PhonemeDate files.
        /// </summary>
        public List<string> DisplayablePhonemeLocales
        {
            get
            {
                // Every read scans the folder again. The locale is the second piece of the file
                // name after splitting on '-' and '.'; for example, PhonemeData-en.xml gives "en".
                const char delimeter = '-';
                List<string> _localeIDs = new List<string>(2);

                // Assuming every file has a cultureCode appended with a dash.
                string[] _phonemeFiles = Directory.GetFiles(AppSettings.ConfigPath, String.Format("{0}*.xml", "PhonemeData"));
                foreach (string _phonemeFile in _phonemeFiles)
                {     
                    string[] splitFile = Path.GetFileName(_phonemeFile).Split(new char[] { delimeter, '.' });
                    
                    _localeIDs.Add(splitFile[1]);
                }

                return _localeIDs;
            }
        }

        public string ArticulationIndexText { get; set; }

        public Dictionary<Side, string> AIDict
        {
            get { return _AIDict; }
        }


        public bool SupportsWirelessAccessories
        {
            get
            {
                // Read from RFProfileConfig.Default on each access. The value is passed to
                // RecommendManager only when that object is created.
                return RFProfileConfig.Default.AccessoriesEnabled;
            }
        }

        public RecommendManager RecommendManager
        {
            get
            {
                // The first read creates the manager from the target audience's catalog ID and
                // from the product, style and accessory selections as they stand at that moment.
                // Later preference changes are picked up only if the setter supplies a new
                // instance.
                if (_recommendManager == null)
                {
                    int catalogLocaleID = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
                    _recommendManager = new RecommendManager(catalogLocaleID, GetProductsAllowed(), GetStyleIDsAllowed(), GetAccessoryIDsAllowed(), SupportsWirelessAccessories);
                }

                return _recommendManager;
            }
            set
            {
                // Stores the given instance without disposing the previous one. Dispose later
                // disposes whichever instance is stored at that point.
                _recommendManager = value;
            }
        }

        /// <summary>
        /// Returns false when no patient audiogram has been built yet or it wraps no Audiogram.
        /// Otherwise it returns true only if that side's curve has at least one point.
        /// </summary>
        public bool IsPatientAudiogramAvailable(Side side)
        {
            // This module could be loaded independently of the main app, so the patient audiogram
            // could be unavailable.
            if (PatientAudiogram == null || PatientAudiogram.Audiogram == null)
            {
                return false;
            }

            FittingCurve audiogram = PatientAudiogram.GetATLCurve(side);

            return audiogram != null && audiogram.Count > 0;
        }

        /// <summary>
        /// This method gets called when the counseling tools module is loaded as well as whenever a new 
        /// audiogram is loaded or created. When not involved in a fitting, it determines how it needs to track
        /// that new audiogram. (By listening for more changes to that audiogram, for example).
        /// 
        /// </summary>
        public void OnViewChanged(object sender, ViewChangedEventArgs e)
        {
            // Rebinding on every view change is what switches the model between tracking the
            // fitting and tracking the audiogram manager.
            this.BindToChangedEvents();
        }

        /// <summary>
        /// A fitting counts as active when the active view is a fitting view, or a counseling tools
        /// view whose FittingParticipation flag is set.
        /// </summary>
        private bool IsFittingActive
        {
            get { return (AppController.Instance.ActiveView is IFittingView || (AppController.Instance.ActiveView is ICounselingToolsView && ((ICounselingToolsView)AppController.Instance.ActiveView).FittingParticipation)); }
        }

        /// <summary>
        /// Resolved through the app controller on each access, so it always refers to whichever
        /// fitting is current at the moment of the call.
        /// </summary>
        private FittingDataManager CurrentFittingDataManager
        {
            get { return AppController.Instance.SessionController.FittingController.Model.FittingDataManager; }
        }

        private bool BoundToFitting
        {
            get { return _boundToFitting; }
            set { _boundToFitting = value; }
        }
        
        /// <summary>
        /// Each Preset element's inner XML is read as a DataSet with its inline schema and turned
        /// into an Audiogram. The Name attribute must match an AudiogramPresetType member name
        /// exactly, and a repeated name throws on Dictionary.Add.
        /// </summary>
        private void PopulateAudiogramPresets()
        {
            XmlDocument presetData = new XmlDocument();
            presetData.Load(Path.Combine(AppSettings.ConfigPath, "AudiogramPresetData.xml"));

            foreach (XmlNode presetNode in presetData.SelectNodes("//Preset"))
            {
                DataSet ds = new DataSet("FittingAudiogram");
                StringReader sr = new StringReader(presetNode.InnerXml);

                ds.ReadXml(sr, XmlReadMode.ReadSchema);

                Audiogram preset = Audiogram.DeserializeState(ds, null);

                string presetName = presetNode.Attributes.GetNamedItem("Name").Value;
                AudiogramPresetType presetType = (AudiogramPresetType)Enum.Parse(typeof(AudiogramPresetType), presetName);

                // Display names are translated at load time, so they stay in the language that was
                // active when the model was constructed.
                _audiogramPresets.Add(presetType, new AudiogramPreset(this.TranslatePresetAudiogramName(presetType), preset, presetType, false));
            }
        }

        private string TranslatePresetAudiogramName(AudiogramPresetType audiogramPresetType)
        {
            // The resource key is AudiogramPresetDescription_ plus the enum member name; for
            // example, CookieBite gives AudiogramPresetDescription_CookieBite.
            return UITranslator.GetString(String.Format(CultureInfo.InvariantCulture, "AudiogramPresetDescription_{0}", Enum.GetName(typeof(AudiogramPresetType), audiogramPresetType)));
        }

        /// <summary>
        /// Clears the current subscriptions before choosing one set, so after each call at most one
        /// set of handlers is attached and repeated view changes do not stack handlers. Binding
        /// does not refresh PatientAudiogram itself; it keeps its old value until a bound event
        /// fires or UpdatePatientAudiogram is called.
        /// </summary>
        private void BindToChangedEvents()
        {
            // Always unbind from the changed events for the audiogram manager.
            this.ManageBindToAudiogramManagerEvents(false);

            // If the model is bound to fitting, unbind from all the fitting events. (For if we are currently in a
            // fitting already).
            if (this.BoundToFitting)
            {
                this.ManageBindToFittingEvents(false);
            }

            // We should always start out as unbound.
            this.BoundToFitting = false;

            // If we are fitting, bind to fitting stuff.
            if (this.IsFittingActive)
            {
                this.BoundToFitting = true;

                this.ManageBindToFittingEvents(true);
            }
            // If we are not fitting, bind to the outside events.
            else
            {
                this.ManageBindToAudiogramManagerEvents(true);
            }
        }

        /// <summary>
        /// Removing a handler that was never added has no effect on a .NET event, which lets
        /// BindToChangedEvents unbind unconditionally, even on the first call. The counter is
        /// shared with ManageBindToFittingEvents, changes by one per bind or unbind, and never
        /// drops below 0.
        /// </summary>
        private void ManageBindToAudiogramManagerEvents(bool bind)
        {
            if (!bind)
            {
                AudiogramManager.Instance.AudiogramAdded -= new EventHandler<AudiogramEventArgs>(Instance_AudiogramAdded);
                AudiogramManager.Instance.AudiogramRemoved -= new EventHandler<AudiogramEventArgs>(Instance_AudiogramRemoved);
                AudiogramManager.Instance.AudiogramUpdated -= new EventHandler<AudiogramEventArgs>(Instance_AudiogramUpdated);

                // Only count down while we are counted as bound.
                if (_externalAudiogramDataChangeEventCount > 0)
                {
                    _externalAudiogramDataChangeEventCount--;
                }
            }
            else
            {
                // Subscribe to audiogram changes as these will all change the patient audiogram.
                AudiogramManager.Instance.AudiogramAdded += new EventHandler<AudiogramEventArgs>(Instance_AudiogramAdded);
                AudiogramManager.Instance.AudiogramRemoved += new EventHandler<AudiogramEventArgs>(Instance_AudiogramRemoved);
                AudiogramManager.Instance.AudiogramUpdated += new EventHandler<AudiogramEventArgs>(Instance_AudiogramUpdated);

                _externalAudiogramDataChangeEventCount++;
            }
        }

        private void ManageBindToFittingEvents(bool bind)
        {
            if (!bind)
            {
                // With no current fitting data manager, the whole unbind is skipped, including the
                // FittingExited removal and the counter decrement.
                if (this.CurrentFittingDataManager != null)
                {
                    CurrentFittingDataManager.AudiogramChanged -= CurrentFittingDataManager_AudiogramChanged;
                    AppController.Instance.FittingExited -= Instance_FittingExited;

                    // Only count down while we are counted as bound.
                    if (_externalAudiogramDataChangeEventCount > 0)
                    {
                        _externalAudiogramDataChangeEventCount--;
                    }
                }
            }
            else
            {
                // Reached only from BindToChangedEvents when IsFittingActive is true.
                // CurrentFittingDataManager is read here without a null check.
                CurrentFittingDataManager.AudiogramChanged += CurrentFittingDataManager_AudiogramChanged;
                AppController.Instance.FittingExited += Instance_FittingExited;

                _externalAudiogramDataChangeEventCount++;
            }
        }

        /// <summary>
        /// Rebuilds from the current sources: the case audiogram and, during a fitting, the
        /// fitting's audiogram.
        /// </summary>
        public void UpdatePatientAudiogram()
        {
            this.UpdatePatientAudiogram((Audiogram)null);
        }

        /// <summary>
        /// 8.0: Merges HearingThresholds not in the first with those of the second.
        /// </summary>
        /// <param name="audiogram"></param>
        private void UpdatePatientAudiogram(Audiogram audiogram)
        {
            FittingAudiogram activityAudiogram = null;
            FittingAudiogram caseAudiogram = null;

            // Built before the branch because both the fitting and the non-fitting paths can fall
            // back to it.
            if (AudiogramManager.Instance.CurrentAudiogram != null)
            {
                caseAudiogram = new FittingAudiogram(AudiogramManager.Instance.CurrentAudiogram?.CopyAudiogram());
            }

            if (audiogram == null)
            {
                // If there is a fitting available, use it
                // instead of the general audiogram...
                // If we are fitting...
                if (this.IsFittingActive)
                {
                    // Copy the threshold info from the activity metric audiogram to the patient audiogram.
                    if (CurrentFittingDataManager.Audiogram != null)
                    {
                        activityAudiogram = new FittingAudiogram(CurrentFittingDataManager.Audiogram?.CopyAudiogram());
                    }

                    if (activityAudiogram == null && caseAudiogram == null)
                    {
                        // When both sources are missing during a fitting, the result wraps null
                        // rather than an empty Audiogram, so IsPatientAudiogramAvailable returns
                        // false for either side.
                        this.PatientAudiogram = new FittingAudiogram(null);
                    }
                    else if (activityAudiogram == null && caseAudiogram != null)
                    {
                        this.PatientAudiogram = caseAudiogram;
                    }
                    else if (activityAudiogram != null && caseAudiogram == null)
                    {
                        this.PatientAudiogram = activityAudiogram;
                    }
                    else if (activityAudiogram != null && caseAudiogram != null)
                    {
                        //The Left threshold of _activityAudiogram a gets a LEFT threshold from _patientActivityAudiogram 
                        //if _activityAudiogram left threshold is empty
                        if (activityAudiogram.GetATLCurve(Hia.Audiology.Side.Left).Count == 0)
                        {
                            activityAudiogram.SetATLCurve(Hia.Audiology.Side.Left, caseAudiogram.GetATLCurve(Hia.Audiology.Side.Left).Curve);
                        }
                        //The Right threshold of _activityAudiogram a gets a RIGHT threshold from _patientActivityAudiogram 
                        //if _activityAudiogram Right threshold is empty
                        if (activityAudiogram.GetATLCurve(Hia.Audiology.Side.Right).Count == 0)
                        {
                            activityAudiogram.SetATLCurve(Hia.Audiology.Side.Right, caseAudiogram.GetATLCurve(Hia.Audiology.Side.Right).Curve);
                        }
                        this.PatientAudiogram = activityAudiogram;
                    }
                }
                else
                {
                    // If there is no activity metric audiogram, use the case audiogram.
                    if (caseAudiogram != null)
                    { 
                        this.PatientAudiogram = caseAudiogram;
                    }
                    else
                    {
                        this.PatientAudiogram = new FittingAudiogram(new Audiogram());
                    }
                }
            }
            else
            {
                this.PatientAudiogram = new FittingAudiogram(audiogram?.CopyAudiogram());
            }
        }

        public bool SuspendEffectUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// Returns true if either side has a non-null curve with at least one point, and false for
        /// a null audiogram.
        /// </summary>
        private bool AudiogramContainsPoints(Audiogram audiogram)
        {
            if (audiogram != null)
            {
                if (audiogram.GetATLCurve(Side.Left) != null && audiogram.GetATLCurve(Side.Left).Count > 0)
                {
                    return true;
                }

                if (audiogram.GetATLCurve(Side.Right) != null && audiogram.GetATLCurve(Side.Right).Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires PatientAudiogram to be built already. A wrapped null Audiogram gives false, as
        /// does a side whose underlying Curve is null or empty.
        /// </summary>
        public bool PatientAudiogramHasAudiogramOnSide(Side side)
        {
            bool retVal = false;

            AudiogramCurve curve = PatientAudiogram.Audiogram != null ? PatientAudiogram.GetATLCurve(side).Curve : null;

            if (curve != null && curve.Count > 0)
            {
                retVal = true;
            }

            return retVal;
        }

        private Dictionary<int, List<RecommendUserPreferenceProduct>> GetProductsAllowed()
        {
            // A new facade is created on each call, so the selections are read at the moment
            // RecommendManager is built.
            CounselingAccessUserPreferencesFacade upf = new CounselingAccessUserPreferencesFacade();

            Dictionary<int, List<RecommendUserPreferenceProduct>> counselingToolsProductIDs = new Dictionary<int, List<RecommendUserPreferenceProduct>>();
            int stepIndex = 0;

            stepIndex = 1;
            // Step keys 1 and 2 are always present. Each step lists one
            // RecommendUserPreferenceProduct, with its notes, per selected option, so a step can
            // be an empty list. The IDs pair with the preference numbers in reverse order; for
            // example, ProductValue5 gives 7 and ProductValue1 gives 4.
            counselingToolsProductIDs.Add(stepIndex, new List<RecommendUserPreferenceProduct>());
            if (upf.ProductValue5Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(7, upf.ProductValue5Notes));
            }
            if (upf.ProductValue6Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(6, upf.ProductValue6Notes));
            }
            if (upf.ProductValue7Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(5, upf.ProductValue7Notes));
            }

            stepIndex = 2;
            counselingToolsProductIDs.Add(stepIndex, new List<RecommendUserPreferenceProduct>());
            if (upf.ProductValue4Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(1, upf.ProductValue4Notes));
            }
            if (upf.ProductValue3Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(2, upf.ProductValue3Notes));
            }
            if (upf.ProductValue2Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(3, upf.ProductValue2Notes));
            }
            if (upf.ProductValue1Selected)
            {
                counselingToolsProductIDs[stepIndex].Add(new RecommendUserPreferenceProduct(4, upf.ProductValue1Notes));
            }

            return counselingToolsProductIDs;
        }

        private Dictionary<int, List<int>> GetStyleIDsAllowed()
        {
            CounselingAccessUserPreferencesFacade upf = new CounselingAccessUserPreferencesFacade();

            Dictionary<int, List<int>> counselingToolsStyles = new Dictionary<int, List<int>>();
            // Style lists use keys 1, 2 and 5, and each selected style preference adds its fixed
            // ID in the order the checks appear. Key 5 gets 11 only when StylePowerBTESelected is
            // set, the same flag that adds 12 under key 2.
            counselingToolsStyles.Add(1, new List<int>());
            if (upf.StyleOpalRICSelected)
            {
                counselingToolsStyles[1].Add(1);
            }
            if (upf.StyleOpalRIC13Selected)
            {
                counselingToolsStyles[1].Add(11);
            }
            if (upf.StyleOpalCICSelected)
            {
                counselingToolsStyles[1].Add(5);
            }
            if (upf.StyleOpalITCSelected)
            {
                counselingToolsStyles[1].Add(4);
            }
            if (upf.StyleOpalHSSelected)
            {
                counselingToolsStyles[1].Add(3);
            }
            if (upf.StyleOpalITESelected)
            {
                counselingToolsStyles[1].Add(2);
            }
            if (upf.StyleOpalMiniBTESelected)
            {
                counselingToolsStyles[1].Add(7);
            }
            if (upf.StyleOpalBTESelected)
            {
                counselingToolsStyles[1].Add(6);
            }

            counselingToolsStyles.Add(2, new List<int>());
            if (upf.StyleCICSelected)
            {
                counselingToolsStyles[2].Add(5);
            }
            if (upf.StyleITCSelected)
            {
                counselingToolsStyles[2].Add(4);
            }
            if (upf.StyleHSSelected)
            {
                counselingToolsStyles[2].Add(3);
            }
            if (upf.StyleITESelected)
            {
                counselingToolsStyles[2].Add(2);
            }
            if (upf.StyleRICSelected)
            {
                counselingToolsStyles[2].Add(1);
            }
            if (upf.StyleRIC10Selected)
            {
                counselingToolsStyles[2].Add(10);
            }
            if (upf.StyleRIC13Selected)
            {
                counselingToolsStyles[2].Add(11);
            }
            if (upf.StyleBTESelected)
            {
                counselingToolsStyles[2].Add(6);
            }
            if (upf.StyleMiniBTESelected)
            {
                counselingToolsStyles[2].Add(7);
            }
            if (upf.StyleIICSelected)
            {
                counselingToolsStyles[2].Add(9);
            }
            if (upf.StylePowerBTESelected)
            {
                counselingToolsStyles[2].Add(12);
            }

            counselingToolsStyles.Add(5, new List<int>());
            if (upf.StylePowerBTESelected)
            {
                counselingToolsStyles[5].Add(11);
            }

            return counselingToolsStyles;
        }

        private Dictionary<int, List<int>> GetAccessoryIDsAllowed()
        {
            CounselingAccessUserPreferencesFacade upf = new CounselingAccessUserPreferencesFacade();

            Dictionary<int, List<int>> counselingToolsAccessories = new Dictionary<int, List<int>>();
            // A single group under key 1 that holds the fixed ID of each selected accessory, in
            // the order checked.
            counselingToolsAccessories.Add(1, new List<int>());
            if (upf.AccessoryAdvancedRemoteSelected)
            {
                counselingToolsAccessories[1].Add(1);
            }
            if (upf.AccessoryIntermediateRemoteSelected)
            {
                counselingToolsAccessories[1].Add(2);
            }
            if (upf.AccessoryBasicRemoteSelected)
            {
                counselingToolsAccessories[1].Add(3);
            }
            if (upf.AccessoryTVStreamerSelected)
            {
                counselingToolsAccessories[1].Add(4);
            }
            if (upf.AccessoryCPEDSelected)
            {
                counselingToolsAccessories[1].Add(6);
            }

            return counselingToolsAccessories;
        }

        /// <summary>
        /// The add, remove and update events all rebuild from e.NewAudiogram. When that is null,
        /// the rebuild falls back to the current sources, exactly like the parameterless
        /// UpdatePatientAudiogram.
        /// </summary>
        private void Instance_AudiogramUpdated(object sender, AudiogramEventArgs e)
        {
            this.UpdatePatientAudiogram(e.NewAudiogram);
        }

        private void Instance_AudiogramRemoved(object sender, AudiogramEventArgs e)
        {
            this.UpdatePatientAudiogram(e.NewAudiogram);
        }

        private void Instance_AudiogramAdded(object sender, AudiogramEventArgs e)
        {
            this.UpdatePatientAudiogram(e.NewAudiogram);
        }

        /// <summary>
        /// After the fitting exits, IsFittingActive decides whether the fitting audiogram is still
        /// merged in during the rebuild.
        /// </summary>
        private void Instance_FittingExited(object sender, EventArgs e)
        {
            UpdatePatientAudiogram();
        }

        /// <summary>
        /// Any change to the fitting's audiogram triggers a full rebuild, which merges it with the
        /// case audiogram again.
        /// </summary>
        private void CurrentFittingDataManager_AudiogramChanged(object sender, EventArgs e)
        {
            UpdatePatientAudiogram();
        }

        #region IDisposable Members

        private bool _alreadyDisposed = false;

        public void Dispose()
        {
            // The flag makes repeated calls dispose the RecommendManager at most once. A manager
            // that was never read is never created, so there is nothing to dispose.
            if (!_alreadyDisposed)
            {
                if (_recommendManager != null)
                {
                    _recommendManager.Dispose();
                }

                _alreadyDisposed = true;
            }
        }

        #endregion
    }
}
