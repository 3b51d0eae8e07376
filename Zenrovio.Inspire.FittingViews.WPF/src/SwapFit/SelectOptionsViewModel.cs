/*
 * One wizard step for a single side: it shows the session instrument's acoustic options read-only
 * next to editable options for the live device, and copies every selection into the shared
 * SwapFitWizardData. The constructor picks the side's fitting instrument and session instrument
 * and builds both option view models. Bind turns on write suppression, subscribes to selection and
 * resistive-ID events, builds the lists and copies the first selection; UnBind undoes these. Each
 * change runs UpdateWizardData, which writes the side's fields by device type and then refreshes
 * the vent heading and tooltip.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    public class SelectOptionsViewModel : BinauralFittingViewModel, ISwapFitWizardViewModel
    {
        /// <summary>
        /// Shared wizard state; this step writes only its Right or Left part, as chosen by _Side.
        /// </summary>
        private SwapFitWizardData _WizardData;
        private Side _Side;
        private IAudiologyInstrument _SessionInstrument;
        private AcousticOptionsSideViewModel _deviceAcousticOptions;
        private ReadonlyAcousticOptionsSideViewModel _sessionAcousticOptions;

        /// <summary>
        /// Fitting instrument for _Side, taken from _RightFI or _LeftFI in InitializeSideState.
        /// </summary>
        private FittingInstrument _Fi;

        private string _DeviceVentHeading;
        public string DeviceVentHeading
        {
            get { return _DeviceVentHeading; }
            set
            {
                _DeviceVentHeading = value;
                RaisePropertyChanged(() => DeviceVentHeading);
            }
        }
        private string _DeviceVentToolTip;
        public string DeviceVentToolTip
        {
            get { return _DeviceVentToolTip; }
            set
            {
                _DeviceVentToolTip = value;
                RaisePropertyChanged(() => DeviceVentToolTip);
            }
        }

        public SelectOptionsViewModel(SwapFitWizardData wizardData, Side side, IFittingViewModelContext context)
            : base(context)
        {
            _WizardData = wizardData;
            _Side = side;
            // Initialize reads _WizardData and _Side, so both must be set before it runs.
            Initialize();
        }

        private void Initialize()
        {
            // Must run before the device types are computed, because it assigns _Fi and
            // _SessionInstrument.
            InitializeSideState();
            // The live and session device types decide which fields UpdateWizardData copies and
            // whether earpiece options apply.
            LiveDeviceType = GetDeviceType(_Fi.Instrument);
            SessionDeviceType = GetDeviceType(_SessionInstrument);
            RaisePropertyChanged(() => DeviceVentHeading);

        }

        private void InitializeSideState()
        {
            _Fi = _Side == Side.Right ? _RightFI : _LeftFI;
            // The editable side gets the fitting instrument's option and receiver-change managers,
            // whether an instrument is attached, and whether the live definition supports the
            // earpiece feature.
            DeviceAcousticOptions = new AcousticOptionsSideViewModel(_Fi.AcousticOptionSideManager, _Fi.ReceiverChangeSideManager, _Fi.Instrument != null, _Fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AbilityToReceiveShellKnowledgeManagerNoSuppressWrite));
            IFittingMdaV1 mda = _Fi.Instrument.FittingMDA as IFittingMdaV1;
            // While the fitting MDA reports a receiver change in progress, the device option lists
            // show an empty choice.
            DeviceAcousticOptions.ShowEmptyOption = mda.ReceiverChangeInProgress;

            _SessionInstrument = _Side == Side.Right ? _WizardData.RightSessionInstrument : _WizardData.LeftSessionInstrument;
            // The receiver type comes from the session instrument, so the read-only side shows the
            // session's receiver and not the live one.
            RICReceiverTypeEnum receiver = _SessionInstrument.GetReceiverTypeForAcousticOptions();
            // The feature flag passed last becomes showMeasurements, so vent text includes
            // measurements only when the session definition supports that feature.
            SessionAcousticOptions = new ReadonlyAcousticOptionsSideViewModel(_SessionInstrument.Model.AcousticOptionWithVent, _SessionInstrument.Definition.AudiologyInstrumentConfig.Matrix, receiver, _SessionInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AbilityToReceiveShellKnowledgeManagerNoSuppressWrite));

        }

        /// <summary>
        /// A changed acoustic selection copies the whole side into the wizard data again.
        /// </summary>
        private void DeviceAcousticOptions_AcousticSelectionChanged(object sender, AcousticSelectionChangedEventArgs e)
        {
            UpdateWizardData();
        }

        /// <summary>
        /// A resistive-ID state change also copies the whole side again, so receiver type and
        /// matrix stay current.
        /// </summary>
        private void ReceiverChangeSideManager_ResistiveIDStateChange(object sender, System.EventArgs e)
        {
            UpdateWizardData();
        }

        private void UpdateWizardData()
        {
            // Both branches do the same work and differ only in the target, _WizardData.Right or
            // _WizardData.Left.
            if (_Side == Side.Right)
            {
                // BTE devices record connector and tube size; RIC devices record receiver type and
                // matrix from the receiver-change manager's shown values; Custom and None record
                // neither.
                if (LiveDeviceType == DeviceType.BTE)
                {
                    _WizardData.Right.Connector = _Fi.AcousticOptionSideManager.SelectedAcousticOption.ConnectorType;
                    _WizardData.Right.TubeSize = _Fi.AcousticOptionSideManager.SelectedAcousticOption.TubeSizeString;
                }
                else if (LiveDeviceType == DeviceType.RIC)
                {
                    _WizardData.Right.RicReceiverType = _Fi.ReceiverChangeSideManager.DisplayReceiverType;
                    _WizardData.Right.ReceiverMatrix = _Fi.ReceiverChangeSideManager.DisplayMatrix;
                }
                // Earpiece, earbud and vent are copied for every device type.
                _WizardData.Right.Earpiece = _Fi.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType;
                _WizardData.Right.Earbud = _Fi.AcousticOptionSideManager.SelectedAcousticOption.EarbudType;
                _WizardData.Right.Vent = _Fi.AcousticOptionSideManager.SelectedAcousticOption.Vent;
                // With no plumbing item selected, the stored plumbing item id keeps its earlier
                // value.
                if (_Fi.AcousticOptionSideManager.SelectedAcousticOption.AcousticPlumbingItem != null)
                {
                    _WizardData.Right.AcousticPlumbingItemId = _Fi.AcousticOptionSideManager.SelectedAcousticOption.AcousticPlumbingItem.Id;
                }
            }
            else
            {
                if (LiveDeviceType == DeviceType.BTE)
                {
                    _WizardData.Left.Connector = _Fi.AcousticOptionSideManager.SelectedAcousticOption.ConnectorType;
                    _WizardData.Left.TubeSize = _Fi.AcousticOptionSideManager.SelectedAcousticOption.TubeSizeString;
                }
                else if (LiveDeviceType == DeviceType.RIC)
                {
                    _WizardData.Left.RicReceiverType = _Fi.ReceiverChangeSideManager.DisplayReceiverType;
                    _WizardData.Left.ReceiverMatrix = _Fi.ReceiverChangeSideManager.DisplayMatrix;
                }
                _WizardData.Left.Earpiece = _Fi.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType;
                _WizardData.Left.Earbud = _Fi.AcousticOptionSideManager.SelectedAcousticOption.EarbudType;
                _WizardData.Left.Vent = _Fi.AcousticOptionSideManager.SelectedAcousticOption.Vent;
                if (_Fi.AcousticOptionSideManager.SelectedAcousticOption.AcousticPlumbingItem != null)
                {
                    // Same rule as the right side: the id is only overwritten when a plumbing item
                    // exists.
                    _WizardData.Left.AcousticPlumbingItemId = _Fi.AcousticOptionSideManager.SelectedAcousticOption.AcousticPlumbingItem.Id;
                }
            }

            // The heading is refreshed after the copy, so it matches the newly selected earpiece.
            SetDeviceVentHeading();
        }

        public AcousticOptionsSideViewModel DeviceAcousticOptions
        {
            get { return _deviceAcousticOptions; }
            set
            {
                _deviceAcousticOptions = value;
                RaisePropertyChanged(() => DeviceAcousticOptions);
            }
        }

        public ReadonlyAcousticOptionsSideViewModel SessionAcousticOptions
        {
            get { return _sessionAcousticOptions; }
            set
            {
                _sessionAcousticOptions = value;
                RaisePropertyChanged(() => SessionAcousticOptions);
            }
        }

        public bool SessionSupportsEarpiece
        {
            get
            {
                // True only when the session definition supports the earpiece feature and the
                // session style maps to BTE or RIC; styles that map to Custom or None give false.
                return _SessionInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AbilityToReceiveShellKnowledgeManagerNoSuppressWrite) &&
                    (SessionDeviceType == DeviceType.BTE || SessionDeviceType == DeviceType.RIC);
            }
        }

        public bool DeviceSupportsEarpiece
        {
            get
            {
                // Same rule as SessionSupportsEarpiece, applied to the live instrument and
                // LiveDeviceType.
                return _Fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AbilityToReceiveShellKnowledgeManagerNoSuppressWrite) &&
                    (LiveDeviceType == DeviceType.BTE || LiveDeviceType == DeviceType.RIC);
            }
        }

        private void SetDeviceVentHeading()
        {
            // Starts from the discharge-port heading and tooltip, then overrides them: foam gives
            // the waxguard heading and tooltip, and custom with an occluded vent gives the
            // receiver-change ID heading but keeps the discharge-port tooltip.
            DeviceVentHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DISCHARGE_PORT);
            DeviceVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DISCHARGEPORTTOOLTIPINVALIDTHITEXTFIELD);

            // The key is tested as an EarpieceType before the cast, so a null selection or a key
            // of another type keeps the defaults.
            if (DeviceAcousticOptions.SelectedEarpiece != null &&
                DeviceAcousticOptions.SelectedEarpiece.Key is EarpieceType)
            {
                switch ((EarpieceType)DeviceAcousticOptions.SelectedEarpiece.Key)
                {
                    case EarpieceType.Foam:
                        DeviceVentHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WAXGUARD);
                        DeviceVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WAXGUARDTOOLTIPINVALIDTHITEXTFIELD);
                        break;
                    case EarpieceType.Custom:
                        // Only the heading changes here; the tooltip set above stays in place.
                        if ((ModelingVent)DeviceAcousticOptions.SelectedVent.Key == ModelingVent.Occluded)
                        {
                            DeviceVentHeading = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RECEIVER_CHANGE_ID);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a style to a coarse type: BTE, BTE3 and BTE16 give BTE; RIC, RIC_UP and RIC60 give
        /// RIC; any other style gives Custom; a null instrument gives None.
        /// </summary>
        private DeviceType GetDeviceType(IAudiologyInstrument instrument)
        {
            if (instrument == null)
            {
                return DeviceType.None;
            }
            switch (instrument.Definition.AudiologyInstrumentConfig.Style)
            {
                case Style.BTE:
                case Style.BTE3:
                case Style.BTE16:
                    return DeviceType.BTE;
                case Style.RIC:
                case Style.RIC_UP:
                case Style.RIC60:
                    return DeviceType.RIC;
                default:
                    return DeviceType.Custom;
            }
        }

        private DeviceType _sessionDeviceType;
        public DeviceType SessionDeviceType
        {
            get
            {
                return _sessionDeviceType;
            }
            set
            {
                _sessionDeviceType = value;
                RaisePropertyChanged(() => SessionDeviceType);
            }
        }

        private DeviceType _liveDeviceType;
        public DeviceType LiveDeviceType
        {
            get
            {
                return _liveDeviceType;
            }
            set
            {
                _liveDeviceType = value;
                RaisePropertyChanged(() => LiveDeviceType); 
            }
        }

        /// <summary>
        /// Cancel, back and forward are always allowed for this step, and it never waits for a
        /// forward notification or shows swap-fit progress.
        /// </summary>
        public bool CanBeCanceled
        {
            get
            {
                return true;
            }
        }

        public bool CanGoBack
        {
            get
            {
                return true;
            }
        }

        public bool CanGoForward
        {
            get
            {
                return true;
            }
        }

        public string ForwardText
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NEXT);
            }
        }

        public bool IsWaitingForGoForwardNotification
        {
            get
            {
                return false;
            }
        }

        public bool ShowSwapFitProgress
        {
            get
            {
                return false;
            }
        }

        public Side SwapFitSide
        {
            get
            {
                return _Side;
            }
        }

        public string Title
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELECTOPTIONS);
            }
        }


        /// <summary>
        /// Does nothing, because Bind and every selection change have already written this side
        /// into the wizard data.
        /// </summary>
        public void GoForward()
        {
        }

        public void Bind()
        {
            // Stays on for as long as the step is bound; UnBind turns it off again as its last
            // step.
            _Fi.AcousticOptionSideManager.SupressWriteToInstrument = true;
            // Each handler added here is removed in UnBind; calling Bind twice without UnBind
            // would attach every handler twice and run UpdateWizardData twice per event.
            DeviceAcousticOptions.AcousticSelectionChanged += DeviceAcousticOptions_AcousticSelectionChanged;
            _Fi.ReceiverChangeSideManager.ResistiveIDStateChange += ReceiverChangeSideManager_ResistiveIDStateChange;


            DeviceAcousticOptions.Bind();
            // The lists are built after the option view model is bound, so they reflect the bound
            // managers.
            DeviceAcousticOptions.BuildLists();

            // Copies the starting selection, so the wizard data holds this side's values even if
            // nothing is changed.
            UpdateWizardData();
        }

        public void UnBind()
        {
            DeviceAcousticOptions.AcousticSelectionChanged -= DeviceAcousticOptions_AcousticSelectionChanged;
            _Fi.ReceiverChangeSideManager.ResistiveIDStateChange -= ReceiverChangeSideManager_ResistiveIDStateChange;
            DeviceAcousticOptions.Unbind();
            // Suppression is cleared only after the handlers and the option view model have been
            // detached.
            _Fi.AcousticOptionSideManager.SupressWriteToInstrument = false;
        }
    }
}
