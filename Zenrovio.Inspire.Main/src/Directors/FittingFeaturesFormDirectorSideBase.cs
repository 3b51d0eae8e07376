/*
 * Acts as the per-ear director of the features screen. Its first initialization records the
 * current side, builds an adaptive features decorator with a side control factory, adds the common
 * feature controls into the parent's canvas, and runs an overridable hook. Show initializes when
 * needed and then decorates. Hide does nothing until initialization has happened, and otherwise
 * undecorates.
 */
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs;
using WFC = Zenrovio.Inspire.Main;
namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesFormDirectorSideBase : FittingDirector
    {
        private AdaptiveFeaturesFormDecorator _AdaptiveFeaturesFormDecorator;
        private FittingFeaturesFormDirector _FeaturesParentDirector;

        public FittingFeaturesFormDirectorSideBase(FittingFeaturesFormDirector parentDirector)
            : base(parentDirector)
        {
            _FeaturesParentDirector = parentDirector;
        }

        /// <summary>
        /// Evaluates to null when the associated context is not a SideContext.
        /// </summary>
        SideContext SideContext
        {
            get { return this.AssociatedContext as SideContext; }
        }

        protected override void InitializeDirector()
        {
            // The side is fixed to whatever side is current at first initialization.
            Side = State.CurrentSide;
            _AdaptiveFeaturesFormDecorator = new AdaptiveFeaturesFormDecorator(this,
                      new ControlCreationImplementorSide(Controller));
            _AdaptiveFeaturesFormDecorator.AddCommonFeaturesControls(_FeaturesParentDirector.FittingCanvasControl);
            DoCustomViewInitialization();
            // If the director is already showing, it decorates now rather than waiting for Show.
            if (IsShowing)
            {
                _AdaptiveFeaturesFormDecorator.Decorate();
            }

            _Initialized = true;
        }

        /// <summary>
        /// This empty hook runs after the common controls are added and before any decoration.
        /// </summary>
        protected virtual void DoCustomViewInitialization()
        {
        }

        public override void Show()
        {
            if (!Initialized)
            {
                InitializeDirector();
            }

            base.Show();
            _AdaptiveFeaturesFormDecorator.Decorate();
        }

        public override void Hide()
        {
            if (!Initialized)
            {
                return;
            }
            base.Hide();
            _AdaptiveFeaturesFormDecorator.UnDecorate();
        }
    }
}
