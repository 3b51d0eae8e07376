#region

using System.Windows.Forms;

#endregion

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Base class for the director for the Adaptive Features form. Using this class because the
    ///  Adaptive Features has shared features across on-the-fly and Premium modes.
    /// Binaural variant of FittingFeaturesFormDirectorBase
    /// </summary>

    public class FittingFeaturesBinauralFormDirectorBase : FittingBinauralDirector
    {
        #region Member Fields

        /// <summary>
        /// The associated decorator, set in the constructor
        /// </summary>
        protected AdaptiveFeaturesFormDecorator _AdaptiveFeaturesFormDecorator;

        private FittingFeaturesFormDirector _FeaturesParentDirector;

        #endregion Member Fields

        #region Constructors/Destructors

        /// <summary>
        /// Creates an instance of the director.
        /// </summary>
        /// <param name="parent">The parent director.</param>
        public FittingFeaturesBinauralFormDirectorBase(FittingFeaturesFormDirector parent) : base(parent)
        {
            _FeaturesParentDirector = parent;
            // The decorator gets a binaural control factory, so the shared feature controls are
            // built for both instruments.
            _AdaptiveFeaturesFormDecorator = new AdaptiveFeaturesFormDecorator(this, new ControlCreationImplementorBinaural(Controller));
        }

        #endregion Constructors/Destructors

        #region Public Members

        /// <summary>
        /// Initializes members of the director.
        /// </summary>
        protected override void InitializeDirector()
        {
            // The common controls go onto the parent director's canvas; custom initialization runs
            // after them so subclasses can rely on them being present.
            _AdaptiveFeaturesFormDecorator.AddCommonFeaturesControls(_FeaturesParentDirector.FittingCanvasControl);
            DoCustomViewInitialization();
            _Initialized = true;
        }


        /// <summary>
        /// Allows subclasses to execute custom initialization code.
        /// </summary>
        protected virtual void DoCustomViewInitialization() { }

        /// <summary>
        /// Shows the view of the director.
        /// </summary>
        public override void Show()
        {
            // Initialization happens on the first Show, so the decorator has its controls before
            // Decorate runs.
            if (!Initialized)
            {
                InitializeDirector();
            }
            base.Show();
            _AdaptiveFeaturesFormDecorator.Decorate();
        }

        /// <summary>
        /// Hides the view of the director.
        /// </summary>
        public override void Hide()
        {
            // Hiding a director that was never shown does nothing, so UnDecorate is never called
            // before the decorator has its controls.
            if (!Initialized)
            {
                return;
            }
            base.Hide();
            _AdaptiveFeaturesFormDecorator.UnDecorate();
        }
        #endregion Public Members
    }
}
