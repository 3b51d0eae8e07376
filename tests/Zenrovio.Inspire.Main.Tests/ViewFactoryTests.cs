using Xunit;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Tests
{
    // Issue 11's job for 063's screens: InspireController asks InspireViewFactory for the view of a fitting view type, and
    // the types that 130 lists after its dialog marker open as dialogs (FittingDialogView builds the dialog when shown).
    public class ViewFactoryTests
    {
        [Theory]
        [InlineData(FittingViewType.SelfDiagnosis)]
        [InlineData(FittingViewType.FeedbackCancellation)]
        [InlineData(FittingViewType.FeatureSensitivity)]
        [InlineData(FittingViewType.RealEarMeasurement)]
        [InlineData(FittingViewType.AutoRealEarMeasurement)]
        [InlineData(FittingViewType.SpeechMapping)]
        [InlineData(FittingViewType.DSLIOOptions)]
        [InlineData(FittingViewType.ReceiverChange)]
        [InlineData(FittingViewType.UserControlSettings)]
        [InlineData(FittingViewType.SwapFit)]
        [InlineData(FittingViewType.ExperienceManager)]
        [InlineData(FittingViewType.AcousticOptions)]
        [InlineData(FittingViewType.DAISettings)]
        [InlineData(FittingViewType.HearingAidLockCode)]
        [InlineData(FittingViewType.DeviceAccessSettings)]
        [InlineData(FittingViewType.TinnitusFittingWizard)]
        [InlineData(FittingViewType.MidFrequencyManagementSettings)]
        public void DialogViewTypesOpenAsDialogs(FittingViewType viewType)
        {
            IFittingView view = new InspireViewFactory().CreateFittingView(null, viewType);

            Assert.IsType<FittingDialogView>(view);
            Assert.IsAssignableFrom<IDialogView>(view);
            Assert.True(view.IsViewType(viewType));
            Assert.False(view.IsViewType(FittingViewType.QuickFit));
            Assert.False(view.IsViewType(CounselingToolsViewType.HearingLossSimulator));
        }
    }
}
