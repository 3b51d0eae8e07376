namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    using Hia.Audiology.Instrument;
    using InspireStringEnums;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// A self-check gesture adjustment proxy class.
    /// </summary>
    /// <inheritdoc />
    public class SelfCheckGestureAdjustmentProxy
        : GestureAdjustmentProxy
    {
        /// <summary>
        /// An empty <see cref="SelfCheckGestureAdjustmentProxy" />.
        /// </summary>
        public static SelfCheckGestureAdjustmentProxy Empty => new SelfCheckGestureAdjustmentProxy(string.Empty, null);

        /// <summary>
        /// The self diagnostics enable.
        /// </summary>
        private readonly IAdjustment _selfDiagEnable;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelfCheckGestureAdjustmentProxy" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="selfDiagEnable">The self diagnostics enabled.</param>
        public SelfCheckGestureAdjustmentProxy(string name, IAdjustment selfDiagEnable)
            : base(name)
        {
            _selfDiagEnable = selfDiagEnable;
        }

        /// <inheritdoc />
        public override bool HasGesture => _selfDiagEnable != null;

        /// <inheritdoc />
        public override string Gesture
        {
            get
            {
                string results = null;

                // Only position 1 is described as enabled; any other position with a present
                // adjustment returns null, so no text appears.
                if (_selfDiagEnable?.Position == 1)
                {
                    results = UITranslator.GetString(InspireStringKeys.LegacySelfCheckGesture);
                }
                else if (_selfDiagEnable == null)
                {
                    results = UITranslator.GetString(InspireStringKeys.GestureIsNoneAccordionDescription);
                }

                return results;
            }
        }
    }
}
