/*
 * Code-behind for the fall-detection sensitivity control; its only code is a constructor that
 * builds the visual tree declared in the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.PatientTools;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    /// <summary>
    /// Interaction logic for FallDetectionSensitivityControl.xaml
    /// </summary>
    public partial class FallDetectionSensitivityControl
    {
        public FallDetectionSensitivityControl()
        {
            this.InitializeComponent();
        }
    }
}
