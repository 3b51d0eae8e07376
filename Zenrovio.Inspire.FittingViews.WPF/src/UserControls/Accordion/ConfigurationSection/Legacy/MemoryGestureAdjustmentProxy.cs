using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// A memory gesture adjustment proxy class.
    /// </summary>
    /// <inheritdoc />
    public class MemoryGestureAdjustmentProxy
        : GestureAdjustmentProxy
    {
        /// <summary>
        /// An empty <see cref="MemoryGestureAdjustmentProxy" />.
        /// </summary>
        public static MemoryGestureAdjustmentProxy Empty => new MemoryGestureAdjustmentProxy(string.Empty, new IGestureAdjustment[0], null, false);

        /// <summary>
        /// The gesture adjustments.
        /// </summary>
        private readonly IEnumerable<IGestureAdjustment> _gestures;

        /// <summary>
        /// The dtmf volume control enabled.
        /// </summary>
        private readonly IAdjustment _dtmfVolumeControlEnabled;

        /// <summary>
        /// If the side is capped.
        /// </summary>
        private readonly bool _isCapSwitch;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryGestureAdjustmentProxy" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="gestures">The gestures.</param>
        /// <param name="dtmfVolumeControlEnabled">The dtmf volume control enable.</param>
        /// <param name="isCapSwitch">Side is capped and has been switched.</param>
        public MemoryGestureAdjustmentProxy(string name, IEnumerable<IGestureAdjustment> gestures, IAdjustment dtmfVolumeControlEnabled, bool isCapSwitch)
            : base(name)
        {
            _isCapSwitch = isCapSwitch;
            _gestures = gestures;
            _dtmfVolumeControlEnabled = dtmfVolumeControlEnabled;
        }

        /// <inheritdoc />
        public override bool HasGesture { get; } = true;

        /// <inheritdoc />
        public override string Gesture
        {
            get
            {
                string results = null;

                // Checks run in priority order: short press wins over extended press, and both win
                // over the DTMF state even when DTMF is on.
                if (_gestures.Any(gesture => gesture.GestureType.IsShortPress() && gesture.PositionAsUserControlFunction.IsMemoryChange()))
                {
                    // A switched cap only changes the text for the short-press case, not for the
                    // extended press.
                    if (_isCapSwitch)
                    {
                        results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGestureWithSwitchedCap);
                    }
                    else
                    {
                        results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGesture);
                    }
                }
                else if (_gestures.Any(gesture => gesture.GestureType.IsExtendedPress() && gesture.PositionAsUserControlFunction.IsMemoryChange()))
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacyMemoryGestureExtendedPush);
                }
                else if (_dtmfVolumeControlEnabled?.Position == 1)
                {
                    // DTMF control switched on explains why no gesture is shown; any position
                    // other than 1 falls through.
                    results = UITranslator.GetString(InspireStringKeys.DtmfVolumeControlIsOnGestureNotAvailable);
                }
                else if (!_gestures.Any() && _dtmfVolumeControlEnabled == null)
                {
                    results = UITranslator.GetString(InspireStringKeys.GestureIsNoneAccordionDescription);
                }


                // Null is returned when gestures exist but none changes memory and DTMF is present
                // but off.
                return results;
            }
        }
    }
}
