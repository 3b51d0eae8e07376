namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// A proxy class used for the legacy gesture adjustments.
    /// </summary>
    /// <inheritdoc />
    public abstract class GestureAdjustmentProxy
        : IGesture
    {
        /// <summary>
        /// The internal name of the adjustment.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="GestureAdjustmentProxy"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public GestureAdjustmentProxy(string name)
        {
            // The name is kept as given, and the Empty instances of the subclasses pass an empty
            // string here.
            _name = name;
        }

        /// <inheritdoc />
        public string Name => _name;

        /// <inheritdoc />
        public abstract bool HasGesture { get; }

        /// <inheritdoc />
        public abstract string Gesture { get; }
    }
}
