/*
 * Starts a fresh fitting on a simulated web service instrument: it ends the current session,
 * begins a binaural live fitting, then opens the QuickFit view. A CancelException from any step
 * skips the remaining steps without an error.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// WebServiceFitting
    /// </summary>
    public static class WebServiceFitting
    {
        /// <summary>
        /// StartNewFitting
        /// </summary>
        public static void StartNewFitting()
        {
            try
            {
                AppController.Instance.ExitSession();
                AppController.Instance.BeginNewLiveFitting(
                    new BinauralFittingCondition(new WebServiceFittingCondition(), null));
                AppController.Instance.NavigateToFitting(FittingViewType.QuickFit);
            }
            catch (CancelException)
            {
            }
        }
    }
}
