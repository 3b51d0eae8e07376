/*
 * Provides the shared lifecycle for acoustic analyzer detail dialogs. Each subclass supplies a
 * content view and a content view model, and this base places them inside a host view with a host
 * view model. On first showing, Show builds a composition child container that fills the imports,
 * wires the close and state events, and binds both views. Hide undoes the event wiring and
 * activity flags, and Dispose releases the container.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs;


namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Base director for the acoustic analyzer detail dialogs.
    /// </summary>
    [InheritedExport]
    public abstract class AcousticAnalyzerDetailsDirector : FittingDirector
    {
        #region fields

        /// <summary>
        /// Composition child container, created in ActivateViewModel and disposed in Dispose.
        /// </summary>
        protected CompositionContainer container;
        protected AcousticAnalyzerDetailsHostViewModel viewModel;

        /// <summary>
        /// Last memory index handled by State_MemoryChanged; it starts at 0 like any int field.
        /// </summary>
        protected int currentMemoryIndex;

        protected bool _useSoundManagerLayout;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerDetailsDirector"/> class.
        /// </summary>
        /// <param name="parentDialog">The parent dialog.</param>
        protected AcousticAnalyzerDetailsDirector(WPFFittingDialog parentDialog,bool useSoundManagerLayout)
            : base(parentDialog)
        {
            _useSoundManagerLayout = useSoundManagerLayout;
            HostPanel = new AcousticAnalyzerDetailsHostView();
            InitializeDirector();
        }

        #endregion

        /// <summary>
        /// Title prefix for the dialog; the layout flag picks between the same two string keys that
        /// the acoustic analyzer screen uses for its title.
        /// </summary>
        protected virtual string MainScreenName
        {
            get
            {
                if (_useSoundManagerLayout)
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1644366);
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1643104);
            }
        }

        #region protected properties

        /// <summary>
        /// Gets the content panel.
        /// </summary>
        /// <returns></returns>
        protected abstract UserControl GetContentView();

        /// <summary>
        /// Gets the content view model.
        /// </summary>
        /// <returns></returns>
        protected abstract IAcousticAnalyzerDetailsViewModel GetContentViewModel();

        #endregion

        #region interface imports
        /// <summary>
        /// Gets the root view model.
        /// </summary>
        /// <value>The root view model object.</value>
        [Import]
        protected AcousticAnalyzerDetailsHostViewModel HostViewModel
        {
            get;
            private set;
        }

        protected AcousticAnalyzerDetailsHostView HostPanel
        {
            get;
            set;
        }

        #endregion

        #region AbstractDirector overrides
        
        public override void Show()
        {
            // Binding happens only when the dialog is not already showing, so a repeated Show does
            // not subscribe the events again or create another container.
            if (!IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = HostPanel;

                //Assign the content and view model to the host based on layout
                ActivateViewModel();
            }
            base.Show();
        }

        public override void Hide()
        {
            DeactivateViewModel();
            base.Hide();
        }

        #endregion

        protected virtual void ActivateViewModel()
        {
            container = _Controller.CreateFittingChildContainer();
            // Fills this object's [Import] properties, including the subclass view and view model,
            // so it must run before GetContentViewModel and GetContentView are called.
            container.SatisfyImportsOnce(this);
            viewModel = container.GetExportedValue<AcousticAnalyzerDetailsHostViewModel>();
            // The close command on the host view model force-closes the hosting dialog.
            viewModel.CloseCommandExecuted += ViewModelOnCloseCommandExecuted;
            var contentViewModel = GetContentViewModel();

            //If any sides support realtime manager, put this viewmodel into live fitting mode. Otherwise,
            //fitting mode will just be used.
            viewModel.IsLiveFitting = Zenrovio.Hia.Audiology.SideHelper.GenericBinauralSingleSideIterator.Any(State.FittingDataManager.RealTimeManager.IsRealTimeSupported);
            
            viewModel.ContentViewModel = contentViewModel;
            viewModel.ContentViewModel.IsActive = true;

            State.MemoryChanged += State_MemoryChanged;
            // Both handlers are called once right after subscribing to sync the content view model
            // with the current state; a first index of 0 with compatible circuits matches
            // currentMemoryIndex and is skipped, so the call two lines down sets the flag instead.
            State_MemoryChanged(State.CurrentMemoryIndex, Side.Both);
            State.CurrentMemoryEnabledChanged += State_CurrentMemoryEnabledChanged;
            State_CurrentMemoryEnabledChanged(null, null);

            viewModel.IsActive = true;

            //Create content panel and assign view model to panel
            HostPanel.ContentPanel = GetContentView();
            HostPanel.ContentPanel.DataContext = contentViewModel;

            HostPanel.DataContext = viewModel;

            WPFFittingDialog dialog = Dialog as WPFFittingDialog;
            if (dialog != null)
            {
                // The title is the main screen name and the detail title joined by one space,
                // formatted with the current culture.
                dialog.Title = string.Format(CultureInfo.CurrentCulture, "{0} {1}", MainScreenName, viewModel.ContentViewModel.DetailTitle);
            }
        }

        protected void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
        {
            viewModel.ContentViewModel.IsCurrentMemoryEnabled = this.State.IsCurrentMemoryEnabled;
        }
        protected void State_MemoryChanged(int memoryIndex, Side side)
        {
            // Updates only when the memory index changes or the binaural circuits are
            // incompatible; for example, moving from memory 1 to 2 updates, but a repeat event for
            // memory 2 does not.
            if (memoryIndex != currentMemoryIndex || State.BinauralCircuitsIncompatible)
            {
                currentMemoryIndex = memoryIndex;
                viewModel.ContentViewModel.IsCurrentMemoryEnabled = State.IsCurrentMemoryEnabled;
            }
        }

        protected void ViewModelOnCloseCommandExecuted(object sender, CloseCommandEventArgs closeCommandEventArgs)
        {
            if (Dialog != null)
            {
                Dialog.ForceClose();
            }
        }
        /// <summary>
        /// Unsubscribes the state events, clears the host binding and marks both view models
        /// inactive; it reads viewModel, so ActivateViewModel must have run first.
        /// </summary>
        protected void DeactivateViewModel()
        {
            State.MemoryChanged -= State_MemoryChanged;
            State.CurrentMemoryEnabledChanged -= State_CurrentMemoryEnabledChanged;

            HostPanel.DataContext = null;
            viewModel.IsActive = false;
            viewModel.ContentViewModel.IsActive = false;
        }

        public override void Dispose()
        {
            // Disposes the child container only if an activation created one.
            if (container != null)
            {
                container.Dispose();
            }
            base.Dispose();
        }
    }
}
