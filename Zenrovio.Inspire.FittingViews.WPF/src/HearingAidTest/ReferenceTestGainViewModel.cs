/*
 * Turns the user's reference test gain choices into writes on the hearing instruments. The choices
 * are a compression of 1:1 or 3:1 per ear and a test mode of omni, directional, telecoil or
 * telecoil mix. Compression is kept per ear in _referenceGainCompressionMap and written to the
 * GLoud adjustment of every channel in memory 0. A mode choice switches the current memory through
 * CurrentMemoryIndexProvider: with four memories each mode has its own memory (0 to 3), and with
 * fewer memories the modes share memory 0 or 1 and instead set Directionality, the coil
 * environment and EnableMT. SetActive subscribes to memory index changes and gain adjustment
 * events, SetInactive removes them, and each memory change rebuilds GainAdjustmentViewModel.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// Exported to MEF as NonShared, so each import gets its own instance with its own compression
    /// map and mode check states.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReferenceTestGainViewModel : AdjustmentFittingViewModel, IDisposable
    {
        /// <summary>
        /// Memories of the side that is current at construction; only their count is used, to
        /// derive NumberOfMemories.
        /// </summary>
        private List<IMemory> _memories;

        /// <summary>
        /// MEF sets this import after the importing constructor has run, so it is still null in the
        /// constructor. It must be set before SetActive, GetGainAdjustment or any mode setter that
        /// switches memory.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        /// <summary>
        /// Holds the last chosen compression for each ear, keyed only by Left and Right and never
        /// by Both. The getters index it by CurrentSide except when CurrentSide is Both, which they
        /// handle apart.
        /// </summary>
        private Dictionary<Side, ReferenceGainCompression> _referenceGainCompressionMap = new Dictionary<Side, ReferenceGainCompression>();
        [ImportingConstructor]
        public ReferenceTestGainViewModel(IFittingViewModelContext context) :  base(context)
        {
            // Both ears start at 1:1 in the map only, and nothing is written to the instruments
            // here. Because SetReferenceGainCompression compares against the map, a later 1:1
            // request for an ear is skipped and leaves that ear's GLoud positions as the device
            // has them.
            _referenceGainCompressionMap[Side.Left] = ReferenceGainCompression.OneToOne;
            _referenceGainCompressionMap[Side.Right] = ReferenceGainCompression.OneToOne;
            // Set through the backing field, so construction neither switches memory nor raises
            // PropertyChanged.
            _isOmniChecked = true;
            _memories = GetInstrument(CurrentSide).Instrument.Memories.ToList();
            // Capped at four. For example, six memories give 4, two give 2 and three give 3. The
            // text getters only handle 4, 2 and 1, and a count of 3 takes the non-four branch in
            // the mode setters.
            NumberOfMemories = Math.Min(4,_memories.Count);
        }

        /// <summary>
        /// Subscribes to memory changes and to the gain adjustment of each side, then builds a
        /// fresh gain view model and re-raises the compression properties before handing over to
        /// the base class.
        /// </summary>
        protected override void SetActive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            // Resolved for the memory that is current at activation; a null result, when that side
            // has no instrument, skips the subscription.
            var IAdjustmentLeft = GetGainAdjustment(Side.Left);
            if (IAdjustmentLeft != null)
            {
                // Each attempted position change re-raises LeftGainText so that the shown
                // performance string follows the slider.
                IAdjustmentLeft.PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(leftGainAdj_PositionChangeAttempted);
            }
            var IAdjustmentRight = GetGainAdjustment(Side.Right);
            if (IAdjustmentRight != null)
            {
                IAdjustmentRight.PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(rightGainAdj_PositionChangeAttempted);
            }
            RefreshAdjustmentViewModels();    
            RefreshCompressionProperties();
            base.SetActive();
        }
      
        /// <summary>
        /// Mirrors SetActive. A newly constructed delegate with the same target and method compares
        /// equal, so -= removes the handler that SetActive added.
        /// </summary>
        protected override void SetInactive()
        {
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            var IAdjustmentLeft = GetGainAdjustment(Side.Left);
            if (IAdjustmentLeft != null)
            {
                IAdjustmentLeft.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(leftGainAdj_PositionChangeAttempted);
            }
            var IAdjustmentRight = GetGainAdjustment(Side.Right);
            if (IAdjustmentRight != null)
            {
                IAdjustmentRight.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(rightGainAdj_PositionChangeAttempted);
            }
            base.SetInactive();
        }

        /// <summary>
        /// Disposes the previous gain view model before replacing it. This runs on activation, on a
        /// side change and on a memory change, so each of those builds a new one for the current
        /// memory index.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            if (GainAdjustmentViewModel != null)
            {
                GainAdjustmentViewModel.Dispose();
            }
            // The new view model is bound to the memory index that is current at the time of this
            // call; a later memory change relies on the memory change handler calling this again.
            GainAdjustmentViewModel = ReferenceTestGainAdjustmentViewModel.CreateVM(_LeftFI, _RightFI, CurrentSide, CurrentMemoryIndexProvider.CurrentMemoryIndex, _FittingViewModelContext.BinauralTransactionManager);
            RaisePropertyChanged(() => GainAdjustmentViewModel);
        }

        /// <summary>
        /// The compression check states combine the ears when CurrentSide is Both, and the enabled
        /// flags loop over the single sides of CurrentSide, so all of them are re-raised before the
        /// base class handles the change.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            RefreshCompressionProperties();
            RefreshAdjustmentViewModels();
            RaisePropertyChanged(() => IsOmniEnabled);
            RaisePropertyChanged(() => IsDirectionalEnabled);
            RaisePropertyChanged(() => IsTelecoilEnabled);
            RaisePropertyChanged(() => IsTelecoilMTEnabled);
            base.OnSideChanged(e);
        }
    
        /// <summary>
        /// The text is the performance string of the left gain adjustment, or empty when that side
        /// has no instrument.
        /// </summary>
        public string LeftGainText
        {
            get { return GetGainLabel(Side.Left); }
        }

        public string RightGainText
        {
            get { return GetGainLabel(Side.Right); }
        }

        /// <summary>
        /// Read from the instrument on each get, so it only updates in the UI when RefreshRTG
        /// raises it.
        /// </summary>
        public string LeftRTGLabel
        {
            get { return GetRTGLabel(Side.Left); }
        }

        public string RightRTGLabel
        {
            get { return GetRTGLabel(Side.Right); }
        }

        private string GetGainLabel(Side side)
        {
            var IAdjustment = GetGainAdjustment(side);
            return IAdjustment != null ? IAdjustment.PerformanceString : string.Empty;
        }

        /// <summary>
        /// Prefers the volume control manager's gain adjustment. When that is null, it falls back
        /// to the "VirtualVolumeControl" adjustment of the current memory. It returns null only
        /// when the side has no instrument.
        /// </summary>
        private IAdjustment GetGainAdjustment(Side side)
        {
            IAudiologyInstrument audiologyInstrument = GetAudiologyInstrument(side);
            if (audiologyInstrument == null)
            {
                return null;
            }
            else if (audiologyInstrument.VolumeControlManager.GainAdjustment == null)
            {
                IAdjustment result = audiologyInstrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex).Adjustments["VirtualVolumeControl"];
                return result;
            }

            else
            {
                return audiologyInstrument.VolumeControlManager.GainAdjustment;
            }
        }

        /// <summary>
        /// Builds "title: value units". The "0" format rounds the gain to a whole number in the
        /// current culture, so 42.6 shows as 43. It returns empty when the instrument is not an
        /// HIAInstrument.
        /// </summary>
        private string GetRTGLabel(Side side)
        {
            HIAInstrument HIAInstrument = GetAudiologyInstrument(side) as HIAInstrument;
            if (HIAInstrument != null)
            {
                string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleRTG);
                string value = HIAInstrument.ReferenceTestGain.ToString("0", CultureInfo.CurrentCulture);
                string units = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dBSpl);
                return title + ": " + value + " " + units;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Public because nothing in this class raises the RTG labels on its own; callers invoke it
        /// after the reference test gain changes.
        /// </summary>
        public void RefreshRTG()
        {
            RaisePropertyChanged(() => RightRTGLabel);
            RaisePropertyChanged(() => LeftRTGLabel);
        }

        #region Compression

        /// <summary>
        /// The setter acts only when the value differs from the map. It then re-raises all
        /// compression properties, since a change to one ear can flip the combined Both results.
        /// </summary>
        public ReferenceGainCompression LeftCompression
        {
            get { return _referenceGainCompressionMap[Side.Left]; }
            // The comparison and the write both use the left ear only.
            set
            {
                if (_referenceGainCompressionMap[Side.Left]!=value)
                {
                    SetReferenceGainCompression(Side.Left, value);
                    RefreshCompressionProperties();
                }          
            }
        }

        /// <summary>
        /// Same as LeftCompression, but for the right ear's map entry and instrument.
        /// </summary>
        public ReferenceGainCompression RightCompression
        {
            get { return _referenceGainCompressionMap[Side.Right]; }

            set
            {
                if (_referenceGainCompressionMap[Side.Right] != value)
                {
                    SetReferenceGainCompression(Side.Right, value);
                    RefreshCompressionProperties();
                }
            }
        }

        /// <summary>
        /// With Both selected this is true if either ear is 1:1. So with Left at 1:1 and Right at
        /// 3:1, both IsOneToOneChecked and IsThreeToOneChecked read true.
        /// </summary>
        public bool IsOneToOneChecked
        {
            get
            {
                if (CurrentSide == Side.Both)
                {
                    return _referenceGainCompressionMap[Side.Left]==ReferenceGainCompression.OneToOne || _referenceGainCompressionMap[Side.Right] == ReferenceGainCompression.OneToOne;
                }
                else
                {
                    return _referenceGainCompressionMap[CurrentSide] == ReferenceGainCompression.OneToOne;
                }
            }
            // The assigned value is not read: any write, true or false, applies 1:1 to the current
            // side, which means both ears when CurrentSide is Both.
            set
            {
                SetReferenceGainCompression(CurrentSide, ReferenceGainCompression.OneToOne);
                RefreshCompressionProperties();
            }
        }

        /// <summary>
        /// Same combining rule as IsOneToOneChecked, but testing for 3:1.
        /// </summary>
        public bool IsThreeToOneChecked
        {
            get
            {
                if (CurrentSide == Side.Both)
                {
                    return _referenceGainCompressionMap[Side.Left] == ReferenceGainCompression.ThreeToOne || _referenceGainCompressionMap[Side.Right] == ReferenceGainCompression.ThreeToOne;
                }
                else
                {
                    return _referenceGainCompressionMap[CurrentSide] == ReferenceGainCompression.ThreeToOne;
                }
            }
            // As with IsOneToOneChecked, the value is ignored and every write applies 3:1 to the
            // current side.
            set
            {
                SetReferenceGainCompression(CurrentSide, ReferenceGainCompression.ThreeToOne);
                RefreshCompressionProperties();
            }
        }
        /// <summary>
        /// True only while memory index 0 is current; it is re-raised by the memory change handler.
        /// </summary>
        public bool IsMemoryOneCurrentMemory
        {
            get
            {
                 return CurrentMemoryIndexProvider.CurrentMemoryIndex ==0;              
            }
        }
        private void RefreshCompressionProperties()
        {
            RaisePropertyChanged(() => RightCompression);
            RaisePropertyChanged(() => LeftCompression);
            RaisePropertyChanged(() => IsOneToOneChecked);
            RaisePropertyChanged(() => IsThreeToOneChecked);
        }

        /// <summary>
        /// Both expands to Left and Right through SingleSideIterator, and each ear is handled on
        /// its own. An ear already at the requested value is skipped entirely. The map is updated
        /// even when the side has no instrument, so the map and the device can then differ.
        /// </summary>
        private void SetReferenceGainCompression(Side side, ReferenceGainCompression compression)
        { 
            foreach (Side single in new SideHelper(side).SingleSideIterator)
            {
                if (_referenceGainCompressionMap[single] != compression)
                {
                    _referenceGainCompressionMap[single] = compression;
                    // GLoud position 0 stands for 1:1 and 100 for 3:1; there is no other value.
                    int glow_Value = compression == ReferenceGainCompression.OneToOne ? 0 : 100;
                    IAudiologyInstrument AudiologyInstrument = GetAudiologyInstrument(single);
                    if (AudiologyInstrument != null)
                    {
                        // The using block groups all channel writes into one adjustment change
                        // transaction and ends it even if a write throws.
                        using (AudiologyInstrument.BeginAdjustmentChangeTransaction())
                        {
                            // Always memory 0, the omni memory, whatever memory is current. So
                            // compression takes effect there even while directional or telecoil is
                            // selected.
                            foreach (IChannel channel in AudiologyInstrument.GetMemory(OMNI_POSITION).Channels)
                            {
                                // A direct cast: a GLoud adjustment that is not an
                                // IPositionAdjustment throws here, inside the transaction.
                                IPositionAdjustment adjust = (IPositionAdjustment)channel.Adjustments["GLoud"];
                                adjust.Position = glow_Value;
                            }
                        }
                    }
                }       
            } 
        }

        #endregion
        #region Omni

        private bool _isOmniChecked;
        /// <summary>
        /// Memory index of the omni mode, also used as the memory that holds compression.
        /// </summary>
        private const int OMNI_POSITION = 0;
        private const int DIRECTIONAL_POSITION = 1;
        /// <summary>
        /// Only a change to true acts. Unchecking just records the state and raises the change.
        /// Unlike the other modes, omni does not force compression to 1:1.
        /// </summary>
        public bool IsOmniChecked
        {
            get
            {
                return _isOmniChecked;
            }
            set
            {
                if (_isOmniChecked != value)
                {
                    _isOmniChecked = value;

                    RaisePropertyChanged(() => IsOmniChecked);

                    if (value)
                    {
                        // Switches to memory 0; this returns at once if memory 0 is already
                        // current.
                        SetReferenceGainMemory(OMNI_POSITION);
                        // With one or two memories, directional shares memory 0, so Directionality
                        // is set back to Omni. This happens only when some current side supports
                        // directional.
                        if (NumberOfMemories == 1 || NumberOfMemories == 2)
                        {
                            if (IsDirectionalEnabled)
                            {
                                SetReferenceGainMemoryAdjustment(OMNI_POSITION, "Directionality", (int)Directionality.Omni);
                            }
                        }
                    }            
                }
            }
        }

        /// <summary>
        /// Always true; it is raised on a side change only to keep the bindings in step.
        /// </summary>
        public bool IsOmniEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Chooses the string key by memory count. Counts other than 4, 2 and 1 give an empty
        /// tooltip.
        /// </summary>
        public string OmniTooltip
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_omni_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Omni);
                    return default_omni_tooltip;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_omni_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Omni_OnlyTwoMemory);
                    return default_omni_tooltip;
                }
                else if (NumberOfMemories == 1)
                {
                    var default_omni_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Omni_OneMemory);
                    return default_omni_tooltip;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same memory count split as OmniTooltip and returns empty for any other count.
        /// </summary>
        public string OmniText
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_omni_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Reference_Test_Format_ChargeReferenceTest_Omni);
                    return default_omni_text;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_omni_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TwoMemory_Reference_Test_Format_ChargeReferenceTest_Omni);
                    return default_omni_text;
                }
                else if (NumberOfMemories == 1)
                {
                    var default_omni_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.OneMemory_Reference_Test_Format_ChargeReferenceTest_Omni);
                    return default_omni_text;
                }
                return string.Empty;
            }
        }
        #endregion
        #region Directional
        private bool _isDirectionalChecked;

        /// <summary>
        /// A change to true forces 1:1 and then selects directional. With four memories it moves to
        /// memory 1. With fewer, it stays on memory 0 and sets Directionality to Directional for
        /// each single side of CurrentSide.
        /// </summary>
        public bool IsDirectionalChecked
        {
            get
            {
                return _isDirectionalChecked;
            }
            set
            {
                if (_isDirectionalChecked != value)
                {
                    _isDirectionalChecked = value;

                    RaisePropertyChanged(() => IsDirectionalChecked);

                    // Directional, Telecoil and Telecoil mix all force both ears to 1:1 before
                    // switching memory. Each compression setter writes its own ear.
                    if (value)
                    {
                        // Each setter skips an ear that is already 1:1 and re-raises the
                        // compression properties.
                        RightCompression = ReferenceGainCompression.OneToOne;
                        LeftCompression = ReferenceGainCompression.OneToOne;
                        if (NumberOfMemories == 4)
                        {
                            SetReferenceGainMemory(1);
                        }
                        else
                        {
                            SetReferenceGainMemory(OMNI_POSITION);
                            // This runs after the memory switch, and it writes to memory 0 by
                            // index whichever memory is current.
                            SetReferenceGainMemoryAdjustment(OMNI_POSITION, "Directionality", (int)Directionality.Directional);
                       }
                    }
                }
            }
        }
        /// <summary>
        /// True if any single side of CurrentSide has the Directional circuit feature; with Both,
        /// one ear is enough.
        /// </summary>
        public bool IsDirectionalEnabled
        {
            get
            {
                return IsDirectionalSupported();
            }
        }
        /// <summary>
        /// Chooses the string key by memory count 4, 2 or 1, and is otherwise empty.
        /// </summary>
        public string DirectionalTooltip
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_directional_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Directional);
                    return default_directional_tooltip;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_directional_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Directional_OnlyTwoMemory);
                    return default_directional_tooltip;
                }
                else if (NumberOfMemories == 1)
                {
                    var default_directional_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Directional_OneMemory);
                    return default_directional_tooltip;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same memory count split as DirectionalTooltip.
        /// </summary>
        public string DirectionalText
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_directional_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Reference_Test_Format_ChargeReferenceTest_Directional);
                    return default_directional_text;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_directional_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TwoMemory_Reference_Test_Format_ChargeReferenceTest_Directional);
                    return default_directional_text;
                }
                else if (NumberOfMemories == 1)
                {
                    var default_directional_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.OneMemory_Reference_Test_Format_ChargeReferenceTest_Directional);
                    return default_directional_text;
                }
                return string.Empty;
            }
        }
        #endregion
        #region Insert

        #region Normal Telecoil

        private bool _isTelecoilChecked;

        /// <summary>
        /// Forces 1:1 and then selects telecoil. With four memories it moves to memory 2. Otherwise
        /// it moves to memory 1, sets that memory's environment to an induction coil and sets
        /// EnableMT to Normal.
        /// </summary>
        public bool IsTelecoilChecked
        {
            get
            {
                return _isTelecoilChecked;
            }
            set
            {
                if (_isTelecoilChecked != value)
                {
                    _isTelecoilChecked = value;

                    RaisePropertyChanged(() => IsTelecoilChecked);

                    if (value)
                    {
                        RightCompression = ReferenceGainCompression.OneToOne;
                        LeftCompression = ReferenceGainCompression.OneToOne;
                        if (NumberOfMemories == 4)
                        {
                            SetReferenceGainMemory(2);
                        }
                        else
                        {
                            SetReferenceGainMemory(1);
                            // The environment is set before EnableMT is written to the same
                            // memory.
                            SetReferenceGainMemoryEnvironmentToInductionCoil(1);
                            SetReferenceGainMemoryAdjustment(1, "EnableMT", (int)TelecoilMode.Normal);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when any current side supports autocoil or telecoil. Because autocoil needs exactly
        /// two memories and telecoil more than two, one memory makes this false.
        /// </summary>
        public bool IsTelecoilEnabled
        {
            get
            {
                return IsAutocoilSupported() || IsTelecoilSupported();
 
            }
        }

        /// <summary>
        /// There is no one-memory case, so one memory gives an empty tooltip. With two memories,
        /// the word autocoil or telecoil is chosen first.
        /// </summary>
        public string TelecoilTooltip
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_directional_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_Telecoil);
                    return default_directional_tooltip;
                }
                else if (NumberOfMemories == 2)
                {
                    var telecoilCoil = IsAutocoilSupported()
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Autocoil)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Telecoil);
                    // The chosen coil word fills the placeholder of the localized format string,
                    // formatted with the current culture.
                    var default_directional_tooltip = string.Format(CultureInfo.CurrentCulture,
                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Change_Omni_To_Both_Sides), telecoilCoil);
                    return default_directional_tooltip;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// As with the tooltip, only four and two memories have text.
        /// </summary>
        public string TelecoilText
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_telecoil_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Reference_Test_Format_ChargeReferenceTest_Telecoil);
                    return default_telecoil_text;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_directional_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TwoMemory_Reference_Test_Format_ChargeReferenceTest_Telecoil);
                    return default_directional_text;
                }
                return string.Empty;
            }
        }


        #endregion
        #region Telecoil Multitone

        private bool _isTelecoilMTChecked;

        /// <summary>
        /// Works like IsTelecoilChecked but selects the telecoil mix: memory 3 with four memories,
        /// or memory 1 with the coil environment and EnableMT set to Multitone.
        /// </summary>
        public bool IsTelecoilMTChecked
        {
            get
            {
                return _isTelecoilMTChecked;
            }
            set
            {
                if (_isTelecoilMTChecked != value)
                {
                    _isTelecoilMTChecked = value;

                    RaisePropertyChanged(() => IsTelecoilMTChecked);

                    if (value)
                    {
                        RightCompression = ReferenceGainCompression.OneToOne;
                        LeftCompression = ReferenceGainCompression.OneToOne;
                        if (NumberOfMemories == 4)
                        {
                            SetReferenceGainMemory(3);
                        }
                        else
                        {
                            SetReferenceGainMemory(1);
                            SetReferenceGainMemoryEnvironmentToInductionCoil(1);
                            SetReferenceGainMemoryAdjustment(1, "EnableMT", (int)TelecoilMode.Multitone);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same support test as IsTelecoilEnabled, so the normal and mix options are
        /// enabled together.
        /// </summary>
        public bool IsTelecoilMTEnabled
        {
            get
            {
                return IsAutocoilSupported() || IsTelecoilSupported();

            }
        }

        /// <summary>
        /// With two memories it composes the mix variant of the format string around the autocoil
        /// or telecoil word; other counts except four give empty.
        /// </summary>
        public string TelecoilMTTooltip
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_directional_tooltip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_ChargeReferenceTest_TelecoilMT);
                    return default_directional_tooltip;
                }
                else if (NumberOfMemories == 2)
                {
                    var telecoilCoil = IsAutocoilSupported()
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Autocoil)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Telecoil);
                    var default_directional_tooltip = string.Format(CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tooltip_Reference_Test_Format_Change_Omni_To_Both_Sides_With_Telecoil_Mix), telecoilCoil);
                   
                    return default_directional_tooltip;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only four and two memories have text.
        /// </summary>
        public string TelecoilMTText
        {
            get
            {
                if (NumberOfMemories == 4)
                {
                    var default_telecoil_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Reference_Test_Format_ChargeReferenceTest_TelecoilMT);
                    return default_telecoil_text;
                }
                else if (NumberOfMemories == 2)
                {
                    var default_directional_text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TwoMemory_Reference_Test_Format_ChargeReferenceTest_TelecoilMT);
                    return default_directional_text;
                }
                return string.Empty;
            }
        }
        #endregion
        #endregion



        #region Preset
        /// <summary>
        /// If IsOmniChecked is already true, its setter does nothing, so no memory switch happens.
        /// The compression setters then write only the ears that are not already 1:1.
        /// </summary>
        public void ResetPreset()
        {
            IsOmniChecked = true;
            LeftCompression = ReferenceGainCompression.OneToOne;
            RightCompression = ReferenceGainCompression.OneToOne;
        }
        #endregion Preset

    
        /// <summary>
        /// Returns at once when the requested memory is already current. Otherwise it keeps
        /// CurrentSide and reassigns it after the mediated switch, so the side stays as it was
        /// before the switch.
        /// </summary>
        public void SetReferenceGainMemory(int memoryIndex)
        {
            if (memoryIndex == CurrentMemoryIndexProvider.CurrentMemoryIndex)
            {
                return;
            }
            Side currentSide = CurrentSide;
            CurrentMemoryIndexProvider.SetCurrentMemoryIndexWithMediation(memoryIndex);
            CurrentSide = currentSide;
        }

        /// <summary>
        /// Writes the position to the named adjustment of the given memory for each single side of
        /// CurrentSide. An adjustment that comes back null is skipped.
        /// </summary>
        public void SetReferenceGainMemoryAdjustment(int memoryIndex, string adjustmentName, int position)
        {
            SideHelper sideHelper = new SideHelper(CurrentSide);
            foreach (Side side in sideHelper.SingleSideIterator)
            {
                IMemoryAdjustment adjustment = GetInstrument(side).Instrument.GetMemory(memoryIndex).Adjustments[adjustmentName];

                if (adjustment != null)
                {
                    adjustment.Position = position;
                }
            }
        }

        /// <summary>
        /// For each single side of CurrentSide, Coil_VCT is used when that memory lists it,
        /// otherwise Coil_T, and otherwise nothing changes. A null memory is skipped.
        /// </summary>
        public void SetReferenceGainMemoryEnvironmentToInductionCoil(int memoryIndex)
        {
            {
                SideHelper sideHelper = new SideHelper(CurrentSide);
                foreach (Side side in sideHelper.SingleSideIterator)
                {
                    IMemory memory = GetInstrument(side).Instrument.GetMemory(memoryIndex);

                    if (memory != null)
                    {
                        EnvironmentItem[] environments = memory.GetEnvironmentList();

                        // Set only by the VC-T pass, so the T-coil pass runs only when VC-T was
                        // not found.
                        bool inductionLoopSet = false;

                        foreach (EnvironmentItem environment in environments)
                        {
                            // Try to use VC-T if it is available
                            if (environment.MemoryEnvironment == MemoryEnvironment.Coil_VCT)
                            {
                                // SetEnvironment is passed 0 as its second argument.
                                memory.SetEnvironment(MemoryEnvironment.Coil_VCT, 0);
                                inductionLoopSet = true;
                                break;
                            }
                        }

                        if (!inductionLoopSet)
                        {
                            foreach (EnvironmentItem environment in environments)
                            {
                                // Otherwise use T-coil
                                if (environment.MemoryEnvironment == MemoryEnvironment.Coil_T)
                                {
                                    memory.SetEnvironment(MemoryEnvironment.Coil_T, 0);
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any single side of CurrentSide has exactly two memories and memory 1 has
        /// an "AutocoilEnabled" adjustment.
        /// </summary>
        private bool IsAutocoilSupported()
        {
            foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                IAudiologyInstrument instrument = GetAudiologyInstrument(side);
                if (instrument.Memories.Count == 2 && instrument.GetMemory(1).Adjustments.ContainsKey("AutocoilEnabled"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like IsAutocoilSupported, but it needs more than two memories and a "TelecoilEnabled"
        /// adjustment in memory 1.
        /// </summary>
        private bool IsTelecoilSupported()
        {
            foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                IAudiologyInstrument instrument = GetAudiologyInstrument(side);
                if (instrument.Memories.Count > 2 && instrument.GetMemory(1).Adjustments.ContainsKey("TelecoilEnabled"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first side that supports the feature, so with Both, one capable ear is
        /// enough.
        /// </summary>
        private bool IsDirectionalSupported()
        {
            foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                if (GetAudiologyInstrument(side).Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaced, and the old one disposed, by RefreshAdjustmentViewModels, and disposed last by
        /// Dispose.
        /// </summary>
        public ReferenceTestGainAdjustmentViewModel GainAdjustmentViewModel { get; set; }

        /// <summary>
        /// Set once in the constructor from the side current then, and at most 4.
        /// </summary>
        public int NumberOfMemories { get; private set; }

        /// <summary>
        /// Writes the map for both ears without writing to any instrument and without raising
        /// property changes. Later compression setters compare against these values and skip ears
        /// that already match.
        /// </summary>
        internal void SetCompressionMap(ReferenceGainCompression referenceGainCompression)
        {
            _referenceGainCompressionMap[Side.Left] = referenceGainCompression;
            _referenceGainCompressionMap[Side.Right] = referenceGainCompression;
        }

        /// <summary>
        /// Only the text changes here; the adjustment itself is handled by the gain view model.
        /// </summary>
        private void leftGainAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RaisePropertyChanged(() => LeftGainText);
        }

        private void rightGainAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RaisePropertyChanged(() => RightGainText);
        }

        /// <summary>
        /// A new memory index needs a gain view model bound to that memory, and it changes whether
        /// memory 0 is current.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
            RaisePropertyChanged(() => IsMemoryOneCurrentMemory);
        }

        /// <summary>
        /// The null check covers an instance that was never activated and so never built a gain
        /// view model.
        /// </summary>
        public void Dispose()
        {
            GainAdjustmentViewModel?.Dispose();
        }
    }
}
