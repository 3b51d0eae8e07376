/*
 * View model for the popup that lists captured curves from the real-time capture manager. The
 * curves are exposed through a collection view sorted newest first, with commands to delete one
 * curve, delete all, view all and close the popup. While active, it listens for the provider's
 * bulk-replacement event and re-raises ItemsView so the list rebinds. Every command fetches the
 * capture manager fresh from the provider and does nothing when it is null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CaptureDisplayMenuViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// The provider is the only source of the capture manager. The manager is fetched on each
        /// use and never cached here, so a replaced manager is picked up.
        /// </summary>
        private IRealTimeProvider _RealTimeProvider;

        private DelegateCommand _deleteItemCommand;
        private DelegateCommand _viewAllCommand;
        private DelegateCommand _deleteAllCommand;
        private DelegateCommand _closeCaptureDisplayMenuPopup;

        [ImportingConstructor]
        public CaptureDisplayMenuViewModel(IRealTimeProvider realTimeProvider, IFittingViewModelContext context)
            : base(context)
        {
            _RealTimeProvider = realTimeProvider;
        }

        protected override void SetActive()
        {
            base.SetActive();

            // This subscription pairs with the one removed in SetInactive, so the handler is
            // attached once per activation. Raising ItemsView right after makes the view re-read
            // the list when it becomes active.
            _RealTimeProvider.CaptureManager_CaptureCompositeBulkReplacementCompleted += RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted;

            RaisePropertyChanged(() => this.ItemsView);
        }

        protected override void SetInactive()
        {
            // Unsubscribes before the base deactivation, mirroring SetActive in reverse.
            _RealTimeProvider.CaptureManager_CaptureCompositeBulkReplacementCompleted -= RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted;

            base.SetInactive();
        }

        /// <summary>
        /// A bulk replacement changes the composite data. Raising ItemsView makes bindings call its
        /// getter again and pick up the current collection.
        /// </summary>
        private void RealTimeCaptureManager_CaptureCompositeBulkReplacementCompleted(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.ItemsView);
        }

        public DelegateCommand DeleteItemCommand
        {
            get
            {
                if (_deleteItemCommand == null)
                {
                    // The command parameter must be a boxed Guid naming the curve; any other type
                    // makes the cast throw. CanExecute always returns true.
                    _deleteItemCommand = new DelegateCommand(param =>
                    {
                        var rtm = _RealTimeProvider.CaptureManager_GetCaptureManager();
                        if (rtm != null) rtm.DeleteCaptureCurve((Guid)param);
                    },
                        param => true);
                }
                return _deleteItemCommand;
            }
        }

        /// <summary>
        /// Null when the provider has no capture manager; ItemsView and every command check for
        /// that.
        /// </summary>
        public RealTimeCaptureManager RealTimeCaptureManager
        {
            get
            {
                return _RealTimeProvider.CaptureManager_GetCaptureManager();
            }
        }

        public ICollectionView ItemsView
        {
            get
            {
                if (this.RealTimeCaptureManager != null)
                {
                    // GetDefaultView returns the collection's default view, which WPF shares among
                    // bindings to that collection. The TimeStamp sort therefore applies to them
                    // too.
                    ICollectionView itemsView = CollectionViewSource.GetDefaultView(this.RealTimeCaptureManager.CompositeDataCollection);
                    itemsView.SortDescriptions.Add(new SortDescription("TimeStamp", ListSortDirection.Descending));
                    return itemsView;
                }
                // With no capture manager, the bound list gets null and shows nothing.
                return null;
            }
        }

        public DelegateCommand ViewAllCommand
        {
            get
            {
                if (_viewAllCommand == null)
                {
                    _viewAllCommand = new DelegateCommand(param =>
                    {
                        var rtm = _RealTimeProvider.CaptureManager_GetCaptureManager();
                        if (rtm != null) rtm.ViewAllCaptureCurves();
                    },
                        param => true);
                }
                return _viewAllCommand;
            }
        }

        public DelegateCommand DeleteAllCommand
        {
            get
            {
                if (_deleteAllCommand == null)
                {
                    _deleteAllCommand = new DelegateCommand(param =>
                    {
                        var rtm = _RealTimeProvider.CaptureManager_GetCaptureManager();
                        if (rtm != null) rtm.DeleteAllCaptureCurves();
                    },
                        param => true);
                }
                return _deleteAllCommand;
            }
        }

        public string PopupLabel
        {
            get
            {
                // Each label is looked up through UITranslator by string key on every read.
                return UITranslator.GetString(InspireStringKeys.popupLabel);
            }
        }

        public string ViewAllButtonLabel
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.viewallbuttonlabel);
            }
        }

        public string DeleteAllButtonLabel
        {
            get
            {

                return UITranslator.GetString(InspireStringKeys.deleteallbuttonlabel);
            }
        }

        public string CurveLabelHeaderLabel
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.curveLabelHeaderLabel);
            }
        }

        public string ViewHeaderLabel
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.viewheaderlabel);
            }
        }

        public string DeleteHeaderLabel
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.deleteheaderlabel);
            }
        }

        /// <summary>
        /// Set by the owning control view model. The close command dereferences it, so it must be
        /// assigned before that command runs.
        /// </summary>
        public RealTimeControlViewModel RealTimeControlVM
        {
            get; set;
        }

        public DelegateCommand CloseCaptureDisplayPopupCommand
        {
            get
            {
                if (_closeCaptureDisplayMenuPopup == null)
                {
                    _closeCaptureDisplayMenuPopup = new DelegateCommand(param =>
                    {
                        // Closing works by clearing the popup flag on RealTimeControlVM. If that
                        // property was never set, this throws NullReferenceException.
                        this.RealTimeControlVM.CaptureDisplayMenuIsOpen = false;
                    }
                        , param => true);
                }
                return _closeCaptureDisplayMenuPopup;
            }
        }
    }
}
