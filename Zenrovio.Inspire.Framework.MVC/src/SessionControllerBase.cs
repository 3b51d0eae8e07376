/*
 * Serves as the base for session controllers. Derived classes supply the saveable object, fitting
 * controller, session date, initialization state and navigation targets. This class runs saves and
 * fitting navigation around those members. Save raises PreSave first so a handler can call
 * DisallowSave. It then suspends office system host events for the save and resumes them even when
 * the save throws. Dispose re-initializes the current office system root with null.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Hia.Fitting.Reports.FittingReport;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.Communications;
using InspireStringEnums;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Translation;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.MVC
{
    public abstract class SessionControllerBase : Controller<SessionModel, ISessionView, SessionViewType, AppController>
    {
        /// <summary>
        /// Once DisallowSave sets this flag, nothing here clears it, so every later Save returns
        /// right after raising PreSave.
        /// </summary>
        protected bool _SaveDisallowed = false;

        internal abstract ISaveable GetSaveableObject();
        public abstract DateTime? SessionDate { get; }
        public abstract bool IsSelectProductsSession { get; }
        public abstract FittingController FittingController { get; }
        public abstract bool IsModelInitialized { get; }

        internal abstract bool NavigateToDefaultSelection();
        internal abstract bool NavigateToSelection(SelectionViewType viewType);
        internal abstract bool NavigateToProductServices();
        internal abstract bool NavigateToProductServices(ProductServicesViewType viewType);

        public SessionControllerBase(AppController parent) : base(parent)
        {
        }

        public override void Dispose()
        {
            //Inform the OfficeSystem that we have exited the session.OfficeSystemRoot is not singleton but 'Instance' is used to refer to last instance created/initiated
            OfficeSystemManager.CurrentRoot.ReInitialize((IOfficeSystemItem)null);
            base.Dispose();
        }

        protected override ISessionView CreateView(SessionViewType viewType)
        {
            //currently only one view for this controller
            return AppController.Instance.ViewFactory.CreateSessionView(this);
        }

        public void Save(SaveProcess saveProcess)
        {
            // PreSave fires before the flag check, so a handler can still block the save in
            // progress.
            if (PreSave != null)
                PreSave(this, EventArgs.Empty);
            if (_SaveDisallowed)
                return;
            try
            {
                // The finally block pairs every suspend with a resume, including when
                // saveProcess.Save throws.
                OfficeSystemRoot.Instance.SuspendHostEvents();
                saveProcess.Save(GetSaveableObject());
            }
            finally
            {
                OfficeSystemRoot.Instance.ResumeHostEvents();
            }
        }

        public event EventHandler PreSave;

        internal void DisallowSave()
        {
            _SaveDisallowed = true;
        }


        internal virtual bool NavigateToFitting(FittingViewType type)
            {
                // IsNavigating is true while the fitting controller switches views and the
                // communications controller is notified. The notification is sent whether or not
                // the navigation succeeded.
                IsNavigating = true;

                bool navigateSucceeded = FittingController.NavigateToView(type);

                AppController.Instance.CommunicationsController.FireOnSessionControllerNavigatesToFitting();

                IsNavigating = false;

                return navigateSucceeded;
            }

        internal virtual bool NavigateToFittingWithSubScreen(FittingViewType type, FittingViewSubType subType)
        {
            // The sub-type applies only during this navigation. Resetting it to None afterwards
            // keeps later plain NavigateToFitting calls from reusing it.
            FittingController.NavigateToFittingViewSubType = subType;
            
            bool navigateSucceeded = NavigateToFitting(type);

            FittingController.NavigateToFittingViewSubType = FittingViewSubType.None;
            
            return navigateSucceeded;
        }

        public bool IsNavigating { get; private set; }
    }
}
