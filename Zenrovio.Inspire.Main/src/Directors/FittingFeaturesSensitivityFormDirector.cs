/*
 * Directs the feature-sensitivity dialog, using the dialog's controller and an auto-sizing canvas.
 * On initialization it creates a sensitivity side director for each valid ear. When both ears are
 * valid it adds a binaural director: a circuits-different one if either incompatibility flag is
 * set, otherwise a sensitivity one. It then shows the child that matches the current side.
 */
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.Widgets;
namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesSensitivityFormDirector : FittingFeaturesFormDirectorBase
    {
        private RoundButton _ButtonOK;

        public FittingFeaturesSensitivityFormDirector(FeatureSensitivityDialog form)
            : base(form, form.Controller)
        {
            this.FittingCanvasControl.AutoSize = true;
        }

        protected override void InitializeDirector()
        {
            base.InitializeDirector();

            // This block is guarded by _Initialized, so the children are built once per
            // initialization; InstrumentChanged clears the flag to force a rebuild.
            if (!_Initialized)
            {
                if (State.LeftContext.IsValidContext)
                {
                    LeftDirector = new FittingFeaturesSensitivityFormDirectorSideBase(this);
                }
                if (State.RightContext.IsValidContext)
                {
                    RightDirector = new FittingFeaturesSensitivityFormDirectorSideBase(this);
                }

                if (State.LeftContext.IsValidContext && State.RightContext.IsValidContext)
                {
                    // Unlike the features screen, incompatible binaural circuits still get a
                    // binaural director here, just the circuits-different kind.
                    if (State.BinauralCircuitsIncompatible || State.BinauralCircuitsFirmwareIncompatible)
                    {
                        BinauralDirector = new FittingFeaturesCircuitsDifferentBinauralFormDirector(this);
                    }
                    else
                    {
                        BinauralDirector = new FittingFeaturesSensitivityFormBinauralDirector(this);
                    }
                }
                // Applying the side rules right after creation makes only the child for the
                // current side visible.
                EnforceSideRules();
            }

            _Initialized = true;
        }

        public RoundButton ButtonOK
        {
            get
            {
                return _ButtonOK;
            }
        }
    }
}
