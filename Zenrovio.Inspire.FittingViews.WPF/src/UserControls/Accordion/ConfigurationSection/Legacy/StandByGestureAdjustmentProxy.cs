namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Collections.Generic;
    using System.Linq;
    using Hia.Audiology.Instrument;
    using InspireStringEnums;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// A standby gesture adjustment proxy class.
    /// </summary>
    /// <inheritdoc />
    public class StandByGestureAdjustmentProxy
        : GestureAdjustmentProxy
    {
        /// <summary>
        /// An empty <see cref="StandByGestureAdjustmentProxy" />.
        /// </summary>
        public static StandByGestureAdjustmentProxy Empty => new StandByGestureAdjustmentProxy(string.Empty, new IGestureAdjustment[0], null);

        /// <summary>
        /// The gesture adjustments.
        /// </summary>
        private readonly IEnumerable<IGestureAdjustment> _gestures;

        /// <summary>
        /// The dtmf volume control enabled.
        /// </summary>
        private readonly IAdjustment _dtmfVolumeControlEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="StandByGestureAdjustmentProxy" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="gestures">The gestures.</param>
        /// <param name="dtmfVolumeControlEnabled">The dtmf volume control enable.</param>
        public StandByGestureAdjustmentProxy(string name, IEnumerable<IGestureAdjustment> gestures, IAdjustment dtmfVolumeControlEnabled)
            : base(name)
        {
            _gestures = gestures;
            _dtmfVolumeControlEnabled = dtmfVolumeControlEnabled;
        }

        /// <inheritdoc />
        public override bool HasGesture => _gestures.Any(gesture => gesture.GestureType.IsLongPress()) || _dtmfVolumeControlEnabled != null;

        /// <inheritdoc />
        public override string Gesture
        {
            get
            {
                string results = null;
                // Only a long press that toggles mute is described as standby; a long press with
                // another function falls through.
                if (_gestures.Any(gesture => gesture.GestureType.IsLongPress() && gesture.PositionAsUserControlFunction.IsMuteToggle()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyStandBy);
                }
                else if (_dtmfVolumeControlEnabled?.Position == 1)
                {
                    results = UITranslator.GetString(InspireStringKeys.DtmfVolumeControlIsOnGestureNotAvailable);
                }
                else if (!_gestures.Any() && _dtmfVolumeControlEnabled == null)
                {
                    results = UITranslator.GetString(InspireStringKeys.GestureIsNoneAccordionDescription);
                }

                return results;
            }
        }
    }
}
