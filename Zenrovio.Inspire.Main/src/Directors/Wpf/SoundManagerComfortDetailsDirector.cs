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
    public class SoundManagerComfortDetailsDirector : AcousticAnalyzerDetailsDirector
    {
        [Import]
        SoundManagerComfortDetailsView ComfortView { get; set; }

        [Import]
        SoundManagerComfortDetailsViewModel ComfortViewModel { get; set; }

        public SoundManagerComfortDetailsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog, true)
        {
            // This uses the same automation ID as the acoustic analyzer comfort dialog, so UI
            // automation cannot tell the two apart by ID.
            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "EnvironmentManagerComfortDialog");
        }

        protected override UserControl GetContentView()
        {
            return ComfortView;
        }

        protected override IAcousticAnalyzerDetailsViewModel GetContentViewModel()
        {
            return ComfortViewModel;
        }

    }
}
