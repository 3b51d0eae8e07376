using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.Directors.Wpf;
using System.ComponentModel.Composition;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <remarks>
    /// This class has MEF imports which are satisfied via the composition container
    /// created in the constructor.
    /// <para>
    ///  While nothing in this class is explicitly exported via MEF,
    /// it could and should be considered an internal part of the GlobalFittingView part through
    /// the parentDialog parameter, which is another part of GlobalFittingView, and this
    /// handles its export.
    /// </para>
    /// </remarks>
    public class SoundEnhancementDetailsDirector : AcousticAnalyzerDetailsDirector
    {
        [Import]
        SoundEnhancementDetailsView SoundManagerView { get; set; }

        [Import]
        SoundEnhancementDetailsViewModel SoundEnhancementViewModel { get; set; }

        public SoundEnhancementDetailsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog, true)
        {
            // The automation ID used to locate this dialog in UI automation. It differs from the
            // class name, so tests must look for this ID.
            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "EnvironmentManagerNoiseReductionDialog");
        }

        protected override UserControl GetContentView()
        {
            return SoundManagerView;
        }

        protected override IAcousticAnalyzerDetailsViewModel GetContentViewModel()
        {
            return SoundEnhancementViewModel;
        }

    }
}
