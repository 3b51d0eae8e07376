/*
 * Fitting dialog whose content is expected to be an AutoPathWizardView bound to an
 * AutoPathWizardViewModel. It reads wizard state from that view and its view model on demand,
 * never caching it. After the dialog closes, PerformPostCloseActions uses that state to either
 * navigate to another fitting view or reset the model's return view type.
 */
using System;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors.Wpf;
using System.Windows;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Inspire.Main.Autofit.WPF;

namespace Zenrovio.Inspire.Main.Dialogs
{
    /// <summary>
    /// Hosts the AutoPath wizard.
    /// </summary>
    public class AutoPathDialog : WPFFittingDialog, IPostCloseActions
    {
        #region Constructors/Destructors
        /// <summary>
        /// Creates a new instance of AutoPathDialog
        /// </summary>
        public AutoPathDialog(InspireFittingController controller) :
                              base(controller)
        {
            this.Uid = "AutoPathDialog";
       }
        #endregion
        #region Properties
        private Boolean SpeechMappingWizardButtonClicked
        {
            get
            {
                // Both as-casts assume Content is an AutoPathWizardView whose DataContext is an
                // AutoPathWizardViewModel; otherwise they yield null before the property read.
                AutoPathWizardViewModel viewModel = (this.Content as AutoPathWizardView).DataContext as AutoPathWizardViewModel;
                return viewModel.SpeechMappingWizardButtonClicked;
            }
        }

        public Boolean HasAutoPathBeenStarted
        {
            get
            {
              AutoPathWizardViewModel viewModel = (this.Content as AutoPathWizardView).DataContext as AutoPathWizardViewModel;
              return viewModel.HasAutoPathBeenStarted;
            }
        }

        private Boolean IsInitial
        {
          get
          {
            return (this.Content as AutoPathWizardView).IsInitial;
          }
        }

        #endregion

        #region Public Methods
        public void PerformPostCloseActions()
        {
          // If the speech mapping wizard button was used, navigation goes to SpeechMapping when
          // the view is in its initial state and to Tinnitus otherwise. In every other case the
          // model's ReturnFittingViewType is reset to Unknown, and that step is skipped when there
          // is no model.
          if(this.SpeechMappingWizardButtonClicked)
          {
            AppController.Instance.NavigateToFitting(this.IsInitial ? FittingViewType.SpeechMapping : FittingViewType.Tinnitus);
          }
          else if (this.Controller.Model != null)
          {
            this.Controller.Model.ReturnFittingViewType = FittingViewType.Unknown;
          }
        }
        #endregion
    }
}
