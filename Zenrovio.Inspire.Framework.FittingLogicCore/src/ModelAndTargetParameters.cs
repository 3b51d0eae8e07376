/*
 * Keeps one side's target-generation settings in a shared TargetManager in step with the firmware
 * Model of the bound audiology instrument. Input stimulus, input levels, birth date, gender,
 * coupler, view mode, fitting formula, DSLv5 and real-ear settings are written to the
 * TargetManager and, when a Model is bound, to the Model, followed by a forced targets-changed
 * event on the FittingInstrument. Values come from user preferences and patient data through
 * handlers attached in the constructor, or from the instrument through BindToInstrument, which
 * runs RefreshFromInstrument and then attaches the Model and Mda handlers. The real-ear mode is
 * worked out again on each read from the Model's RECD type or Use* flags. The setter turns a
 * chosen mode back into those flags and into the TargetManager's curves and acoustic transform
 * procedures, and it can wait for a live device's read-complete event before switching to measured
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// ModelAndTargetParameters holds 2 types of data--
    /// * parameter needed to access the firmware model and the targets
    /// * target generation settings needed to get the targets
    /// Changing any of these should rebuild the model and targets.
    /// </summary>
    public class ModelAndTargetParameters : IDisposable
    {
        /// <summary>
        /// The FittingInstrument whose side selects every per-side TargetManager call, and which
        /// supplies event transactions and the forced change events.
        /// </summary>
        private readonly FittingInstrument _FittingInstrument;
        private readonly Zenrovio.Hia.Audiology.TargetGeneration.TargetManager _TargetManager = null;
        /// <summary>
        /// Null until BindToInstrument receives an instrument. Model and Mda return null while it
        /// is null.
        /// </summary>
        private Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument _AudiologyInstrument = null;
        /// <summary>
        /// When it has a value, RefreshInputStimulus uses it in place of the preference stimulus.
        /// ClearInputStimulusOverride empties it.
        /// </summary>
        private InputStimulus? _InputStimulusOverride = null;
        /// <summary>
        /// Set by the Coupler setter. Once true, ChooseDefaultViewModeAndCoupler keeps the current
        /// coupler instead of taking it from the graphical view preference.
        /// </summary>
        private bool _CouplerChangedExplicitly = false;
        private ViewMode _ViewMode;
        /// <summary>
        /// Set by the ViewMode setter. Once true, ChooseDefaultViewModeAndCoupler keeps _ViewMode
        /// instead of the preference value.
        /// </summary>
        private bool _ViewModeChangedExplicitly = false;
        /// <summary>
        /// When true, Model_Deserialized returns at once and leaves DSLv5 settings, curves and
        /// fitting formula as they are.
        /// </summary>
        public bool IgnoreDeserializeEvent = false;
        /// <summary>
        /// Held only here and in the Model, not in the TargetManager. The ABR flag derived from it
        /// is stored separately through SetUsingABR.
        /// </summary>
        private Transducer_Type _TransducerType;
        /// <summary>
        /// Written by every RealEarMode getter call and by the setter when the mode changes. The
        /// setter compares against it to decide whether to raise RealEarModeChanged.
        /// </summary>
        private RealEarMode _LastKnownRealEarMode;
        private WeakMulticastDelegate<EventHandler> _RealEarModeChanged;
        /// <summary>
        /// True while the RealEarMode setter waits for a live device to finish reading measured
        /// real-ear data. Cleared once the data is ready.
        /// </summary>
        private bool _WaitingForMeasuredRECDToBeRead = false;
        /// <summary>
        /// Acoustic transform procedure of the last custom RECD passed to SetRECDData. Custom
        /// real-ear mode reapplies it. It is 0 if none was set.
        /// </summary>
        Acoustic_Transform_Procedures _LastCustomRECD_ATP;
        /// <summary>
        /// Cached DSLv5 RECD and REUG procedures. A non-zero value overrides the Model's current
        /// type in GetCustomDSLv5CurvesFromInstrument, and 0 means nothing is cached.
        /// </summary>
        Acoustic_Transform_Procedures _LastDSLv5_RECD_ATP;
        Acoustic_Transform_Procedures _LastDSLv5_REUG_ATP;

        /// <summary>
        /// Model of the bound instrument, or null when none is bound. Every member that uses it
        /// without a null check needs a bound instrument.
        /// </summary>
        private Model Model
        {
            get
            {
                if (_AudiologyInstrument != null)
                    return _AudiologyInstrument.Model;
                else
                    return null;
            }
        }

        /// <summary>
        /// Casts the bound instrument's FittingMDA to IFittingMdaV1, which carries the fitting
        /// formula and pediatric group read here.
        /// </summary>
        private IFittingMdaV1 Mda
        {
            get
            {
                if (_AudiologyInstrument != null)
                    return (IFittingMdaV1)_AudiologyInstrument.FittingMDA;
                else
                    return null;
            }
        }
        #region Constructor

        /// <summary>
        /// Supplies target and DSLv5 preferences, tells which preferences changed, and raises
        /// FittingTargetsChanged.
        /// </summary>
        private readonly FittingTargetUserPreferencesFacade _FittingTargetPrefs = new FittingTargetUserPreferencesFacade();

        /// <summary>
        /// Subscribes to preference, birth date and gender changes and applies the air-bone gap and
        /// binaural corrections at once. Input levels, stimulus and instrument data wait for
        /// BindToInstrument.
        /// </summary>
        public ModelAndTargetParameters(FittingInstrument fi, Zenrovio.Hia.Audiology.TargetGeneration.TargetManager targetManager)
        {
            _FittingInstrument = fi;
            _TargetManager = targetManager;
            _FittingTargetPrefs.FittingTargetsChanged += FittingTargetPrefs_FittingTargetsChanged;
            BirthDateManager.BirthDateChanged += BirthDateManager_BirthDateChanged;
            GenderManager.GenderChanged += GenderManager_GenderChanged;
            RefreshTargetCorrections();
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor. Model and Mda handlers are
        /// detached only by BindToInstrument, when it rebinds or is passed null.
        /// </summary>
        public void Dispose()
        {
            BirthDateManager.BirthDateChanged -= BirthDateManager_BirthDateChanged;
            GenderManager.GenderChanged -= GenderManager_GenderChanged;
            _FittingTargetPrefs.FittingTargetsChanged -= FittingTargetPrefs_FittingTargetsChanged;
        }
        #endregion

        #region User Preference Changes getting triggered

        /// <summary>
        /// Applies the changed preferences inside one event transaction of the fitting instrument,
        /// which is disposed when the using block ends.
        /// </summary>
        private void FittingTargetPrefs_FittingTargetsChanged()
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                RefreshFromUserPreferences();
            }
        }

        /// <summary>
        /// Each preference group is checked on its own, so one notification can refresh
        /// corrections, target format, input levels and DSLv5 settings together.
        /// </summary>
        private void RefreshFromUserPreferences()
        {
            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDefaultGain)
                || _FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDefaultLimits))
            {
                RefreshTargetCorrections();
            }

            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDesiredTargetFormat))
            {
                // A change of target format only changes how targets and model curves are shown,
                // so it forces both change events and stores nothing.
                _FittingInstrument.ForceTargetsChangedEvent();
                _FittingInstrument.ForceModelCurvesChangedEvent();
            }

            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetLevelLoud)
                || _FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetLevelMedium)
                || _FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetLevelSoft))
            {
                // InputLevelsChanged is raised only after the TargetManager and Model hold the new
                // levels.
                RefreshInputLevels();
                InputLevelsChanged?.Invoke(this, EventArgs.Empty);
            }

            ApplyDSLv5PreferencesIfChanged();
        }

        private void RefreshTargetCorrections()
        {
            // Copies the air-bone gap percent and binaural correction from preferences into the
            // TargetManager. The Model is not updated here.
            _TargetManager.AirBoneGapPercent = _FittingTargetPrefs.TargetPrefs.AirboneGapCorrection;
            _TargetManager.BinauralCorrection = _FittingTargetPrefs.TargetPrefs.BinauralCorrection;
            _FittingInstrument.ForceTargetsChangedEvent();
        }

        public event EventHandler InputLevelsChanged;

        private void RefreshInputLevels()
        {
            TargetAccessUserPreferencesFacade targetPrefs = _FittingTargetPrefs.TargetPrefs;
            // A preference of zero or less means unset and falls back to 50, 65 or 80 dB. For
            // example, soft 0, medium 70, loud -1 gives 50, 70, 80.
            _TargetManager.SoftInputLevel = (targetPrefs.TargetLevelSoft > 0) ? targetPrefs.TargetLevelSoft : 50;
            _TargetManager.AverageInputLevel = (targetPrefs.TargetLevelMedium > 0) ? targetPrefs.TargetLevelMedium : 65;
            _TargetManager.LoudInputLevel = (targetPrefs.TargetLevelLoud > 0) ? targetPrefs.TargetLevelLoud : 80;
            _FittingInstrument.ForceTargetsChangedEvent();

            // The Model gets the resolved levels, not the raw preferences, so it agrees with the
            // TargetManager.
            if (Model != null)
            {
                Model.SetInputLevels(_TargetManager.SoftInputLevel, _TargetManager.AverageInputLevel, _TargetManager.LoudInputLevel);
            }
        }

        /// <summary>
        /// Sets the nHL/eHL choice, the conversion curve and the transducer type only when their
        /// preference changed.
        /// </summary>
        private void ApplyDSLv5PreferencesIfChanged()
        {
            DSLv5AccessUserPreferencesFacade dslv5Prefs = _FittingTargetPrefs.DSLv5Prefs;

            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDSLv5_ABR_nHL_eHL))
            {
                ABR_nHL_eHL = dslv5Prefs.ABR_nHL_eHLEnum;
            }

            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDSLv5_nHL_To_eHL))
            {
                // Preferences hold a right-side and a left-side conversion curve. This
                // instrument's side picks one.
                nHLToeHLConversionCurve = (_FittingInstrument.Side == Side.Right) ? dslv5Prefs.NHL_To_EHL_Conversion_Right_Curve : dslv5Prefs.NHL_To_EHL_Conversion_Left_Curve;
            }

            if (_FittingTargetPrefs.HasUserPreferenceChanged(UserPreference.TargetsDSLv5_TransducerType))
            {
                // A new transducer type also updates the TargetManager's ABR flag, which is true
                // only for ER3A_ABR and ER3A_ABR_Reverse.
                TransducerType = dslv5Prefs.TransducerTypeEnum;
                _TargetManager.SetUsingABR(_FittingInstrument.Side, IsTransducerABR(dslv5Prefs.TransducerTypeEnum));
            }
        }
        #endregion


        /// <summary>
        /// Handlers must be detached before _AudiologyInstrument is replaced, because Model and Mda
        /// read through that field and would then point at the new instrument. Passing null
        /// detaches and binds nothing.
        /// </summary>
        internal void BindToInstrument(IAudiologyInstrument ai, FittingInstrumentSource source)
        {
            if (_AudiologyInstrument != null)
            {
                Mda.Changed -= Mda_Changed;
                Model.Deserialized -= Model_Deserialized;
                Model.RECDMeasuredCurveChanged -= Model_RECDMeasuredCurveChanged;
                Model.AdvancedRealEarResponsesChanged -= Model_AdvancedRealEarResponsesChanged;
                Model.AcousticPlumbingItemChanged -= Model_AcousticPlumbingItemChanged;
                // Clears the offsets callback so the old Model no longer calls into this object.
                Model.GetAutoAccOffsets = null;
                Model.AutoRealEarModelErrorChanged -= Model_AutoRealEarModelErrorChanged;
            }
            _AudiologyInstrument = ai;

            if (_AudiologyInstrument != null)
            {
                // The refresh runs before the handlers are attached, so changes it raises at once
                // are not seen by Mda_Changed or the Model handlers.
                RefreshFromInstrument(source);
                Mda.Changed += new EventHandler(Mda_Changed);
                Model.Deserialized += new EventHandler(Model_Deserialized);
                Model.RECDMeasuredCurveChanged += Model_RECDMeasuredCurveChanged;
                Model.AdvancedRealEarResponsesChanged += Model_AdvancedRealEarResponsesChanged;
                Model.AcousticPlumbingItemChanged += Model_AcousticPlumbingItemChanged;
                Model.GetAutoAccOffsets = GetAutoAccOffsets;
                Model.AutoRealEarModelErrorChanged += Model_AutoRealEarModelErrorChanged;
            }
        }

        /// <summary>
        /// Callback given to the Model. It returns the auto-acclimatization offsets only when the
        /// instrument supports that feature and the feature object is present. Otherwise it returns
        /// null.
        /// </summary>
        private float[] GetAutoAccOffsets()
        {
            if (_AudiologyInstrument != null && _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                return _AudiologyInstrument.GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>()?.GetCurrentModelingOffsetsIfAutoAccIsOn();
            }
            return null;
        }

        /// <summary>
        /// The order matters: stimulus, levels and patient data go in first, then DSLv5 settings
        /// and real-ear state, then the fitting formula, and last the view mode and coupler. That
        /// last step reads RealEarMode through ForcesRealEarResponse.
        /// </summary>
        private void RefreshFromInstrument(FittingInstrumentSource source)
        {
            RefreshInputStimulus();
            RefreshInputLevels();
            RefreshBirthdateWithoutPrompt();
            RefreshGender();

            // DSLv5 settings are read from the Model only when the stored formula is DSL5 and the
            // data comes from a loaded session or a live device. Otherwise they come from
            // preferences.
            bool useDSLv5DataFromInstrument = (Mda.FittingFormula == FittingFormula.DSL5) &&
                (source.IsLoadedSession() || source == FittingInstrumentSource.Live);
            RefreshConflictingDSLv5Settings(useDSLv5DataFromInstrument);
            // The conversion curve always comes from preferences for this side, even when the
            // other DSLv5 settings came from the instrument.
            nHLToeHLConversionCurve = (_FittingInstrument.Side == Side.Right) ? _FittingTargetPrefs.DSLv5Prefs.NHL_To_EHL_Conversion_Right_Curve : _FittingTargetPrefs.DSLv5Prefs.NHL_To_EHL_Conversion_Left_Curve;
            if (IsModelUsingMeasuredRealEar && source == FittingInstrumentSource.Live)
            {
                // The TargetManager formula is set first because the RealEarMode getter and
                // SetREUGData branch on FittingFormula, which reads the TargetManager.
                _TargetManager.SetFittingFormula(Side, Mda.FittingFormula);
                // we are reading from device, this should override fitting formula settings.
                RealEarMode = GetRealEarModeFromRECDType(GetRecdTypeFromModelUsingMeasuredFlags());
            }
            // In AutoREM mode the stored measured REUG and model error are pushed to the Model,
            // and the mode is then set again from the Model's Use* flags.
            if (RealEarMode == RealEarMode.AutoREM)
            {
                Recd_Type recdType = GetRecdTypeFromModelUsingMeasuredFlags();
                SetREUGData(_FittingInstrument.AutoRealEarMeasurementDataManager.MeasuredREUG, Corrections.GetAcousticTransformProcedure(recdType), true);
                Model.SetAutoRealEarModelError(_FittingInstrument.AutoRealEarMeasurementDataManager.MeasuredModelError);
                RealEarMode = GetRealEarModeFromRECDType(GetRecdTypeFromModelUsingMeasuredFlags());
            }
            // Clearing the DSLv5 cache makes the next step use the Model's own RECD and REUG
            // types.
            ResetDSLv5Cache();
            bool doNotReloadRealEarMode = false;
            // Passes false as reloadRealEarMode, so the load neither changes the DSLv5 cache nor
            // sets RealEarMode again.
            GetCustomDSLv5CurvesFromInstrument(doNotReloadRealEarMode);

            // A session picked from simulation gets its default formula from the pediatric group
            // and preferences. Every other source keeps the instrument's formula.
            bool useFFFromInstrument = !(source == FittingInstrumentSource.ChosenFromSimulation);
            RefreshInitialFittingFormula(useFFFromInstrument);
            ChooseDefaultViewModeAndCoupler();
        }

        /// <summary>
        /// Zero marks both caches as empty for GetCustomDSLv5CurvesFromInstrument.
        /// </summary>
        private void ResetDSLv5Cache()
        {
            _LastDSLv5_RECD_ATP = 0;
            _LastDSLv5_REUG_ATP = 0;
        }

        #region Birthdate and gender changes getting triggered
        private void BirthDateManager_BirthDateChanged(object sender, EventArgs e)
        {
            RefreshBirthdateWithoutPrompt();
        }

        private void RefreshBirthdateWithoutPrompt()
        {
            // Passes false to GetBirthDate. SetFittingFormulaWithoutUndoTransaction passes true
            // when the formula requires a birthday.
            SetBirthdate(BirthDateManager.GetBirthDate(false));
        }

        /// <summary>
        /// The TargetManager always gets the date. The Model gets it only when an instrument is
        /// bound.
        /// </summary>
        private void SetBirthdate(DateTime birthDate)
        {
            _TargetManager.BirthDate = birthDate;
            _FittingInstrument.ForceTargetsChangedEvent();

            if (Model != null)
            {
                Model.BirthDate = birthDate;
            }
        }

        private void GenderManager_GenderChanged(object sender, EventArgs e)
        {
            RefreshGender();
        }

        private void RefreshGender()
        {
            SetGender(GenderManager.GetGender());
        }

        private void SetGender(Gender gender)
        {
            _TargetManager.Gender = gender;
            _FittingInstrument.ForceTargetsChangedEvent();

            if (Model != null)
            {
                Model.Gender = gender;
            }
        }
        #endregion

        #region Stimulus handling
        /// <summary>
        /// The getter reads back from the TargetManager. The setter also stores the value as an
        /// override, so later refreshes keep it instead of the preference.
        /// </summary>
        public InputStimulus InputStimulus
        {
            get { return _TargetManager.InputStimulus; }
            set
            {
                _InputStimulusOverride = value;
                SetInputStimulus(value);
            }
        }

        public int BinauralCorrection
        {
            get { return _TargetManager.BinauralCorrection; }
            set { _TargetManager.BinauralCorrection = value; }
        }

        /// <summary>
        /// Drops the override and falls back to the preference stimulus at once.
        /// </summary>
        public void ClearInputStimulusOverride()
        {
            _InputStimulusOverride = null;
            RefreshInputStimulus();
        }

        private void SetInputStimulus(InputStimulus inputStimulus)
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                _TargetManager.InputStimulus = inputStimulus;
                _FittingInstrument.ForceTargetsChangedEvent();

                if (Model != null)
                {
                    Model.InputStimulus = inputStimulus;
                }
            }
        }

        /// <summary>
        /// Called on every bind. Without an override the preference stimulus is applied again.
        /// </summary>
        private void RefreshInputStimulus()
        {
            if (!_InputStimulusOverride.HasValue)
            {
                InputStimulus inputStimulus = _FittingTargetPrefs.TargetPrefs.TargetInputStimulus;
                SetInputStimulus(inputStimulus);
            }
            else
            {
                SetInputStimulus(_InputStimulusOverride.Value);
            }
        }
        #endregion

        #region Real-Ear / RECD
        public event EventHandler SwitchedToRealEarResponse;
        /// <summary>
        /// Sets the coupler to the real ear canal and the view to loss over output in one
        /// transaction. Both assignments set their explicit-change flags, then the event is raised.
        /// </summary>
        internal void SwitchToRealEarResponse()
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                Coupler = Coupler.RealEarCanal;
                ViewMode = Hia.Audiology.ViewMode.LossOverOutput;
                if (SwitchedToRealEarResponse != null)
                {
                    SwitchedToRealEarResponse(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The Coupler and ViewMode setters set the explicit flags, so after the first call here
        /// the preferences are no longer read and the current values are kept.
        /// </summary>
        private void ChooseDefaultViewModeAndCoupler()
        {
            if (ForcesRealEarResponse)
            {
                SwitchToRealEarResponse();
            }
            else
            {
                var generalPrefs = new GeneralAccessUserPreferencesFacade();
                // Unknown view types make GetViewModeFromGraphicalDisplay and
                // GetCouplerFromGraphicalDisplay throw ArgumentException.
                ViewMode = (_ViewModeChangedExplicitly) ? _ViewMode : GetViewModeFromGraphicalDisplay(generalPrefs.DefaultGraphicalViewAsEnum);
                // Reassigning the current TargetManager coupler still pushes it into a newly bound
                // Model.
                Coupler = (_CouplerChangedExplicitly) ? _TargetManager.Coupler : GetCouplerFromGraphicalDisplay(generalPrefs.DefaultGraphicalViewAsEnum);
            }
        }

        /// <summary>
        /// True when an open acoustic plumbing item is used on a Nido or Sonar product family
        /// group, or when the real-ear mode is Measured, Custom or AutoREM. AdvancedMeasured does
        /// not force it.
        /// </summary>
        public bool ForcesRealEarResponse
        {
            get
            {
                bool forcing = false;
                // Any exception inside is caught and the value reached so far is returned. If the
                // first check throws, the result is false.
                try
                {
                    if (Model != null)
                    {
                        if (Model.AcousticPlumbingItem != null)
                        {
                            ProductFamilyGroup productFamilyGroup = _FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup;
                            forcing |= (Model.AcousticPlumbingItem.IsOpen && (productFamilyGroup == ProductFamilyGroup.Nido || productFamilyGroup == ProductFamilyGroup.Sonar));
                        }
                        // Reading RealEarMode here also updates _LastKnownRealEarMode.
                        forcing |= (RealEarMode == RealEarMode.Measured || RealEarMode == RealEarMode.Custom || RealEarMode == RealEarMode.AutoREM);
                    }
                }
                catch { }
                return forcing;
            }
        }
        #endregion

        #region Coupler and ViewMode
        public Coupler Coupler
        {
            get
            {
                return _TargetManager.Coupler;
            }
            set
            {
                // Marks the coupler as chosen, so ChooseDefaultViewModeAndCoupler keeps it on
                // later binds.
                _CouplerChangedExplicitly = true;
                _TargetManager.Coupler = value;
                _FittingInstrument.ForceTargetsChangedEvent();
                if (Model != null)
                {
                    Model.Coupler = value;
                }
            }
        }

        /// <summary>
        /// RETSPL views map to the 2cc coupler and REAR views to the real ear canal, whichever of
        /// LOF or LTASS is chosen.
        /// </summary>
        private static Coupler GetCouplerFromGraphicalDisplay(GraphicalViewType view)
        {
            switch (view)
            {
                case GraphicalViewType.RETSPL_LOF:
                case GraphicalViewType.RETSPL_LTASS:
                    return Coupler.TwoCC;
                case GraphicalViewType.REAR_LOF:
                case GraphicalViewType.REAR_LTASS:
                    return Coupler.RealEarCanal;
                default:
                    throw new ArgumentException("Unknown GraphicalViewType " + view);
            }
        }

        /// <summary>
        /// Stored in this object rather than the TargetManager. The setter marks it as chosen and
        /// forces a targets-changed event.
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                return _ViewMode;
            }
            set
            {
                _ViewModeChangedExplicitly = true;
                _ViewMode = value;
                _FittingInstrument.ForceTargetsChangedEvent();
                if (Model != null)
                {
                    Model.ViewMode = value;
                }
            }
        }

        /// <summary>
        /// LTASS views map to gain over output and LOF views to loss over output, whichever of REAR
        /// or RETSPL is chosen.
        /// </summary>
        private static ViewMode GetViewModeFromGraphicalDisplay(GraphicalViewType view)
        {
            switch (view)
            {
                case GraphicalViewType.REAR_LTASS:
                case GraphicalViewType.RETSPL_LTASS:
                    return ViewMode.GainOverOutput;
                case GraphicalViewType.REAR_LOF:
                case GraphicalViewType.RETSPL_LOF:
                    return ViewMode.LossOverOutput;
                default:
                    throw new ArgumentException("Unknown GraphicalViewType " + view);
            }
        }
        #endregion

        #region Fitting formula
        /// <summary>
        /// The getter reads this side's formula from the TargetManager. The setter wraps the change
        /// in an undo transaction labelled for the new formula.
        /// </summary>
        public FittingFormula FittingFormula
        {
            get
            {
                return _TargetManager.GetFittingFormula(_FittingInstrument.Side);
            }
            set
            {
                try
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(CommonFittingDataFunctions.GetFittingFormulaUndoText(value), Side);
                    SetFittingFormulaWithoutUndoTransaction(value);
                }
                finally
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
        }

        public event EventHandler<FittingFormulaChangedEventArgs> FittingFormulaChanged;

        /// <summary>
        /// Pass isBinding true during bind or deserialize so that FittingFormulaChanged is not
        /// raised. Mda_Changed passes false.
        /// </summary>
        private void SetFittingFormulaWithoutUndoTransaction(FittingFormula value, bool isBinding = false)
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                // The old formula must be read before the TargetManager is overwritten, because
                // the getter reads from it.
                FittingFormula oldFittingFormula = this.FittingFormula;

                // The TargetManager is set before Mda, so if the Mda assignment raises Changed,
                // Mda_Changed finds both formulas equal and does not call back in.
                _TargetManager.SetFittingFormula(_FittingInstrument.Side, value);
                _FittingInstrument.ForceTargetsChangedEvent();
                Mda.FittingFormula = value;

                bool useCustomDSLv5Data = (value == FittingFormula.DSL5);

                bool doReloadRealEarMode = true;
                // DSL5 reloads the custom DSLv5 curves without touching the cache and takes the
                // mode from the Model's RECD type. An AutoREM Model reapplies its AutoREM REUG
                // curve. Any other case resets the REUG through the public overload and takes the
                // mode from the Use* flags.
                if (useCustomDSLv5Data)
                {
                    GetCustomDSLv5CurvesFromInstrument(false);
                    RealEarMode = GetRealEarModeFromCurrentRECDType();
                }
                else if (GetRealEarModeFromModelUsingMeasuredFlags() == RealEarMode.AutoREM)
                {
                    // The AutoREM REUG curve is reapplied with reload set, which clears the DSLv5
                    // REUG cache only when the new formula is DSL5.
                    SetREUGData(GetREUGCurve(Corrections.GetRealEarMode(Acoustic_Transform_Procedures.AutoRealEarMeasurement)), Acoustic_Transform_Procedures.AutoRealEarMeasurement, doReloadRealEarMode);
                }
                else
                {
                    // Calls the public two-argument overload, so reloadRealEarMode is true and the
                    // procedure is 0.
                    SetREUGData(GetREUGCurve(Corrections.GetRealEarMode(default(Acoustic_Transform_Procedures))), 0);
                    RealEarMode = GetRealEarModeFromModelUsingMeasuredFlags();
                }

                if (CommonFittingDataFunctions.RequiresBirthday(value))
                {
                    // NAL and DSL don't technically require a DOB, but stretch curve tables expect an age
                    SetBirthdate(BirthDateManager.GetBirthDate(true));
                }

                if (_FittingInstrument.Instrument != null)
                {
                    _FittingInstrument.Instrument.OnFittingFormulaChanged(oldFittingFormula, value);
                }

                // The event carries this side, the old formula and the formula read back from the
                // TargetManager.
                if (!isBinding)
                {
                    FittingFormulaChanged?.Invoke(this, new FittingFormulaChangedEventArgs(_FittingInstrument.Side, oldFittingFormula, this.FittingFormula));
                }
            }
        }

        /// <summary>
        /// Refresh the fitting formula, depending on whether to be loading from instrument or starting a new session with a pediatric change.
        /// </summary>
        /// <param name="useFittingFormulaFromInstrument">If true, we are loading from an instrument or session / session simulation.
        /// Otherwise the fitting formula is chosen from the user's preferences and the pediatric group.</param>
        private void RefreshInitialFittingFormula(bool useFittingFormulaFromInstrument)
        {
            // Both branches pass isBinding true, so a bind never raises FittingFormulaChanged.
            if (useFittingFormulaFromInstrument)
            {
                SetFittingFormulaWithoutUndoTransaction(Mda.FittingFormula, true);
            }
            else
            {
                SetFittingFormulaWithoutUndoTransaction(GetDefaultFittingFormula(Mda.PediatricGroup, _FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware), true);
            }
        }

        /// <summary>
        /// The Pelvitix audience check comes first. An Adult group uses the preferred adult formula
        /// unless it is unknown, or it needs a firmware that a known current firmware lacks, in
        /// which case DSL is returned. A null or non-adult group gives DSL5.
        /// </summary>
        public static FittingFormula GetDefaultFittingFormula(PediatricGroup? pediatricGroup, Hia.Audiology.Definition.Firmware? currentFirmware)
        {
            // The UI translator's target audience is compared with the literal as written. On a
            // match the Pelvitix formula is returned before the pediatric group is looked at.
            if(UITranslator.Context.targetAudience == "Pelvitix")
            {
                return FittingFormula.Pelvitix;
            }
            if (pediatricGroup == PediatricGroup.Adult)
            {
                FittingFormula defaultAdultFF = (FittingFormula)new TargetAccessUserPreferencesFacade().DefaultAdultFittingFormula;
                FittingFormulaItem item = FittingFormulaListManager.Instance.GetFittingFormulaItem(defaultAdultFF);
                if (item == null)
                {
                    return FittingFormula.DSL;
                }
                else if (currentFirmware != null && item.RequiresSpecificFirmware && !item.FirmwaresSupported.Contains(currentFirmware.Value))
                {
                    return FittingFormula.DSL;
                }
                return defaultAdultFF;
            }
            return FittingFormula.DSL5;
        }
        #endregion

        #region Fitting Context Bindings
        /// <summary>
        /// Keeps the TargetManager in step when the Mda's formula changes outside this class. No
        /// undo transaction is opened, and FittingFormulaChanged is raised.
        /// </summary>
        private void Mda_Changed(object sender, EventArgs e)
        {
            if (Mda.FittingFormula != _TargetManager.GetFittingFormula(_FittingInstrument.Side))
            {
                SetFittingFormulaWithoutUndoTransaction(Mda.FittingFormula);
            }
        }
        #endregion

        #region DSLv5 values

        /// <summary>
        /// With instrument data, nHL/eHL, transducer and client type are read from the Model.
        /// Otherwise nHL/eHL and transducer come from preferences and the client type is written
        /// back with its TargetManager value, which still pushes it into the Model.
        /// </summary>
        private void RefreshConflictingDSLv5Settings(bool useDSLv5DataFromInstrument)
        {
            if (useDSLv5DataFromInstrument)
            {
                ABR_nHL_eHL = Model.nHLtoeHL;
                TransducerType = Model.CurrentTransducerType;
                ClientType = Model.CurrentClientType;
                _TargetManager.SetUsingABR(Side, IsTransducerABR(Model.CurrentTransducerType));
            }
            else
            {
                DSLv5AccessUserPreferencesFacade dslv5Prefs = _FittingTargetPrefs.DSLv5Prefs;
                ABR_nHL_eHL = dslv5Prefs.ABR_nHL_eHLEnum;
                TransducerType = dslv5Prefs.TransducerTypeEnum;
                ClientType = _TargetManager.ClientType;
                _TargetManager.SetUsingABR(Side, IsTransducerABR(dslv5Prefs.TransducerTypeEnum));
            }
        }

        /// <summary>
        /// Only the two ER3A ABR transducer types count as ABR.
        /// </summary>
        private bool IsTransducerABR(Transducer_Type transducerType)
        {
            return (transducerType == Transducer_Type.ER3A_ABR || transducerType == Transducer_Type.ER3A_ABR_Reverse);
        }

        /// <summary>
        /// Loads the REUG curve first, then the RECD curve. For each, a non-zero cached procedure
        /// wins over the Model's current type, and that procedure's real-ear mode picks which curve
        /// to read.
        /// </summary>
        private void GetCustomDSLv5CurvesFromInstrument(bool reloadRealEarMode)
        {
            Reug_Type reugType = Model.CurrentREUGType;
            if (_LastDSLv5_REUG_ATP != 0) // this is populated after expert assistant.
            {
                reugType = Corrections.GetReugType(_LastDSLv5_REUG_ATP);
            }

            // The curve is read from the Model before SetREUGData writes it back, so with no cache
            // the Model's own custom or average curve is applied again.
            RealEarMode realEarMode = Corrections.GetRealEarMode(reugType);
            Curve customCurve = GetREUGCurve(realEarMode);
            Acoustic_Transform_Procedures acousticTransformProcedure = Corrections.GetAcousticTransformProcedure(reugType);
            SetREUGData(customCurve, acousticTransformProcedure, reloadRealEarMode);

            Recd_Type recdType = Model.CurrentRECDType;
            if (_LastDSLv5_RECD_ATP!= 0) // this is populated after expert assistant.
            {
                recdType = Corrections.GetRecdType(_LastDSLv5_RECD_ATP);
            }

            realEarMode = Corrections.GetRealEarMode(recdType);
            // GetRECDCurve returns null for modes other than Measured with data available, Average
            // or Custom. In those cases SetRECDData receives null and ignores it.
            customCurve = GetRECDCurve(realEarMode);
            acousticTransformProcedure = Corrections.GetAcousticTransformProcedure(recdType);
            SetRECDData(customCurve, acousticTransformProcedure, reloadRealEarMode);
        }
        #endregion

        /// <summary>
        /// Runs the instrument path of RefreshFromInstrument for DSLv5 data only, with the cache
        /// reset. It reloads the real-ear mode and takes the formula from the instrument.
        /// </summary>
        private void Model_Deserialized(object sender, EventArgs e)
        {
            if (IgnoreDeserializeEvent)
                return;

            ResetDSLv5Cache();
            bool useDSLv5DataFromInstrument = true;
            RefreshConflictingDSLv5Settings(useDSLv5DataFromInstrument);

            bool reloadRealEarMode = true;
            GetCustomDSLv5CurvesFromInstrument(reloadRealEarMode);

            bool useInstrumentFittingFormula = true;
            RefreshInitialFittingFormula(useInstrumentFittingFormula);
        }


        /// <summary>
        /// Per-side curve in the TargetManager. Only this class sets it, from preferences for this
        /// side.
        /// </summary>
        public Curve nHLToeHLConversionCurve
        {
            get
            {
                return _TargetManager.GetCustomnHLToeHLConversionCurve(Side);
            }
            private set
            {
                _TargetManager.SetCustomnHLToeHLConversionCurve(Side, value);
                _FittingInstrument.ForceTargetsChangedEvent();

                if (Model != null)
                {
                    Model.nHLToeHLConversionCurve = value;
                }
            }
        }

        public bool UsingABR
        {
            get
            {
                return _TargetManager.IsUsingABR(Side);
            }
            set
            {
                // Only the TargetManager's ABR flag changes here. The Model is not updated.
                _TargetManager.SetUsingABR(Side, value);
                _FittingInstrument.ForceTargetsChangedEvent();
            }
        }

        /// <summary>
        /// The TargetManager and, when bound, the Model's nHLtoeHL both get the value.
        /// </summary>
        public ABR_nHL_eHL ABR_nHL_eHL
        {
            get
            {
                return _TargetManager.GetABR_nHL_eHL(Side);
            }
            set
            {
                _TargetManager.SetABR_nHL_eHL(Side, value);
                _FittingInstrument.ForceTargetsChangedEvent();

                if (Model != null)
                {
                    Model.nHLtoeHL = value;
                }
            }
        }

        public Transducer_Type TransducerType
        {
            get
            {
                return _TransducerType;
            }
            set
            {
                _TransducerType = value;
                _FittingInstrument.ForceTargetsChangedEvent();

                if (Model != null)
                {
                    Model.CurrentTransducerType = value;
                }
            }
        }

        /// <summary>
        /// The setter writes to the Model without a null check, so it needs a bound instrument.
        /// </summary>
        public Client_Type ClientType
        {
            get
            {
                return _TargetManager.ClientType;
            }
            set
            {
                _TargetManager.ClientType = value;
                _FittingInstrument.ForceTargetsChangedEvent();
                Model.CurrentClientType = value;
            }
        }

        #region REUG
        /// <summary>
        /// Average returns the Model's average REUG and AutoREM returns the AutoREM custom curve.
        /// Every other mode returns the CustomREUG display curve.
        /// </summary>
        public Curve GetREUGCurve(RealEarMode mode)
        {
            if (mode == RealEarMode.Average)
            {
                return Model.GetAverageReugCurve();
            }
            else if (mode == RealEarMode.AutoREM)
            {
                return Model.CustomREUGCurveForAutoREM.CustomDisplayCurve;
            }
            return Model.CustomREUG.CustomDisplayCurve;
        }

        /// <summary>
        /// Public entry that always reloads, so under DSL5 it clears and may refill the DSLv5 REUG
        /// cache.
        /// </summary>
        public void SetREUGData(Curve customCurve, Acoustic_Transform_Procedures currentAcousticTransformProcedure)
        {
            SetREUGData(customCurve, currentAcousticTransformProcedure, true);
        }

        /// <summary>
        /// Here reloadRealEarMode only controls the DSLv5 REUG cache. The real-ear mode is not set
        /// again.
        /// </summary>
        private void SetREUGData(Curve customCurve, Acoustic_Transform_Procedures currentAcousticTransformProcedure, bool reloadRealEarMode)
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                Reug_Type reugValue = Corrections.GetReugType(currentAcousticTransformProcedure);
                // Under DSL5 a reload first empties the cache. It is refilled just below only when
                // the procedure maps to a DSLv5 custom REUG type.
                if (reloadRealEarMode && this.FittingFormula == FittingFormula.DSL5)
                {
                    _LastDSLv5_REUG_ATP = 0;
                }
                // Custom DSLv5 REUG curves go to CustomREUG, and AutoAcc curves go to the AutoREM
                // curve. Any other type keeps the existing curves and ignores customCurve.
                if (reugValue.IsDSLv5CustomREUGCurve())
                {
                    if (reloadRealEarMode)
                    {
                        _LastDSLv5_REUG_ATP = currentAcousticTransformProcedure;
                    }
                    Model.CustomREUG.SetCustomCurve(customCurve);
                    _TargetManager.SetCustomReugCurve(Side, customCurve);
                }
                if (reugValue == Reug_Type.AutoAcc)
                {
                    Model.CustomREUGCurveForAutoREM.SetCustomCurve(customCurve);
                    _TargetManager.SetCustomReugForAutoREMCurve(Side, customCurve);
                }

                Model.CurrentREUGType = Corrections.GetReugType(currentAcousticTransformProcedure);
                _TargetManager.SetAcousticTrnfrmProcREUG(Side, currentAcousticTransformProcedure);
                // A custom type turns on only the custom flag and AutoAcc turns on only the
                // AutoREM flag, leaving the other as it was. Any other type turns both off.
                if (Model.CurrentREUGType.IsDSLv5CustomREUGCurve())
                {
                    _TargetManager.SetUsingCustomReugData(Side, true);
                }
                else if (Model.CurrentREUGType == Reug_Type.AutoAcc)
                {
                    _TargetManager.SetUsingCustomReugForAutoREMData(Side, true);
                }
                else
                {
                    _TargetManager.SetUsingCustomReugData(Side, false);
                    _TargetManager.SetUsingCustomReugForAutoREMData(Side, false);
                }

                // Forces a combined model-and-targets event, since both the Model curves and the
                // targets changed.
                _FittingInstrument.ForceModelAndTargetsChangedEvent();
            }
        }
        #endregion

        #region RECD / real-ear
        /// <summary>
        /// Measured returns a clone of the measured RECD, so callers cannot change the Model's
        /// curve. Measured without data, AdvancedMeasured and AutoREM return null.
        /// </summary>
        public Curve GetRECDCurve(RealEarMode mode)
        {
            if (Model.IsRECDMeasuredCurveDataAvailable() && mode == RealEarMode.Measured)
            {
                return Model.RECDMeasuredCurve.CloneCurve();
            }
            else if (mode == RealEarMode.Average)
            {
                return Model.GetAverageRecdCurve();
            }
            else if (mode == RealEarMode.Custom)
            {
                return Model.CustomRECD.CustomDisplayCurve;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Public entry that always reloads, so the mode is set again from the resulting RECD type.
        /// </summary>
        public void SetRECDData(Curve customCurve, Acoustic_Transform_Procedures currentAcousticTransformProcedure)
        {
            SetRECDData(customCurve, currentAcousticTransformProcedure, true);
        }

        private void SetRECDData(Curve customCurve, Acoustic_Transform_Procedures currentAcousticTransformProcedure, bool reloadRealEarMode)
        {
            using (_FittingInstrument.CreateEventTransaction())
            {
                // The procedure's real-ear mode decides the branch. Only Custom stores
                // customCurve. The other branches set the Model's RECD type and the TargetManager
                // procedure and ignore the curve.
                RealEarMode acousticTransformProcedureToRealEarMode = Corrections.GetRealEarMode(currentAcousticTransformProcedure);
                if (reloadRealEarMode && this.FittingFormula == FittingFormula.DSL5)
                {
                    _LastDSLv5_RECD_ATP = 0;
                }

                if (acousticTransformProcedureToRealEarMode == RealEarMode.Custom)
                {
                    // Always remembered so the Custom case of the RealEarMode setter can apply
                    // this procedure again. The DSLv5 cache is updated only on a DSL5 reload.
                    _LastCustomRECD_ATP = currentAcousticTransformProcedure;
                    if (reloadRealEarMode && this.FittingFormula == FittingFormula.DSL5)
                    {
                        _LastDSLv5_RECD_ATP = currentAcousticTransformProcedure;
                    }
                    Model.CurrentRECDType = Corrections.GetRecdType(currentAcousticTransformProcedure);
                    _TargetManager.SetAcousticTrnfrmProcRECD(Side, currentAcousticTransformProcedure);
                    _TargetManager.SetCustomRECDCurve(Side, customCurve);
                    Model.CustomRECD.SetCustomCurve(customCurve);
                    // A custom RECD switches off the advanced model error in the Model.
                    Model.UseAdvancedRealEarModelError = false;
                }
                else if (currentAcousticTransformProcedure == Acoustic_Transform_Procedures.MeasuredREM)
                {
                    Model.CurrentRECDType = Recd_Type.UseMeasuredRecd;
                    _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.MeasuredREM);
                }
                else if (currentAcousticTransformProcedure == Acoustic_Transform_Procedures.AdvancedREM)
                {
                    Model.CurrentRECDType = Recd_Type.UseAdvancedRealEarModelError;
                    _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.AdvancedREM);
                }
                else if (currentAcousticTransformProcedure == Acoustic_Transform_Procedures.AutoRealEarMeasurement)
                {
                    Model.CurrentRECDType = Recd_Type.AutoAcc;
                    _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.AutoRealEarMeasurement);
                }
                else
                {
                    // Unknown procedures fall back to no RECD and procedure 0.
                    Model.CurrentRECDType = Recd_Type.NotUsed;
                    _TargetManager.SetAcousticTrnfrmProcRECD(Side, 0);
                }
            }

            // The mode is set again after the first transaction is disposed, and the setter opens
            // its own transaction. Under DSL5 this can raise RealEarModeChanged.
            if (reloadRealEarMode)
            {
                RealEarMode = GetRealEarModeFromCurrentRECDType();
            }
        }

        /// <summary>
        /// The getter has side effects: it updates _LastKnownRealEarMode and may end a pending
        /// wait, and that changes the baseline the setter uses for its change event.
        /// </summary>
        public RealEarMode RealEarMode
        {
            get
            {
                // Under DSL5 the mode always follows the Model's RECD type, even while waiting for
                // measured data.
                if (FittingFormula == FittingFormula.DSL5)
                {
                    _LastKnownRealEarMode = GetRealEarModeFromCurrentRECDType();
                }
                else if (_WaitingForMeasuredRECDToBeRead)
                {
                    // Once data is ready and the advanced model error exists, the wait ends. That
                    // read still returns the previous _LastKnownRealEarMode, and the next read
                    // uses the Use* flags.
                    bool commAvailable = _FittingInstrument.ReadCompleteState.IsRealEarMeasurementReady;
                    if (commAvailable && Model.AdvancedRealEarModelError != null)
                    {
                        ConnectionStatus.InitialReadCompleteChanged -= InstrumentConnectionStatus_InitialReadCompleteChanged;
                        _WaitingForMeasuredRECDToBeRead = false;
                    }
                    else
                    {
                        _LastKnownRealEarMode = RealEarMode.Average; // fake it until the comm is available.
                    }
                }
                else
                {
                    _LastKnownRealEarMode = GetRealEarModeFromModelUsingMeasuredFlags();
                }

                return _LastKnownRealEarMode;
            }
            // Measured or AdvancedMeasured without Model data either waits for a live device still
            // reading, or falls back to Average. Every applied mode rewrites the Model flags and
            // TargetManager curves together.
            set
            {
                // Store variable to compare
                var oldRealEarMode = _LastKnownRealEarMode;

                bool realEarMeasurementNotMeasured = (value == RealEarMode.Measured && Model.MeasuredRECDInterpolatedCurve == null);
                bool advancedRealEarMeasurementNotMeasured = (value == RealEarMode.AdvancedMeasured &&  Model.AdvancedRealEarModelError == null);

                if (realEarMeasurementNotMeasured || advancedRealEarMeasurementNotMeasured)
                {
                    // On a live device still reading, the handler is attached only once. The
                    // Model's RECD type records the requested mode and the setter returns before
                    // anything else changes or any event is raised.
                    if (_FittingInstrument.Source == FittingInstrumentSource.Live && !_FittingInstrument.ReadCompleteState.IsRealEarMeasurementReady)
                    {
                        if (!_WaitingForMeasuredRECDToBeRead)
                        {
                            _WaitingForMeasuredRECDToBeRead = true;
                            ConnectionStatus.InitialReadCompleteChanged += InstrumentConnectionStatus_InitialReadCompleteChanged;
                        }
                        if (realEarMeasurementNotMeasured)
                        {
                            Model.CurrentRECDType = Recd_Type.UseMeasuredRecd;
                        }
                        else if (advancedRealEarMeasurementNotMeasured)
                        {
                            Model.CurrentRECDType = Recd_Type.UseAdvancedRealEarModelError;
                        }
                        return;
                    }
                    // Non-live sources, or a device that has finished reading, cannot supply the
                    // data, so Average is applied instead.
                    value = RealEarMode.Average; // fake it!
                }

                using (_FittingInstrument.CreateEventTransaction())
                {
                    // At most one of UseMeasuredRECD, UseAdvancedRealEarModelError and
                    // UseAutoREMModelError is set true. Measured and error curves are cloned into
                    // the TargetManager, and unused ones are cleared to null.
                    switch (value)
                    {
                        case RealEarMode.Average:
                            Model.CurrentRECDType = Recd_Type.NotUsed;
                            Model.UseMeasuredRECD = false;
                            Model.UseAdvancedRealEarModelError = false;
                            Model.UseAutoREMModelError = false;
                            _TargetManager.SetUsingCustomRecdData(Side, false);
                            _TargetManager.SetMeasuredRECDCurve(Side, null);
                            _TargetManager.SetAdvancedRealEarModelError(Side, null);
                            _TargetManager.SetAutoRealEarModelError(Side, null);
                            _TargetManager.SetAcousticTrnfrmProcRECD(Side, 0);
                            _TargetManager.SetAcousticTrnfrmProcREUG(Side, 0);
                            break;
                        case RealEarMode.Measured:
                            Model.CurrentRECDType = Recd_Type.UseMeasuredRecd;
                            Model.UseMeasuredRECD = true;
                            Model.UseAdvancedRealEarModelError = false;
                            Model.UseAutoREMModelError = false;
                            _TargetManager.SetUsingCustomRecdData(Side, false);
                            _TargetManager.SetMeasuredRECDCurve(Side, CommonFittingDataFunctions.CloneCurve(Model.MeasuredRECDInterpolatedCurve));
                            _TargetManager.SetAdvancedRealEarModelError(Side, null);
                            _TargetManager.SetAutoRealEarModelError(Side, null);
                            _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.MeasuredREM);
                            _TargetManager.SetAcousticTrnfrmProcREUG(Side, 0);
                            break;
                        case RealEarMode.Custom:
                            // Custom applies _LastCustomRECD_ATP again. If SetRECDData never
                            // stored a custom procedure, it is 0.
                            Model.CurrentRECDType = Corrections.GetRecdType(_LastCustomRECD_ATP);
                            Model.UseMeasuredRECD = false;
                            Model.UseAdvancedRealEarModelError = false;
                            Model.UseAutoREMModelError = false;
                            _TargetManager.SetUsingCustomRecdData(Side, true);
                            _TargetManager.SetMeasuredRECDCurve(Side, null);
                            _TargetManager.SetAdvancedRealEarModelError(Side, null);
                            _TargetManager.SetAutoRealEarModelError(Side, null);
                            _TargetManager.SetAcousticTrnfrmProcRECD(Side, _LastCustomRECD_ATP);
                            _TargetManager.SetAcousticTrnfrmProcREUG(Side, 0);
                            break;
                        case RealEarMode.AdvancedMeasured:
                            Model.CurrentRECDType = Recd_Type.UseAdvancedRealEarModelError;
                            Model.UseMeasuredRECD = false;
                            Model.UseAdvancedRealEarModelError = true;
                            Model.UseAutoREMModelError = false;
                            _TargetManager.SetUsingCustomRecdData(Side, false);
                            _TargetManager.SetMeasuredRECDCurve(Side, null);
                            _TargetManager.SetAdvancedRealEarModelError(Side, CommonFittingDataFunctions.CloneCurve(Model.AdvancedRealEarModelError));
                            _TargetManager.SetAutoRealEarModelError(Side, null);
                            _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.AdvancedREM);
                            _TargetManager.SetAcousticTrnfrmProcREUG(Side, 0);
                            break;
                        case RealEarMode.AutoREM:
                            Model.CurrentRECDType = Recd_Type.AutoAcc;
                            Model.UseMeasuredRECD = false;
                            Model.UseAdvancedRealEarModelError = false;
                            Model.UseAutoREMModelError = true;
                            _TargetManager.SetUsingCustomRecdData(Side, false);
                            _TargetManager.SetMeasuredRECDCurve(Side, null);
                            _TargetManager.SetAdvancedRealEarModelError(Side, null);
                            _TargetManager.SetAutoRealEarModelError(Side, CommonFittingDataFunctions.CloneCurve(Model.AutoRealEarModelError));
                            _TargetManager.SetAcousticTrnfrmProcRECD(Side, Acoustic_Transform_Procedures.AutoRealEarMeasurement);
                            _TargetManager.SetAcousticTrnfrmProcREUG(Side, Acoustic_Transform_Procedures.AutoRealEarMeasurement);
                            break;
                        default:
                            throw new ArgumentException("Invalid RealEarMode to set");
                    }

                    _FittingInstrument.ForceTargetsChangedEvent();

                    // Raised only on a real change. For example, last known Average and set
                    // Measured with a curve raises the event, and setting Measured again does not.
                    if (oldRealEarMode != value)
                    {
                        _LastKnownRealEarMode = value;
                        _RealEarModeChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Backed by a weak multicast delegate, so subscribers are held by weak references.
        /// </summary>
        [WeakEvent("_RealEarModeChanged")]
        public event EventHandler RealEarModeChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _RealEarModeChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _RealEarModeChanged, value);
            }
        }

        /// <summary>
        /// Looked up again from the side's communication services each time it is read.
        /// </summary>
        private ISideConnectionStatusServices ConnectionStatus
        {
            get
            {
                return _FittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>();
            }
        }

        /// <summary>
        /// Ends a wait started by the RealEarMode setter. Data is ready when the device reports
        /// real-ear readiness and, if advanced measurement is supported, when the advanced model
        /// error also exists.
        /// </summary>
        private void InstrumentConnectionStatus_InitialReadCompleteChanged(object sender, EventArgs e)
        {
            bool commAvailable = _FittingInstrument.ReadCompleteState.IsRealEarMeasurementReady;
            if (_AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
            {
                commAvailable = commAvailable && Model.AdvancedRealEarModelError != null;
            }
            if (commAvailable)
            {
                _WaitingForMeasuredRECDToBeRead = false;
                ConnectionStatus.InitialReadCompleteChanged -= InstrumentConnectionStatus_InitialReadCompleteChanged;

                // Standard measurement is preferred over advanced when both are supported. If
                // neither is supported, the mode is left as it is but the event is still raised.
                if (_AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement))
                {
                    RealEarMode = RealEarMode.Measured;
                }
                else if (_AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
                {
                    RealEarMode = RealEarMode.AdvancedMeasured;
                }
                SwitchedToRealEarResponse?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Model_AcousticPlumbingItemChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the measured RECD is removed while in Measured mode, the mode falls back to
        /// Average.
        /// </summary>
        private void Model_RECDMeasuredCurveChanged(object sender, EventArgs e)
        {
            if (Model.RECDMeasuredCurve == null && RealEarMode == RealEarMode.Measured)
            {
                RealEarMode = RealEarMode.Average;
            }
        }

        /// <summary>
        /// When the advanced responses are removed while in AdvancedMeasured mode, the mode falls
        /// back to Average.
        /// </summary>
        private void Model_AdvancedRealEarResponsesChanged(object sender, EventArgs e)
        {
            if (Model.AdvancedRealEarResponses == null && RealEarMode == RealEarMode.AdvancedMeasured)
            {
                RealEarMode = RealEarMode.Average;
            }
        }

        /// <summary>
        /// A null AutoREM model error resets the mode to Average whatever the current mode, and
        /// clears the stored auto real-ear measurements.
        /// </summary>
        private void Model_AutoRealEarModelErrorChanged(object sender, EventArgs e)
        {
            if(Model.AutoRealEarModelError == null)
            {
                RealEarMode = RealEarMode.Average;
                _FittingInstrument.AutoRealEarMeasurementDataManager?.ClearAutoRealEarMeasurementsFromDataManager();
            }
        }

        /// <summary>
        /// True for any Use* flag, whatever the RECD type.
        /// </summary>
        private bool IsModelUsingMeasuredRealEar
        {
            get
            {
                return GetRealEarModeFromModelUsingMeasuredFlags() != RealEarMode.Average;
            }
        }

        /// <summary>
        /// Maps the flag-derived mode to its RECD type. Average gives NotUsed.
        /// </summary>
        private Recd_Type GetRecdTypeFromModelUsingMeasuredFlags()
        {
            switch (GetRealEarModeFromModelUsingMeasuredFlags())
            {
                case RealEarMode.Measured:
                    return Recd_Type.UseMeasuredRecd;
                case RealEarMode.AdvancedMeasured:
                    return Recd_Type.UseAdvancedRealEarModelError;
                case RealEarMode.AutoREM:
                    return Recd_Type.AutoAcc;
                default:
                    return Recd_Type.NotUsed;
            }
        }

        /// <summary>
        /// Flags are checked in the order AutoREM, advanced, measured. For example, when both
        /// UseMeasuredRECD and UseAdvancedRealEarModelError are true, the result is
        /// AdvancedMeasured.
        /// </summary>
        private RealEarMode GetRealEarModeFromModelUsingMeasuredFlags()
        {
            if (Model.UseAutoREMModelError)
                return RealEarMode.AutoREM;
            if (Model.UseAdvancedRealEarModelError)
                return RealEarMode.AdvancedMeasured;
            if (Model.UseMeasuredRECD)
                return RealEarMode.Measured;
            return RealEarMode.Average;
        }

        private RealEarMode GetRealEarModeFromCurrentRECDType()
        {
            return Corrections.GetRealEarMode(Model.CurrentRECDType);
        }
        private RealEarMode GetRealEarModeFromRECDType(Recd_Type recdType)
        {
            return Corrections.GetRealEarMode(recdType);
        }


        /// <summary>
        /// Clear out the measured real-ear data
        /// </summary>
        internal void ClearMeasuredRealEarData()
        {
            // Instruments with advanced measurement clear only the advanced data. Others clear
            // only the measured RECD curve.
            if (_AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
            {
                Model.ClearAdvancedRealEarData();
            }
            else
            {
                Model.ClearRECDMeasuredCurve();
            }
        }
        #endregion

        public Zenrovio.Hia.Audiology.TargetGeneration.TargetManager TargetManager { get { return _TargetManager; } }

        /// <summary>
        /// The side of the fitting instrument. It keys every per-side setting in the TargetManager.
        /// </summary>
        public Side Side
        {
            get
            {
                return _FittingInstrument.Side;
            }
        }
    }
}
