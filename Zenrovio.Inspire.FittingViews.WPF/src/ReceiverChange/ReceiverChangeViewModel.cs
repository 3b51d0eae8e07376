/*
 * Drives the receiver change dialog for both ears: it lists the receiver matrices each instrument
 * can take, tracks which sides are checked and which matrix and receiver type are picked, and on
 * OK either applies a type-only change directly or queues a matrix change with the receiver change
 * provider before choosing where navigation goes. RefreshViewModel runs from the constructor and
 * on every CurrentSide change; it rebuilds the lists, preselects the current matrix and snapshots
 * that choice for CanExecuteOk. The receiver type setters switch between custom and standard lists
 * and carry the selection across. OK and Cancel both mark the prompt as occurred for CurrentSide
 * and raise CloseCommandExecuted.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.ReceiverChange
{
    /// <summary>
    /// Exported through MEF with NonShared creation, so each import gets its own instance with its
    /// own per-side lists, snapshots and commands.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReceiverChangeViewModel : BinauralFittingViewModel
    {
        #region Private Fields

        /// <summary>
        /// Supplies IsInitial, which switches description text, side skipping, retain support and
        /// navigation targets between the initial flow and later visits, and receives
        /// NavigateToAfterDialog.
        /// </summary>
        private readonly IInitialNavigationProvider _InitialNavigationProvider;
        /// <summary>
        /// Receives queued matrix changes, retained instrument copies, the retain flag and the auto
        /// path when OK is accepted, and reports SupportsUserInterface2009 for the description
        /// text.
        /// </summary>
        private readonly IReceiverChangeProvider _ReceiverChangeProvider;

        /// <summary>
        /// Matrix read from each instrument in RefreshMatrixBySide, paired with the type the
        /// service reported; AcceptChanges compares the user's pick against it by ToString and by
        /// RICRcvrType to choose between a direct type change and a queued matrix change.
        /// </summary>
        private RICReceiverMatrix _CurrentRightMatrix;
        private RICReceiverMatrix _CurrentLeftMatrix;

        /// <summary>
        /// Receiver type the service reported at the last refresh of that side.
        /// </summary>
        private RICReceiverTypeEnum _CurrentLeftReceiverType;
        private RICReceiverTypeEnum _CurrentRightReceiverType;

        /// <summary>
        /// Services fetched in RefreshMatrix only for sides that pass its live-and-supports check;
        /// AcceptChanges calls SetReceiverType on them for type-only changes.
        /// </summary>
        private IReceiverTypeService _leftReceiverTypeService;
        private IReceiverTypeService _rightReceiverTypeService;

        /// <summary>
        /// Snapshot of the selected display entry and receiver type, taken at the end of
        /// RefreshViewModel; CanExecuteOk enables OK only when the current pick differs from it,
        /// comparing the matrix entry by reference. A side whose list did not have exactly one
        /// selected entry keeps its earlier snapshot, which is null before the first one.
        /// </summary>
        private DisplayMatrix _InitialRightMatrix;
        private DisplayMatrix _InitialLeftMatrix;
        private RICReceiverTypeEnum _InitialLeftReceiverType;
        private RICReceiverTypeEnum _InitailRightReceiverType;

        /// <summary>
        /// Created lazily by OkCommand, so it stays null until the binding first reads that
        /// property; every FireCanExecuteChanged call is guarded for that reason.
        /// </summary>
        private DelegateCommand _OkCommand;
        private DelegateCommand _CancelCommand;

        /// <summary>
        /// Backing fields for the receiver type and checkbox state; RightDisplayMatrix and
        /// LeftDisplayMatrix read the type fields directly to choose between the custom and
        /// standard lists.
        /// </summary>
        private RICReceiverTypeEnum _RightRecieverType;
        private bool _IsRightChecked;

        private bool _IsLeftChecked;
        private RICReceiverTypeEnum _LeftRecieverType;

        #endregion

        #region Constructors

        /// <summary>
        /// base(context) runs first, and RefreshViewModel then reads the per-side instruments it
        /// exposes; both providers are stored before the refresh because it uses them.
        /// </summary>
        [ImportingConstructor]
        public ReceiverChangeViewModel(
            IInitialNavigationProvider initialNavigationProvider,
            IReceiverChangeProvider receiverChangeProvider,
            IFittingViewModelContext context)
            : base(context)
        {
            _InitialNavigationProvider = initialNavigationProvider;
            _ReceiverChangeProvider = receiverChangeProvider;

            RefreshViewModel();
        }

        #endregion
        /// <summary>
        /// Rebuilds the whole view model whenever CurrentSide is raised; any other property name
        /// only passes through to the base. The names raised from inside RefreshViewModel reach
        /// this switch too, but none of them is CurrentSide.
        /// </summary>
        protected override void OnPropertyChanged (string propertyName)
        {
            base.OnPropertyChanged (propertyName);

            switch (propertyName)
            {
                case nameof(this.CurrentSide):
                    RefreshViewModel();
                    break;
            }
        }
        /// <summary>
        /// Order matters. The in-progress flags come first because list building and preselection
        /// consult them, then the lists, then the selection, then checkbox state, which needs
        /// IsRightValid and IsLeftValid from the lists. The description follows because it reads
        /// the checkbox fields, and the snapshot for CanExecuteOk is taken last so it sees the
        /// final selection and types.
        /// </summary>
        public void RefreshViewModel()
        {
            // A side with no instrument counts as not in progress.
            IsRightInProgress = _RightFI.Instrument != null ? ((IFittingMdaV1)_RightFI.Instrument.FittingMDA).ReceiverChangeInProgress : false;
            IsLeftInProgress = _LeftFI.Instrument != null ? ((IFittingMdaV1)_LeftFI.Instrument.FittingMDA).ReceiverChangeInProgress : false;

            RefreshMatrix();
            SetSelectedMatrix();

            // A side is checked only if CurrentSide includes it and it either has a non-empty list
            // or a change in progress. Example: CurrentSide Left with both lists filled gives
            // IsRightChecked false and IsLeftChecked true.
            IsRightChecked = (CurrentSide == Side.Both || CurrentSide == Side.Right) && (IsRightValid || IsRightInProgress);
            IsLeftChecked = (CurrentSide == Side.Both || CurrentSide == Side.Left) && (IsLeftValid || IsLeftInProgress);
            // Retain is preset to whatever is supported, so it starts false in the initial flow.
            RetainSettings = SupportRetainSettings;

            // Raised by name because the checkbox setters do not raise change notifications and
            // the visibility properties are computed.
            OnPropertyChanged("IsRightChecked");
            OnPropertyChanged("IsLeftChecked");
            OnPropertyChanged("IsCheckBoxVisible");
            OnPropertyChanged("IsRightCheckBoxVisible");
            OnPropertyChanged("IsLeftCheckBoxVisible");
            // Description is a plain auto-property, so it is raised explicitly once it has been
            // rebuilt.
            RefreshDescription(_InitialNavigationProvider.IsInitial);
            this.RaisePropertyChanged(() => Description);
            //Save intial  instrument Matrix
            if (LeftDisplayMatrix != null)
            {
                // The snapshot is taken only when exactly one entry is selected; with none or
                // several, the previous snapshot is kept.
                if (LeftDisplayMatrix.Count(m => m.IsSelected == true) == 1)
                {
                    _InitialLeftMatrix = LeftDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                }
            }
            if(RightDisplayMatrix != null)
            {
                if (RightDisplayMatrix.Count(m => m.IsSelected == true) == 1)
                {
                    _InitialRightMatrix = RightDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                }
            }
            //save instrument receiver type
            _InitialLeftReceiverType = LeftRecieverType;
            _InitailRightReceiverType = RightRecieverType;            
        }

        /// <summary>
        /// Only sides whose instrument exists and whose plumbing manager reports
        /// LiveAndSupportsReceiverChange get a service and new lists. Other sides keep their
        /// previous lists, which are null on the first run, so IsRightValid or IsLeftValid reads
        /// false for them. OnPropertyChanged(null) then tells bindings that every property may have
        /// changed.
        /// </summary>
        private void RefreshMatrix()
        {
            if (_RightFI.Instrument != null && _RightFI.AcousticPlumbingSideManager != null && _RightFI.AcousticPlumbingSideManager.LiveAndSupportsReceiverChange)
            {
                _rightReceiverTypeService = _RightFI.Instrument.GetInstrumentService<IReceiverTypeService>();
                RefreshMatrixBySide(Side.Right, _RightFI.Instrument, _rightReceiverTypeService);
            }
            if (_LeftFI.Instrument != null && _LeftFI.AcousticPlumbingSideManager != null && _LeftFI.AcousticPlumbingSideManager.LiveAndSupportsReceiverChange)
            {
                _leftReceiverTypeService = _LeftFI.Instrument.GetInstrumentService<IReceiverTypeService>();
                RefreshMatrixBySide(Side.Left, _LeftFI.Instrument, _leftReceiverTypeService);
            }

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Builds one side's choices: it records the current matrix and type, asks the builder for
        /// the available matrices with an in-catalog flag for each, wraps each as a DisplayMatrix
        /// and splits them into custom and standard lists. Entries of any other receiver type stay
        /// in RightMatrix or LeftMatrix but appear in neither display list.
        /// </summary>
        private void RefreshMatrixBySide(Side side, IAudiologyInstrument ai, IReceiverTypeService typeService)
        {
            // In the initial flow, a side that has already been prompted and is not mid-change is
            // skipped entirely, so its lists and current matrix stay as they were.
            if (_InitialNavigationProvider.IsInitial && 
                ((IFittingMdaV1)GetInstrument(side).Instrument.FittingMDA).ReceiverChangePromptOccurred && 
                !((IFittingMdaV1)GetInstrument(side).Instrument.FittingMDA).ReceiverChangeInProgress)
            {
                return;
            }

            //Current Inputs To GetAvailableMatrices
            int productFamilyId = ((IAudiologyIdentityMdaV1)ai.IdentityMDA).ProductFamilyId;
            Style style = (Style)((IAudiologyIdentityMdaV1)ai.IdentityMDA).StyleId;
            CircuitFeaturePackageID circuitFeaturePackage = (CircuitFeaturePackageID)((IAudiologyIdentityMdaV1)ai.IdentityMDA).CircuitFeaturePackageId;
            // Catalog id of the translation target audience, passed to the builder along with the
            // instrument identity.
            int targetAudienceCatalogId = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);

            RICReceiverTypeEnum currRcvrType = typeService.GetReceiverType();

            if (side == Side.Right)
            {
                // The current matrix pairs the configured matrix with the type the service reports
                // now; SetSelectedMatrixBySide later parses its string form to find the matching
                // entry.
                _CurrentRightMatrix = new RICReceiverMatrix(ai.Definition.AudiologyInstrumentConfig.Matrix, currRcvrType);
                _CurrentRightReceiverType = currRcvrType;
            }
            else
            {
                _CurrentLeftMatrix = new RICReceiverMatrix(ai.Definition.AudiologyInstrumentConfig.Matrix, currRcvrType);
                _CurrentLeftReceiverType = currRcvrType;
            }

            // The dictionary value is the in-catalog flag used below. The display lists keep the
            // dictionary's enumeration order, which the type setters rely on when they default to
            // the first entry.
            Dictionary<RICReceiverMatrix, bool> matrix = AudiologyInstrumentBuilder.GetAvailableRICMatrices((ProductFamily)productFamilyId, style, circuitFeaturePackage, targetAudienceCatalogId, ai.Definition.AudiologyInstrumentConfig.Matrix, currRcvrType, (int)ai.Definition.Catalog);

            List<DisplayMatrix> standardMatrix = new List<DisplayMatrix>();
            List<DisplayMatrix> customMatrix = new List<DisplayMatrix>();
            List<RICReceiverMatrix> inputList = new List<RICReceiverMatrix>();

            foreach (var item in matrix)
            {
                string displayString = item.Key.ToString();
                
                // Out-of-catalog entries stay listed but disabled, with the order hint appended
                // after a tab, so their DisplayString is no longer just the matrix string.
                if (item.Value == false) //If its not in the catalog add notification in description
                {
                    displayString = displayString + "\t" + UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChange_ChangeOrderHint);
                }

                // Every returned matrix goes into inputList regardless of its type or catalog
                // flag. AcceptChanges maps the selected display entry back to it through
                // FullString, which is built with the same ToStringWithType call that lookup uses.
                inputList.Add(item.Key);
                DisplayMatrix mtx = new DisplayMatrix()
                {
                    DisplayString = displayString,
                    IsSelected = false,
                    IsEnabled = item.Value,
                    FullString = item.Key.ToStringWithType(),
                    Gain = item.Key.Gain
                };

                //To trigger connectionns
                mtx.PropertyChanged += matrix_PropertyChanged;

                // Split matrix pickers for custom/standard RIC when supported
                if (item.Key.RICRcvrType == RICReceiverTypeEnum.CustomReceiver)
                {
                    customMatrix.Add(mtx);
                }
                else if (item.Key.RICRcvrType == RICReceiverTypeEnum.Standard)
                {
                    standardMatrix.Add(mtx);
                }
            }

            // While a change is in progress, the type the user already chose is kept; otherwise
            // the instrument's type is applied. The type is set before the lists are replaced, so
            // the setter's reselection acts on the previous refresh's lists, and the fresh lists
            // start with nothing selected until SetSelectedMatrix runs.
            if (side == Side.Right)
            {
                if (IsRightInProgress == false)
                {
                    RightRecieverType = currRcvrType;
                }

                RightMatrix = inputList;
                RightCustomDisplayMatrix = customMatrix;
                RightStandardDisplayMatrix = standardMatrix;
                
            }
            if (side == Side.Left)
            {
                if (IsLeftInProgress == false)
                {
                    LeftRecieverType = currRcvrType;
                }

                LeftMatrix = inputList;
                LeftCustomDisplayMatrix = customMatrix;
                LeftStandardDisplayMatrix = standardMatrix;                
            }
        }

        /// <summary>
        /// Handles PropertyChanged from each DisplayMatrix; before OkCommand has been read there is
        /// no command to notify.
        /// </summary>
        private void matrix_PropertyChanged(object sender, EventArgs e)
        {
            if (this._OkCommand != null)
            {
                this._OkCommand.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Preselects the instrument's current matrix on sides that have a list and no change in
        /// progress. In-progress sides keep whatever the user picked earlier.
        /// </summary>
        private void SetSelectedMatrix()
        {
            if (IsRightValid && IsRightInProgress == false)
            {
                SetSelectedMatrixBySide(Side.Right, _RightFI.Instrument);
            }
            if (IsLeftValid && IsLeftInProgress == false)
            {               
                SetSelectedMatrixBySide(Side.Left, _LeftFI.Instrument);               
            }

            OnPropertyChanged("RightMatrix");
            OnPropertyChanged("LeftMatrix");
        }

        /// <summary>
        /// Parses the current matrix string saved by RefreshMatrixBySide into a Matrix, so it can
        /// be adjusted and compared with the display strings.
        /// </summary>
        private void SetSelectedMatrixBySide(Side side, IAudiologyInstrument ai)
        {
            //Set selected matrix
            Matrix currentMatrix = new Matrix(side == Side.Right ? _CurrentRightMatrix.ToString() : _CurrentLeftMatrix.ToString());

            RICReceiverTypeEnum currRcvrType = ai.GetInstrumentService<IReceiverTypeService>().GetReceiverType();
            // For the M2 product family group, a current gain of 71 is rewritten as gain 70 with
            // output 130 before matching. For example, a current matrix with gain 71 is looked up
            // as the gain-70, output-130 entry.
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.M2 && currentMatrix.Gain == 71)
            {
                currentMatrix.Output = 130;
                currentMatrix.Gain = 70;
            }
            // might not get the right answer from the dal, so get matrix to verify
            if (currRcvrType == RICReceiverTypeEnum.ManufacturedRIC)
            {
                // A ManufacturedRIC answer is replaced by the type Corrections derives from the
                // adjusted matrix, and that derived type decides which list is shown below.
                currRcvrType = Corrections.GetReceiverTypeFromMatrix(currentMatrix);
            }
            if (side == Side.Right)
            {
                // Setting the type first switches RightDisplayMatrix to that type's list, and the
                // setter may move the selection to the closest gain. The exact DisplayString match
                // found next overrides that choice; if no entry matches, the setter's choice
                // stands.
                RightRecieverType = currRcvrType;
                DisplayMatrix rightTempMatrix = RightDisplayMatrix.SingleOrDefault(m => m.DisplayString == currentMatrix.ToString());
                if (rightTempMatrix != null)
                {
                    SwitchSelectedMatrix(RightDisplayMatrix, rightTempMatrix);
                }                
            }
            if (side == Side.Left)
            {
                // Same order as the right side: set the type first, then replace the setter's
                // selection with the exact match if one exists.
                LeftRecieverType = currRcvrType;
                DisplayMatrix leftTempMatrix = LeftDisplayMatrix.SingleOrDefault(m => m.DisplayString == currentMatrix.ToString());
                if (leftTempMatrix != null)
                {
                    SwitchSelectedMatrix(LeftDisplayMatrix, leftTempMatrix);
                }                
            }
        }

        /// <summary>
        /// Sides with an instrument form descriptionSideHelper. In the initial flow, the text
        /// depends on which sides have a change in progress, or else on which sides have choices,
        /// and a tinnitus note may be appended. Outside the initial flow, it depends on
        /// SupportsUserInterface2009 and on the level from GetInstrumentLevel.
        /// </summary>
        private void RefreshDescription(bool isInitial)
        {
            SideHelper descriptionSideHelper = new SideHelper();

            if (_LeftFI.Instrument != null)
            {
                descriptionSideHelper.Add(Side.Left);
            }

            if (_RightFI.Instrument != null)
            {
                descriptionSideHelper.Add(Side.Right);
            }                      

            if (isInitial)
            {
                Side receiverSide = GetReceiverChangeInProgress();

                // Mid-change text names the in-progress side. With instruments on both sides, the
                // both-sides wording is used only when both checkbox fields are set; a single
                // instrument always gets the single wording.
                if (receiverSide != Side.None)
                {
                    switch (descriptionSideHelper.Side)
                    {
                        case Side.Undefined:
                        case Side.None:
                        case Side.Both:
                            if (_IsRightChecked && _IsLeftChecked)
                            {
                                Description = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChange_Description_InProgressBothSides), CommonFittingDataFunctions.GetSideText(receiverSide, true));
                            }
                            else
                            {
                                Description = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChange_Description_InProgress), CommonFittingDataFunctions.GetSideText(receiverSide, true));
                            }
                            break;
                        case Side.Right:
                        case Side.Left:
                            Description = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChange_Description_InProgress), CommonFittingDataFunctions.GetSideText(receiverSide, true));
                            break;
                    }                    
                }
                else
                {
                    // With both instruments present, a side with no choices and no change in
                    // progress is dropped from the named side. Example: an empty right list with
                    // no right change turns Both into Left, which gives the single-side initial
                    // text for the left. Both stays Both when each side has choices or a change,
                    // and then the temporarily-disabled text is shown.
                    Side descriptionSide = descriptionSideHelper.Side;

                    if (descriptionSide == Side.Both && IsRightValid == false && IsRightInProgress == false)
                    {
                        descriptionSide = Side.Left;
                    }

                    if (descriptionSide == Side.Both && IsLeftValid == false && IsLeftInProgress == false)
                    {
                        descriptionSide = Side.Right;
                    }

                    switch (descriptionSide)
                    {
                        case Side.Undefined:
                        case Side.None:
                        case Side.Both:
                            Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_Adjustments_ReceiverChange_TemporarilyDisabled);
                            break;
                        case Side.Right:
                        case Side.Left:
                            Description = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChange_InitialDescriptionMultiple), CommonFittingDataFunctions.GetSideText(descriptionSide, true));
                            break;
                    }
                }

                // append tinnitus message
                if (descriptionSideHelper.SingleSideIterator.Any(side => GetInstrument(side).Instrument.SupportsTinnitusFeature()))
                {
                    Description += string.Format(CultureInfo.InvariantCulture, "  {0}", UITranslator.GetString (InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessage_TinnitusAnalysis));
                }               
            }
            else
            {
                // Outside the initial flow, the text follows the level from GetInstrumentLevel.
                // Level 0 sets Description to empty, which also drops a tinnitus note added just
                // before in the first branch.
                int level = GetInstrumentLevel(descriptionSideHelper);

                if (_ReceiverChangeProvider.SupportsUserInterface2009)
                {
                    Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AP_ReceiverChangeMessage_Pamplona);
                    
                    if (descriptionSideHelper.SingleSideIterator.Any(side => GetInstrument(side).Instrument.SupportsTinnitusFeature()))
                    {
                        Description += string.Format(CultureInfo.InvariantCulture, "  {0}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessage_TinnitusAnalysis));
                    }
                    // Level text is appended after the base message with two spaces between them;
                    // InvariantCulture only affects the format call, because the text is already
                    // translated.
                    switch (level)
                    {
                        case 1:
                            Description += string.Format(CultureInfo.InvariantCulture, "  {0}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel1_Pamplona));
                            break;
                        case 2:
                            Description += string.Format(CultureInfo.InvariantCulture, "  {0}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel2_Pamplona));
                            break;
                        case 3:
                            Description += string.Format(CultureInfo.InvariantCulture, "  {0}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel3_Pamplona));
                            break;
                        default:
                            Description = string.Empty;
                            break;
                    }
                }
                else
                {
                    // Without SupportsUserInterface2009, the level text alone becomes the
                    // description, with no tinnitus note, and level 0 leaves it empty.
                    switch (level)
                    {
                        case 1:
                            Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel1_Denmark);
                            break;
                        case 2:
                            Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel2_Denmark);
                            break;
                        case 3:
                            Description = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AD_ReceiverChangeMessageLevel3_Denmark);
                            break;
                        default:
                            Description = string.Empty;
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Combines the two in-progress flags: left alone gives Left, right alone gives Right, both
        /// give Both and neither gives None. It uses a type test, so a FittingMDA that is not
        /// IFittingMdaV1 counts as not in progress here.
        /// </summary>
        private Side GetReceiverChangeInProgress()
        {
            Side sideInProgress = Side.None;

            IAudiologyInstrument leftInstrument = _LeftFI.Instrument;
            if (leftInstrument != null && leftInstrument.FittingMDA is IFittingMdaV1 leftFitting && leftFitting.ReceiverChangeInProgress)
            {
                sideInProgress = Side.Left;
            }
            IAudiologyInstrument rightInstrument = _RightFI.Instrument;
            if (rightInstrument != null && rightInstrument.FittingMDA is IFittingMdaV1 rightFitting && rightFitting.ReceiverChangeInProgress)
            {
                sideInProgress = (sideInProgress == Side.Left) ? Side.Both : Side.Right;
            }
            return sideInProgress;
        }
        
        //see AAA-175
        private int GetInstrumentLevel(SideHelper descriptionSideHelper)
        {            
            // For each side, the checks run in the order 3, 2, 1, and any match breaks out of the
            // loop. The first side in iteration order that has one of the features therefore
            // decides the level, and a side with none lets the next side be checked. Example:
            // first side supports only ReceiverChange and second supports CanSurgicalChangeSupport
            // gives 1. With no sides, or no matching features, the result is 0.
            int level = 0;
            foreach (Side side in descriptionSideHelper.SingleSideIterator)
            {
                IAudiologyInstrument ai = GetInstrument(side).Instrument;
                //level 3
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CanSurgicalChangeSupport))
                {
                    level = 3;
                    break;
                }
                //level 2
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.WaxGuardChangeSupport)  || 
                    ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DomeChangeSupport))
                {
                    level = Math.Max(level, 2);
                    break;
                }
                //level 1
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverChange))
                {
                    level = Math.Max(level, 1);
                    break;                     
                }
            }
            return level;
        }

        /// <summary>
        /// With any side checked, AcceptChanges applies or queues the change and sets navigation,
        /// and then CurrentSide is narrowed to the checked sides, which decides the flags
        /// ClearReceiverChangeFlags sets. With no side checked, only navigation is set. The undo
        /// stacks are cleared either way before the view closes as not canceled.
        /// </summary>
        private void ExecuteOK(object parameter)
        {            
            if (IsRightChecked || IsLeftChecked)
            {
                AcceptChanges();

                if(IsRightChecked && IsLeftChecked)
                {
                    CurrentSide = Side.Both;
                }
                else
                {
                    CurrentSide = (IsRightChecked) ? Side.Right : Side.Left;
                }
            }
            else
            {
                if(_InitialNavigationProvider.IsInitial)
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.RealEarCanal;
                }
                else
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.NextForCurrentPatient;
                }
            }

            ClearReceiverChangeFlags();
            GlobalFittingData.Instance.UndoMgr.ClearStacks();
            FireCloseCommandExecuted(false);
        }

        /// <summary>
        /// Marks the prompt as occurred for each side in CurrentSide; it dereferences that side's
        /// instrument, so every side in CurrentSide must have one. RefreshMatrixBySide reads this
        /// flag in the initial flow to skip a side.
        /// </summary>
        private void ClearReceiverChangeFlags()
        {
            if (CurrentSide.IsSideIncluded(Side.Left))
            {
                ((IFittingMdaV1)_LeftFI.Instrument.FittingMDA).ReceiverChangePromptOccurred = true;
            }
            if (CurrentSide.IsSideIncluded(Side.Right))
            {
                ((IFittingMdaV1)_RightFI.Instrument.FittingMDA).ReceiverChangePromptOccurred = true;
            }
            
        }               

        /// <summary>
        /// OK is enabled only when at least one side is checked, each in-progress side has a
        /// selected entry, and either the initial-flow rule below holds or a checked side's single
        /// selected entry or its receiver type differs from the snapshot.
        /// </summary>
        private bool CanExecuteOk(object parameter)
        {
            bool hasMatrixChanged = false;
            bool _InitialHasLeftMatrixAndReceiver = false;
            bool _InitialHasRightMatrixAndReceiver = false;
            //At least one side must be selected with a valid menu item, and with at least one change on that side
            if (this.IsLeftChecked || this.IsRightChecked)
            {   
                //If In Progress with inactive sides, do not allow the matrix to be disabled
                if (this.IsLeftInProgress && this.LeftDisplayMatrix.Any(m => m.IsSelected) == false)
                {
                    return false;
                }
                if (this.IsRightInProgress && this.RightDisplayMatrix.Any(m => m.IsSelected) == false)
                {
                    return false;
                }
                //save instrument matrix if available
                if (_InitialNavigationProvider.IsInitial)
                {
                    if (_InitialLeftMatrix != null && _InitialLeftReceiverType != RICReceiverTypeEnum.ManufacturedRIC)
                    {
                        _InitialHasLeftMatrixAndReceiver = true;
                    }
                    if (_InitialRightMatrix != null && _InitailRightReceiverType != RICReceiverTypeEnum.ManufacturedRIC)
                    {
                        _InitialHasRightMatrixAndReceiver = true;
                    }
                    if (_IsLeftChecked && _IsRightChecked && _InitialHasLeftMatrixAndReceiver && _InitialHasRightMatrixAndReceiver)
                    {
                        hasMatrixChanged = true;
                    }
                    else if (_IsLeftChecked && _InitialHasLeftMatrixAndReceiver && !_IsRightChecked)
                    {
                        hasMatrixChanged = true;
                    }
                    else if (_IsRightChecked && _InitialHasRightMatrixAndReceiver && !_IsLeftChecked)
                    {
                        hasMatrixChanged = true;
                    }
                }
                //if there is no change to matrix. We will look for changes to receivers
                if (!hasMatrixChanged)
                {
                    //Check if Left Matrix independent choice is correct, if correct it checks 
                    if (this.IsLeftChecked)
                    {
                        // Only a side with exactly one selected entry is compared, and the entry
                        // is compared by reference with the snapshot object taken in
                        // RefreshViewModel.
                        if (this.LeftDisplayMatrix.Count(m => m.IsSelected == true) == 1)
                        {
                            var matrix = this.LeftDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                            if (_InitialLeftMatrix != matrix || _InitialLeftReceiverType != LeftRecieverType)
                            {
                                hasMatrixChanged = true;
                            }
                        }
                    }
                    // Check Right Matrix indp
                    if (this.IsRightChecked)
                    {
                        if (this.RightDisplayMatrix.Count(m => m.IsSelected == true) == 1)
                        {
                            var matrix = this.RightDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                            if (_InitialRightMatrix != matrix || _InitailRightReceiverType != RightRecieverType)
                            {
                                hasMatrixChanged = true;
                            }
                        }
                    }
                }
            }
            return hasMatrixChanged;
        }

        /// <summary>
        /// For each checked side, this finds the selected display entry, maps it back to a
        /// RICReceiverMatrix and compares it with the current matrix. A change of type only, with
        /// the same matrix string and no change in progress, is applied at once; anything else is
        /// queued with the provider for the update dialog. Navigation then goes to that dialog if
        /// anything was queued.
        /// </summary>
        public void AcceptChanges()
        {
            bool receiverChangeRequested = false;
            SideHelper receiverAutoPath = new SideHelper();

            // prepare instruments for retaining settings if necessary
            IAudiologyInstrument retainRightInstrument = null;
            IAudiologyInstrument retainLeftInstrument = null;
            if (_RightFI.Instrument != null)
            {
                retainRightInstrument = (IAudiologyInstrument)((ICloneable)_RightFI.Instrument).Clone();
            }
            if (_LeftFI.Instrument != null)
            {
                retainLeftInstrument = (IAudiologyInstrument)((ICloneable)_LeftFI.Instrument).Clone();
            }

            if (IsRightChecked)
            {
                if (retainRightInstrument != null)
                {                   
                    retainRightInstrument.DeserializeObject(_RightFI.Instrument.SerializeAsObject());
                }
                // grab new receiver matrix
                var matrix = RightDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                if (matrix != null)
                {
                    //get new RICReceiverMatrix from RightMatrix List
                    var newMatrix = RightMatrix.SingleOrDefault(m => m.ToStringWithType() == matrix.FullString);
                    if (newMatrix != null)
                    {
                        //Set Right Receiver custom to occluded, for renova5 and above AD_606
                        if (_InitialNavigationProvider.IsInitial && (newMatrix.RICRcvrType == RICReceiverTypeEnum.CustomReceiver))
                        {
                            // This runs before the comparison below, whichever path follows, so
                            // the side's acoustic setting is moved to occluded even when the pick
                            // is then queued for the dialog.
                            InitializeCustomRecieverRICToOccluded(_RightFI);
                        }
                        // changes in matrix or receiver from instrument
                        if (_CurrentRightMatrix.ToString() == newMatrix.ToString() && IsRightInProgress == false)
                        {
                            if (_CurrentRightMatrix.RICRcvrType != newMatrix.RICRcvrType)
                            {
                                _rightReceiverTypeService.SetReceiverType(newMatrix.RICRcvrType);
                                _RightFI.AcousticPlumbingSideManager.ChangeReceivers();
                            }
                        }
                        else
                        {
                            // need the dialog to output the correct message
                            // based on the passed matrix
                            _ReceiverChangeProvider.AddToReceiverUpdateDialog(Side.Right, IsRightInProgress ? null : _CurrentRightMatrix, newMatrix, retainRightInstrument, newMatrix.RICRcvrType);
                            receiverChangeRequested = true;
                            receiverAutoPath.Add(Side.Right);
                        }
                    }
                }
            }
            if (IsLeftChecked)
            {
                if (retainLeftInstrument != null)
                {
                    retainLeftInstrument.DeserializeObject(_LeftFI.Instrument.SerializeAsObject());
                }
                // grab new receiver matrix
                var matrix = LeftDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                if (matrix != null)
                {
                    //get new RICReceiverMatrix from LeftMatrix List
                    var newMatrix = LeftMatrix.SingleOrDefault(m => m.ToStringWithType() == matrix.FullString);
                    if (newMatrix != null)
                    {
                        //Set Left Receiver custom to occluded, for renova5 and above AD_606
                        if (_InitialNavigationProvider.IsInitial && (newMatrix.RICRcvrType == RICReceiverTypeEnum.CustomReceiver))
                        {
                            InitializeCustomRecieverRICToOccluded(_LeftFI);
                        }
                        // Same rule as the right side: apply a type-only change directly, and
                        // queue anything else.
                        if (_CurrentLeftMatrix.ToString() == newMatrix.ToString() && IsLeftInProgress == false)
                        {
                            if (_CurrentLeftMatrix.RICRcvrType != newMatrix.RICRcvrType)
                            {
                                _leftReceiverTypeService.SetReceiverType(newMatrix.RICRcvrType);
                                _LeftFI.AcousticPlumbingSideManager.ChangeReceivers();
                            }
                        }
                        else
                        {
                            // need the dialog to output the correct message
                            // based on the passed matrix
                            _ReceiverChangeProvider.AddToReceiverUpdateDialog(Side.Left, IsLeftInProgress ? null : _CurrentLeftMatrix, newMatrix, retainLeftInstrument, newMatrix.RICRcvrType);
                            receiverChangeRequested = true;
                            receiverAutoPath.Add(Side.Left);
                        }
                    }
                }
            }

            // When nothing is queued, no dialog follows; navigation goes to RealEarCanal in the
            // initial flow and to None otherwise, and the provider's retain and auto path state is
            // left untouched.
            if (!receiverChangeRequested)
            {
                if (_InitialNavigationProvider.IsInitial)
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.RealEarCanal;
                }
                else
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.None;
                }

                return;
            }

            // setup results to be returned
            _ReceiverChangeProvider.RetainSettings = this.RetainSettings;
            // With retain on, the clone of every present instrument is passed, including a side
            // that was not checked; that side's clone is the plain Clone() without the serialized
            // refresh.
            if (this.RetainSettings)
            {
                // use cloned copies for retain settings with parameters before the change
                if (retainRightInstrument != null)
                {
                    _ReceiverChangeProvider.AddToRetainSettingsInstrument(Side.Right, retainRightInstrument);
                }
                if (retainLeftInstrument != null)
                {
                    _ReceiverChangeProvider.AddToRetainSettingsInstrument(Side.Left, retainLeftInstrument);
                }
            }

            // let the provider know what to do next
            _ReceiverChangeProvider.ResetAutoPath(receiverAutoPath);

            // hit the dialog
            _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.ReceiverChangeDialog;
        }

        /// <summary>
        /// If the instrument supports SideViewMode, an OPED vent is moved to Occluded and any other
        /// vent is left alone. Otherwise, for an open-ear plumbing setup, the first available
        /// plumbing category whose name contains "Occluded" is selected, using case-sensitive
        /// matching; if there is none, nothing changes.
        /// </summary>
        private void InitializeCustomRecieverRICToOccluded(FittingInstrument _fittingInstrument)
        {
            // AD-1006 AD-1007
            if (_fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SideViewMode))
            {
                if (_fittingInstrument.AcousticOptionSideManager.SelectedAcousticOption.Vent == ModelingVent.OPED)
                {
                    _fittingInstrument.AcousticOptionSideManager.SetPosition(ModelingVent.Occluded);
                }
            }
            else if (_fittingInstrument.AcousticPlumbingSideManager.IsOpenEar)
            {
                var acousticPlumbingItemCategory = _fittingInstrument.Instrument.Model.AvailableAcousticPlumbingCategories
                    .Where(acousticPlumingItemCategory => acousticPlumingItemCategory.Name.Contains("Occluded"));
                if (acousticPlumbingItemCategory.Any())
                {
                    _fittingInstrument.AcousticPlumbingSideManager.SetSelectedAcousticPlumbingCategoryById(acousticPlumbingItemCategory.First().Id);
                }
            }
        }

        public ICommand OkCommand
        {
            get
            {
                // Created on first read with CanExecuteOk as its predicate; later re-queries come
                // from the checkbox setters and from matrix_PropertyChanged.
                return _OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK, CanExecuteOk));
            }
        }

        /// <summary>
        /// Cancel only sets navigation. In the initial flow it goes to ReceiverChangeInProgress if
        /// either side is mid-change and to RealEarCanal otherwise; outside that flow it goes to
        /// NextForCurrentPatient. It still marks the prompt for CurrentSide and closes as canceled,
        /// but unlike OK it leaves the undo stacks alone.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            // Handle navigation
            if (_InitialNavigationProvider.IsInitial)
            {
                if (IsLeftInProgress || IsRightInProgress)
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.ReceiverChangeInProgress;
                }
                else
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.RealEarCanal;
                }
            }
            else
            {
                _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.NextForCurrentPatient;
            }
            ClearReceiverChangeFlags();
            // Close the view
            FireCloseCommandExecuted(true);
        }

        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel));
            }
        }

        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// With no subscribers nothing is raised, so closing the view depends on a handler being
        /// attached.
        /// </summary>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        #region RightReceiver

        /// <summary>
        /// Changing the type switches RightDisplayMatrix between the custom and standard lists. The
        /// selected entry is read from the old list first. Unless a change is in progress, the
        /// entry in the new list with the closest gain is then selected, with the earlier entry
        /// winning ties, or the first entry if nothing was selected. Example: old gain 40 and new
        /// gains 35, 42, 50 selects 42. While in progress, the new list's selection is left
        /// unchanged.
        /// </summary>
        public RICReceiverTypeEnum RightRecieverType
        {
            get
            {
                return _RightRecieverType;
            }
            set
            {
                DisplayMatrix oldMatrix = null;
                if (RightDisplayMatrix != null && RightDisplayMatrix.Count > 0)
                {
                    oldMatrix = RightDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                }

                _RightRecieverType = value;

                if (RightDisplayMatrix != null && RightDisplayMatrix.Count > 0)
                {
                    DisplayMatrix newMatrix = null;
                    if (oldMatrix == null)
                    {
                        if (IsRightInProgress == false)
                        {
                            newMatrix = RightDisplayMatrix[0];
                        }
                    }
                    else if (IsRightInProgress == false)
                    {
                        newMatrix = RightDisplayMatrix.OrderBy(matrix => Math.Abs(matrix.Gain - oldMatrix.Gain)).First();      // found closest to base gain
                    }
                    SwitchSelectedMatrix(RightDisplayMatrix, newMatrix);
                }

                // Raises every property, which also refreshes the custom and standard flags and
                // the display list bindings.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Radio-style pair with IsRightReceiverStandard: setting either one to false selects the
        /// other type. Only the type setter does the reselection.
        /// </summary>
        public bool IsRightReceiverCustom
        {
            get
            {
                return RightRecieverType == RICReceiverTypeEnum.CustomReceiver;
            }
            set
            {
                if (value)
                {
                    RightRecieverType = RICReceiverTypeEnum.CustomReceiver;
                }
                else
                {
                    RightRecieverType = RICReceiverTypeEnum.Standard;
                }

                this.RaisePropertyChanged(() => IsRightTypeValid);
            }
        }

        public bool IsRightReceiverStandard
        {
            get
            {
                return RightRecieverType == RICReceiverTypeEnum.Standard;
            }
            set
            {
                if (value)
                {
                    RightRecieverType = RICReceiverTypeEnum.Standard;
                }
                else
                {
                    RightRecieverType = RICReceiverTypeEnum.CustomReceiver;
                }

                this.RaisePropertyChanged(() => IsRightTypeValid);
                this.RaisePropertyChanged(() => IsRightTypeSelected);
            }
        }

        /// <summary>
        /// False only when the type is neither Standard nor CustomReceiver, for example
        /// ManufacturedRIC.
        /// </summary>
        public bool IsRightTypeSelected
        {
            get
            {
                return IsRightReceiverStandard || IsRightReceiverCustom;
            }
        }

        /// <summary>
        /// Every matrix the builder returned for this side; AcceptChanges maps the selected display
        /// entry back to it through FullString.
        /// </summary>
        List<RICReceiverMatrix> RightMatrix
        {
            get;
            set;
        }

        /// <summary>
        /// Custom Receiver Matrix list
        /// </summary>
        public List<DisplayMatrix> RightCustomDisplayMatrix { get; set; }

        /// <summary>
        /// Standard Receiver Matrix list
        /// </summary>
        public List<DisplayMatrix> RightStandardDisplayMatrix { get; set; }

        /// <summary>
        /// Current recOption list based on receiver type
        /// </summary>
        public List<DisplayMatrix> RightDisplayMatrix
        {
            get
            {
                // Reads the backing field, so the list follows the type at once, even inside the
                // setter. Any type other than CustomReceiver shows the standard list.
                return (_RightRecieverType == RICReceiverTypeEnum.CustomReceiver) ? RightCustomDisplayMatrix : RightStandardDisplayMatrix;
            }
        }

        public bool IsRightValid
        {
            get
            {
                // False when the side was never refreshed (its lists are null) or when the list
                // for the current type is empty; it drives checkbox defaults, visibility,
                // preselection and the description.
                return RightDisplayMatrix != null && RightDisplayMatrix.Count > 0;
            }
        }

        public bool IsRightTypeValid
        {
            get
            {
                return IsRightValid && (IsRightReceiverCustom || IsRightReceiverStandard);
            }
        }

        public bool IsRightChecked
        {
            get
            {
                return _IsRightChecked;
            }
            set
            {
                // No PropertyChanged is raised here; RefreshViewModel raises it by name, and this
                // setter only re-queries the OK command.
                _IsRightChecked = value;
                if (this._OkCommand != null)
                {
                    this._OkCommand.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Set from the instrument's ReceiverChangeInProgress at each refresh; list building,
        /// preselection, OK enabling, the dialog queue and Cancel navigation all read it.
        /// </summary>
        public bool IsRightInProgress
        {
            get;
            set;
        }

        #endregion

        #region LeftReceiver
        /// <summary>
        /// Same radio-style pair as on the right side, driving LeftRecieverType.
        /// </summary>
        public bool IsLeftReceiverCustom
        {
            get
            {
                return LeftRecieverType == RICReceiverTypeEnum.CustomReceiver;
            }
            set
            {
                if (value)
                {
                    LeftRecieverType = RICReceiverTypeEnum.CustomReceiver;
                }
                else
                {
                    LeftRecieverType = RICReceiverTypeEnum.Standard;
                }

                this.RaisePropertyChanged(() => IsLeftTypeValid);
            }
        }

        public bool IsLeftReceiverStandard
        {
            get
            {
                return LeftRecieverType == RICReceiverTypeEnum.Standard;
            }
            set
            {
                if (value)
                {
                    LeftRecieverType = RICReceiverTypeEnum.Standard;
                }
                else
                {
                    LeftRecieverType = RICReceiverTypeEnum.CustomReceiver;
                }

                this.RaisePropertyChanged(() => IsLeftTypeValid);
                this.RaisePropertyChanged(() => IsLeftTypeSelected);
            }
        }

        public bool IsLeftTypeSelected
        {
            get
            {
                return IsLeftReceiverStandard || IsLeftReceiverCustom;
            }
        }

        /// <summary>
        /// Left counterpart of RightMatrix, used the same way by AcceptChanges.
        /// </summary>
        List<RICReceiverMatrix> LeftMatrix
        {
            get;
            set;
        }

        /// <summary>
        /// Custom Receiver Matrix list
        /// </summary>
        public List<DisplayMatrix> LeftCustomDisplayMatrix { get; set; }

        /// <summary>
        /// Standard Receiver Matrix list
        /// </summary>
        public List<DisplayMatrix> LeftStandardDisplayMatrix { get; set; }

        /// <summary>
        /// Current recOption list based on receiver type
        /// </summary>
        public List<DisplayMatrix> LeftDisplayMatrix
        {
            get
            {
                return (_LeftRecieverType == RICReceiverTypeEnum.CustomReceiver) ? LeftCustomDisplayMatrix : LeftStandardDisplayMatrix;
            }
        }

        public bool IsLeftValid
        {
            get
            {
                return LeftDisplayMatrix != null && LeftDisplayMatrix.Count > 0;
            }
        }

        public bool IsLeftTypeValid
        {
            get
            {
                return IsLeftValid && (IsLeftReceiverCustom || IsLeftReceiverStandard);
            }
        }

        //current checkbox status
        public bool IsLeftChecked
        {
            get
            {
                return _IsLeftChecked;
            }
            set
            {
                // As with IsRightChecked, only the OK command's CanExecute is re-queried here.
                _IsLeftChecked = value;
                if (this._OkCommand != null)
                {
                    this._OkCommand.FireCanExecuteChanged();
                }
            }
        }

        public bool IsLeftInProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Mirrors RightRecieverType, except that when an entry was already selected, the
        /// closest-gain entry is selected even while a left change is in progress.
        /// </summary>
        public RICReceiverTypeEnum LeftRecieverType
        {
            get
            {
                return _LeftRecieverType;
            }
            set
            {
                DisplayMatrix oldMatrix = null;
                if (LeftDisplayMatrix != null && LeftDisplayMatrix.Count > 0)
                {
                    oldMatrix = LeftDisplayMatrix.SingleOrDefault(m => m.IsSelected == true);
                }

                _LeftRecieverType = value;

                if (LeftDisplayMatrix != null && LeftDisplayMatrix.Count > 0)
                {
                    DisplayMatrix newMatrix = null;
                    if (oldMatrix == null)
                    {
                        if (IsLeftInProgress == false)
                        {
                            newMatrix = LeftDisplayMatrix[0];
                        }
                    }
                    else
                    {
                        newMatrix = LeftDisplayMatrix.OrderBy(matrix => Math.Abs(matrix.Gain - oldMatrix.Gain)).First();      // found closest to base gain
                    }
                    SwitchSelectedMatrix(LeftDisplayMatrix, newMatrix);
                }

                OnPropertyChanged(null);
            }
        }
        #endregion

        #region CommonSidesReceiver
        /// <summary>
        /// The per-side checkboxes show only when both sides have choices. An in-progress side
        /// hides its own checkbox, so that side keeps the value RefreshViewModel set.
        /// </summary>
        public bool IsCheckBoxVisible
        {
            get
            {
                return IsRightValid && IsLeftValid;
            }
        }

        public bool IsRightCheckBoxVisible
        {
            get
            {
                return IsCheckBoxVisible && IsRightInProgress == false;
            }
        }

        public bool IsLeftCheckBoxVisible
        {
            get
            {
                return IsCheckBoxVisible && IsLeftInProgress == false;
            }
        }

        public string Description
        {
            get;
            set;
        }


        public bool SupportRetainSettings
        {
            get
            {
                return CheckIfRetainSettingsSupported();
            }
        }

        /// <summary>
        /// Evaluated on every read: false in the initial flow; otherwise true if either present
        /// instrument supports RealEarCanalMeasures.
        /// </summary>
        private bool CheckIfRetainSettingsSupported()
        {
            // not supported for initial fitting
            if (_InitialNavigationProvider.IsInitial)
            {
                return false;
            }
            // anyone with the feature
            if (_RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarCanalMeasures))
            {
                return true;
            }
            if (_LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarCanalMeasures))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preset from SupportRetainSettings on each refresh and then bound to the view;
        /// AcceptChanges copies it to the provider only when a change is queued.
        /// </summary>
        public bool RetainSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the other entries only when the selection belongs to the list, and then selects
        /// it; a null selection changes nothing.
        /// </summary>
        private void SwitchSelectedMatrix(List<DisplayMatrix> list, DisplayMatrix selection)
        {
            if (selection != null)
            {
                if (list.Contains(selection))
                {
                    foreach (var item in list)
                    {
                        item.IsSelected = false;
                    }
                }

                selection.IsSelected = true;
            }
        }

        //Loads correct image based on productValue
        public Uri ReceiverChangeImage 
        {
            // Evaluated on each read: it uses the default image unless either present instrument
            // supports the DiamondCase feature. It reads the instruments through ViewModelContext
            // rather than the per-side fields.
            get
            {
                //Default image
                Uri imageUri = new Uri("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/ReceiverChange/Images/RenoRicReceiverChange.png");
                //Get Both Instrument
                IAudiologyInstrument leftinstrument = ViewModelContext.LeftInstrument.Instrument;
                IAudiologyInstrument rightinstrument = ViewModelContext.RightInstrument.Instrument;
                //If Instrument is Diamond Case and one of the device is supporting diamond case, Show DiamondCase Receiver Change path
                if ((leftinstrument != null && leftinstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DiamondCase)) ||
                (rightinstrument != null && rightinstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DiamondCase)))
                {
                    imageUri = new Uri("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/ReceiverChange/Images/DiamondCaseReceiverChange.png");
                }

                return imageUri;
            }
        }
        #endregion
    }
}
