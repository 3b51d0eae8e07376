namespace Zenrovio.Inspire.Framework.MVC.Controllers
{
    /// <summary>
    /// Fitting controller operations that the app layer uses.
    /// </summary>
    public interface IFittingController
    {
        /// <summary>Firmware sensitive code.  Not to be called from view.</summary>
        void DoFeedbackCancellationFirmwareCheckAndFix(Hia.Audiology.Side side);

        /// <summary>Turn off a function in the fitting and notify that we've done so.</summary>
        /// <param name="desiredNavigation">The function we wanted to act upon (and which we will then make reflect that we did not).</param>
        void TurnOffMediumPushAndHoldWithNotification(ref FittingViewType desiredNavigation);

        /// <summary>
        /// Whether a fitting is currently open.
        /// </summary>
        bool IsInFitting { get; }
    }
}
