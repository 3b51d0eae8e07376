/*
 * Acts as the binaural director of the feature-sensitivity dialog. It builds its decorator with a
 * binaural control factory at construction and adds the decorator's controls to the parent canvas
 * on first Show. Each Show then applies the canvas side rules, turns on side-change listening and
 * decorates. Hide, once initialized, turns listening off and undecorates.
 */
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesSensitivityFormBinauralDirector : FittingBinauralDirector
    {
        private FeatureSensitivityFormDecorator _FeatureSensitivityFormDecorator;
        FittingFeaturesSensitivityFormDirector _FeaturesParentDirector;

        public FittingFeaturesSensitivityFormBinauralDirector(FittingFeaturesSensitivityFormDirector parentDirector)
            : base(parentDirector)
        {
            _FeaturesParentDirector = parentDirector;
            _FeatureSensitivityFormDecorator = new FeatureSensitivityFormDecorator(this,
                      new ControlCreationImplementorBinaural(Controller));
        }

        protected override void InitializeDirector()
        {
            // The controls are added once; _Initialized stops later Shows from adding them again.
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
            // The canvas applies its side rules for the current state now, then follows later side
            // changes until Hide switches listening off.
            _FeaturesParentDirector.FittingCanvasControl.EnforceSideRules();
            _FeaturesParentDirector.FittingCanvasControl.ListenForSideChanges = true;
            _FeatureSensitivityFormDecorator.Decorate();
        }

        public override void Hide()
        {
            // Before initialization nothing has been added or decorated, so there is nothing to
            // undo.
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
