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
    public class AcousticAnalyzerComfortDetailsDirector : AcousticAnalyzerDetailsDirector
    {
        [Import]
        AcousticAnalyzerComfortDetailsView ComfortView { get; set; }

        [Import]
        AcousticAnalyzerComfortDetailsViewModel ComfortViewModel { get; set; }

        public AcousticAnalyzerComfortDetailsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog, false)
        {
            // This ID matches the sound manager comfort dialog, so automation tests depend on
            // which dialog is open to tell them apart.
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
