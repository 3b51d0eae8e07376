using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// This view model is meant to bind to any user control that will be placed in Fitting Screen. This is 
    ///		the base user control for all user controls that will be used in a fitting screen.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingScreenViewModel : AdjustmentFittingViewModel
    {
        public IDisplayServices DisplayServices { get;  private set; }
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }
        public ILeftPaneController LeftPaneController { get; private set; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingScreenViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public FittingScreenViewModel(IDisplayServices displayServices, ICurrentMemoryIndexProvider currentMemoryIndexProvider,IBinauralTransactionManager binauralTransactionManager, IFittingViewModelContext context, ILeftPaneController leftPaneController)
            : base(context)
        {
            DisplayServices = displayServices;
            CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            LeftPaneController = leftPaneController;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title that will be displayed to the left of the current Subtitle.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                // Notification is raised only on a real change, so setting the same value again
                // does not re-render bindings.
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Is this a Topaz fitting
        /// </summary>
        public bool IsTopazFitting { get; set; }

        /// <summary>
        /// The SubTitle associated with this view. This will be displayed to the right of the Title, when
        ///		this view is active.
        /// </summary>
        public string SubTitle
        {
            get { return _SubTitle; }
            set
            {
                if (_SubTitle != value)
                {
                    _SubTitle = value;
                    OnPropertyChanged("SubTitle");
                }
            }
        }

        private string _Title;
        private string _SubTitle;
        private string _subTitleToolTip;

        /// <summary>
        /// Gets or sets the _ sub title _ tool tip.
        /// </summary>
        public string SubTitleToolTip
        {
            get { return _subTitleToolTip; }
            set
            {
                if (_subTitleToolTip != value)
                {
                    _subTitleToolTip = value;
                    OnPropertyChanged("SubTitleToolTip");
                }
            }
        }

        /// <summary>
        /// Gets or sets the content for the Bottom Panel.
        /// </summary>
        public object LowerContent
        {
            get { return _LowerContent; }
            set
            {
                // Reference comparison; assigning a different but equal object still raises the
                // change.
                if (_LowerContent != value)
                {
                    _LowerContent = value;
                    OnPropertyChanged("LowerContent");
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper content.
        /// </summary>
        public object UpperContent
        {
            get { return _UpperContent; }
            set
            {
                if (_UpperContent != value)
                {
                    _UpperContent = value;
                    OnPropertyChanged("UpperContent");
                }
            }
        }

        /// <summary>
        /// Is the middle panel visible.
        /// </summary>
        public bool IsMiddlePanelVisible
        {
            get { return _IsMiddlePanelVisible; }
            set
            {
                if (_IsMiddlePanelVisible != value)
                {
                    _IsMiddlePanelVisible = value;
                    OnPropertyChanged("IsMiddlePanelVisible");
                }
            }
        }

        #region _LowerContent Fields and Properties

        private object _LowerContent;
        private object _UpperContent;
        private bool _IsMiddlePanelVisible;
        private bool _IsLowerContentVisible;
        private bool _IsUpperContentVisible;

        /// <summary>
        /// Gets or sets a value indicating whether [is _ lower content _ visible].
        /// </summary>
        public bool IsLowerContentVisible
        {
            get { return _IsLowerContentVisible; }
            set
            {
                if (_IsLowerContentVisible != value)
                {
                    _IsLowerContentVisible = value;
                    OnPropertyChanged("IsLowerContentVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is upper content visible].
        /// </summary>
        public bool IsUpperContentVisible
        {
            get { return _IsUpperContentVisible; }
            set
            {
                if (_IsUpperContentVisible != value)
                {
                    _IsUpperContentVisible = value;
                    OnPropertyChanged("IsUpperContentVisible");
                }
            }
        }

        #endregion

        #region _IsSideButtonsVisible Fields and Properties

        private bool _AreSideButtonsVisible = true;

        /// <summary>
        /// Gets or sets a value indicating whether [are side buttons visible].
        /// </summary>
        public bool AreSideButtonsVisible
        {
            get { return _AreSideButtonsVisible; }
            set
            {
                if (_AreSideButtonsVisible != value)
                {
                    _AreSideButtonsVisible = value;
                    OnPropertyChanged("AreSideButtonsVisible");
                }
            }
        }

        #endregion

        #endregion

        #region Attach & Detach Processing

        #region Common Command Processing

        private DelegateCommand _toggleExpandedModeCommand;

        public DelegateCommand ToggleExpandedModeCommand
        {
            get {
                return _toggleExpandedModeCommand ?? (_toggleExpandedModeCommand = new DelegateCommand(o => {
                    // The collapsed state lives on the shared left pane controller, so the change
                    // appears in every view model that reads it. Only IsContentExpanded is raised
                    // here.
                    LeftPaneController.IsCollapsed = !LeftPaneController.IsCollapsed;
                    RaisePropertyChanged(() => IsContentExpanded);
                }));
            }
        }

        public bool IsContentExpanded
        {
            get { return LeftPaneController.IsCollapsed; }
        }

        public bool IsContentExpandable
        {
            get {
                //must be enabled but they can hide us too
                return LeftPaneController.IsCollapsible && !LeftPaneController.LeftPaneHideOverride;
            }
        }

        /// <summary>
        /// Called from outside when the left pane's collapsible or hide-override state changes,
        /// because this view model gets no notice of those changes.
        /// </summary>
        public void FirePropertyChanged_IsContentExpandable()
        {
            RaisePropertyChanged(() => IsContentExpandable);
            RaisePropertyChanged(() => IsContentExpanded);
        }

        #endregion

        #endregion
    }
}
