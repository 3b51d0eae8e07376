using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Adds the exception to the side carried by the base type, so handlers can show which ear
    /// failed and why.
    /// </summary>
    public class IdentifyExceptionEventArgs : CommSideEventArgs
    {
        #region Properties

        public Exception Exception { get; private set; }

        #endregion Properties

        #region Constructors

        public IdentifyExceptionEventArgs(Side side, Exception exception) : base(side)
        {
            this.Exception = exception;
        }

        #endregion Constructors
    }

    public class IdentifyErrorsNotifier : IIdentifyErrorsNotifier
    {
        #region IIdentifyErrorsNotifier Members

        /// <summary>
        /// Handles an event that indicates that an aid and its catalog are not compatible
        /// </summary>
        public event EventHandler<AidAndCatalogNotCompatibleEventArgs> AidAndCatalogNotCompatible;
        /// <summary>
        /// This and the following notify methods each raise only when their own event has a
        /// subscriber; an unsubscribed event is skipped without error.
        /// </summary>
        public void NotifyAidAndCatalogNotCompatible(Side side, Zenrovio.Hia.Audiology.Communications.ProgrammerHandleInfo programmerHandleInfo)
        {
            //Notifier: Aid And Catalog Not Compatible
            if (this.AidAndCatalogNotCompatible != null)
                this.AidAndCatalogNotCompatible(this, new AidAndCatalogNotCompatibleEventArgs(side, programmerHandleInfo));
        }

        /// <summary>
        /// Handles an event that indicates that the aid needs a new version of Inspire
        /// </summary>
        public event EventHandler<AidNeedsNewVersionOfInspireEventArgs> AidNeedsNewVersionOfInspire;
        public void NotifyAidNeedsNewVersionOfInspire(Side side, Zenrovio.Hia.Audiology.Communications.ProgrammerHandleInfo programmerHandleInfo)
        {
            //Notifier: Aid Needs New Version Of Inspire
            if (this.AidNeedsNewVersionOfInspire != null)
                this.AidNeedsNewVersionOfInspire(this, new AidNeedsNewVersionOfInspireEventArgs(side, programmerHandleInfo));
        }

        /// <summary>
        /// Handles an event that indicates that the aid is not ready to be fit
        /// </summary>
        public event EventHandler<CommSideEventArgs> AidNotReadyToBeFit;
        /// <summary>
        /// Carries only the side, because no programmer handle information is passed for this case.
        /// </summary>
        public void NotifyAidNotReadyToBeFit(Side side)
        {
            //Notifier: Aid Not Ready To Be Fit
            if (this.AidNotReadyToBeFit != null)
                this.AidNotReadyToBeFit(this, new CommSideEventArgs(side));
        }

        /// <summary>
        /// Handles an event that occurs when an exception is thrown during identify
        /// </summary>
        public event EventHandler<IdentifyExceptionEventArgs> ExceptionDuringIdentify;
        /// <summary>
        /// The exception is passed through without being thrown again, so the caller's control flow
        /// carries on after the handlers return.
        /// </summary>
        public void HandleIdentifyException(Side side, Exception ex)
        {
            //Notifier: Exception During Identify
            if (this.ExceptionDuringIdentify != null)
                this.ExceptionDuringIdentify(this, new IdentifyExceptionEventArgs(side, ex));
        }

        /// <summary>
        /// Has no summary comment, unlike the other events, but follows the same pattern of
        /// carrying the side and programmer handle info.
        /// </summary>
        public event EventHandler<AidIsPiccoloDeviceEventArgs> AidIsPiccoloDevice;

        public void NotifyAidIsPiccoloDevice(Side side, Zenrovio.Hia.Audiology.Communications.ProgrammerHandleInfo programmmerHandleInfo)
        {
            // Refers to the event field without this., which behaves the same as the other
            // methods.
            if(AidIsPiccoloDevice != null)
            {
                AidIsPiccoloDevice(this, new AidIsPiccoloDeviceEventArgs(side, programmmerHandleInfo));
            }
        }

        #endregion IIdentifyErrorsNotifier Members
    }
}
