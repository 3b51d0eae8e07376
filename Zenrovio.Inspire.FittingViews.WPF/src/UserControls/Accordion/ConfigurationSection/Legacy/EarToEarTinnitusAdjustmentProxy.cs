namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using System.Linq;
    using Hia.Audiology.Instrument;

    /// <summary>
    /// A proxy class for the ear to ear tinnitus adjustment.
    /// </summary>
    /// <inheritdoc />
    public class EarToEarTinnitusAdjustmentProxy
        : EarToEarAdjustmentProxy
    {
        /// <summary>
        /// The internal user control manager.
        /// </summary>
        private readonly IUserControlManager _userControlManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="EarToEarTinnitusAdjustmentProxy"/> class.
        /// </summary>
        /// <param name="userControlManager">The user control manager.</param>
        public EarToEarTinnitusAdjustmentProxy(IUserControlManager userControlManager)
            : base(userControlManager.GestureAdjustments)
        {
            _userControlManager = userControlManager;
        }

        /// <inheritdoc />
        public override int Position
        {
            get
            {
                // The getter takes the first tinnitus gesture, while the setter below uses
                // SingleOrDefault and throws if two gestures hold the tinnitus function.
                var tinnitusGesture = _gestures
                    .FirstOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
                // Reports linked (1) when either the gesture says so or the manager links the
                // sides, so a missing gesture can still read as 1.
                return (tinnitusGesture?.E2EAdjustment.Position == 1 || _userControlManager.SidesLinkedForE2ETinnitusControl)
                    ? 1
                    : 0;
            }
            set
            {
                var tinnitusGesture = _gestures
                    .SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());

                // With no tinnitus gesture the write is dropped silently, and a later read may
                // still return 1 from the manager flag.
                if (tinnitusGesture != null)
                {
                    tinnitusGesture.E2EAdjustment.Position = value;
                }
            }
        }

        /// <inheritdoc />
        public override bool Enabled => _gestures
            .Any(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
    }
}
