using System;
using Xunit;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of 063's screens: InspireController asks InspireViewFactory for the view of a fitting view type. A type
    // that FittingDialogView builds opens as a dialog (built when shown); any other, a 130 dialog type that 063 has no dialog
    // for included, goes to FittingDirectorView, whose default is quick fit. Mono cannot build a screen (its directors hold
    // WPF fields), so the screen path shows as the failure inside FittingDirectorView's construction.
    public class ViewFactoryTests
    {
        [Fact]
        public void ADialogTypeOpensAsADialog()
        {
            IFittingView view = new InspireViewFactory().CreateFittingView(null, FittingViewType.SelfDiagnosis);

            Assert.IsType<FittingDialogView>(view);
            Assert.True(view.IsViewType(FittingViewType.SelfDiagnosis));
        }

        [Fact]
        public void ADialogTypeThat063HasNoDialogForGoesToTheScreensQuickFitDefault()
        {
            Exception e = Record.Exception(() => new InspireViewFactory().CreateFittingView(null, FittingViewType.TeleHear));

            Assert.NotNull(e);
            Assert.Contains(typeof(FittingDirectorView).FullName, e.StackTrace);
        }
    }
}
