/*
 * Acts as the per-ear director of the feature-sensitivity dialog and matches the binaural one
 * except for its side control factory and side tracking. The decorator is built at construction.
 * First Show records the current side and adds the decorator's controls to the parent canvas. Each
 * Show applies the canvas side rules, enables side-change listening and decorates, and Hide
 * reverses the listening and the decoration.
 */
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesSensitivityFormDirectorSideBase : FittingDirector
    {
        private FeatureSensitivityFormDecorator _FeatureSensitivityFormDecorator;
        FittingFeaturesSensitivityFormDirector _FeaturesParentDirector;

        public FittingFeaturesSensitivityFormDirectorSideBase(FittingFeaturesSensitivityFormDirector parentDirector)
            : base(parentDirector)
        {
            _FeaturesParentDirector = parentDirector;
            _FeatureSensitivityFormDecorator = new FeatureSensitivityFormDecorator(this,
                      new ControlCreationImplementorSide(Controller));
        }

        protected override void InitializeDirector()
        {
            // The side is taken from the current side at first initialization and is not updated
            // later in this class.
            Side = State.CurrentSide;
            _FeatureSensitivityFormDecorator.AddControls(_FeaturesParentDirector.FittingCanvasControl);
            _Initialized = true;
        }

        public override void Show()
        {
            if (!Initialized)
            {
                InitializeDirector();
            }

            base.Show();
            _FeaturesParentDirector.FittingCanvasControl.EnforceSideRules();
            _FeaturesParentDirector.FittingCanvasControl.ListenForSideChanges = true;
            _FeatureSensitivityFormDecorator.Decorate();
        }

        public override void Hide()
        {
            // Before initialization no controls exist, so Hide returns without calling the base or
            // touching the canvas.
            if (!Initialized)
            {
                return;
            }

            base.Hide();

            _FeaturesParentDirector.FittingCanvasControl.ListenForSideChanges = false;
            _FeatureSensitivityFormDecorator.UnDecorate();
        }
    }
}
