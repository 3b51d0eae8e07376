using Xunit;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of Zenrovio.Inspire.Main's screens: InspireController asks InspireViewFactory for the view of a fitting view type. A type
    // that FittingDialogView builds opens as a dialog (built when shown); any other goes to FittingDirectorView, whose
    // directors hold WPF fields, so Mono cannot build a screen and only the dialog path is tested.
    public class ViewFactoryTests
    {
        [Fact]
        public void ADialogTypeOpensAsADialog()
        {
            IFittingView view = new InspireViewFactory().CreateFittingView(null, FittingViewType.SelfDiagnosis);

            Assert.IsType<FittingDialogView>(view);
            Assert.True(view.IsViewType(FittingViewType.SelfDiagnosis));
        }

        // A forced end of the fitting closes the open dialog view; one whose dialog was never built has nothing to close.
        [Fact]
        public void ADialogNeverShownClosesQuietly()
        {
            IDialogView view = (IDialogView)new InspireViewFactory().CreateFittingView(null, FittingViewType.SelfDiagnosis);

            view.ForceClose();
        }
    }
}
