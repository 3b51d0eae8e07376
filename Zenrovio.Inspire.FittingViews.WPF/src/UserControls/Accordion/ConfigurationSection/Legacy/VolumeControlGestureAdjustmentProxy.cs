namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Collections.Generic;
    using System.Linq;
    using Hia.Audiology.Instrument;
    using InspireStringEnums;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// A volume control gesture adjustment proxy class.
    /// </summary>
    /// <inheritdoc />
    public class VolumeControlGestureAdjustmentProxy
        : GestureAdjustmentProxy
    {
        /// <summary>
        /// An empty <see cref="VolumeControlGestureAdjustmentProxy" />.
        /// </summary>
        public static VolumeControlGestureAdjustmentProxy Empty => new VolumeControlGestureAdjustmentProxy(string.Empty, new IGestureAdjustment[0], null, false, false);

        /// <summary>
        /// The gesture adjustments.
        /// </summary>
        private readonly IEnumerable<IGestureAdjustment> _gestures;

        /// <summary>
        /// The dtmf volume control enabled.
        /// </summary>
        private readonly IAdjustment _dtmfVolumeControlEnabled;

        /// <summary>
        /// If the side is capped and has been switched.
        /// </summary>
        private readonly bool _isCapSwitch;

        /// <summary>
        /// If the volume control could possibly be on a different gesture.
        /// </summary>
        private readonly bool _couldVolumeControlBeEnabledOnEar;

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeControlGestureAdjustmentProxy" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="gestures">The gestures.</param>
        /// <param name="dtmfVolumeControlEnable">The dtmf volume control enable.</param>
        /// <param name="isCapSwitch">Side is capped and has been switched.</param>
        /// <param name="couldVolumeControlBeEnabledOnEar">If the volume control could possibly be on a different gesture.</param>
        public VolumeControlGestureAdjustmentProxy(
            string name,
            IEnumerable<IGestureAdjustment> gestures,
            IAdjustment dtmfVolumeControlEnable,
            bool isCapSwitch,
            bool couldVolumeControlBeEnabledOnEar)
            : base(name)
        {
            _gestures = gestures;
            _dtmfVolumeControlEnabled = dtmfVolumeControlEnable;
            _isCapSwitch = isCapSwitch;
            _couldVolumeControlBeEnabledOnEar = couldVolumeControlBeEnabledOnEar;
        }

        /// <inheritdoc />
        public override bool HasGesture { get; } = true;

        /// <inheritdoc />
        public override string Gesture
        {
            get
            {
                string results = null;

                // Rotation is checked first, so a rotary volume control is described that way even
                // if a press gesture also changes volume.
                if (_gestures.Any(gesture => gesture.GestureType.IsRotate() && gesture.PositionAsUserControlFunction.IsVolumeControl()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyVolumeControlGestureRotationPush);
                }
                else if (_gestures.Any(gesture => gesture.GestureType.IsShortPress() && gesture.PositionAsUserControlFunction.IsVolumeControl()))
                {
                    if (_isCapSwitch)
                    {
                        // A short-press volume control reuses the memory gesture texts, with the
                        // switched-cap variant when the cap is switched.
                        results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGestureWithSwitchedCap);
                    }
                    else
                    {
                        results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGesture);
                    }
                }
                else if (_gestures.Any(gesture => gesture.GestureType == UserControlGesture.AlwaysOn && gesture.PositionAsUserControlFunction.IsVolumeControl()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyVolumeControlAlwaysOn);
                }
                else if (_dtmfVolumeControlEnabled?.Position == 1)
                {
                    results = UITranslator.GetString(InspireStringKeys.DtmfVolumeControlIsOnGestureNotAvailable);
                }
                else if (!_couldVolumeControlBeEnabledOnEar && _dtmfVolumeControlEnabled == null)
                {
                    results = UITranslator.GetString(InspireStringKeys.GestureIsNoneAccordionDescription);
                }

                // Null means volume control might sit on another gesture or DTMF is present but
                // off, so nothing is stated.
                return results;
            }
        }
    }
}
