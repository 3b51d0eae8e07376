/*
 * Code-behind for the AutoPath wizard control: it stores the fitting controller, pediatric group
 * and initial flag for later reads, loads the XAML, then sizes the control.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using Zenrovio.Inspire.Main.FittingControllers;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    /// <summary>
    /// Interaction logic for AutoPathWizardView.xaml
    /// </summary>
    public partial class AutoPathWizardView : UserControl
    {
        #region Public Properties
        public InspireFittingController InspireFittingController { get; private set; }
        public PediatricGroup PediatricGroup { get; private set; }
        public bool IsInitial { get; private set; }
        #endregion

        #region ctor
        public AutoPathWizardView(
            InspireFittingController inspireFittingController,
            PediatricGroup pediatricGroup,
            bool isInitial)
        {
            this.InspireFittingController = inspireFittingController;
            this.PediatricGroup = pediatricGroup;
            this.IsInitial = isInitial;
           
                
            InitializeComponent();
            // Width depends only on whether the patient is pediatric: NoPediatric gives 842, and
            // any other group gives 887.
            this.Width = pediatricGroup == PediatricGroup.NoPediatric ? 842  /* width of Adult and Senior patients */
                                                                     : 887; /* The extra 45 pixels is for the additional "Need Spoken Language?" step */

            // Caps the height at 100 below the primary screen height; for example, a screen 1080
            // high allows at most 980.
            this.MaxHeight = SystemParameters.PrimaryScreenHeight - 100;
        }


        #endregion
    }
}
