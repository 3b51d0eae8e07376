/*
 * Maps the short-press, long-press and sweep gesture adjustments of a push button or cap switch
 * onto small panel values, mostly off/on, and turns panel writes back into gesture positions. The
 * push-button proxies first classify the current gesture functions into a mode index. They read
 * the panel value from a per-proxy states table. On a write they look up a target mode in a
 * transitions table indexed by current mode and requested value, then set the gestures for that
 * mode inside one binaural fitting-data transaction. The tinnitus variants reuse that machinery
 * with a six-mode enum and their own classification and gesture writes. The short-press,
 * long-press and fixed-memory proxies map one adjustment's raw position to 0 or 1, and the cap
 * switch proxies derive their value from a short press and an optional sweep.
 */
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// Base for push-button proxies driven by two lookup tables passed in by subclasses: one gives
    /// the panel value for each mode index, the other gives the target mode for a current mode and
    /// a requested value.
    /// </summary>
    internal abstract class PushButtonModeProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// The push-button modes in the order that the state and transition tables of the derived proxies
        /// index them (the shared PushButtonMode enum numbers its modes otherwise).
        /// </summary>
        protected enum PushButtonMode
        {
            Off,
            Memory,
            Volume,
            MemoryWithVolume
        }

        /// <summary>
        /// The constructor arguments cast to IGestureAdjustment; the long press is null when none
        /// is given, and the base mode reading treats that like a disabled long press.
        /// </summary>
        protected readonly IGestureAdjustment _shortPress = null;
        protected readonly IGestureAdjustment _extendedPress = null;

        /// <summary>
        /// Indexed [currentMode, requestedValue] to give the mode to switch to; it has one row per
        /// mode and two columns, for panel values 0 and 1.
        /// </summary>
        private readonly int[,] _transitions = null;
        /// <summary>
        /// Indexed by mode to give the panel value shown for that mode.
        /// </summary>
        private readonly int[] _states = null;
        private readonly InspireStringKeys _undoTextStringKey = InspireStringKeys.Undefined;
        private readonly InspireStringKeys _toolTipTextBaseStringKey = InspireStringKeys.Undefined;

        /// <summary>
        /// Returned by On; the proxies in this file pass 0 or 1.
        /// </summary>
        private readonly int _featureOnPosition = 0;

        /// <summary>
        /// Groups the gesture writes of one panel change into a single binaural fitting-data
        /// transaction.
        /// </summary>
        private readonly IBinauralTransactionManager _transactionManager;

        /// <summary>
        /// Classifies the current gesture functions into a PushButtonMode index. With no active
        /// long press, memory change on the short press is tested before volume control. With an
        /// active long press, only memory change on it plus volume on the short press counts, and
        /// every other combination reads as Off.
        /// </summary>
        protected virtual int PositionAsPushButtonModeAsInt
        {
            get
            {
                PushButtonMode pushButtonMode = PushButtonMode.Off;

                if (_extendedPress == null || _extendedPress.PositionAsUserControlFunction.IsDisabled())
                {
                    if (_shortPress.PositionAsUserControlFunction.IsMemoryChange())
                    {
                        pushButtonMode = PushButtonMode.Memory;
                    }
                    else if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        pushButtonMode = PushButtonMode.Volume;
                    }
                }
                else
                {
                    if (_extendedPress.PositionAsUserControlFunction.IsMemoryChange()
                        && _shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        pushButtonMode = PushButtonMode.MemoryWithVolume;
                    }
                }

                return (int)pushButtonMode;
            }
        }

        public override int Position
        {
            get
            {
                // Example with the memory proxy's states { 0, 1, 0, 1 }: a short press on volume
                // with no long press classifies as Volume (2), so the panel reads 0.
                return _states[PositionAsPushButtonModeAsInt];
            }
            set
            {
                // The requested value picks the column, so only 0 and 1 are valid; any other value
                // throws IndexOutOfRangeException. Example, memory proxy: current MemoryWithVolume
                // (3) and value 0 give row { 2, 3 } column 0, so Volume (2), which clears the long
                // press and keeps volume.
                int newPosition = _transitions[PositionAsPushButtonModeAsInt, value];

                // The current mode is read before the transaction opens, and every gesture write
                // for the new mode happens inside the same transaction scope.
                using (_transactionManager.CreateBinauralFittingDataTransaction(string.Empty))
                {
                    SetGesturesBasedOnPosition(newPosition);
                }
            }
        }

        public override string UndoText
        {
            get
            {
                // Joins the shared button-functions undo label and this proxy's own name string as
                // "label: name".
                return string.Format(CultureInfo.CurrentCulture, "{0}: {1}", AudiologyTranslator.GetString(AudiologyStringKeys.AccordionView_ButtonFunctionsUndoText_Text),
                    UITranslator.GetString(_undoTextStringKey));
            }
        }

        public override Taper Taper
        {
            get
            {
                // Two steps, 0 and 1, both enabled, matching the off/on panel values.
                Taper taper = new Taper(new[] { 0.0, 1.0 });
                taper.EnabledStates = new[] { true, true };

                return taper;
            }
        }

        public override string[] PerformanceStringList
        {
            get
            {
                // Index 0 is the off text and index 1 the on text, in line with the taper steps.
                return new string[]
                    {
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOff_Text),
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOn_Text),
                    };
            }
        }

        public override string ToolTipTextBase
        {
            get { return UITranslator.GetString(_toolTipTextBaseStringKey); }
        }

        public override int On
        {
            get { return _featureOnPosition; }
        }

        /// <summary>
        /// The tables must have one entry or row per mode of the enum the subclass classifies with:
        /// four for PushButtonMode, six for TinnitusPushButtonMode.
        /// </summary>
        public PushButtonModeProxy(IAdjustment shortPress, IAdjustment extendedPress, int[] states, int[,] transitions, InspireStringKeys undoTextStringKey,
            InspireStringKeys toolTipTextBaseStringKey, int featureOnPosition, IBinauralTransactionManager transactionManager)
            : base(shortPress)
        {
            // Casting with as leaves a field null when the argument is not an IGestureAdjustment;
            // the base FittingAdjustmentProxy wraps the short press.
            _shortPress = (shortPress as IGestureAdjustment);
            _extendedPress = (extendedPress as IGestureAdjustment);
            _states = states;
            _transitions = transitions;
            _undoTextStringKey = undoTextStringKey;
            _toolTipTextBaseStringKey = toolTipTextBaseStringKey;
            _featureOnPosition = featureOnPosition;
            _transactionManager = transactionManager;
        }

        /// <summary>
        /// Writes raw gesture positions for a target PushButtonMode index taken from the
        /// transitions table; an index outside the enum changes nothing.
        /// </summary>
        protected virtual void SetGesturesBasedOnPosition(int position)
        {
            switch ((PushButtonMode)position)
            {
                // Off and Memory write fixed short-press positions and reset a long press to 0
                // when there is one.
                case PushButtonMode.Off:
                    _shortPress.Position = 0;

                    if (_extendedPress != null)
                    {
                        _extendedPress.Position = 0;
                    }

                    break;
                case PushButtonMode.Memory:
                    _shortPress.Position = 1;

                    if (_extendedPress != null)
                    {
                        _extendedPress.Position = 0;
                    }

                    break;
                case PushButtonMode.Volume:
                    // A short press that already has a volume function is left as it is; otherwise
                    // position 2 is used when the short-press taper enables it, else 3.
                    if (!_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        if (_shortPress.Taper.EnabledStates[2])
                        {
                            _shortPress.Position = 2;
                        }
                        else
                        {
                            _shortPress.Position = 3;
                        }
                    }

                    if (_extendedPress != null)
                    {
                        _extendedPress.Position = 0;
                    }

                    break;
                case PushButtonMode.MemoryWithVolume:
                    // Same short-press choice as for Volume; the long press is then set to 1, so
                    // this mode needs a long-press adjustment.
                    if (!_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        if (_shortPress.Taper.EnabledStates[2])
                        {
                            _shortPress.Position = 2;
                        }
                        else
                        {
                            _shortPress.Position = 3;
                        }
                    }

                    _extendedPress.Position = 1;

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Push-button proxy for buttons that can also carry tinnitus level control; it swaps in a
    /// six-mode enum for classification and gesture writes while keeping the base tables,
    /// transaction and strings. Its methods read the long press directly, so extendedPress must be
    /// a gesture adjustment.
    /// </summary>
    internal class TinnitusPushButtonModeProxy : PushButtonModeProxy
    {
        /// <summary>
        /// The push-button modes with tinnitus level control, in the row order of the tinnitus proxies'
        /// state and transition tables.
        /// </summary>
        protected enum TinnitusPushButtonMode
        {
            Off,
            Memory,
            Volume,
            TinnitusLevelControl,
            TinnitusLevelControlWithVolume,
            TinnitusLevelControlWithMemory
        }

        /// <summary>
        /// Without an active long press, memory change, volume and tinnitus level on the short
        /// press are tested in that order. With the long press on tinnitus level, the short press
        /// picks the memory or volume combination. Any other pair, including a long press on
        /// memory, reads Off.
        /// </summary>
        protected override int PositionAsPushButtonModeAsInt
        {
            get
            {
                TinnitusPushButtonMode tinnitusPushButtonMode = TinnitusPushButtonMode.Off;

                if (_extendedPress.PositionAsUserControlFunction.IsDisabled())
                {
                    if (_shortPress.PositionAsUserControlFunction.IsMemoryChange())
                    {
                        tinnitusPushButtonMode = TinnitusPushButtonMode.Memory;
                    }
                    else if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        tinnitusPushButtonMode = TinnitusPushButtonMode.Volume;
                    }
                    else if (_shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                    {
                        tinnitusPushButtonMode = TinnitusPushButtonMode.TinnitusLevelControl;
                    }
                }
                else if (_extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                {
                    if (_shortPress.PositionAsUserControlFunction.IsMemoryChange())
                    {
                        tinnitusPushButtonMode = TinnitusPushButtonMode.TinnitusLevelControlWithMemory;
                    }
                    else if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        tinnitusPushButtonMode = TinnitusPushButtonMode.TinnitusLevelControlWithVolume;
                    }
                }

                return (int)tinnitusPushButtonMode;
            }
        }

        public TinnitusPushButtonModeProxy(IAdjustment shortPress, IAdjustment extendedPress, int[] states, int[,] transitions, InspireStringKeys undoTextStringKey,
           InspireStringKeys toolTipTextBaseStringKey, int featureOnPosition, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, states, transitions, undoTextStringKey, toolTipTextBaseStringKey, featureOnPosition, transactionManager)
        {
        }

        /// <summary>
        /// Writes gesture settings for a TinnitusPushButtonMode index. In several modes a
        /// sprinkler-increase function on either gesture, read before the write, selects the other
        /// variant of the target setting. There is no default branch, so an unknown index writes
        /// nothing.
        /// </summary>
        protected override void SetGesturesBasedOnPosition(int position)
        {
            switch ((TinnitusPushButtonMode)position)
            {
                case TinnitusPushButtonMode.Off:
                    _shortPress.Position = 0;
                    _extendedPress.Position = 0;
                    break;
                case TinnitusPushButtonMode.Memory:
                    _shortPress.Position = 1;
                    _extendedPress.Position = 0;
                    break;
                case TinnitusPushButtonMode.Volume:
                    // Example: a long press on a sprinkler-increase function makes the short press
                    // VolumeDecrease; otherwise it becomes VolumeIncrease.
                    if (_shortPress.PositionAsUserControlFunction.IsSprinklerIncrease() || _extendedPress.PositionAsUserControlFunction.IsSprinklerIncrease())
                    {
                        _shortPress.PositionAsUserControlFunction = UserControlFunction.VolumeDecrease;
                    }
                    else
                    {
                        _shortPress.PositionAsUserControlFunction = UserControlFunction.VolumeIncrease;
                    }

                    _extendedPress.Position = 0;
                    break;
                case TinnitusPushButtonMode.TinnitusLevelControl:
                    // With a sprinkler increase present, the short press gets
                    // TinnitusLevelSprinklerIncrease by function; otherwise it gets raw position
                    // 10.
                    if (_shortPress.PositionAsUserControlFunction.IsSprinklerIncrease() || _extendedPress.PositionAsUserControlFunction.IsSprinklerIncrease())
                    {
                        _shortPress.PositionAsUserControlFunction = UserControlFunction.TinnitusLevelSprinklerIncrease;
                    }
                    else
                    {
                        _shortPress.Position = 10;
                    }

                    _extendedPress.Position = 0;
                    break;
                case TinnitusPushButtonMode.TinnitusLevelControlWithVolume:
                    // Both gestures are set as a pair, 4 with 11 or 3 with 10, chosen by the
                    // sprinkler test.
                    if (_shortPress.PositionAsUserControlFunction.IsSprinklerIncrease() || _extendedPress.PositionAsUserControlFunction.IsSprinklerIncrease())
                    {
                        _shortPress.Position = 4;
                        _extendedPress.Position = 11;
                    }
                    else
                    {
                        _shortPress.Position = 3;
                        _extendedPress.Position = 10;
                    }

                    break;
                case TinnitusPushButtonMode.TinnitusLevelControlWithMemory:
                    // The short press is set to 1 before the sprinkler test, so the test reads the
                    // short press's new function together with the long press's current one.
                    _shortPress.Position = 1;

                    if (_shortPress.PositionAsUserControlFunction.IsSprinklerIncrease() || _extendedPress.PositionAsUserControlFunction.IsSprinklerIncrease())
                    {
                        _extendedPress.PositionAsUserControlFunction = UserControlFunction.TinnitusLevelSprinklerIncrease;
                    }
                    else
                    {
                        _extendedPress.Position = 10;
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Push button mode proxy whose panel value turns memory change on the button on (1) or off
    /// (0), keeping a volume function the button already has: Off and Volume read 0, Memory and
    /// MemoryWithVolume read 1. Memory together with volume needs the long press, so without one
    /// turning memory on from Volume gives Memory. isRockerSwitch leaves the tables as they are.
    /// </summary>
    internal class PushButtonModeMemoryProxy : PushButtonModeProxy
    {
        /// <summary>
        /// The third row's second cell is fixed from extendedPress at construction, and On is 0 for
        /// this proxy.
        /// </summary>
        public PushButtonModeMemoryProxy(IAdjustment shortPress, IAdjustment extendedPress, bool isRockerSwitch, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, new int[] { 0, 1, 0, 1 },
                new int[,]
                            {
                                { 0, 1 },
                                { 0, 1 },
                                { 2, extendedPress != null ? 3 : 1 },
                                { 2, 3 },
                            },
                InspireStringKeys.ConfigurationSectionView_PushButtonModeMemory_Name,
                InspireStringKeys.ConfigurationSectionView_CapSwitchMemoryAdjustmentToolTip_Text,
                0,
                transactionManager)
        {
        }
    }

    /// <summary>
    /// Push Button Mode Memory Only ModeProxy
    /// </summary>
    internal class PushButtonModeMemoryOnlyProxy : PushButtonModeMemoryProxy
    {
        /// <summary>
        /// Always disabled; otherwise this is the memory proxy built with isRockerSwitch false.
        /// </summary>
        public override bool Enabled
        {
            get { return false; }
        }

        public PushButtonModeMemoryOnlyProxy(IAdjustment shortPress, IAdjustment extendedPress, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, false, transactionManager)
        {
        }
    }

    internal class PushButtonModeVolumeControlProxy : PushButtonModeProxy
    {
        /// <summary>
        /// The panel value turns volume control on the button on (1) or off (0), keeping memory
        /// change: Off and Memory read 0, Volume and MemoryWithVolume read 1. Volume together with
        /// memory needs the long press, so without one turning volume on from Memory gives Volume.
        /// isRockerSwitch leaves the tables as they are.
        /// </summary>
        public PushButtonModeVolumeControlProxy(IAdjustment shortPress, IAdjustment extendedPress, bool isRockerSwitch, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, new int[] { 0, 0, 1, 1 },
                new int[,]
                            {
                                { 0, 2 },
                                { 1, extendedPress != null ? 3 : 2 },
                                { 0, 2 },
                                { 1, 3 },
                            },
                InspireStringKeys.ConfigurationSectionView_PushButtonModeVolumeControl_Name,
                InspireStringKeys.ConfigurationSectionView_CapSwitchVolumeControlAdjustmentToolTip_Text,
                0,
                transactionManager)
        {
        }

        /// <summary>
        /// Enabled only while the short press reports that it can be set to volume control.
        /// </summary>
        public override bool Enabled
        {
            get { return _shortPress.SupportsBeingSetToVolumeControl; }
        }
    }

    /// <summary>
    /// Off and TinnitusLevelControlWithMemory read 1, all other modes 0, and On is 0. Example: from
    /// TinnitusLevelControl (3), value 1 gives 5, TinnitusLevelControlWithMemory; from there value
    /// 0 gives back 3; from Memory, value 1 gives Off.
    /// </summary>
    internal class PushButtonModeMemoryWithTinnitusProxy : TinnitusPushButtonModeProxy
    {
        public PushButtonModeMemoryWithTinnitusProxy(IAdjustment shortPress, IAdjustment extendedPress, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, new int[] { 1, 0, 0, 0, 0, 1 },
                new int[,]
                            {
                                { 2, 0 },
                                { 1, 0 },
                                { 2, 0 },
                                { 3, 5 },
                                { 4, 5 },
                                { 3, 5 },
                            },
                InspireStringKeys.ConfigurationSectionView_PushButtonModeMemoryWithTinnitus_Name,
                InspireStringKeys.ConfigurationSectionView_CapSwitchMemoryAdjustmentToolTip_Text,
                0,
                transactionManager)
        {
        }
    }

    /// <summary>
    /// Memory and TinnitusLevelControlWithVolume read 1, all other modes 0, and On is 1. Example:
    /// from TinnitusLevelControl (3), value 1 gives 4 and value 0 from there gives back 3; from
    /// Off, Memory or Volume, value 1 gives Memory.
    /// </summary>
    internal class PushButtonModeVolumeControlWithTinnitusProxy : TinnitusPushButtonModeProxy
    {
        public PushButtonModeVolumeControlWithTinnitusProxy(IAdjustment shortPress, IAdjustment extendedPress, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, new int[] { 0, 1, 0, 0, 1, 0 },
                new int[,]
                            {
                                { 0, 1 },
                                { 2, 1 },
                                { 2, 1 },
                                { 3, 4 },
                                { 3, 4 },
                                { 5, 4 },
                            },
                InspireStringKeys.ConfigurationSectionView_PushButtonModeVolumeControlWithTinnitus_Name,
                InspireStringKeys.ConfigurationSectionView_CapSwitchVolumeControlAdjustmentToolTip_Text,
                1,
                transactionManager)
        {
        }
    }

    /// <summary>
    /// The three tinnitus modes read 1 and the others 0, with On 1. Value 1 takes Off to
    /// TinnitusLevelControlWithMemory, Memory to TinnitusLevelControlWithVolume and Volume to
    /// TinnitusLevelControl. Value 0 takes each of those back to the plain mode it came from.
    /// </summary>
    internal class PushButtonModeTinnitusLevelControlProxy : TinnitusPushButtonModeProxy
    {
        public PushButtonModeTinnitusLevelControlProxy(IAdjustment shortPress, IAdjustment extendedPress, IBinauralTransactionManager transactionManager)
            : base(shortPress, extendedPress, new int[] { 0, 0, 0, 1, 1, 1 },
                                new int[,]
                            {
                                { 0, 5 },
                                { 1, 4 },
                                { 2, 3 },
                                { 2, 3 },
                                { 1, 4 },
                                { 0, 5 },
                            },
                InspireStringKeys.ConfigurationSectionView_PushButtonModeTinnitusLevelControl_Name,
                InspireStringKeys.PushButtonModeTinnitusLevelControl_ToolTipTextBase,
                1,
                transactionManager)
        {
        }
    }

    /// <summary>
    /// Maps one adjustment's raw position to on/off while keeping a tinnitus flag: raw 2 is off
    /// with tinnitus off, raw 3 is off with tinnitus on, and the two constructor positions are the
    /// on states.
    /// </summary>
    internal abstract class TinnitusShortPressModeProxy : FittingAdjustmentProxy
    {
        private const int _featureOffTinnitusOffPosition = 2;
        private const int _featureOffTinnitusOnPosition = 3;

        private readonly int _featureOnTinnitusOffPosition = 0;
        private readonly int _featureOnTinnitusOnPosition = 0;

        public override int Position
        {
            get
            {
                // Either on position reads 1; every other raw value, including 2 and 3, reads 0.
                if ((base.Position == _featureOnTinnitusOffPosition) || (base.Position == _featureOnTinnitusOnPosition))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Any nonzero value counts as on. Example: raw 3 means tinnitus on, so writing 0
                // stores 3 and writing 1 stores the on-with-tinnitus position; raw 2 means
                // tinnitus off, so writing 1 stores the on-without-tinnitus position.
                if (value == 0)
                {
                    base.Position = (IsTinnitusOn) ? _featureOffTinnitusOnPosition : _featureOffTinnitusOffPosition;
                }
                else
                {
                    base.Position = (IsTinnitusOn) ? _featureOnTinnitusOnPosition : _featureOnTinnitusOffPosition;
                }
            }
        }

        /// <summary>
        /// Any raw position of 3 or more counts as tinnitus on, so the on positions passed to the
        /// constructor decide how the flag reads while the feature is on.
        /// </summary>
        protected bool IsTinnitusOn
        {
            get { return (base.Position >= _featureOffTinnitusOnPosition); }
        }

        public TinnitusShortPressModeProxy(IAdjustment adjustment, int featureOnTinnitusOffPosition, int featureOnTinnitusOnPosition)
            : base(adjustment)
        {
            _featureOnTinnitusOffPosition = featureOnTinnitusOffPosition;
            _featureOnTinnitusOnPosition = featureOnTinnitusOnPosition;
        }
    }

    /// <summary>
    /// Maps one adjustment to on/off: the constructor position reads 1 and is written for any
    /// nonzero value, writing 0 stores 2, and any raw value other than the on position reads 0.
    /// </summary>
    internal abstract class ShortPressModeProxy : FittingAdjustmentProxy
    {
        private const int _featureOffPosition = 2;

        private readonly int _featureOnPosition = 0;
        private readonly InspireStringKeys _undoTextStringKey = InspireStringKeys.Undefined;
        private readonly InspireStringKeys _toolTipTextBaseStringKey = InspireStringKeys.Undefined;

        public override int Position
        {
            get
            {
                if (base.Position == _featureOnPosition)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                base.Position = (value == 0) ? _featureOffPosition : _featureOnPosition;
            }
        }

        public override string UndoText
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}: {1}", AudiologyTranslator.GetString(AudiologyStringKeys.AccordionView_ButtonFunctionsUndoText_Text),
                    UITranslator.GetString(_undoTextStringKey));
            }
        }

        public override string ToolTipTextBase
        {
            get { return UITranslator.GetString(_toolTipTextBaseStringKey); }
        }

        /// <summary>
        /// Returns the raw on position given to the constructor, not the panel value 1.
        /// </summary>
        public override int On
        {
            get { return _featureOnPosition; }
        }

        public ShortPressModeProxy(IAdjustment adjustment, int featureOnPosition, InspireStringKeys undoTextStringKey, InspireStringKeys toolTipTextBaseStringKey)
            : base(adjustment)
        {
            _featureOnPosition = featureOnPosition;
            _undoTextStringKey = undoTextStringKey;
            _toolTipTextBaseStringKey = toolTipTextBaseStringKey;
        }
    }

    /// <summary>
    /// Push Button Fixed Memory Mode Proxy
    /// </summary>
    internal class PushButtonFixedMemoryModeProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// Raw 0 reads 1 and every other raw value reads 0; no setter is overridden here, and
        /// Enabled is always false.
        /// </summary>
        public override int Position
        {
            get
            {
                if (base.Position == 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override bool Enabled
        {
            get { return false; }
        }

        public PushButtonFixedMemoryModeProxy(IAdjustment adjustment)
            : base(adjustment)
        {
        }
    }

    /// <summary>
    /// Maps long-press raw position 20 to 1 and everything else to 0; writing 1 stores 20 and any
    /// other value stores 0.
    /// </summary>
    internal class PushButtonLongPressProxy : FittingAdjustmentProxy
    {
        public override int Position
        {
            get
            {
                if (base.Position == 20)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                base.Position = (value == 1) ? 20 : 0;

            }
        }

        public override Taper Taper
        {
            get
            {
                // A new two-step taper on each call, with no EnabledStates set.
                return new Taper(new[] { 0.0, 1.0 });
            }
        }

        public override string[] PerformanceStringList
        {
            get
            {
                return new string[]
                    {
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOff_Text),
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOn_Text),
                    };
            }
        }

        public override string PerformanceString
        {
            get
            {
                // Position is only ever 0 or 1 here, so the index stays within the two-entry list.
                return PerformanceStringList[Position];
            }
        }

        public PushButtonLongPressProxy(IAdjustment longPress)
            : base(longPress)
        {
        }
    }

    /// <summary>
    /// Base for cap switch proxies that compute their value from a short press and an optional
    /// sweep rather than from one wrapped adjustment, which is why the base proxy is given null.
    /// </summary>
    internal abstract class CapSwitchAdjustmentProxyBase : FittingAdjustmentProxy
    {
        protected readonly IGestureAdjustment _shortPress = null;
        protected readonly IGestureAdjustment _sweep = null;
        protected readonly CapSwitchType _capSwitchType = CapSwitchType.SingleCapSwitch;
        protected readonly IBinauralTransactionManager _transactionManager;

        public override Taper Taper
        {
            get
            {
                return new Taper(new[] { 0.0, 1.0 });
            }
        }

        public override string[] PerformanceStringList
        {
            get
            {
                return new string[]
                    {
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOff_Text),
                        AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_FeatureOn_Text),
                    };
            }
        }

        public override string PerformanceString
        {
            get
            {
                // The memory and volume subclasses return 0 or 1 here; the combo box subclass
                // returns up to 2 and supplies its own three-entry list.
                return PerformanceStringList[Position];
            }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public override string UndoText
        {
            get { return AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSectionView_ButtonFunctionsCapSwitchUndoText_Text); }
        }

        public CapSwitchAdjustmentProxyBase(IAdjustment shortPress, IAdjustment sweep, IBinauralTransactionManager transactionManager)
            : base(null)
        {
            // The derived getters read the short press directly, so shortPress must be a gesture
            // adjustment; the sweep may be null.
            _shortPress = (shortPress as IGestureAdjustment);
            _sweep = (sweep as IGestureAdjustment);
            _transactionManager = transactionManager;

            // The type stays SingleCapSwitch when the short press is not a gesture adjustment;
            // otherwise the presence of a sweep decides.
            if (_shortPress != null)
            {
                _capSwitchType = ((_sweep == null) ? CapSwitchType.SingleCapSwitch : CapSwitchType.DualCapSwitch);
            }
        }

        protected enum CapSwitchType
        {
            SingleCapSwitch = 0,
            DualCapSwitch,
        }
    }

    /// <summary>
    /// Cap Switch Memory Adjustment Proxy
    /// </summary>
    internal class CapSwitchMemoryAdjustmentProxy : CapSwitchAdjustmentProxyBase
    {
        public override int Position
        {
            get
            {
                // Reads 1 only for a memory-change function on the short press; the sweep is not
                // consulted.
                if (_shortPress.PositionAsUserControlFunction.IsMemoryChange())
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                using (_transactionManager.CreateBinauralFittingDataTransaction(string.Empty))
                {
                    // This check must run before the short press is rewritten, because it reads
                    // the short press's old function; only then is the sweep set to 2.
                    if (value == 1 && _shortPress.PositionAsUserControlFunction.IsVolumeControl() && _sweep != null)
                    {
                        _sweep.Position = 2;  //mirror
                    }

                    // Any value other than 1 disables the short press.
                    _shortPress.Position = (value == 1) ? 1 : (int)UserControlFunction.Disabled;
                }
            }
        }

        public override string ToolTipTextBase
        {
            get { return UITranslator.GetString(InspireStringKeys.ConfigurationSectionView_CapSwitchMemoryAdjustmentToolTip_Text); }
        }

        public CapSwitchMemoryAdjustmentProxy(IAdjustment shortPress, IAdjustment sweep, IBinauralTransactionManager transactionManager)
            : base(shortPress, sweep, transactionManager)
        {
        }
    }

    /// <summary>
    /// Cap Switch Volume Control Adjustment Proxy
    /// </summary>
    internal class CapSwitchVolumeControlAdjustmentProxy : CapSwitchAdjustmentProxyBase
    {
        public override int Position
        {
            get
            {
                // Volume on either gesture reads 1.
                if (_shortPress.PositionAsUserControlFunction.IsVolumeControl() || (_sweep != null && _sweep.PositionAsUserControlFunction.IsVolumeControl()))
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // With a sweep, turning volume on sets only the sweep and leaves the short press's
                // function in place; without one, the short press is set to 3. Values other than 0
                // and 1 change nothing.
                if (value == 1)
                {
                    if (_sweep != null)
                    {
                        _sweep.Position = 2;        // Mirror function
                    }
                    else
                    {
                        _shortPress.Position = 3;   // Volume Up function
                    }
                }
                else if (value == 0)
                {
                    // Only one gesture is cleared, the short press first; if both hold volume, the
                    // sweep keeps its function and the getter still reads 1.
                    if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        _shortPress.Position = 0;   // Unassign function
                    }
                    else if (_sweep != null && _sweep.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        _sweep.Position = 0;        // Unassign function
                    }
                }
            }
        }

        public override string ToolTipTextBase
        {
            get { return UITranslator.GetString(InspireStringKeys.ConfigurationSectionView_CapSwitchVolumeControlAdjustmentToolTip_Text); }
        }

        public CapSwitchVolumeControlAdjustmentProxy(IAdjustment shortPress, IAdjustment sweep, IBinauralTransactionManager transactionManager)
            : base(shortPress, sweep, transactionManager)
        {
        }
    }

    /// <summary>
    /// Cap Switch ComboBox Touch and Sweep Proxy
    /// </summary>
    internal class CapSwitchCmbBoxTouchSweepProxy : CapSwitchAdjustmentProxyBase
    {
        /// <summary>
        /// Three-step taper and labels built once in the constructor from the short press's taper
        /// and labels at that time.
        /// </summary>
        Taper _ShortTaper;
        string[] _PerformanceStringList;

        public override string[] PerformanceStringList
        {
            get { return _PerformanceStringList; }
        }

        public override Taper Taper
        {
            get
            {
                return _ShortTaper;
            }
        }

        public override bool Enabled
        {
            // Enabled while the short press has volume, or while the sweep has volume and the
            // short press is disabled; this and the setter read the sweep directly, so a sweep is
            // needed.
            get { return (_shortPress.PositionAsUserControlFunction.IsVolumeControl() || ((_sweep.PositionAsUserControlFunction.IsVolumeControl()) && (_shortPress.PositionAsUserControlFunction.IsDisabled()))); }
        }

        public CapSwitchCmbBoxTouchSweepProxy(IAdjustment shortPress, IAdjustment sweep, IBinauralTransactionManager transactionManager)
            : base(shortPress, sweep, transactionManager)
        {
            List<string> strings = new List<string>();

            // Labels are the cap switch off text, then the short press's own labels at its indices
            // 3 and 4, so panel values 1 and 2 line up with the short-press positions 3 and 4 that
            // the setter writes.
            strings.Add(UITranslator.GetString(InspireStringKeys.ConfigurationSectionView_CapSwitchOff_Text));
            strings.Add(_shortPress.PerformanceStringList[3]);
            strings.Add(_shortPress.PerformanceStringList[4]);

            _PerformanceStringList = strings.ToArray();
            _ShortTaper = new Taper(new[] { 0.0, 1.0, 2.0 });
            // Step 0 is always enabled; steps 1 and 2 copy the short-press taper's enabled flags
            // at 3 and 4.
            _ShortTaper.EnabledStates = new bool[] { true, _shortPress.Taper.EnabledStates[3], _shortPress.Taper.EnabledStates[4] };
        }

        public override int Position
        {
            get
            {
                // Sweep volume is tested first, so it reads 0 even when the short press also holds
                // a volume direction; any short-press function other than VolumeIncrease or
                // VolumeDecrease also reads 0.
                if (_sweep != null && _sweep.PositionAsUserControlFunction.IsVolumeControl()) // Volume up/down on sweep
                {
                    return 0;
                }
                else if (_shortPress.PositionAsUserControlFunction == UserControlFunction.VolumeIncrease)
                {
                    return 1;
                }
                else if (_shortPress.PositionAsUserControlFunction == UserControlFunction.VolumeDecrease)
                {
                    return 2;
                }

                return 0;
            }
            set
            {
                switch (value)
                {
                    case 0: //None
                        // Panel 0 sets the sweep to 2 and leaves the short press as it is.
                        _sweep.Position = 2;
                        break;

                    case 1: // Increase
                        _shortPress.Position = 3;
                        break;

                    case 2: // Decrease
                        _shortPress.Position = 4;
                        break;

                    default:
                        break;
                }
            }
        }
    }

}
