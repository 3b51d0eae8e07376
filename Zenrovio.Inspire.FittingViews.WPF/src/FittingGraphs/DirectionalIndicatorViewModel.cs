/*
 * Drives a graph indicator that shows whether the instrument on this view's side is restricted to
 * directional operation. On activation it subscribes to the side's MaxStableGainDataProvider
 * status event, then recomputes IsDirectionalOnly and raises a change for all properties.
 * Deactivation removes that subscription. It also exposes two theme images for enabled and
 * disabled states and a command that navigates to the Option fitting view and records a tracking
 * event.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System.Drawing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel for the Directional Indicator control in the Graphs.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DirectionalIndicatorViewModel : BinauralFittingViewModel, IGraphIndicator
    {
        #region Constructor
        /// <summary>
        /// The importing constructor
        /// </summary>
        /// <param name="vmContext"></param>
        [ImportingConstructor]
        public DirectionalIndicatorViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // The command ignores its parameter and always runs PerformNavigation.
            NavigateCommand = new DelegateCommand(o => PerformNavigation());
        }
        #endregion

        #region Public Members
        #region Side
        /// <summary>
        /// This should be imported at definition by the concrete Fitting View.
        /// </summary>
        [Import]
        public Side Side { get; set; }
        #endregion Side

        #region CurrentMemoryIndexProvider
        /// <summary>
        /// CurrentMemoryIndexProvider
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        #endregion CurrentMemoryIndexProvider

        #region FittingInstrument
        /// <summary>
        /// Convenience accessor for Instrument.CurrentMemory
        /// </summary>
        public FittingInstrument FittingInstrument { get { return GetInstrument(Side); } }
        #endregion FittingInstrument

        #region SetActive / SetInactive
        /// <summary>
        /// Does the view becoming active
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            // Subscribes before the first refresh, so a status change during activation is still
            // delivered.
            FittingInstrument.MaxStableGainDataProvider.DirectionalStatusChanged += MaxStableGainDataProvider_DirectionalStatusChanged;
            RefreshIsDirectionalOnly();
        }

        /// <summary>
        /// Does the view becoming inactive
        /// </summary>
        protected override void SetInactive()
        {
            // Removes the handler from the instrument that Side resolves now, which must be the
            // same one used in SetActive.
            FittingInstrument.MaxStableGainDataProvider.DirectionalStatusChanged -= MaxStableGainDataProvider_DirectionalStatusChanged;
            base.SetInactive();
        }

        private void MaxStableGainDataProvider_DirectionalStatusChanged(object sender, EventArgs e)
        {
            RefreshIsDirectionalOnly();
        }

        private void RefreshIsDirectionalOnly()
        {
            // Reports false whenever the side has no instrument, without consulting the data
            // provider.
            IsDirectionalOnly = (FittingInstrument.Instrument != null && FittingInstrument.MaxStableGainDataProvider.IsDirectionalOnly);
            // A null property name signals that every property changed. This is how bindings learn
            // about IsDirectionalOnly and IsAnyMemoryDirectionalOnly, since neither raises its own
            // notification.
            this.OnPropertyChanged(null);
        }
        #endregion SetActive / SetInactive

        #region IsDirectionalOnly
        public bool IsDirectionalOnly { get; set; }
        #endregion IsDirectionalOnly

        #region IsAnyMemoryDirectionalOnly
        /// <summary>
        /// Read live from the data provider on each access; it is refreshed in the UI only by the
        /// all-properties notification in RefreshIsDirectionalOnly.
        /// </summary>
        public bool IsAnyMemoryDirectionalOnly
        {
            get { return FittingInstrument.MaxStableGainDataProvider.IsAnyMemoryDirectionalOnly; }
        }
        #endregion IsAnyMemoryDirectionalOnly

        #region Image Sources
        public static object EnabledImageSource
        {
            // Static and recomputed on each read: the theme image is fetched, cast with "as" to a
            // GDI+ Bitmap and converted to a WPF bitmap source.
            get { return SystemDrawingBitmapToBitmapSourceConverter.ConvertToBitmapSource(ThemeManager.Instance.GetThemeImage(ThemeImage.ReferencePoint) as Bitmap); }
        }
        public static object DisabledImageSource
        {
            get { return SystemDrawingBitmapToBitmapSourceConverter.ConvertToBitmapSource(ThemeManager.Instance.GetThemeImage(ThemeImage.ReferencePoint_Inactive) as Bitmap); }
        }
        #endregion

        #region NavigateCommand
        /// <summary>
        /// NavigateCommand
        /// </summary>
        public ICommand NavigateCommand { get; set; }

        private void PerformNavigation()
        {
            // Navigation happens before the click is recorded.
            AppController.Instance.NavigateToFitting(FittingViewType.Option);
            Zenrovio.DataTracking.TrackData.TrackDirectionalGraphLinkClicked();
        }
        #endregion NavigateCommand
        #endregion Public Members
    }
}
