using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// This is a MEF exposed ViewModel that calculates the RMS Error for Frequency Response
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RMSViewModel : BinauralFittingViewModel
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vmContext"></param>
        [ImportingConstructor]
        public RMSViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        { }
        #endregion

        #region Properties used by MEF to infer our dependencies.

        /// <summary>
        /// This tells us what ear we are concerned with.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Tells us if RMS is showing
        /// </summary>
        [Import]
        public IShowingRMSValue ShowingRMSValue { get; set; }
        #endregion

        #region Accesssors

        /// <summary>
        /// gets the fitting instrument
        /// </summary>
        private FittingInstrument FittingInstrument
        {
            // Resolved on every access, so it always reflects the instrument currently held for
            // this side.
            get { return GetInstrument(Side); }
        }

        /// <summary>
        /// The instrument whose FittingDataChanged event is subscribed while active.
        /// </summary>
        private FittingInstrument _subscribedInstrument;
        #endregion

        #region Active and Inactive
        /// <summary>
        /// This method sets the view model active.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            // Every fitting data change triggers a recalculation, whatever kind of change it was.
            _subscribedInstrument = FittingInstrument;
            _subscribedInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            // Register for events on our Export objects.
            ShowingRMSValue.ShowingRMSValueChanged += ShowingRMSValue_ShowingRMSValueChanged;
            // Computes the value immediately, so the display is correct before any event arrives.
            RefreshRMSValue();
        }

        /// <summary>
        /// This method sets the view model inactive
        /// </summary>
        protected override void SetInactive()
        {
            // Removes the same two subscriptions added in SetActive.
            if (_subscribedInstrument != null)
            {
                _subscribedInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
                _subscribedInstrument = null;
            }
            // Un-Register for events on our Export objects.
            ShowingRMSValue.ShowingRMSValueChanged -= ShowingRMSValue_ShowingRMSValueChanged;
            // Base deactivation runs last, which mirrors the order used in SetActive.
            base.SetInactive();
        }

        #endregion

        #region Data
        /// <summary>
        /// Is RMS Showing?
        /// </summary>
        public bool IsShowing { get; set; }

        /// <summary>
        /// Gets the RMS value
        /// </summary>
        public double Value { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event method to tell us when our tracked property value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ShowingRMSValue_ShowingRMSValueChanged(object sender, EventArgs e)
        {
            RefreshRMSValue();
        }

        /// <summary>
        /// This method is an event handler registered with our FittingInstrument that will
        /// tell us when new information occured.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // The event arguments are ignored; the RMS value is recalculated on every change.
            RefreshRMSValue();
        }

        #endregion

        /// <summary>
        /// calculates the RMS value based on the showing toggle
        /// </summary>
        private void RefreshRMSValue()
        {
            // this is a flag for the calculation to set true if calc succeeds
            IsShowing = false;
            // Whenever the toggle is off, IsShowing stays false and Value keeps its last result.
            if (ShowingRMSValue.ShowingRMSValue)
            {
                // A result of -1 is treated as a failed calculation and is not stored.
                double rmsValue = RMSErrorCalculator.CalculateRMSError(FittingInstrument);
                // Value and IsShowing change only together, so a view that hides on IsShowing
                // never shows a failed result.
                if (rmsValue != -1)
                {
                    // store data here
                    Value = rmsValue;
                    // flag to view control
                    IsShowing = true;
                }
            }
            // notify view of possible change
            OnPropertyChanged(null);
        }
    }
}
