/*
 * Hosts the indicator conflict resolution view inside a fitting dialog. The constructor sets the
 * dialog title, creates the view and builds a child composition container over the fitting state.
 * The first Show of a hidden dialog places the view in a downscaling Viewbox and binds a view
 * model resolved from that container. Hide unbinds and deactivates the view model, and the view
 * model's close command force-closes the dialog. The container lasts from construction until
 * Dispose, so Show and Hide can cycle repeatedly against it.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;
using System.ComponentModel.Composition.Hosting;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class IndicatorConflictResolutionDirector : FittingDirector
    {
        /// <summary>
        /// Created once in the constructor and disposed only in Dispose; every activation resolves
        /// its view model from it.
        /// </summary>
        private CompositionContainer _Container;

        //********************************************************************/
        public IndicatorConflictResolutionDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.APP_CF_MEMORIES_BETA_RESOLUTION_TITLE);
            HostView = new IndicatorConflictResolutionView();
            // The provider is built from this director's State and passed to the child container
            // created below.
            ServiceProvider = new DataContextServiceProvider(State);

            _Container = parentDialog.Controller.CreateFittingChildContainer(ServiceProvider);
        }


        //********************************************************************/
        protected IndicatorConflictResolutionViewModel IndicatorConflictResolutionViewModel { get; private set; }


        //********************************************************************/
        private IndicatorConflictResolutionView HostView { get; set; }


        //********************************************************************/
        private DataContextServiceProvider ServiceProvider { get; set; }


        //********************************************************************/
        public override void Show()
        {
            // Content and activation are set up only when the dialog is not already showing, so a
            // repeated Show skips straight to base.Show and does not resolve or subscribe the view
            // model twice. The Viewbox scales uniformly and only down, with a cap of 650. For
            // example, a view that measures 800 high is drawn at 650/800 = 0.8125 scale, while one
            // that measures 500 high stays at full size.
            if (!IsShowing)
            {
                ((Dialogs.WPFFittingDialog)Dialog).Content = new Viewbox()
                {
                    MaxHeight = 650, /*determined after observing the desired vertical/horizontal combination of stacked group boxes*/
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    Child = HostView,
                };

                ActivateViewModel();
            }

            base.Show();
        }


        //********************************************************************/
        public override void Hide()
        {
            // Runs unconditionally, so Hide relies on an earlier Show having set the view model.
            // It removes the close handler before base.Hide runs.
            DeactivateViewModel();

            base.Hide();
        }


        //********************************************************************/
        private void ActivateViewModel()
        {
            IndicatorConflictResolutionViewModel = _Container.GetExportedValue<IndicatorConflictResolutionViewModel>();
            IndicatorConflictResolutionViewModel.IsActive = true;
            // Paired with the removal in DeactivateViewModel, so each Show/Hide cycle leaves one
            // handler attached while showing.
            IndicatorConflictResolutionViewModel.CloseCommandExecuted += IndicatorConflictResolutionViewModel_CloseCommandExecuted;
            HostView.DataContext = IndicatorConflictResolutionViewModel;
        }


        //********************************************************************/
        private void DeactivateViewModel()
        {
            IndicatorConflictResolutionViewModel.CloseCommandExecuted -= IndicatorConflictResolutionViewModel_CloseCommandExecuted;
            HostView.DataContext = null;
            IndicatorConflictResolutionViewModel.IsActive = false;
        }


        //********************************************************************/
        private void IndicatorConflictResolutionViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            // When Dialog is null the close request is ignored.
            if (Dialog != null)
                Dialog.ForceClose();
        }


        //********************************************************************/
        public override void Dispose()
        {
            // The container is disposed before base.Dispose; ActivateViewModel resolves from it,
            // so Show is not usable after this.
            _Container.Dispose();
            base.Dispose();
        }
    }
}
