/*
 * A WPF user control hosts a Windows Forms control through HostPanel, and a shared exported view
 * model holds such a control plus a side-change flag for binding. Whenever the control's visual
 * parent changes, it reads its DataContext as that view model and marks it active only while the
 * control has a logical parent. The DataContext must therefore be a
 * WinFormsNonGraphFittingPanelViewModel before the control is attached to or detached from the
 * visual tree.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.CommonControls
{
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Windows forms host user control.
    /// </summary>
    public partial class WindowsFormsNonGraphFittingPanel : UserControl
    {
        public WindowsFormsNonGraphFittingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the hosted win form.
        /// </summary>
        public System.Windows.Forms.Control WinFormsHostPanel
        {
            // Reads and writes go straight to the host element's Child, so assigning here replaces
            // the hosted form control.
            get { return HostPanel.Child; }
            set { HostPanel.Child = value; }
        }

        /// <summary>
        /// Override to know when we are completely removed
        /// </summary>
        /// <param name="oldParent"></param>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // The direct cast throws if DataContext is some other type, and a null DataContext
            // fails on the next line.
            var windowsFormsNonGraphFittingPanelViewModel = (WinFormsNonGraphFittingPanelViewModel)this.DataContext;
            windowsFormsNonGraphFittingPanelViewModel.IsActive = (this.Parent != null);
        }
    }


    /// <summary>
    /// With the Shared policy, every importer in the same container receives one instance of this
    /// view model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WinFormsNonGraphFittingPanelViewModel : BinauralFittingViewModel
    {
        [ImportingConstructor]
        public WinFormsNonGraphFittingPanelViewModel(IFittingViewModelContext context) : base(context)
        {
            SideChangeAllowed = true;
        }

        private System.Windows.Forms.Control _WinFormsHostPanel;
        public System.Windows.Forms.Control WinFormsHostPanel
        {
            get { return _WinFormsHostPanel; }
            set
            {
                _WinFormsHostPanel = value;
                // Raising the change lets bindings pick up a newly assigned host control.
                RaisePropertyChanged(() => WinFormsHostPanel);
            }
        }


        private bool _sideChangeAllowed;
        public bool SideChangeAllowed
        {
            get { return _sideChangeAllowed; }

            set
            {
                _sideChangeAllowed = value;
                RaisePropertyChanged(() => SideChangeAllowed);
            }
        }
    }
}
