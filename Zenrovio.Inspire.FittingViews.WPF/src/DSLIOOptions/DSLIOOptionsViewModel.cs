/*
 * Backs a dialog that edits the DSL v5 options of one or both ears: patient type, audiometric
 * transducer with the ABR and nHL/eHL choice, and the RECD and REUG procedures with their
 * per-frequency tables. SetActive loads each supported ear's stored model values into a per-ear
 * DSL5Property working copy, adds measurement-dependent combo entries, and then selects the items
 * that match. Bound setters write each change into that working copy and mark the dialog dirty.
 * With ApplyChangesBinaurally on, they repeat the change on the other ear. OK or IRE write the
 * working copies back through UpdateTargets in one undo transaction and then raise
 * CloseCommandExecuted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using ABR_nHL_eHL = Zenrovio.Hia.Audiology.ABR_nHL_eHL;
using Client_Type = Zenrovio.Hia.Audiology.Client_Type;
using Curve = Zenrovio.Hia.Audiology.Curve;
using RealEarMode = Zenrovio.Hia.Audiology.RealEarMode;
using RemSideManager = Zenrovio.Inspire.Framework.FittingLogicCore.RemSideManager;
using Synonyms = Zenrovio.Hia.Audiology.Synonyms;
using Transducer_Type = Zenrovio.Hia.Audiology.Transducer_Type;

namespace Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so the per-ear working state,
    /// combo collections and commands belong to one dialog and are not shared between dialogs.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)] 
    public class DSLIOOptionsViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// A client aged this many years or more defaults to Adult.
        /// </summary>
        private const int ADULT_YEARS = 20;

        /// <summary>
        /// Selects which text dictionary and which curve set UpdateTableDataDictionaries,
        /// UpdateTextValuesToCurve and UpdateSelectedCurve act on. The table helpers branch only on
        /// RECD and REUG.
        /// </summary>
        private enum ValueType
        {
            RECD,
            REUG,
            Threshold
        }

        #region Private Members
        /// <summary>
        /// Translated once per instance and returned by GetRECDValue for every cell of an ear whose
        /// RECD procedure maps to the AdvancedMeasured or AutoREM mode.
        /// </summary>
        private readonly string _notAvailableString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsNotAvailableString);
        #region Indicators
        /// <summary>
        /// Set to false at the start of each SetActive and changed only through IsDirty afterwards.
        /// It decides whether OK is enabled and whether OK or IRE call UpdateTargets before the
        /// dialog closes.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// True for the whole of SetActive. IsDirty reads it, so the many setters fired while
        /// loading defaults do not mark the dialog changed.
        /// </summary>
        private bool _inSetActive;
        /// <summary>
        /// Backing field for UpdateUIForAutopath. CanExecuteOK also reads it, so it can enable OK
        /// without any edit.
        /// </summary>
        private bool _updateUIForAutopath;
        #endregion
        #region Headers
        /// <summary>
        /// When true, the selection and table setters copy each accepted change to the other ear.
        /// SetProperty's equality check on the other side stops the copy from bouncing back.
        /// </summary>
        private bool _applyChangesBinaurally;
        /// <summary>
        /// Set only by DetermineIfWeCanAllowForBinauralChanges, which also forces
        /// ApplyChangesBinaurally off whenever this becomes false.
        /// </summary>
        private bool _applyChangesBinaurallyEnabled;
        #endregion

        #region DSLv5 Header internal structures
        /// <summary>
        /// Working copy of one ear's DSL v5 settings while the dialog is open. It is written to the
        /// instrument only by UpdateTargets.
        /// </summary>
        private class DSL5Property
        {
            /// <summary>
            /// The selected RECD procedure. GetRealEarMode maps it to the RealEarMode key whose
            /// curve in RecdCurves the table shows and edits, and the procedure itself is what
            /// UpdateTargets writes.
            /// </summary>
            public Acoustic_Transform_Procedures RecdAcousticTrnsFrmProc;
            /// <summary>
            /// The REUG counterpart of RecdAcousticTrnsFrmProc. It picks the curve in ReugCurves
            /// and is written with that curve by UpdateTargets.
            /// </summary>
            public Acoustic_Transform_Procedures ReugAcousticTrnsFrmProc;
            /// <summary>
            /// May hold Transducer_Type.DT50012 or DT50002 while ABR is on, even though the combo
            /// lists only the TDH entries. SelectDefaultAudiometryItem maps these back for display.
            /// </summary>
            public Transducer_Type TransducerType;
            public Recd_Type RecdTypes;
            public Reug_Type ReugTypes;
            public bool ABRUsed;
            /// <summary>
            /// Default used until LoadDefaultDefaultAudiometryItem copies the instrument's stored
            /// value.
            /// </summary>
            public ABR_nHL_eHL NHLToeHLUsed = ABR_nHL_eHL.eHL;
            /// <summary>
            /// Stays Undefined only until DetermineDefaultPatientType runs. That method always
            /// replaces it with Adult, Pediatric or the instrument's stored type.
            /// </summary>
            public Client_Type ClientType = Client_Type.Undefined;

            /// <summary>
            /// Maps each RealEarMode to the working RECD curve for that mode. The capacity of 6 is
            /// only an initial size, and DetermineDefaultRECDComboSelectedItem and
            /// UpdateSelectedCurve add further modes as they need them.
            /// </summary>
            public readonly Dictionary<RealEarMode, Curve> RecdCurves = new Dictionary<RealEarMode, Curve>(6);
            /// <summary>
            /// The REUG counterpart of RecdCurves, filled by DetermineDefaultREUGComboSelectedItem
            /// with curves that have been converted to the audiometer-playable frequencies.
            /// </summary>
            public readonly Dictionary<RealEarMode, Curve> ReugCurves = new Dictionary<RealEarMode, Curve>(6);
            public Curve NHLToeHLConversionCurve = new Curve();

            /// <summary>
            /// These slots exist from the start, so UpdateTargets can index the AdvancedREM and
            /// AutoREM RECD curves, and the REUG AutoREM curve, even though those are never loaded
            /// from the instrument.
            /// </summary>
            public DSL5Property()
            {
                RecdCurves.Add(RealEarMode.Measured, new Curve());
                RecdCurves.Add(RealEarMode.REAG, new Curve());
                RecdCurves.Add(RealEarMode.UnaidedAOA, new Curve());
                RecdCurves.Add(RealEarMode.AdvancedMeasured, new Curve());
                RecdCurves.Add(RealEarMode.AutoREM, new Curve());
                ReugCurves.Add(RealEarMode.Measured, new Curve());
                ReugCurves.Add(RealEarMode.UnaidedAOA, new Curve());
                ReugCurves.Add(RealEarMode.AutoREM, new Curve());
            }
        }

        /// <summary>
        /// Holds one entry per supported ear, rebuilt on activation. Every Determine*, Select* and
        /// UpdateTargets loop iterates its Keys, so an ear without an entry is neither loaded,
        /// shown nor written.
        /// </summary>
        private Dictionary<Side, DSL5Property> _dsl5Properties = new Dictionary<Side, DSL5Property>(2);
        #endregion

        #region DSLIO Options - Patient Type 
        /// <summary>
        /// The patient type choices, one list for both ears, filled with the Pediatric and Adult
        /// entries by FillComboBoxes.
        /// </summary>
        private ObservableCollection<PatientTypeItem> _patientTypes;
        /// <summary>
        /// Backing field for SelectedPatientType. One selection applies to every ear in
        /// _dsl5Properties.
        /// </summary>
        private PatientTypeItem _selectedPatientTypes;
        #endregion

        #region OTC
        /// <summary>
        /// Backing field for IRESupported, written by DetermineIRESupportedForCurrentSide.
        /// </summary>
        private bool _IRESupported;
        #endregion

        #region Threshold
        /// <summary>
        /// One transducer list is shared by both ears. Each ear keeps its own selected item in the
        /// two fields below.
        /// </summary>
        private ObservableCollection<AudiometryItem> _AudiometryOptions;
        private AudiometryItem _rightSelectedAudiometrtyOption;
        private AudiometryItem _leftSelectedAudiometrtyOption;
        /// <summary>
        /// Backing flags for the right ear's ABR checkbox and nHL/eHL radio pair. The setters copy
        /// them into _dsl5Properties[Side.Right].
        /// </summary>
        private bool _abrRightSelected;
        private bool _ABRRightEnabled;
        private bool _nHLRightSelected;
        private bool _eHLRightSelected;
        /// <summary>
        /// The left ear's counterparts of the right-ear ABR and nHL/eHL flags above.
        /// </summary>
        private bool _abrLeftSelected;
        private bool _ABRLeftEnabled;
        private bool _nHLLeftSelected;
        private bool _eHLLeftSelected;
        #endregion

        #region RECD
        /// <summary>
        /// Each ear has its own RECD list, because the measurement-based entries are added or
        /// removed per ear depending on that ear's data.
        /// </summary>
        private ObservableCollection<AcousticTransformItem> _RECDRightModeOptions;
        private ObservableCollection<AcousticTransformItem> _RECDLeftModeOptions;
        private AcousticTransformItem _rightSelectedRECDModeOption;
        private AcousticTransformItem _leftSelectedRECDModeOption;
        #endregion

        #region REUG
        /// <summary>
        /// Each ear has its own REUG list. Only an AutoREM entry is ever added beyond the four base
        /// entries.
        /// </summary>
        private ObservableCollection<AcousticTransformItem> _REUGRightModeOptions;
        private ObservableCollection<AcousticTransformItem> _REUGLeftModeOptions;
        private AcousticTransformItem _rightSelectedREUGModeOption;
        private AcousticTransformItem _leftSelectedREUGModeOption;
        #endregion

        #region Data Tables
        /// <summary>
        /// Holds the raw text of each cell per ear and frequency. The text can differ from the
        /// curve, for example when the typed value is outside -30..30 and the curve is left
        /// unchanged.
        /// </summary>
        private Dictionary<Side, Dictionary<int, string>> _recdValues = new Dictionary<Side, Dictionary<int, string>>();
        private Dictionary<Side, Dictionary<int, string>> _reugValues = new Dictionary<Side, Dictionary<int, string>>();
        /// <summary>
        /// The frequencies, in Hz, that the table shows. Each one has a pair of cell properties per
        /// table, and the dictionaries are filled from this list.
        /// </summary>
        private IEnumerable<int> _keys = new List<int>
                                         {
                                             250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000
                                         };
        #endregion

        /// <summary>
        /// Transducers for which the ABR option is enabled.
        /// </summary>
        private IEnumerable<Transducer_Type> _abrEnabledTypes = new List<Transducer_Type>
                                                                {
                                                                    Transducer_Type.TDH50,
                                                                    Transducer_Type.TDH39,
                                                                    Transducer_Type.DT50012,
                                                                    Transducer_Type.DT50002
                                                                };
        #endregion

        /// <summary>
        /// Procedures whose RECD cells cannot be edited. RECDRightTableReadOnly and
        /// RECDLeftTableReadOnly check the selected key against this list, and mirrored cell edits
        /// skip a read-only target.
        /// </summary>
        private readonly List<Acoustic_Transform_Procedures> readOnlyProcedures = new List<Acoustic_Transform_Procedures> {Acoustic_Transform_Procedures.NotSpecified, Acoustic_Transform_Procedures.PlatformScaledAutoRem, Acoustic_Transform_Procedures.RealEarREM, Acoustic_Transform_Procedures.AutoREM};


        /// <summary>
        /// Cancel raises it with (false, false, true), OK with (the command parameter as bool,
        /// false, false) and IRE with (false, true, false). The handler is expected to close the
        /// dialog.
        /// </summary>
        public event EventHandler<DSLIOOptionsDialogCloseEventArgs> CloseCommandExecuted;

        /// <summary>
        /// MEF supplies the context to the base class. The commands are created before
        /// FillComboBoxes, because the setters it triggers may reach IsDirty, which calls
        /// OKCommand.FireCanExecuteChanged.
        /// </summary>
        [ImportingConstructor]
        public DSLIOOptionsViewModel(IFittingViewModelContext context) : base(context)
        {
            CancelCommand = new DelegateCommand(ExecuteCancel);
            OKCommand = new DelegateCommand(ExecuteOK, CanExecuteOK);
            IREButtonCommand = new DelegateCommand(ExecuteIRE, CanExecuteIRE);

            
            // Runs once per instance. Later activations only add or remove the measurement-based
            // entries in these same collections.
            FillComboBoxes();
        }

        /// <summary>
        /// Rebuilds all per-ear state every time the view becomes active. The order matters. The
        /// dictionaries and DSL5Property entries must exist before the Determine* steps read them.
        /// The extra measured-curve combo entries must be added before the defaults select them,
        /// because the selection uses First(), which throws on a missing key. _inSetActive is set
        /// for the whole sequence so the setters' IsDirty calls leave the OK state untouched.
        /// </summary>
        protected override void SetActive()
        {
            _isDirty = false;
            _inSetActive = true;
            base.SetActive();

            // Replaces both text dictionaries, so any text left from an earlier activation is
            // discarded before the tables are refilled.
            BuildDictionaries();
            // Uses Add, so a second SetActive on the same instance would throw on a duplicate key
            // unless _dsl5Properties is emptied first. This method does not empty it.
            BuildInnnerDSLv5PropertiesStructure();

            DetermineIfWeCanAllowForBinauralChanges();
            DetermineIRESupportedForCurrentSide();
            // The three measurement steps each check live data on the instrument. An entry shown
            // last time can disappear on this activation if its data is no longer there.
            DetermineRealEarMeasurementDataAndAddToCombo();
            DetermineAdvancedRealEarMeasurementDataAndAddToCombo();
            DetermineAutoRealEarMeasurementDataAndAddToCombo();
            // Reads the stored client type or the birth date and pushes it to every ear, before
            // the transducer and curve defaults are loaded.
            DetermineDefaultPatientType();
            DetermineDefaultAudiometryComboSelectedItem();
            DetermineDefaultRECDComboSelectedItem();
            DetermineDefaultREUGComboSelectedItem();

            // Runs after all DSL5Property values are loaded. The property setters it triggers
            // write those same values back through Update* methods.
            SyncSessionDataToScreen();
            // Only after this point do user edits reach IsDirty and enable OK.
            _inSetActive = false;
        }

        #region Binaural Header
        /// <summary>
        /// Public so a caller can enable OK without an edit. A change re-queries OK, because
        /// CanExecuteOK reads this value.
        /// </summary>
        public bool UpdateUIForAutopath
        {
            get => _updateUIForAutopath;

            set
            {
                if(SetProperty(ref _updateUIForAutopath, value, nameof(UpdateUIForAutopath)))
                {
                    OKCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Only changes made after it is switched on are copied. Switching it on does not copy the
        /// current values from one ear to the other.
        /// </summary>
        public bool ApplyChangesBinaurally 
        { 
            get => _applyChangesBinaurally;

            set
            {
                SetProperty(ref _applyChangesBinaurally, value, nameof(ApplyChangesBinaurally));
            }
        }
        
        public bool ApplyChangesBinaurallyEnabled 
        { 
            get => _applyChangesBinaurallyEnabled; 

            set
            {
                SetProperty(ref _applyChangesBinaurallyEnabled, value, nameof(ApplyChangesBinaurallyEnabled));
            }
        }

        /// <summary>
        /// Only the binaural and IRE state follow the new side. The ears in _dsl5Properties and the
        /// loaded tables stay as SetActive built them.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            DetermineIfWeCanAllowForBinauralChanges();
            DetermineIRESupportedForCurrentSide();
        }
        #endregion

        #region DSLIO Options - Patient Type
        public ObservableCollection<PatientTypeItem> PatientTypes 
        { 
            get => _patientTypes; 
            set
            {
                SetProperty(ref _patientTypes, value, nameof(PatientTypes));
            }
        }

        /// <summary>
        /// The setter passes the new item to UpdatePatientType, which writes its key to every ear.
        /// This is why patient type has no separate binaural mirroring.
        /// </summary>
        public PatientTypeItem SelectedPatientType 
        { 
            get => _selectedPatientTypes;
            set
            {
                if (SetProperty(ref _selectedPatientTypes, value, nameof(SelectedPatientType)))
                {
                    UpdatePatientType();
                }
            }
        }
        #endregion

        /// <summary>
        /// A null instrument or target makes the comparison false, so such an ear is reported as
        /// unsupported.
        /// </summary>
        protected override bool IsInstrumentSupported(FittingInstrument fi)
        {
            // The dialog covers only instruments fitted with DSL v5.
            return (fi?.Target?.FittingRule == FittingFormula.DSL_5_Base14);
        }

        #region OTC
        /// <summary>
        /// Written only by DetermineIRESupportedForCurrentSide. It is true when either ear on the
        /// current side reports any support status other than NotSupported.
        /// </summary>
        public bool IRESupported
        {
            get => _IRESupported;

            set
            {
                SetProperty(ref _IRESupported, value, nameof(IRESupported));
            }
        }
        #endregion

        #region Threshold
        public ObservableCollection<AudiometryItem> ThresholdAudiometryOptions
        {
            get => _AudiometryOptions;

            set
            {
                SetProperty(ref _AudiometryOptions, value, nameof(ThresholdAudiometryOptions));
            }
        }

        /// <summary>
        /// A new item is handed to UpdateSelectedAudiometryItem, which may store a DT500 type
        /// instead of the picked one. With binaural on, the same item is set on the left, whose
        /// setter finds the right already equal and stops.
        /// </summary>
        public AudiometryItem ThresholdRightSelectedAudiometryOption
        {
            get => _rightSelectedAudiometrtyOption;

            set
            {
                if (SetProperty(ref _rightSelectedAudiometrtyOption, value, nameof(ThresholdRightSelectedAudiometryOption)))
                {
                    // Passes the item's key, a plain transducer type. The DT500 pairing is decided
                    // there from the ear's current ABR flag.
                    UpdateSelectedAudiometryItem(value.Key, Side.Right);
                    if (ApplyChangesBinaurally)
                    {
                        ThresholdLeftSelectedAudiometryOption = value;
                    }
                }                    
            }
        }

        public AudiometryItem ThresholdLeftSelectedAudiometryOption
        {
            get => _leftSelectedAudiometrtyOption;

            set
            {
                if (SetProperty(ref _leftSelectedAudiometrtyOption, value, nameof(ThresholdLeftSelectedAudiometryOption)))
                {
                    UpdateSelectedAudiometryItem(value.Key, Side.Left);
                    if (ApplyChangesBinaurally)
                    {
                        ThresholdRightSelectedAudiometryOption = value;
                    }
                }                    
            }
        }

        #region Right ABR/nHL/eHL
        /// <summary>
        /// Also set during load by SelectDefaultABR_nHL_To_eHL_Item. UpdateSelectedABRBox calls
        /// that method again, which assigns the same value here, so SetProperty returns false and
        /// the recursion ends.
        /// </summary>
        public bool ABRRightSelected
        {
            get => _abrRightSelected;

            set
            {
                if (SetProperty(ref _abrRightSelected, value, nameof(ABRRightSelected)))
                {
                    // Only right-side ABR changes refresh the threshold table here. The left
                    // setter relies on UpdateSelectedABRBox to refresh.
                    UpdateSelectedABRBox(value, Side.Right);
                    FireThresholdTablePropertyChangedEvents(Side.Right);
                    // The left checkbox is mirrored only when ABR is enabled there, meaning the
                    // left transducer supports ABR.
                    if (ApplyChangesBinaurally && ABRLeftEnabled)
                    {
                        ABRLeftSelected = value;
                    }
                }  
            }
        }

        /// <summary>
        /// Set from _abrEnabledTypes whenever the right ear's defaults are reselected. For example,
        /// choosing Transducer_Type.InsertPhones disables the checkbox.
        /// </summary>
        public bool ABRRightEnabled
        {
            get => _ABRRightEnabled;

            set
            {
                SetProperty(ref _ABRRightEnabled, value, nameof(ABRRightEnabled));
            }
        }

        /// <summary>
        /// Radio pair with eHLRightSelected. During load only the matching member is assigned true,
        /// so the right ear's stored nHL/eHL value decides which radio is set.
        /// </summary>
        public bool nHLRightSelected
        {
            get => _nHLRightSelected;

            set
            {
                if (SetProperty(ref _nHLRightSelected, value, nameof(nHLRightSelected)))
                {
                    UpdateSelectedNHLItem(value, Side.Right);
                    FireThresholdTablePropertyChangedEvents(Side.Right);
                    // nHL/eHL is mirrored only when the other ear has ABR on.
                    if (ApplyChangesBinaurally && ABRLeftSelected)
                    {
                        nHLLeftSelected = value;
                    }
                }       
            }
        }

        /// <summary>
        /// When the radio group moves from nHL to eHL, both setters can fire: eHL=true passes
        /// false, and nHL=false also passes false. Both store eHL, so the order of the two events
        /// does not matter.
        /// </summary>
        public bool eHLRightSelected
        {
            get => _eHLRightSelected;

            set
            {
                if (SetProperty(ref _eHLRightSelected, value, nameof(eHLRightSelected)))
                {
                    // eHL checked means nHL is not used, so the value is inverted before it is
                    // passed on.
                    UpdateSelectedNHLItem(!value, Side.Right);
                    FireThresholdTablePropertyChangedEvents(Side.Right);
                    if (ApplyChangesBinaurally && ABRLeftSelected)
                    {
                        eHLLeftSelected = value;
                    }
                }      
            }
        }
        #endregion

        #region Left ABR/nHL/eHL
        /// <summary>
        /// Mirrors to the right only when the right checkbox is enabled, which means the right
        /// ear's stored transducer is in _abrEnabledTypes.
        /// </summary>
        public bool ABRLeftSelected
        {
            get => _abrLeftSelected;

            set
            {
                if (SetProperty(ref _abrLeftSelected, value, nameof(ABRLeftSelected)))
                {
                    UpdateSelectedABRBox(value, Side.Left);
                    if (ApplyChangesBinaurally && ABRRightEnabled)
                    {
                        ABRRightSelected = value;
                    }
                }                    
            }
        }

        /// <summary>
        /// Set from _abrEnabledTypes for the left ear's stored transducer in
        /// SelectDefaultABR_nHL_To_eHL_Item.
        /// </summary>
        public bool ABRLeftEnabled
        {
            get => _ABRLeftEnabled;

            set
            {
                SetProperty(ref _ABRLeftEnabled, value, nameof(ABRLeftEnabled));
            }
        }

        /// <summary>
        /// Left member of the nHL/eHL radio pair. It is mirrored to the right only while the right
        /// ear has ABR checked.
        /// </summary>
        public bool nHLLeftSelected
        {
            get => _nHLLeftSelected;

            set
            {
                if (SetProperty(ref _nHLLeftSelected, value, nameof(nHLLeftSelected)))
                {
                    UpdateSelectedNHLItem(value, Side.Left);
                    FireThresholdTablePropertyChangedEvents(Side.Left);
                    if (ApplyChangesBinaurally && ABRRightSelected)
                    {
                        nHLRightSelected = value;
                    }
                }       
            }
        }

        /// <summary>
        /// Passes the inverted value like the right-ear setter, so eHL=true stores eHL for the left
        /// ear.
        /// </summary>
        public bool eHLLeftSelected
        {
            get => _eHLLeftSelected;

            set
            {
                if (SetProperty(ref _eHLLeftSelected, value, nameof(eHLLeftSelected)))
                {
                    UpdateSelectedNHLItem(!value, Side.Left);
                    FireThresholdTablePropertyChangedEvents(Side.Left);
                    if (ApplyChangesBinaurally && ABRRightSelected)
                    {
                        eHLRightSelected = value;
                    }
                }      
            }
        }
        #endregion
        #region Thresholds
        #region Right Thresholds
        /// <summary>
        /// A read-only display cell with no setter. It refreshes through
        /// FireThresholdTablePropertyChangedEvents whenever the ABR or nHL/eHL choice changes for
        /// the right ear.
        /// </summary>
        public string ThresholdRight250
        {
            get
            {
                // The conversion value appears only when ABR is on and nHL is chosen. It is read
                // directly from the instrument's curve, so the frequency must exist in that curve.
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[250]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight500
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[500]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight750
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[750]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight1k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[1000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight1_5k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[1500]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight2k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[2000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight3k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[3000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight4k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[4000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdRight6k
        {
            get
            {
                if (ABRRightSelected && !eHLRightSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Right].NHLToeHLConversionCurve[6000]);
                }
                return string.Empty;
            }
        }
        #endregion 

        #region Left Thresholds
        /// <summary>
        /// The left-ear counterpart of ThresholdRight250. It reads _dsl5Properties[Side.Left] and
        /// shows a value only when the left ear has ABR on and nHL chosen.
        /// </summary>
        public string ThresholdLeft250
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[250]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft500
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[500]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft750
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[750]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft1k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[1000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft1_5k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[1500]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft2k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[2000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft3k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[3000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft4k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[4000]);
                }
                return string.Empty;
            }
        }

        public string ThresholdLeft6k
        {
            get
            {
                if (ABRLeftSelected && !eHLLeftSelected)
                {
                    return ConvertFromDouble(_dsl5Properties[Side.Left].NHLToeHLConversionCurve[6000]);
                }
                return string.Empty;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Raises change notifications for the nine threshold cells of each ear that side includes,
        /// so passing Side.Both refreshes both columns in one call.
        /// </summary>
        private void FireThresholdTablePropertyChangedEvents(Side side)
        {
            if (side.IsSideIncluded(Side.Right))
            {
                RaisePropertyChanged(() => ThresholdRight250);
                RaisePropertyChanged(() => ThresholdRight500);
                RaisePropertyChanged(() => ThresholdRight750);
                RaisePropertyChanged(() => ThresholdRight1k);
                RaisePropertyChanged(() => ThresholdRight1_5k);
                RaisePropertyChanged(() => ThresholdRight2k);
                RaisePropertyChanged(() => ThresholdRight3k);
                RaisePropertyChanged(() => ThresholdRight4k);
                RaisePropertyChanged(() => ThresholdRight6k);
            }

            if (side.IsSideIncluded(Side.Left))
            {
                RaisePropertyChanged(() => ThresholdLeft250);
                RaisePropertyChanged(() => ThresholdLeft500);
                RaisePropertyChanged(() => ThresholdLeft750);
                RaisePropertyChanged(() => ThresholdLeft1k);
                RaisePropertyChanged(() => ThresholdLeft1_5k);
                RaisePropertyChanged(() => ThresholdLeft2k);
                RaisePropertyChanged(() => ThresholdLeft3k);
                RaisePropertyChanged(() => ThresholdLeft4k);
                RaisePropertyChanged(() => ThresholdLeft6k);
            }
        }
        #endregion

        #region RECD

        /// <summary>
        /// Starts with five base entries. SetActive may add RealEarREM, PlatformScaledAutoRem and
        /// AutoREM entries for the right ear.
        /// </summary>
        public ObservableCollection<AcousticTransformItem> RECDRightModes
        {
            get => _RECDRightModeOptions;

            set
            {
                SetProperty(ref _RECDRightModeOptions, value, nameof(RECDRightModes));
            }
        }

        public ObservableCollection<AcousticTransformItem> RECDLeftModes
        {
            get => _RECDLeftModeOptions;

            set
            {
                SetProperty(ref _RECDLeftModeOptions, value, nameof(RECDLeftModes));
            }
        }

        /// <summary>
        /// AutoRem is shared by RECD and REUG. Choosing it here also selects it for REUG. Leaving
        /// AutoRem while REUG still uses it resets REUG to NoCurveSelected, so neither table is
        /// left on AutoRem alone.
        /// </summary>
        public AcousticTransformItem RECDRightSelectedMode
        {
            get => _rightSelectedRECDModeOption;

            set
            {
                // Holds the previous item, so the else-branch can tell that the selection just
                // moved away from AutoREM.
                var initalKey = _rightSelectedRECDModeOption;
                if (SetProperty(ref _rightSelectedRECDModeOption, value, nameof(RECDRightSelectedMode)))
                {
                    // Stores the procedure, refreshes the right RECD table from the curve of the
                    // new mode and marks the dialog dirty.
                    UpdateSelectedRECDItem(value.Key, Side.Right);
                    if (value.Key == Acoustic_Transform_Procedures.AutoREM)
                    {
                        // Example: the right RECD selection becomes AutoREM, so the REUG setter
                        // receives the same item. It sees AutoREM and assigns it back here, where
                        // SetProperty finds it unchanged and stops.
                        REUGRightSelectedMode = value;
                    }
                    else if (initalKey.Key == Acoustic_Transform_Procedures.AutoREM && _rightSelectedREUGModeOption.Key == Acoustic_Transform_Procedures.AutoREM && value.Key != Acoustic_Transform_Procedures.AutoREM)
                    {
                        // Resets REUG to NotSpecified. The REUG setter's own else-branch then
                        // finds RECD no longer on AutoREM, so it changes nothing further.
                        REUGRightSelectedMode = REUGRightModes.First(x => x.Key == Acoustic_Transform_Procedures.NotSpecified);
                    }
                    // Mirroring stops after one step, because the other ear's setter finds its own
                    // value unchanged and returns early.
                    if (ApplyChangesBinaurally)
                    {
                        RECDLeftSelectedMode = value;
                    }
                }                    
            }
        }

        public AcousticTransformItem RECDLeftSelectedMode
        {
            get => _leftSelectedRECDModeOption;

            set
            {
                var initalKey = _leftSelectedRECDModeOption;
                if (SetProperty(ref _leftSelectedRECDModeOption, value, nameof(RECDLeftSelectedMode)))
                {
                    // Left-ear version of the right RECD flow: store the procedure, refresh the
                    // left table and mark the dialog dirty.
                    UpdateSelectedRECDItem(value.Key, Side.Left);
                    if (value.Key == Acoustic_Transform_Procedures.AutoREM)
                    {
                        REUGLeftSelectedMode = value;
                    }
                    else if (initalKey.Key == Acoustic_Transform_Procedures.AutoREM && _leftSelectedREUGModeOption.Key == Acoustic_Transform_Procedures.AutoREM && value.Key != Acoustic_Transform_Procedures.AutoREM)
                    {
                        REUGLeftSelectedMode = REUGLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.NotSpecified);
                    }

                    if (ApplyChangesBinaurally)
                    {
                        RECDRightSelectedMode = value;
                    }
                }                    
            }
        }

        #region Right Data Points
        /// <summary>
        /// The getter reads the text cache through GetRECDValue. The setter stores the text, pushes
        /// it into the selected mode's curve and mirrors it. Example: typing "5" with binaural on
        /// and the left table editable sets left 250 to "5", and the left setter's copy back fails
        /// the change check.
        /// </summary>
        public string RECDRight250
        {
            get { return GetRECDValue(Side.Right, 250); }

            set
            {
                // When the text is unchanged, UpdateTableDataDictionaries returns false, so
                // neither the curve update nor the mirror runs. This also ends the binaural
                // bounce.
                if (UpdateTableDataDictionaries(Side.Right, 250, value, nameof(RECDRight250), ValueType.RECD))
                {
                    // Runs only after the cache holds the new text, because
                    // UpdateTextValuesToCurve reads the value from the cache and not from the
                    // setter's argument.
                    UpdateTextValuesToCurve(Side.Right, 250, ValueType.RECD);
                    // The mirror targets the left table, so it checks the left ear's read-only
                    // state and not the right's.
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft250 = value;
                    }
                }
            }
        }

        public string RECDRight500
        {
            get { return GetRECDValue(Side.Right, 500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 500, value, nameof(RECDRight500), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 500, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft500 = value;
                    }
                }
            }
        }

        public string RECDRight750
        {
            get { return GetRECDValue(Side.Right, 750); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 750, value, nameof(RECDRight750), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 750, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft750 = value;
                    }
                }
            }
        }

        public string RECDRight1k
        {
            get { return GetRECDValue(Side.Right, 1000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 1000, value, nameof(RECDRight1k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 1000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft1k = value;
                    }
                }
            }
        }

        public string RECDRight1_5k
        {
            get { return GetRECDValue(Side.Right, 1500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 1500, value, nameof(RECDRight1_5k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 1500, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft1_5k = value;
                    }
                }
            }
        }

        public string RECDRight2k
        {
            get { return GetRECDValue(Side.Right, 2000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 2000, value, nameof(RECDRight2k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 2000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft2k = value;
                    }
                }
            }
        }

        public string RECDRight3k
        {
            get { return GetRECDValue(Side.Right, 3000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 3000, value, nameof(RECDRight3k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 3000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft3k = value;
                    }
                }
            }
        }

        public string RECDRight4k
        {
            get { return GetRECDValue(Side.Right, 4000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 4000, value, nameof(RECDRight4k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 4000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft4k = value;
                    }
                }
            }
        }

        public string RECDRight6k
        {
            get { return GetRECDValue(Side.Right, 6000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 6000, value, nameof(RECDRight6k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Right, 6000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDLeftTableReadOnly)
                    {
                        RECDLeft6k = value;
                    }
                }
            }
        }
        #endregion

        #region Left Data Points
        /// <summary>
        /// Same flow as RECDRight250 for the left ear. It mirrors into the right cell only when the
        /// right RECD table is editable.
        /// </summary>
        public string RECDLeft250
        {
            get { return GetRECDValue(Side.Left, 250); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 250, value, nameof(RECDLeft250), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 250, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight250 = value;
                    }
                }
            }
        }

        public string RECDLeft500
        {
            get { return GetRECDValue(Side.Left, 500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 500, value, nameof(RECDLeft500), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 500, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight500 = value;
                    }
                }
            }
        }

        public string RECDLeft750
        {
            get { return GetRECDValue(Side.Left, 750); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 750, value, nameof(RECDLeft750), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 750, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight750 = value;
                    }
                }
            }
        }

        public string RECDLeft1k
        {
            get { return GetRECDValue(Side.Left, 1000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 1000, value, nameof(RECDLeft1k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 1000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight1k = value;
                    }
                }
            }
        }

        public string RECDLeft1_5k
        {
            get { return GetRECDValue(Side.Left, 1500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 1500, value, nameof(RECDLeft1_5k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 1500, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight1_5k = value;
                    }
                }
            }
        }

        public string RECDLeft2k
        {
            get { return GetRECDValue(Side.Left, 2000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 2000, value, nameof(RECDLeft2k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 2000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight2k = value;
                    }
                }
            }
        }

        public string RECDLeft3k
        {
            get { return GetRECDValue(Side.Left, 3000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 3000, value, nameof(RECDLeft3k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 3000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight3k = value;
                    }
                }
            }
        }

        public string RECDLeft4k
        {
            get { return GetRECDValue(Side.Left, 4000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 4000, value, nameof(RECDLeft4k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 4000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight4k = value;
                    }
                }
            }
        }

        public string RECDLeft6k
        {
            get { return GetRECDValue(Side.Left, 6000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 6000, value, nameof(RECDLeft6k), ValueType.RECD))
                {
                    UpdateTextValuesToCurve(Side.Left, 6000, ValueType.RECD);
                    if (ApplyChangesBinaurally && !RECDRightTableReadOnly)
                    {
                        RECDRight6k = value;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// These procedures show data taken from a measurement or show no curve, so their cells
        /// cannot be edited. Mirrored edits check this so they are not written into them.
        /// </summary>
        public bool RECDRightTableReadOnly => readOnlyProcedures.Contains(RECDRightSelectedMode.Key);

        /// <summary>
        /// Dereferences the selected item, so it is meaningful only after SelectDefaultRECDItem has
        /// chosen an item for the left ear.
        /// </summary>
        public bool RECDLeftTableReadOnly => readOnlyProcedures.Contains(RECDLeftSelectedMode.Key);

        /// <summary>
        /// Also raises the read-only flag, because a change of procedure can change both the cell
        /// text and whether the cells may be edited.
        /// </summary>
        private void FireRECDTablePropertyChangedEvents(Side side)
        {
            if (side.IsSideIncluded(Side.Right))
            {
                RaisePropertyChanged(() => RECDRight250);
                RaisePropertyChanged(() => RECDRight500);
                RaisePropertyChanged(() => RECDRight750);
                RaisePropertyChanged(() => RECDRight1k);
                RaisePropertyChanged(() => RECDRight1_5k);
                RaisePropertyChanged(() => RECDRight2k);
                RaisePropertyChanged(() => RECDRight3k);
                RaisePropertyChanged(() => RECDRight4k);
                RaisePropertyChanged(() => RECDRight6k);
                RaisePropertyChanged(() => RECDRightTableReadOnly);
            }

            if (side.IsSideIncluded(Side.Left))
            {
                RaisePropertyChanged(() => RECDLeft250);
                RaisePropertyChanged(() => RECDLeft500);
                RaisePropertyChanged(() => RECDLeft750);
                RaisePropertyChanged(() => RECDLeft1k);
                RaisePropertyChanged(() => RECDLeft1_5k);
                RaisePropertyChanged(() => RECDLeft2k);
                RaisePropertyChanged(() => RECDLeft3k);
                RaisePropertyChanged(() => RECDLeft4k);
                RaisePropertyChanged(() => RECDLeft6k);
                RaisePropertyChanged(() => RECDLeftTableReadOnly);
            }
        }
        #region helpers
        /// <summary>
        /// Shows the "not available" text for AdvancedREM and AutoREM, whose values are not kept in
        /// this table. An ear that the feature does not support shows empty.
        /// </summary>
        private string GetRECDValue(Side side, int key)
        {
            // An ear outside FeatureSupportedSide shows empty cells. This check runs before any
            // dictionary lookup.
            if (!FeatureSupportedSide.IsSideIncluded(side))
            {
                return string.Empty;
            }            
                        
            if (!IsRECDAdvancedRealEarMode(side) && !IsAutoRealEarMeasurementMode(_dsl5Properties[side].RecdAcousticTrnsFrmProc))
                {
                    // Returns the raw cached text, so text outside -30..30 that never reached the
                    // curve stays visible until the table is refreshed.
                    return _recdValues[side][key];
                }
                
                return _notAvailableString;
            }
        #endregion
        #endregion

        #region REUG

        /// <summary>
        /// Starts with four base entries. Only the AutoREM entry can be added, and it always comes
        /// together with the RECD one.
        /// </summary>
        public ObservableCollection<AcousticTransformItem> REUGRightModes
        {
            get => _REUGRightModeOptions;

            set
            {
                SetProperty(ref _REUGRightModeOptions, value, nameof(REUGRightModes));
            }
        }

        public ObservableCollection<AcousticTransformItem> REUGLeftModes
        {
            get => _REUGLeftModeOptions;

            set
            {
                SetProperty(ref _REUGLeftModeOptions, value, nameof(REUGLeftModes));
            }
        }

        /// <summary>
        /// Mirrors the AutoRem pairing from the RECD setter. The two setters call each other, and
        /// SetProperty's equality check ends the loop.
        /// </summary>
        public AcousticTransformItem REUGRightSelectedMode
        {
            get => _rightSelectedREUGModeOption;

            set
            {
                var initalKey = _rightSelectedREUGModeOption;
                if (SetProperty(ref _rightSelectedREUGModeOption, value, nameof(REUGRightSelectedMode)))
                {
                    // Stores the REUG procedure, refreshes the right REUG table and marks the
                    // dialog dirty.
                    UpdateSelectedREUGItem(value.Key, Side.Right);
                    if (value.Key == Acoustic_Transform_Procedures.AutoREM)
                    {
                        RECDRightSelectedMode = value;
                    }
                    else if (initalKey.Key == Acoustic_Transform_Procedures.AutoREM && _rightSelectedRECDModeOption.Key == Acoustic_Transform_Procedures.AutoREM && value.Key != Acoustic_Transform_Procedures.AutoREM)
                    {
                        // Leaving AutoREM on REUG while RECD is still on AutoREM resets RECD to
                        // NotSpecified. The RECD setter then finds REUG off AutoREM and stops.
                        RECDRightSelectedMode = RECDRightModes.First(x => x.Key == Acoustic_Transform_Procedures.NotSpecified);
                    }

                    if (ApplyChangesBinaurally)
                    {
                        REUGLeftSelectedMode = value;
                    }
                }                    
            }
        }

        public AcousticTransformItem REUGLeftSelectedMode
        {
            get => _leftSelectedREUGModeOption;

            set
            {
                var initalKey = _leftSelectedREUGModeOption;
                if (SetProperty(ref _leftSelectedREUGModeOption, value, nameof(REUGLeftSelectedMode)))
                {
                    // Left-ear REUG flow. It is paired with RECDLeftSelectedMode for AutoREM in
                    // the same way as on the right.
                    UpdateSelectedREUGItem(value.Key, Side.Left);
                    if (value.Key == Acoustic_Transform_Procedures.AutoREM)
                    {
                        RECDLeftSelectedMode = value;
                    }
                    else if (initalKey.Key == Acoustic_Transform_Procedures.AutoREM && _leftSelectedRECDModeOption.Key == Acoustic_Transform_Procedures.AutoREM && value.Key != Acoustic_Transform_Procedures.AutoREM)
                    {
                        RECDLeftSelectedMode = RECDLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.NotSpecified);
                    }

                    if (ApplyChangesBinaurally)
                    {
                        REUGRightSelectedMode = value;
                    }
                }                    
            }
        }

        #region Right Data Points
        /// <summary>
        /// Same setter flow as the RECD cells. The mirror checks the left REUG read-only rule,
        /// which blocks only NotSpecified and AutoREM.
        /// </summary>
        public string REUGRight250
        {
            get { return GetREUGValue(Side.Right, 250); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 250, value, nameof(REUGRight250), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 250, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft250 = value;
                    }
                }
            }
        }

        public string REUGRight500
        {
            get { return GetREUGValue(Side.Right, 500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 500, value, nameof(REUGRight500), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 500, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft500 = value;
                    }
                }
            }
        }

        public string REUGRight750
        {
            get { return GetREUGValue(Side.Right, 750); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 750, value, nameof(REUGRight750), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 750, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft750 = value;
                    }
                }
            }
        }

        public string REUGRight1k
        {
            get { return GetREUGValue(Side.Right, 1000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 1000, value, nameof(REUGRight1k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 1000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft1k = value;
                    }
                }
            }
        }

        public string REUGRight1_5k
        {
            get { return GetREUGValue(Side.Right, 1500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 1500, value, nameof(REUGRight1_5k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 1500, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft1_5k = value;
                    }
                }
            }
        }

        public string REUGRight2k
        {
            get { return GetREUGValue(Side.Right, 2000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 2000, value, nameof(REUGRight2k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 2000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft2k = value;
                    }
                }
            }
        }

        public string REUGRight3k
        {
            get { return GetREUGValue(Side.Right, 3000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 3000, value, nameof(REUGRight3k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 3000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft3k = value;
                    }
                }
            }
        }

        public string REUGRight4k
        {
            get { return GetREUGValue(Side.Right, 4000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 4000, value, nameof(REUGRight4k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 4000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft4k = value;
                    }
                }
            }
        }

        public string REUGRight6k
        {
            get { return GetREUGValue(Side.Right, 6000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Right, 6000, value, nameof(REUGRight6k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Right, 6000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGLeftTableReadOnly)
                    {
                        REUGLeft6k = value;
                    }
                }
            }
        }
        #endregion

        #region Left Data Points
        /// <summary>
        /// Left-ear REUG cell. It mirrors to the right only when the right REUG procedure is
        /// neither NotSpecified nor AutoREM.
        /// </summary>
        public string REUGLeft250
        {
            get { return GetREUGValue(Side.Left, 250); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 250, value, nameof(REUGLeft250), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 250, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight250 = value;
                    }
                }
            }
        }

        public string REUGLeft500
        {
            get { return GetREUGValue(Side.Left, 500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 500, value, nameof(REUGLeft500), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 500, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight500 = value;
                    }
                }
            }
        }

        public string REUGLeft750
        {
            get { return GetREUGValue(Side.Left, 750); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 750, value, nameof(REUGLeft750), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 750, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight750 = value;
                    }
                }
            }
        }

        public string REUGLeft1k
        {
            get { return GetREUGValue(Side.Left, 1000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 1000, value, nameof(REUGLeft1k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 1000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight1k = value;
                    }
                }
            }
        }

        public string REUGLeft1_5k
        {
            get { return GetREUGValue(Side.Left, 1500); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 1500, value, nameof(REUGLeft1_5k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 1500, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight1_5k = value;
                    }
                }
            }
        }

        public string REUGLeft2k
        {
            get { return GetREUGValue(Side.Left, 2000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 2000, value, nameof(REUGLeft2k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 2000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight2k = value;
                    }
                }
            }
        }

        public string REUGLeft3k
        {
            get { return GetREUGValue(Side.Left, 3000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 3000, value, nameof(REUGLeft3k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 3000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight3k = value;
                    }
                }
            }
        }

        public string REUGLeft4k
        {
            get { return GetREUGValue(Side.Left, 4000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 4000, value, nameof(REUGLeft4k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 4000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight4k = value;
                    }
                }
            }
        }

        public string REUGLeft6k
        {
            get { return GetREUGValue(Side.Left, 6000); }

            set
            {
                if (UpdateTableDataDictionaries(Side.Left, 6000, value, nameof(REUGLeft6k), ValueType.REUG))
                {
                    UpdateTextValuesToCurve(Side.Left, 6000, ValueType.REUG);
                    if (ApplyChangesBinaurally && !REUGRightTableReadOnly)
                    {
                        REUGRight6k = value;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// REUG uses its own read-only rule. Only NoCurveSelected and AutoRem block editing here.
        /// </summary>
        public bool REUGRightTableReadOnly => REUGRightSelectedMode.Key == Acoustic_Transform_Procedures.NotSpecified  || REUGRightSelectedMode.Key == Acoustic_Transform_Procedures.AutoREM;

        /// <summary>
        /// Dereferences the selected item, so it is read only after SelectDefaultREUGItem has run
        /// for the left ear.
        /// </summary>
        public bool REUGLeftTableReadOnly => REUGLeftSelectedMode.Key == Acoustic_Transform_Procedures.NotSpecified || REUGLeftSelectedMode.Key == Acoustic_Transform_Procedures.AutoREM;

        /// <summary>
        /// Raises the nine REUG cells and the read-only flag for each included ear, like
        /// FireRECDTablePropertyChangedEvents.
        /// </summary>
        private void FireREUGTablePropertyChangedEvents(Side side)
        {
            if (side.IsSideIncluded(Side.Right))
            {
                RaisePropertyChanged(() => REUGRight250);
                RaisePropertyChanged(() => REUGRight500);
                RaisePropertyChanged(() => REUGRight750);
                RaisePropertyChanged(() => REUGRight1k);
                RaisePropertyChanged(() => REUGRight1_5k);
                RaisePropertyChanged(() => REUGRight2k);
                RaisePropertyChanged(() => REUGRight3k);
                RaisePropertyChanged(() => REUGRight4k);
                RaisePropertyChanged(() => REUGRight6k);
                RaisePropertyChanged(() => REUGRightTableReadOnly);
            }

            if (side.IsSideIncluded(Side.Left))
            {
                RaisePropertyChanged(() => REUGLeft250);
                RaisePropertyChanged(() => REUGLeft500);
                RaisePropertyChanged(() => REUGLeft750);
                RaisePropertyChanged(() => REUGLeft1k);
                RaisePropertyChanged(() => REUGLeft1_5k);
                RaisePropertyChanged(() => REUGLeft2k);
                RaisePropertyChanged(() => REUGLeft3k);
                RaisePropertyChanged(() => REUGLeft4k);
                RaisePropertyChanged(() => REUGLeft6k);
                RaisePropertyChanged(() => REUGLeftTableReadOnly);
            }
        }
        #region helpers
        /// <summary>
        /// Unlike GetRECDValue, it shows no not-available text. With AutoREM selected, the loaded
        /// AutoREM REUG curve is shown, but the cells stay read-only.
        /// </summary>
        private string GetREUGValue(Side side, int key)
        {
            if (!FeatureSupportedSide.IsSideIncluded(side))
            {
                return string.Empty;
            }
            
            return _reugValues[side][key];
        }
        #endregion
        #endregion

        #region Commands
        #region CancelCommand
        /// <summary>
        /// Writes nothing to the instruments. The working copies are simply dropped when the dialog
        /// closes.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        private void ExecuteCancel(object parameter)
        {
            CloseCommandExecuted?.Invoke(this, new DSLIOOptionsDialogCloseEventArgs(false, false, true));
        }      
        #endregion

        #region OKCommand
        public DelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Example: a parameter of "True" or true gives a first flag of true.
        /// Convert.ToBoolean(object) returns false for a null parameter.
        /// </summary>
        private void ExecuteOK(object doBestFit)
        {
            // Without changes nothing is written, so the undo history gets no empty transaction.
            if (_isDirty)
            {
                UpdateTargets();
            }

            // The command parameter is passed to the close args. Convert.ToBoolean throws if it is
            // not convertible.
            CloseCommandExecuted?.Invoke(this, new DSLIOOptionsDialogCloseEventArgs(Convert.ToBoolean(doBestFit, CultureInfo.InvariantCulture), false, false));
        }

        /// <summary>
        /// OK is also allowed with nothing changed when UpdateUIForAutopath is set.
        /// </summary>
        private bool CanExecuteOK(object arg)
        {
            // Example: a freshly loaded dialog has _isDirty false, so OK stays disabled unless
            // UpdateUIForAutopath is true.
            return _isDirty || UpdateUIForAutopath;
        }
        #endregion
        
        #region IREButtonCommand
        public DelegateCommand IREButtonCommand { get; private set; }

        /// <summary>
        /// Saves pending edits exactly as OK does, then closes with the second flag set.
        /// </summary>
        private void ExecuteIRE(object obj)
        {
            if (_isDirty)
            {
                UpdateTargets();
            }

            CloseCommandExecuted?.Invoke(this, new DSLIOOptionsDialogCloseEventArgs(false, true, false));
        }

        /// <summary>
        /// Only the first ear on the current side that has DSL5 data is checked. On a binaural
        /// view, the result depends on that ear alone.
        /// </summary>
        private bool CanExecuteIRE(object arg)
        {
            // Iterates the ears of the current side and decides on the first one that has a
            // DSL5Property. Example: on Side.Both with both ears present, only the first ear the
            // iterator yields counts.
            foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                if (_dsl5Properties.ContainsKey(side))
                {
                    // Requires ReadWrite, while DetermineIRESupportedForCurrentSide shows the
                    // button for any status other than NotSupported.
                    return GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.InSituWidgetUnmuting) == RemSideManager.SupportedStatuses.ReadWrite;
                }
            }

            // Reached when no ear on the current side has a DSL5Property.
            return false;
        }
        #endregion
        #endregion

        #region Private Helper Methods
        #region Initalization methods
        /// <summary>
        /// Builds every combo's base entries. The RECD and REUG lists are separate per ear, with
        /// separate item instances, so entries can be added or removed for one ear alone.
        /// </summary>
        private void FillComboBoxes()
        {
            #region Client Type Initialization
            // Only Pediatric and Adult are offered, so DetermineDefaultPatientType's First() needs
            // the stored client type to be one of these two.
            PatientTypes = new ObservableCollection<PatientTypeItem>();
            PatientTypes.Add(new PatientTypeItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsChildComboText), Client_Type.Pediatric));
            PatientTypes.Add(new PatientTypeItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsAdultComboText), Client_Type.Adult));
            #endregion

            #region Audiometry Initialization
            // Seven entries. Transducer_Type.DT50012 and DT50002 are deliberately absent, and
            // SelectDefaultAudiometryItem maps them to the TDH50 and TDH39 entries.
            ThresholdAudiometryOptions = new ObservableCollection<AudiometryItem>();
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsTDH39ComboText), Transducer_Type.TDH39));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsTDH50ComboText), Transducer_Type.TDH50));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsTDH49ComboText), Transducer_Type.TDH49));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsSennheiserHDA200ComboText), Transducer_Type.SennheiserHDA200));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsRadioEar), Transducer_Type.RadioEar));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsInsertPhones), Transducer_Type.InsertPhones));
            ThresholdAudiometryOptions.Add(new AudiometryItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsBoneConductor), Transducer_Type.Bone_Cond));
            #endregion

            #region RECD Options
            // NotSpecified is included, so the AutoREM reset in the selection setters can always
            // find it through First().
            RECDRightModes = new ObservableCollection<AcousticTransformItem> {
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsNoCurveSelected), Acoustic_Transform_Procedures.NotSpecified),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsAFGCurve), Acoustic_Transform_Procedures.RealEarAFG),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredREMCurveComboText), Acoustic_Transform_Procedures.RealEarRECD),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsCalibrationCouplerComboText), Acoustic_Transform_Procedures.Coupler),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsManualCurveComboText), Acoustic_Transform_Procedures.CustomCurve),
            };

            RECDLeftModes = new ObservableCollection<AcousticTransformItem>
                                {
                                    new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsNoCurveSelected), Acoustic_Transform_Procedures.NotSpecified),
                                    new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsAFGCurve), Acoustic_Transform_Procedures.RealEarAFG),
                                    new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredREMCurveComboText), Acoustic_Transform_Procedures.RealEarRECD),
                                    new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsCalibrationCouplerComboText), Acoustic_Transform_Procedures.Coupler),
                                    new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsManualCurveComboText), Acoustic_Transform_Procedures.CustomCurve),
                                };
            #endregion

            #region REUG Options
            // Also starts with NotSpecified, which the RECD setters look up with First() when they
            // leave AutoREM.
            REUGLeftModes = new ObservableCollection<AcousticTransformItem> {
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsNoCurveSelected), Acoustic_Transform_Procedures.NotSpecified),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredREUGCurveComboText), Acoustic_Transform_Procedures.RealEarREUG),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLioOptionsManualOpenCurve), Acoustic_Transform_Procedures.ManualOpen),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLioOptionsAOARECDCurve), Acoustic_Transform_Procedures.AOARECDEstimation),
            };

            REUGRightModes =  new ObservableCollection<AcousticTransformItem> {
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsNoCurveSelected), Acoustic_Transform_Procedures.NotSpecified),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredREUGCurveComboText), Acoustic_Transform_Procedures.RealEarREUG),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLioOptionsManualOpenCurve), Acoustic_Transform_Procedures.ManualOpen),
                new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLioOptionsAOARECDCurve), Acoustic_Transform_Procedures.AOARECDEstimation),
            };
            #endregion
        }

        /// <summary>
        /// Every supported ear gets an empty string for each table frequency, so the getters and
        /// UpdateTableDataDictionaries never miss a key.
        /// </summary>
        private void BuildDictionaries()
        {
            _recdValues = new Dictionary<Side, Dictionary<int, string>>();
            _reugValues = new Dictionary<Side, Dictionary<int, string>>();

            // Creates entries only for ears in SupportedSide, the same set that
            // BuildInnnerDSLv5PropertiesStructure uses.
            foreach (var side in SupportedSide.GetSingleSideIterator())
            {
                _recdValues.Add(side, new Dictionary<int, string>());
                _reugValues.Add(side, new Dictionary<int, string>());

                // Nine frequencies give nine empty cells per table per ear, for example 250
                // through 6000 for both RECD and REUG.
                foreach (var key in _keys)
                {
                    _recdValues[side].Add(key, string.Empty);
                    _reugValues[side].Add(key, string.Empty);
                }
            }
        }

        /// <summary>
        /// Writes every per-ear choice back to the instrument's model parameters inside one undo
        /// transaction, so a single undo reverts both ears. It runs only from OK or IRE, and only
        /// when something changed.
        /// </summary>
        private void UpdateTargets()
        {
            // The using block disposes the transaction after every ear is written, including when
            // a write throws.
            using (CreateUndoTransactionForSupportedSide())
            {
                foreach (var side in _dsl5Properties.Keys)
                {
                    // The model object is taken fresh for each ear, so each ear's values go to its
                    // own instrument.
                    ModelAndTargetParameters mntData = FittingDataManager.GetInstrument(side).ModelAndTargetParameters;
                    // Both modes are computed once, before any procedure reset below. The final
                    // writes therefore still use the curve of the mode that was selected, even
                    // after the procedure becomes NotSpecified.
                    var selectedRECDMode = _dsl5Properties[side].RecdAcousticTrnsFrmProc.GetRealEarMode();
                    var selectedREUGMode = _dsl5Properties[side].ReugAcousticTrnsFrmProc.GetRealEarMode();

                    // If the saved automated measurement is present but either table no longer
                    // uses AutoREM, that measurement is cleared. This keeps a stale automated
                    // curve from still applying.
                    if (IsAutoREMDataAvailable(side))
                    {
                        // Example: RECD on AutoREM and REUG on RealEarREUG means one table left
                        // AutoREM, so the stored automated measurement is cleared.
                        if (selectedRECDMode != RealEarMode.AutoREM || selectedREUGMode != RealEarMode.AutoREM)
                        {
                            GetInstrument(side).AutoRealEarMeasurementDataManager.ClearAutoRealEarMeasurement();
                        }
                    }

                    // These four values are written for every ear in _dsl5Properties, whether or
                    // not that ear was edited.
                    mntData.ClientType = _dsl5Properties[side].ClientType;
                    mntData.TransducerType = _dsl5Properties[side].TransducerType;
                    mntData.UsingABR = _dsl5Properties[side].ABRUsed;
                    mntData.ABR_nHL_eHL = _dsl5Properties[side].NHLToeHLUsed;

                    // AdvancedREM and AutoREM curves are not edited here. Their RECD data is never
                    // checked or reset before the write below.
                    if (selectedRECDMode != RealEarMode.AdvancedMeasured && selectedRECDMode != RealEarMode.AutoREM)
                    {
                        // Example: a CustomCurve with one point is first written with CustomCurve,
                        // then the procedure becomes NotSpecified and the same curve is written
                        // again with NotSpecified.
                        if (_dsl5Properties[side].RecdCurves.ContainsKey(selectedRECDMode))
                        {
                            // A curve with fewer than two points is written once with its current
                            // procedure. The procedure is then reset to NoCurveSelected and the
                            // curve is written again below. This stops a nearly empty curve from
                            // being saved as an active correction.
                            if (_dsl5Properties[side].RecdCurves[selectedRECDMode].Count < 2)
                            {
                                mntData.SetRECDData(_dsl5Properties[side].RecdCurves[selectedRECDMode], _dsl5Properties[side].RecdAcousticTrnsFrmProc);
                                _dsl5Properties[side].RecdAcousticTrnsFrmProc = Acoustic_Transform_Procedures.NotSpecified;
                            }
                        }
                        else
                        {
                            // When the mode has no curve slot, the procedure falls back to
                            // NoCurveSelected. PlatformScaledAutoRem is the exception and is kept.
                            if(_dsl5Properties[side].RecdAcousticTrnsFrmProc != Acoustic_Transform_Procedures.PlatformScaledAutoRem)
                                _dsl5Properties[side].RecdAcousticTrnsFrmProc = Acoustic_Transform_Procedures.NotSpecified;
                        }
                    }

                    // A mode without a curve slot writes an empty curve with the procedure chosen
                    // above.
                    mntData.SetRECDData(_dsl5Properties[side].RecdCurves.ContainsKey(selectedRECDMode) ? _dsl5Properties[side].RecdCurves[selectedRECDMode] : new Curve(),  _dsl5Properties[side].RecdAcousticTrnsFrmProc);

                    // Unlike RECD, REUG has no AdvancedMeasured or AutoREM exception and no
                    // PlatformScaledAutoRem exception. An AutoREM REUG curve with fewer than two
                    // points is reset as well.
                    if (_dsl5Properties[side].ReugCurves.ContainsKey(selectedREUGMode))
                    {
                        if (_dsl5Properties[side].ReugCurves[selectedREUGMode].Count < 2)
                        {
                            mntData.SetREUGData(_dsl5Properties[side].ReugCurves[selectedREUGMode],  _dsl5Properties[side].ReugAcousticTrnsFrmProc);
                            _dsl5Properties[side].ReugAcousticTrnsFrmProc = Acoustic_Transform_Procedures.NotSpecified;
                        }                        
                    }
                    else
                    {
                        // Any REUG procedure whose mode has no curve slot becomes NotSpecified,
                        // and the write below then sends an empty curve with that procedure.
                        _dsl5Properties[side].ReugAcousticTrnsFrmProc = Acoustic_Transform_Procedures.NotSpecified;
                    }
                    // Like the RECD write, a mode without a curve slot writes an empty curve.
                    mntData.SetREUGData(_dsl5Properties[side].ReugCurves.ContainsKey(selectedREUGMode) ? _dsl5Properties[side].ReugCurves[selectedREUGMode] : new Curve(),  _dsl5Properties[side].ReugAcousticTrnsFrmProc);
                }
            }
        }

        /// <summary>
        /// Builds the undo scope from the ears present in _dsl5Properties. A single ear gets that
        /// instrument's transaction, and two ears get one binaural transaction.
        /// </summary>
        private IDisposable CreateUndoTransactionForSupportedSide()
        {
            // The translated text is the undo entry's label for both the single-ear and the
            // binaural case.
            var message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsUndoEvent);

            SideHelper sh = new SideHelper();

            // The combined side comes from the ears actually present in _dsl5Properties, which are
            // the same ears UpdateTargets writes.
            foreach (var supportedSide in _dsl5Properties.Keys)
            {
                sh.Add(supportedSide);
            }

            // Example: only Side.Left present gives that instrument's transaction. Both ears
            // present give one binaural transaction that covers both writes.
            if (sh.Side != Side.Both)
            {
                return FittingDataManager.GetInstrument(sh.Side).CreateEventTransaction(message);
            }
            return FittingDataManager.CreateBinauralEventTransaction(message);
        }

        /// <summary>
        /// Adds one DSL5Property for each ear the base class reports as supported. The presence of
        /// a key here is how the rest of the class decides whether an ear is in play.
        /// </summary>
        private void BuildInnnerDSLv5PropertiesStructure()
        {
            // Adds the right ear first, so loops over _dsl5Properties.Keys usually visit the right
            // ear before the left.
            if(SupportedSide.IsSideIncluded(Side.Right))
            {
                _dsl5Properties.Add(Side.Right, new DSL5Property());
            }
            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                _dsl5Properties.Add(Side.Left, new DSL5Property());
            }
        }

        /// <summary>
        /// A client type already stored on the instrument wins. Otherwise the birth date decides,
        /// and ADULT_YEARS (20) is the boundary. For example, age 19 gives Child and age 20 gives
        /// Adult.
        /// </summary>
        private void DetermineDefaultPatientType()
        {      
            // The stored client type is read from the single instrument
            // GetACurrentFittingInstrument returns, and is then applied to every ear.
            var iniType = GetACurrentFittingInstrument().ModelAndTargetParameters.ClientType;
            // Example: stored Undefined and age 35 gives Adult. Stored Pediatric gives Pediatric
            // whatever the age.
            Client_Type defaultType = iniType != Client_Type.Undefined ? iniType : BirthDateManager.GetClientAgeInYears() >= ADULT_YEARS ? Client_Type.Adult : Client_Type.Pediatric;

            foreach (var side in _dsl5Properties.Keys)
            {
                _dsl5Properties[side].ClientType = defaultType;
            }

            // The setter calls UpdatePatientType, which copies the value to every ear again. That
            // repeats the loop above; it is not a conflict.
            SelectedPatientType = PatientTypes.First(x => x.Key == defaultType);
        }

        /// <summary>
        /// Mirroring to the other ear is offered only when both ears are shown and both use DSL v5.
        /// Otherwise the option is switched off as well as disabled, so no stale mirror flag stays
        /// on.
        /// </summary>
        private void DetermineIfWeCanAllowForBinauralChanges()
        {
            // Requires both ears shown and present in _dsl5Properties. The Instruments.Both check
            // then also requires each instrument to use DSL v5, and a null instrument fails it.
            if (CurrentSide == Side.Both && _dsl5Properties.ContainsKey(Side.Left) && _dsl5Properties.ContainsKey(Side.Right))
            {
                ApplyChangesBinaurallyEnabled = Instruments.Both((aid, side) => aid?.Target.FittingRule == FittingFormula.DSL_5_Base14);
            }
            else
            {
                // Switched off before it is disabled, so a mirroring flag set on an earlier side
                // cannot stay active while the checkbox is disabled.
                ApplyChangesBinaurally = false;
                ApplyChangesBinaurallyEnabled = false;
            }
        }

        /// <summary>
        /// Shows the IRE button when either ear on the current side supports the feature in any
        /// way. CanExecuteIRE is stricter and needs ReadWrite.
        /// </summary>
        private void DetermineIRESupportedForCurrentSide()
        {
            var supported = false;
            // Stops at the first ear on the current side whose status is anything but
            // NotSupported. Ears without a DSL5Property are skipped.
            foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                if (_dsl5Properties.ContainsKey(side))
                {
                    var supportedStatus = GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.InSituWidgetUnmuting);
                    if (supportedStatus != RemSideManager.SupportedStatuses.NotSupported)
                    {
                        supported = true;
                        break;
                    }
                }
            }
            IRESupported = supported;
            // The button's enabled state depends on CanExecuteIRE, so it is re-queried whenever
            // support is re-evaluated, including on side changes.
            IREButtonCommand.FireCanExecuteChanged();
        }
        #region REM AOA RECD
        /// <summary>
        /// True only when the instrument supports the feature and the real-ear manager returns a
        /// measured curve for that ear. A null manager yields null, so the result is false.
        /// </summary>
        private bool IsIREDataAvailable(Side side)
        {
            if (GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.InSituWidgetUnmuting) != RemSideManager.SupportedStatuses.NotSupported)
            {
                return FittingDataManager.RealEarMeasurementManager?.GetRealEarMeasuredCurve(side) != null;
            }

            return false;
        }
        #endregion
        #region ARM AOA UGEST
        /// <summary>
        /// The ?? false treats a missing advanced manager as having no data, which removes the
        /// PlatformScaledAutoRem entry.
        /// </summary>
        private bool IsAREDataAvailable(Side side)
        {
            if (GetInstrument(side).RemSideManager.GetSupportedStatus(AudiologyFeature.AdvancedRealEarMeasurement) != RemSideManager.SupportedStatuses.NotSupported)
            {
                return FittingDataManager.AdvancedRealEarMeasurementManager?.GetIsAdvancedRealEarMeasuredDataAvailable(side) ?? false;
            }

            return false;
        }
        #endregion
        #region AutoREM AOA UGEST and RECD
        /// <summary>
        /// Depends only on the instrument having the feature and on a measured REUG. The same
        /// result controls the AutoREM entry in both the RECD and the REUG combos.
        /// </summary>
        private bool IsAutoREMDataAvailable(Side side)
        {
            if (GetInstrument(side).Instrument.Has(AudiologyFeature.AutoRealEarMeasurement))
            {
                var reugCurve =  GetInstrument(side).AutoRealEarMeasurementDataManager?.HasMeasuredREUG ?? false;
                return reugCurve;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Keeps the RealEarREM option in each ear's RECD combo only while that ear has a measured
        /// curve. It is added once and removed when the data is gone, so SelectDefaultRECDItem can
        /// find the stored procedure.
        /// </summary>
        private void DetermineRealEarMeasurementDataAndAddToCombo()
        {
            // The entry is added only if missing and removed only if present, so repeated
            // activations never duplicate it.
            if (_dsl5Properties.ContainsKey(Side.Right))
            {
                if (IsIREDataAvailable(Side.Right))
                {
                    if (!RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.RealEarREM))
                    {
                        RECDRightModes.Add(new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredAdvancedREMCurveComboText), Acoustic_Transform_Procedures.RealEarREM));
                    }
                }
                else if (!IsIREDataAvailable(Side.Right))
                {
                    if (RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.RealEarREM))
                    {
                        RECDRightModes.Remove(RECDRightModes.First(x => x.Key == Acoustic_Transform_Procedures.RealEarREM));
                    }
                }
            }
            if (_dsl5Properties.ContainsKey(Side.Left))
            {
                if (IsIREDataAvailable(Side.Left))
                {
                    if (!RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.RealEarREM))
                    {
                        RECDLeftModes.Add(new AcousticTransformItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsMeasuredAdvancedREMCurveComboText), Acoustic_Transform_Procedures.RealEarREM));
                    }
                }
                else if (!IsIREDataAvailable(Side.Left))
                {
                    if (RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.RealEarREM))
                    {
                        RECDLeftModes.Remove(RECDLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.RealEarREM));
                    }
                }
            }
        }

        /// <summary>
        /// Controls the PlatformScaledAutoRem RECD entry per ear, by the same add-once and
        /// remove-when-gone pattern as the RealEarREM entry.
        /// </summary>
        private void DetermineAdvancedRealEarMeasurementDataAndAddToCombo()
        {
            if (_dsl5Properties.ContainsKey(Side.Right))
            {
                if (IsAREDataAvailable(Side.Right))
                {
                    if (!RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem))
                    {
                        // The label comes from the instrument's own translated synonym, so the
                        // left and right entries can have different text.
                        var name = FittingDataManager.GetInstrument(Side.Right).Instrument.GetTranslatedSynonym(Synonyms.PlatformScaledUgLongName);
                        RECDRightModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.PlatformScaledAutoRem));
                    }
                }
                else if (!IsAREDataAvailable(Side.Right))
                {
                    if (RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem))
                    {
                        RECDRightModes.Remove(RECDRightModes.First(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem));
                    }
                }
            }
            if (_dsl5Properties.ContainsKey(Side.Left))
            {
                if (IsAREDataAvailable(Side.Left))
                {
                    if (!RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem))
                    {
                        var name = FittingDataManager.GetInstrument(Side.Left).Instrument.GetTranslatedSynonym(Synonyms.PlatformScaledUgLongName);
                        RECDLeftModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.PlatformScaledAutoRem));
                    }
                }
                else if (!IsAREDataAvailable(Side.Left))
                {
                    if (RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem))
                    {
                        RECDLeftModes.Remove(RECDLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.PlatformScaledAutoRem));
                    }
                }
            }
        }
        /// <summary>
        /// The AutoRem option is added to or removed from both the RECD and the REUG combos
        /// together. The RECD/REUG setters rely on that pairing when they mirror AutoRem. The REUG
        /// removal uses First() and throws if the two combos ever differ.
        /// </summary>
        private void DetermineAutoRealEarMeasurementDataAndAddToCombo()
        {
            // Both combos change together, so an AutoREM pairing in the selection setters always
            // finds its counterpart entry.
            if (_dsl5Properties.ContainsKey(Side.Right))
            {
                if (IsAutoREMDataAvailable(Side.Right))
                {
                    if (!RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.AutoREM))
                    {
                        var name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsAutomatedREM);
                        RECDRightModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.AutoREM));
                        REUGRightModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.AutoREM));
                    }
                }
                else if (!IsAutoREMDataAvailable(Side.Right))
                {
                    if (RECDRightModes.Any(x => x.Key == Acoustic_Transform_Procedures.AutoREM))
                    {
                        
                        RECDRightModes.Remove(RECDRightModes.First(x => x.Key == Acoustic_Transform_Procedures.AutoREM));
                        
                        REUGRightModes.Remove(REUGRightModes.First(x => x.Key == Acoustic_Transform_Procedures.AutoREM));
                    }
                }
            }
            if (_dsl5Properties.ContainsKey(Side.Left))
            {
                if (IsAutoREMDataAvailable(Side.Left))
                {
                    if (!RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.AutoREM))
                    {
                        var name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptionsAutomatedREM);
                        RECDLeftModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.AutoREM));
                        REUGLeftModes.Add(new AcousticTransformItem(name, Acoustic_Transform_Procedures.AutoREM));
                    }
                }
                else if (!IsAutoREMDataAvailable(Side.Left))
                {
                    if (RECDLeftModes.Any(x => x.Key == Acoustic_Transform_Procedures.AutoREM))
                    {
                        RECDLeftModes.Remove(RECDLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.AutoREM));
                        REUGLeftModes.Remove(REUGLeftModes.First(x => x.Key == Acoustic_Transform_Procedures.AutoREM));
                    }
                }
            }
        }

        /// <summary>
        /// Ears whose instrument does not use DSL v5 are skipped, so their transducer, ABR and
        /// nHL/eHL values stay as the DSL5Property constructor set them.
        /// </summary>
        private void DetermineDefaultAudiometryComboSelectedItem()
        {
            foreach (var side in _dsl5Properties.Keys)
            {
                if (GetInstrument(side)?.Target.FittingRule == FittingFormula.DSL_5_Base14)
                {
                    LoadDefaultDefaultAudiometryItem(side);
                }
            }
        }

        /// <summary>
        /// Copies the four stored threshold settings. The conversion curve field takes the object
        /// that the model property returns.
        /// </summary>
        private void LoadDefaultDefaultAudiometryItem(Side side)
        {
            var mnt = FittingDataManager.GetInstrument(side).ModelAndTargetParameters;

            _dsl5Properties[side].TransducerType = mnt.TransducerType;
            _dsl5Properties[side].NHLToeHLUsed = mnt.ABR_nHL_eHL;
            _dsl5Properties[side].ABRUsed = mnt.UsingABR;
            _dsl5Properties[side].NHLToeHLConversionCurve = mnt.nHLToeHLConversionCurve;
        }

        /// <summary>
        /// Loads the stored RECD procedure and copies each stored RECD curve into the local cache.
        /// The point-by-point merge keeps the curve instances the constructor created and
        /// overwrites the values for points that are present. Undefined, AdvancedREM and AutoREM
        /// are skipped, so their curves stay as the constructor left them.
        /// </summary>
        private void DetermineDefaultRECDComboSelectedItem()
        {
            foreach (var side in _dsl5Properties.Keys)
            {
                if (GetInstrument(side)?.Target.FittingRule == FittingFormula.DSL_5_Base14)
                {
                    ModelAndTargetParameters mnt = FittingDataManager.GetInstrument(side).ModelAndTargetParameters;

                    //  Get Acoustic Transform Procedures.
                    _dsl5Properties[side].RecdAcousticTrnsFrmProc = Corrections.GetAcousticTransformProcedure(FittingDataManager.GetInstrument(side).Instrument.Model.CurrentRECDType);

                    // Walks every RealEarMode value. Modes missing from the constructor's slots
                    // are added with the model's curve as returned.
                    foreach (RealEarMode mode in Enum.GetValues(typeof(RealEarMode)))
                    {


                        switch (mode)
                        {                            
                            case RealEarMode.None:
                            case RealEarMode.AdvancedMeasured:
                            case RealEarMode.AutoREM:
                                break; // These don't get set from side cache.
                            default:
                                // For the constructor's pre-made slots the merge adds or
                                // overwrites points and never removes any. Those slots start empty
                                // on each activation, so they end up with the model's points.
                                if (!_dsl5Properties[side].RecdCurves.ContainsKey(mode))
                                {
                                    // A mode that is not yet in the cache takes the curve object
                                    // returned by the model as it is. It may be null, and the
                                    // later `.Keys.Any()` would then throw.
                                    _dsl5Properties[side].RecdCurves.Add(mode, mnt.GetRECDCurve(mode));
                                }
                                else
                                {
                                    var curve = mnt.GetRECDCurve(mode);
                                    if (curve != null)
                                    {
                                        foreach (var point in curve)
                                        {
                                            if (!_dsl5Properties[side].RecdCurves[mode].ContainsKey(point))
                                            {
                                                _dsl5Properties[side].RecdCurves[mode].Add(point, curve[point]);
                                            }
                                            else
                                            {
                                                _dsl5Properties[side].RecdCurves[mode][point] = curve[point];
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the RECD load, but each stored REUG curve is first converted to the
        /// audiometer-playable frequency set. Here REAG is skipped instead of AutoREM.
        /// </summary>
        private void DetermineDefaultREUGComboSelectedItem()
        {
            foreach (var side in _dsl5Properties.Keys)
            {
                if (GetInstrument(side)?.Target.FittingRule == FittingFormula.DSL_5_Base14)
                {
                    ModelAndTargetParameters mnt = FittingDataManager.GetInstrument(side).ModelAndTargetParameters;

                    //  Get Acoustic Transform Procedures.
                    _dsl5Properties[side].ReugAcousticTrnsFrmProc = Corrections.GetAcousticTransformProcedure(FittingDataManager.GetInstrument(side).Instrument.Model.CurrentREUGType);

                    // AutoREM is not skipped here, so the REUG AutoREM slot is filled from the
                    // model and can be shown in the REUG table.
                    foreach (RealEarMode mode in Enum.GetValues(typeof(RealEarMode)))
                    {
                        switch (mode)
                        {
                            case RealEarMode.None:
                            case RealEarMode.REAG:
                            case RealEarMode.AdvancedMeasured:                            
                                break; // These don't get set from side cache
                            default:
                                if (!_dsl5Properties[side].ReugCurves.ContainsKey(mode))
                                {
                                    _dsl5Properties[side].ReugCurves.Add(mode, mnt.GetREUGCurve(mode));
                                }
                                else
                                {
                                    var curve = mnt.GetREUGCurve(mode);
                                    // The conversion runs before the null check below, so a null
                                    // curve is passed straight to SpectralConvert.
                                    curve = Curve.SpectralConvert(curve, new TenkHzBandwidthFrequencySetProvider().AudiometerPlayableFrequencies, ExtensionMethod.NONE);
                                    if (curve != null)
                                    {
                                        foreach (var point in curve)
                                        {
                                            if (!_dsl5Properties[side].ReugCurves[mode].ContainsKey(point))
                                            {
                                                _dsl5Properties[side].ReugCurves[mode].Add(point, curve[point]);
                                            }
                                            else
                                            {
                                                _dsl5Properties[side].ReugCurves[mode][point] = curve[point];
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        #region SyncScreenMethods
        /// <summary>
        /// For each ear, it selects the transducer (with the ABR state), the RECD item and the REUG
        /// item, and then refills both tables. The selection setters already refresh the tables,
        /// and the explicit refresh also covers an unchanged selection.
        /// </summary>
        private void SyncSessionDataToScreen()
        {
            foreach (var side in _dsl5Properties.Keys)
            {
                SelectDefaultAudiometryItem(side);
                SelectDefaultRECDItem(side);
                SelectDefaultREUGItem(side);
                RefreshRECDData(side);
                RefreshREUGData(side);
            }
        }

        #region Q250 Options
        /// <summary>
        /// Sets the ABR enabled state from the transducer, then the ABR flag, then nHL or eHL.
        /// Setting nHL or eHL only ever assigns true. The opposite radio button is expected to
        /// clear itself through the binding.
        /// </summary>
        private void SelectDefaultABR_nHL_To_eHL_Item(Side side)
        {
            // The enabled state is set before the checkbox, so the binding sees the correct
            // enabled state when the stored ABR flag is applied.
            if (side == Side.Right)
            {
                ABRRightEnabled = _abrEnabledTypes.Contains(_dsl5Properties[side].TransducerType);
                ABRRightSelected = _dsl5Properties[side].ABRUsed;
                if (_dsl5Properties[side].NHLToeHLUsed == ABR_nHL_eHL.eHL)
                {
                    eHLRightSelected = true;
                }
                else
                {
                    nHLRightSelected = true;
                }
            }
            else
            {
                ABRLeftEnabled = _abrEnabledTypes.Contains(_dsl5Properties[side].TransducerType);
                ABRLeftSelected = _dsl5Properties[side].ABRUsed;
                if (_dsl5Properties[side].NHLToeHLUsed == ABR_nHL_eHL.eHL)
                {
                    eHLLeftSelected = true;
                }
                else
                {
                    nHLLeftSelected = true;
                }
            }
            // Refreshes the threshold cells last, after both the ABR and nHL/eHL flags hold their
            // final values.
            RefreshnHLToeHlData(side);
        }

        /// <summary>
        /// Exists so that every nHL/eHL path refreshes the threshold cells in one named way.
        /// </summary>
        private void RefreshnHLToeHlData(Side side)
        {
            FireThresholdTablePropertyChangedEvents(side);
        }

        #endregion

        #region RECD
        /// <summary>
        /// Refills the table text for one ear from the curve of the selected mode. A frequency with
        /// no point shows as empty. After that it raises change notifications for every cell and
        /// for the read-only flag.
        /// </summary>
        private void RefreshRECDData(Side side)
        {
            // The mode is taken from the procedure, so switching procedure makes the table show a
            // different curve from RecdCurves.
            var mode = _dsl5Properties[side].RecdAcousticTrnsFrmProc.GetRealEarMode();

            foreach (var key in _keys)
            {
                var containsOne = _dsl5Properties[side].RecdCurves.ContainsKey(mode);

                // Example: if the mode's curve has point 250 at 4.6, the 250 cell shows "5". A
                // frequency with no point, or a mode with no curve slot, shows empty.
                _recdValues[side][key] = (containsOne && _dsl5Properties[side].RecdCurves[mode].Keys.Any() && _dsl5Properties[side].RecdCurves[mode].ContainsKey(key)) ? ConvertFromDouble((_dsl5Properties[side].RecdCurves[mode][key])) : string.Empty;
            }

            FireRECDTablePropertyChangedEvents(side);
        }

        /// <summary>
        /// Used only by GetRECDValue to decide whether the not-available text replaces the cells.
        /// </summary>
        private bool IsRECDAdvancedRealEarMode(Side side)
        {
            var mode = _dsl5Properties[side].RecdAcousticTrnsFrmProc.GetRealEarMode();

            return mode == RealEarMode.AdvancedMeasured;
        }

        /// <summary>
        /// Takes a procedure rather than a side, so it works for either table's procedure.
        /// </summary>
        private bool IsAutoRealEarMeasurementMode(Acoustic_Transform_Procedures acousticTransformProcedure)
        {
            var mode = acousticTransformProcedure.GetRealEarMode();

            return mode == RealEarMode.AutoREM;
        }
        #endregion

        #region REUG
        private void RefreshREUGData(Side side)
        {
            // Same refill as RefreshRECDData, but from ReugCurves and into _reugValues.
            var mode = _dsl5Properties[side].ReugAcousticTrnsFrmProc.GetRealEarMode();
             
            foreach (var key in _keys)
            {
                var containsOne = _dsl5Properties[side].ReugCurves.ContainsKey(mode);

                _reugValues[side][key] = (containsOne && _dsl5Properties[side].ReugCurves[mode].Keys.Any() && _dsl5Properties[side].ReugCurves[mode].ContainsKey(key)) ? ConvertFromDouble((_dsl5Properties[side].ReugCurves[mode][key])) : string.Empty;
            }

            FireREUGTablePropertyChangedEvents(side);
        }
        #endregion

        /// <summary>
        /// Rounds to the nearest whole number before display; Convert.ToInt32 rounds halves to
        /// even. For example, 2.5 becomes "2" and 3.5 becomes "4".
        /// </summary>
        private string ConvertFromDouble(double value)
        {
            return Convert.ToInt32(value).ToString(CultureInfo.CurrentCulture);
        }
        #endregion

        #region UIUpdates and IsDirty
        /// <summary>
        /// Maps the DT500 types to their TDH combo entries, because the combo does not list them.
        /// Any other stored transducer must be in the list, or First() throws.
        /// </summary>
        private void SelectDefaultAudiometryItem(Side side)
        {
            // ABR is applied first. The transducer selection then runs
            // UpdateSelectedAudiometryItem. Example: stored DT50012 with ABR on selects the TDH50
            // item, and since ABR is on the stored type stays DT50012.
            SelectDefaultABR_nHL_To_eHL_Item(side);
            AudiometryItem audItem;
            if (_dsl5Properties[side].TransducerType == Transducer_Type.DT50012)
            {
                // With ABR off, a stored DT50012 still selects TDH50. UpdateSelectedAudiometryItem
                // then stores TDH50 because the picked type differs and ABR is off.
                audItem = ThresholdAudiometryOptions.First(x => x.Key == Transducer_Type.TDH50);
            }
            else if (_dsl5Properties[side].TransducerType == Transducer_Type.DT50002)
            {
                audItem = ThresholdAudiometryOptions.First(x => x.Key == Transducer_Type.TDH39);
            }
            else
            {
                audItem = ThresholdAudiometryOptions.First(x => x.Key == _dsl5Properties[side].TransducerType);
            }
            if (side == Side.Right)
            {
                ThresholdRightSelectedAudiometryOption = audItem;
            }
            else
            {
                ThresholdLeftSelectedAudiometryOption = audItem;
            }
        }

        /// <summary>
        /// The stored procedure must already be an entry in this ear's combo. Measurement-based
        /// entries are added earlier in SetActive for this reason.
        /// </summary>
        private void SelectDefaultRECDItem(Side side)
        {
            var keyToSelect = _dsl5Properties[side].RecdAcousticTrnsFrmProc;
            if (side == Side.Right)
            {
                // The assignment runs the RECD setter, so the table refresh and the AutoREM
                // pairing also happen during load.
                RECDRightSelectedMode = RECDRightModes.First(x => x.Key == keyToSelect);
            }
            else
            {
                RECDLeftSelectedMode = RECDLeftModes.First(x => x.Key == keyToSelect);
            }
        }     
        
        private void SelectDefaultREUGItem(Side side)
        {
            var keyToSelect = _dsl5Properties[side].ReugAcousticTrnsFrmProc;
            if (side == Side.Right)
            {
                // The assignment runs the REUG setter. An AutoREM selection here also sets the
                // RECD selection through the pairing.
                REUGRightSelectedMode = REUGRightModes.First(x => x.Key == keyToSelect);
            }
            else
            {
                REUGLeftSelectedMode = REUGLeftModes.First(x => x.Key == keyToSelect);
            }
        }

        /// <summary>
        /// Picking TDH39 or TDH50 while ABR is on stores the paired DT500 type instead, so the ABR
        /// link is kept. Picking any other transducer turns ABR off.
        /// </summary>
        private void UpdateSelectedAudiometryItem(Transducer_Type selectedTransducer, Side side)
        {
            // Nothing happens when the picked type equals the stored one. Example: stored TDH49,
            // pick TDH49 again, and no dirty flag is set.
            if (selectedTransducer != _dsl5Properties[side].TransducerType)
            {
                if (selectedTransducer == Transducer_Type.TDH39 && _dsl5Properties[side].ABRUsed)
                {
                    // Example: ABR on, stored DT50012, pick TDH39, and DT50002 is stored. The ABR
                    // flag stays on.
                    _dsl5Properties[side].TransducerType = Transducer_Type.DT50002;
                }
                else if (selectedTransducer == Transducer_Type.TDH50 && _dsl5Properties[side].ABRUsed)
                {
                    _dsl5Properties[side].TransducerType = Transducer_Type.DT50012;
                }
                else
                {
                    _dsl5Properties[side].TransducerType = selectedTransducer;
                    _dsl5Properties[side].ABRUsed = false;
                }
                // Re-applies the ABR enabled state and flags, so picking a transducer outside
                // _abrEnabledTypes disables and clears the ABR checkbox.
                SelectDefaultABR_nHL_To_eHL_Item(side);
                IsDirty(true);
            }
        }

        private void UpdateSelectedRECDItem(Acoustic_Transform_Procedures acp, Side side)
        {
            // The table then shows the new mode's curve, and any typed text from the previous mode
            // is replaced.
            _dsl5Properties[side].RecdAcousticTrnsFrmProc = acp;
            RefreshRECDData(side);
            IsDirty(true);
        }
        
        private void UpdateSelectedREUGItem(Acoustic_Transform_Procedures acp, Side side)
        {
            _dsl5Properties[side].ReugAcousticTrnsFrmProc = acp;
            RefreshREUGData(side);
            IsDirty(true);
        }

        private void UpdatePatientType()
        {
            foreach (var side in _dsl5Properties.Keys)
            {
                // Every ear gets the same client type, whatever ApplyChangesBinaurally says.
                _dsl5Properties[side].ClientType = SelectedPatientType.Key;
            }

            IsDirty(true);
        }

        /// <summary>
        /// Turning ABR on swaps TDH50 and TDH39 for their DT500 pairs, and turning it off swaps
        /// them back. SelectDefaultAudiometryItem maps the DT500 types to the same TDH combo
        /// entries.
        /// </summary>
        private void UpdateSelectedABRBox(bool ARBChecked, Side side)
        {
            // Runs only on a real change, which keeps the reselection inside from looping back
            // here.
            if (_dsl5Properties[side].ABRUsed != ARBChecked)
            {
                _dsl5Properties[side].ABRUsed = ARBChecked;
                if (_dsl5Properties[side].ABRUsed)
                {
                    // Example: ABR on with TDH50 stored gives DT50012. Turning ABR off later turns
                    // DT50012 back into TDH50.
                    if (_dsl5Properties[side].TransducerType == Transducer_Type.TDH50)
                    {
                        _dsl5Properties[side].TransducerType = Transducer_Type.DT50012;
                    }
                    if (_dsl5Properties[side].TransducerType == Transducer_Type.TDH39)
                    {
                        _dsl5Properties[side].TransducerType = Transducer_Type.DT50002;
                    }
                }
                else
                {
                    if (_dsl5Properties[side].TransducerType == Transducer_Type.DT50012)
                    {
                        _dsl5Properties[side].TransducerType = Transducer_Type.TDH50;
                    }

                    if (_dsl5Properties[side].TransducerType == Transducer_Type.DT50002)
                    {
                        _dsl5Properties[side].TransducerType = Transducer_Type.TDH39;
                    }
                }
                // Reassigns the ABR flags and radios from the new state. The reassigned checkbox
                // value equals the current one, so its setter does not call back in.
                SelectDefaultABR_nHL_To_eHL_Item(side);
                IsDirty(true);
                RefreshnHLToeHlData(side);
            }            
        }

        /// <summary>
        /// Stores the new text only when it differs. It then raises change for that cell and marks
        /// the dialog dirty. The return value controls whether the curve is updated and the value
        /// mirrored.
        /// </summary>
        private bool UpdateTableDataDictionaries(Side side, int key, string value, string property, ValueType valueType)
        {
            // The change check compares strings exactly. Example: "05" replacing "5" counts as
            // changed and reaches the curve as 5.
            bool changed = false;
            switch (valueType)
            {
                case ValueType.RECD:
                    if (_recdValues[side][key] != value)
                    {
                        _recdValues[side][key] = value;
                        changed = true;
                    }
                    break;
                case ValueType.REUG:
                    if (_reugValues[side][key] != value)
                    {
                        _reugValues[side][key] = value;
                        changed = true;
                    }
                    break;
            }

            if(changed)
            {
                // Raises change for the edited cell only, since no other cell's text changed.
                RaisePropertyChanged(property);
                IsDirty(true);
            }

            return changed;
        }

        /// <summary>
        /// Moves one typed table cell into the curve of the selected mode. The text "-" is skipped
        /// so a half-typed negative number does not reach the curve. Text outside -30..30 is also
        /// skipped, so the curve keeps its previous value while the table shows the new text. Empty
        /// text turns into the -32767 sentinel, which removes that frequency from the curve.
        /// Non-numeric text throws from Convert.ToInt32; nothing here catches it.
        /// </summary>
        private void UpdateTextValuesToCurve(Side side, int key,  ValueType valueType)
        {
            // -32767 is the marker meaning "no value". UpdateSelectedCurve tests for exactly this
            // number, so both places must change together.
            double value = -32767;
            // Reads the text UpdateTableDataDictionaries has just stored.
            string valueText = (valueType == ValueType.RECD) ? _recdValues[side][key] : _reugValues[side][key];

            // A lone minus sign leaves the curve unchanged. The next keystroke, such as "-4", then
            // goes through.
            if (valueText == "-")
            {  
                return;
            }
            if (valueText != string.Empty)
            {
                // This parses with the current culture, which matches ConvertFromDouble formatting
                // with CurrentCulture. Values shown in the table therefore round-trip.
                int tempValue = Convert.ToInt32(valueText, NumberFormatInfo.CurrentInfo);

                // Example: "31" returns early and the curve keeps its old point, while "-30" and
                // "30" are accepted.
                if (tempValue < -30 || tempValue > 30)
                {
                    return;
                }

                value = tempValue;
            }

            UpdateSelectedCurve(side, key, value, valueType);
        }

        /// <summary>
        /// Writes one frequency into the curve of the mode that the selected procedure maps to. A
        /// missing mode gets an empty curve first. The sentinel -32767 removes an existing point.
        /// On a point that is not yet present, the sentinel falls through to Add and is stored as a
        /// real value.
        /// </summary>
        private void UpdateSelectedCurve(Side side, int frequency, double value, ValueType valueType)
        {
            // The mode comes from the ear's current procedure, so the edit goes into the curve the
            // table is showing.
            var mode = ((valueType == ValueType.RECD) ? _dsl5Properties[side].RecdAcousticTrnsFrmProc : _dsl5Properties[side].ReugAcousticTrnsFrmProc).GetRealEarMode();
            var dictToEdit = (valueType == ValueType.RECD) ? _dsl5Properties[side].RecdCurves : _dsl5Properties[side].ReugCurves;
                                                                          
            // Creates a slot when the mode is missing, so a mode first used through editing gets a
            // curve that UpdateTargets can then write.
            if (!dictToEdit.ContainsKey(mode))
            {
                dictToEdit.Add(mode, new Curve());
            }
                                                                          
            // Example: point 500 holds 3 and the cell is cleared, so the sentinel removes 500.
            // Typing "7" instead replaces 3 with 7.
            if (dictToEdit[mode].ContainsKey(frequency))
            {
                if (value == -32767)
                {
                    dictToEdit[mode].Remove(frequency);
                    return;
                }
                dictToEdit[mode][frequency] = value;
                return;
            }
                                                                          
            dictToEdit[mode].Add(frequency, value);
        }

        /// <summary>
        /// The value is a yes/no for nHL. The eHL setters pass their inverted value here, so both
        /// radios map onto the same stored choice.
        /// </summary>
        private void UpdateSelectedNHLItem(bool nHLChecked, Side side)
        {
            if (nHLChecked)
            {
                _dsl5Properties[side].NHLToeHLUsed = ABR_nHL_eHL.nHL;
            }
            else
            {
                _dsl5Properties[side].NHLToeHLUsed = ABR_nHL_eHL.eHL;
            }            
            RefreshnHLToeHlData(side);
            IsDirty(true);
        }

        /// <summary>
        /// Ignored while SetActive is loading defaults, so that loading alone does not enable OK.
        /// </summary>
        private void IsDirty(bool dirty)
        {
            // Every caller passes true, so outside SetActive the flag only turns on, and SetActive
            // is the only place it is reset.
            if (!_inSetActive)
            {
                _isDirty = dirty;
                OKCommand.FireCanExecuteChanged();
            }
        }
        #endregion
        #endregion
    }
}
