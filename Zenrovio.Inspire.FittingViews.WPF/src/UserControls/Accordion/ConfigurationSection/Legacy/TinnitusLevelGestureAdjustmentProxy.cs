namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Collections.Generic;
    using System.Linq;
    using Hia.Audiology.Instrument;
    using InspireStringEnums;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// A tinnitus level gesture adjustment proxy class.
    /// </summary>
    /// <inheritdoc />
    public class TinnitusLevelGestureAdjustmentProxy
        : GestureAdjustmentProxy
    {
        /// <summary>
        /// An empty <see cref="TinnitusLevelGestureAdjustmentProxy" />.
        /// </summary>
        public static TinnitusLevelGestureAdjustmentProxy Empty => new TinnitusLevelGestureAdjustmentProxy(string.Empty, new IGestureAdjustment[0], null, false, false);

        /// <summary>
        /// The gesture adjustments.
        /// </summary>
        private readonly IEnumerable<IGestureAdjustment> _gestures;

        /// <summary>
        /// The dtmf volume control enabled.
        /// </summary>
        private readonly IAdjustment _dtmfVolumeControlEnabled;

        /// <summary>
        /// if the tinnitus level is available.
        /// </summary>
        private readonly bool _supportsTinnitus;

        /// <summary>
        /// If the circuit supports switched circuit features.
        /// </summary>
        private readonly bool _supportsSwitchedCircuitFeatures;

        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusLevelGestureAdjustmentProxy" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="gestures">The gestures.</param>
        /// <param name="dtmfVolumeControlEnabled">The dtmf volume control enable.</param>
        /// <param name="supportsTinnitus">if the tinnitus level is available.</param>
        /// <param name="supportsSwitchedCircuitFeatures">If the circuit supports switched circuit features.</param>
        public TinnitusLevelGestureAdjustmentProxy(
            string name,
            IEnumerable<IGestureAdjustment> gestures,
            IAdjustment dtmfVolumeControlEnabled,
            bool supportsTinnitus,
            bool supportsSwitchedCircuitFeatures)
            : base(name)
        {
            _gestures = gestures;
            _dtmfVolumeControlEnabled = dtmfVolumeControlEnabled;
            _supportsTinnitus = supportsTinnitus;
            _supportsSwitchedCircuitFeatures = supportsSwitchedCircuitFeatures;
        }

        /// <inheritdoc />
        public override bool HasGesture => _supportsTinnitus && _supportsSwitchedCircuitFeatures;

        /// <inheritdoc />
        public override string Gesture
        {
            get
            {
                string results = null;

                // A short-press tinnitus control shares the memory gesture text, and there is no
                // switched-cap variant here.
                if (_gestures.Any(gesture => gesture.GestureType.IsShortPress() && gesture.PositionAsUserControlFunction.IsTinnitusLevelControl()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGesture);
                }
                else if (_gestures.Any(gesture => gesture.GestureType.IsExtendedPress() && gesture.PositionAsUserControlFunction.IsTinnitusLevelControl()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGestureExtendedPush);
                }
                else if (_dtmfVolumeControlEnabled?.Position == 1)
                {
                    results = UITranslator.GetString(InspireStringKeys.DtmfVolumeControlIsOnGestureNotAvailable);
                }
                else if (!_gestures.Any() && _dtmfVolumeControlEnabled == null)
                {
                    // Only an empty gesture list with no DTMF adjustment gives "none"; other lists
                    // with no tinnitus gesture give null.
                    results = UITranslator.GetString(InspireStringKeys.GestureIsNoneAccordionDescription);
                }


                return results;
            }
        }
    }
}
