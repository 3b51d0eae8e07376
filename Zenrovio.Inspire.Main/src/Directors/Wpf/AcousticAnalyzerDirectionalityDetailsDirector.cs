using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.Main.Dialogs;
using System.ComponentModel.Composition;
using System.Windows.Automation;


namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Defines the <see cref="AcousticAnalyzerDirectionalityDetailsDirector" />
    /// </summary>
    public class AcousticAnalyzerDirectionalityDetailsDirector : AcousticAnalyzerDetailsDirector
    {

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerDirectionalityDetailsDirector"/> class.
        /// </summary>
        /// <param name="parentDialog">The parent dialog.</param>
        public AcousticAnalyzerDirectionalityDetailsDirector(WPFFittingDialog parentDialog, bool useSoundManagerLayout)
            : base(parentDialog, useSoundManagerLayout)
        {
            //Set the AutomationID on the hosting window
            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "EnvironmentManagerDirectionalityDialog");
        }
        #endregion
        #region protected properties

        /// <summary>
        /// Gets the content panel.
        /// </summary>
        /// <returns></returns>
        protected override System.Windows.Controls.UserControl GetContentView()
        {
            // Imported by the base class's SatisfyImportsOnce; null until ActivateViewModel runs.
            return DirectionalityView;
        }

        /// <summary>
        /// Gets the content view model.
        /// </summary>
        /// <returns></returns>
        protected override IAcousticAnalyzerDetailsViewModel GetContentViewModel()
        {
            // Also an import; the base class sets its IsActive and memory-enabled state.
            return DirectionalityViewModel;
        }

        #endregion

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>The view.</value>
        [Import]
        private AcousticAnalyzerDirectionalityDetailsView DirectionalityView
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model object.</value>
        [Import]
        private AcousticAnalyzerDirectionalityDetailsViewModel DirectionalityViewModel
        {
            get;
            set;
        }
    }
}
