/*
 * Presents one side's short-press and optional extended-press gesture adjustments as a single
 * four-position adjustment: position 1 means a sprinkler-increase function is assigned, 2 and 3
 * the two opposite raise/lower directions, and 0 anything else. The Position getter derives the
 * combined value from each gesture's current user-control function. The setter writes matching
 * gesture positions back inside one undo transaction for the given side. Taper, Enabled and the
 * performance strings are all computed from the two gestures on every read, so nothing is cached.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// This proxy represents the push button mode as a 3-position direction adjustment.
    /// </summary>
    class PushButtonModeSprinklerAndDirectionProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// Must be non-null, because every getter dereferences it without a check; the
        /// constructor's as-cast leaves it null when the argument is not an IGestureAdjustment.
        /// </summary>
        private readonly IGestureAdjustment _shortPress;
        /// <summary>
        /// May be null, and every use is guarded; when present it counts the same as the short
        /// press in each check, so either gesture can decide a result.
        /// </summary>
        private readonly IGestureAdjustment _extendedPress;
        /// <summary>
        /// Handed to the undo manager so the transaction in the Position setter is recorded against
        /// this side.
        /// </summary>
        private readonly Side _side;

        /// <summary>
        /// Override the Taper Property to have a 4 point taper
        /// </summary>
        public override Taper Taper
        {
            get
            {
                // Points 0 to 3 line up with the four Position values. Points 0 and 1 are always
                // enabled, point 2 is enabled when either gesture's own taper allows the
                // right-raise-left-lower volume or tinnitus function, and point 3 likewise for
                // left-raise-right-lower; the enum values are cast to int to index the gesture
                // tapers' EnabledStates.
                var newTaper = new Taper(new double[]{0, 1, 2, 3});
                newTaper.EnabledStates = new[]{true, true, _shortPress.Taper.EnabledStates[(int)UserControlFunction.VolumeRightRaiseLeftLower] || _shortPress.Taper.EnabledStates[(int)UserControlFunction.TinnitusRightRaiseLeftLower] || (_extendedPress != null && (_extendedPress.Taper.EnabledStates[(int)UserControlFunction.VolumeRightRaiseLeftLower] || _extendedPress.Taper.EnabledStates[(int)UserControlFunction.TinnitusRightRaiseLeftLower])),
                                                   _shortPress.Taper.EnabledStates[(int)UserControlFunction.VolumeLeftRaiseRightLower] || _shortPress.Taper.EnabledStates[(int)UserControlFunction.TinnitusLeftRaiseRightLower] || (_extendedPress != null && (_extendedPress.Taper.EnabledStates[(int)UserControlFunction.VolumeLeftRaiseRightLower] || _extendedPress.Taper.EnabledStates[(int)UserControlFunction.TinnitusLeftRaiseRightLower]))};
                return newTaper;
            }
        }

        public override int Position
        {
            get
            {
                // Checks run in the order 1, 2, 3, so when the two gestures hold different
                // functions the first match wins: short press on right-raise-left-lower with
                // extended press on sprinkler increase yields 1.
                if (_shortPress.PositionAsUserControlFunction == UserControlFunction.VolumeSprinklerIncrease || _shortPress.PositionAsUserControlFunction == UserControlFunction.TinnitusLevelSprinklerIncrease
                    || (_extendedPress != null && (_extendedPress.PositionAsUserControlFunction == UserControlFunction.VolumeSprinklerIncrease || _extendedPress.PositionAsUserControlFunction == UserControlFunction.TinnitusLevelSprinklerIncrease)))
                    return 1;
                if (_shortPress.PositionAsUserControlFunction == UserControlFunction.VolumeRightRaiseLeftLower || _shortPress.PositionAsUserControlFunction == UserControlFunction.TinnitusRightRaiseLeftLower
                    || (_extendedPress != null && (_extendedPress.PositionAsUserControlFunction == UserControlFunction.VolumeRightRaiseLeftLower || _extendedPress.PositionAsUserControlFunction == UserControlFunction.TinnitusRightRaiseLeftLower)))
                    return 2;
                if (_shortPress.PositionAsUserControlFunction == UserControlFunction.VolumeLeftRaiseRightLower || _shortPress.PositionAsUserControlFunction == UserControlFunction.TinnitusLeftRaiseRightLower
                    || (_extendedPress != null && (_extendedPress.PositionAsUserControlFunction == UserControlFunction.VolumeLeftRaiseRightLower || _extendedPress.PositionAsUserControlFunction == UserControlFunction.TinnitusLeftRaiseRightLower)))
                    return 3;
                // Neither gesture holds a sprinkler or direction function, so this falls back to
                // 0.
                return 0;
            }
            set
            {
                // Both gesture writes are grouped into one undo step for this side.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UndoText, _side);
                switch (value)
                {
                    // Each case writes the same offset to both gestures: volume functions map to
                    // gesture positions 3 to 6 and tinnitus level functions to 10 to 13, so value
                    // 2 sets 5 for volume or 12 for tinnitus. A gesture whose current function is
                    // neither kind is left unchanged.
                    case 0:
                        if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                            _shortPress.Position = 3;
                        if (_shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                            _shortPress.Position = 10;
                        if (_extendedPress != null)
                        {
                            if (_extendedPress.PositionAsUserControlFunction.IsVolumeControl())
                                _extendedPress.Position = 3;
                            if (_extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                                _extendedPress.Position = 10;
                        }
                        break;

                    case 1:
                        if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                            _shortPress.Position = 4;
                        if (_shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                            _shortPress.Position = 11;
                        if (_extendedPress != null)
                        {
                            if (_extendedPress.PositionAsUserControlFunction.IsVolumeControl())
                                _extendedPress.Position = 4;
                            if (_extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                                _extendedPress.Position = 11;
                        }
                        break;

                    case 2:
                        if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                            _shortPress.Position = 5;
                        if (_shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                            _shortPress.Position = 12;
                        if (_extendedPress != null)
                        {
                            if (_extendedPress.PositionAsUserControlFunction.IsVolumeControl())
                                _extendedPress.Position = 5;
                            if (_extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                                _extendedPress.Position = 12;
                        }
                        break;

                    case 3:
                        if (_shortPress.PositionAsUserControlFunction.IsVolumeControl())
                            _shortPress.Position = 6;
                        if (_shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                            _shortPress.Position = 13;
                        if (_extendedPress != null)
                        {
                            if (_extendedPress.PositionAsUserControlFunction.IsVolumeControl())
                                _extendedPress.Position = 6;
                            if (_extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())
                                _extendedPress.Position = 13;
                        }
                        break;

                    default:
                        // Only 0 to 3 are accepted; any other value throws here.
                        throw new InvalidOperationException("Unknown VC Direction Value: " + value);
                }
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Indexes by the computed Position, so it follows the gestures' current functions;
        /// Position only returns 0 to 3, matching the four entries.
        /// </summary>
        public override string PerformanceString { get { return PerformanceStringList[Position]; } }

        /// <summary>
        /// The strings shown for each position of this proxy.
        /// </summary>
        public override string[] PerformanceStringList
        {
            get
            {
                // Order must match Position: 0 and 1 use the sound point strings, 2 and 3 the
                // increase and decrease volume strings. A new translated array is built on each
                // read.
                return new[]
                {
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ConfigurationPage_PushButtonMode_SoundPointOn_Text),
                    AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ConfigurationPage_PushButtonMode_SoundPointOff_Text),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConfigurationPage_PushButtonMode_IncreaseVolume_Text),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConfigurationPage_PushButtonMode_DecreaseVolume_Text)

                };

            }
        }

        /// <summary>
        /// True when either gesture currently holds any volume or tinnitus level function,
        /// whichever position that maps to.
        /// </summary>
        public override bool Enabled { get { return _shortPress.PositionAsUserControlFunction.IsVolumeControl() || _shortPress.PositionAsUserControlFunction.IsTinnitusLevelControl()
                                                    || (_extendedPress != null && (_extendedPress.PositionAsUserControlFunction.IsVolumeControl() || _extendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl())); } }

        public override string UndoText
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Configuration_PushButtonMode_1_Text); }
        }
        public override UndoTextType UndoTextType => UndoTextType.UserControls;

        /// <summary>
        /// Passes null to the base, so the proxy wraps no single real adjustment and all of its
        /// state comes from the overrides reading the gestures.
        /// </summary>
        public PushButtonModeSprinklerAndDirectionProxy(IAdjustment shortPress, IAdjustment extendedPress, Side side) : base(null)
        {
            _shortPress = shortPress as IGestureAdjustment;
            _extendedPress = extendedPress as IGestureAdjustment;
            _side = side;
        }
    }
}
