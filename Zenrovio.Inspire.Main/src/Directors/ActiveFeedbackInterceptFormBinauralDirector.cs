/*
 * Binaural director for the AFI form. On Show it initializes itself once, applies the parent
 * canvas's side rules, turns on side-change listening and registers an indicator manager with the
 * controller. Hide reverses the listening and the registration. The canvas and the indicator
 * control both come from the parent director passed to the constructor.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
    internal class ActiveFeedbackInterceptFormBinauralDirector : FittingBinauralDirector
    {
        private ActiveFeedbackInterceptFormDirector _AFIParentDirector;
        private AFIInitializedIndicatorControlManager _AFIInitializedIndicatorControlManager;
     
        public ActiveFeedbackInterceptFormBinauralDirector(ActiveFeedbackInterceptFormDirector parentDirector) : base(parentDirector)
        {
            _AFIParentDirector = parentDirector;
        }

        /// <summary>
        /// Built on first access from the current State and the parent's indicator control, then
        /// reused across later Show and Hide cycles.
        /// </summary>
        private AFIInitializedIndicatorControlManager AFIInitializedIndicatorControlManager
        {
            get
            {
                if (_AFIInitializedIndicatorControlManager == null)
                {
                    _AFIInitializedIndicatorControlManager = new AFIInitializedIndicatorControlManager(State, _AFIParentDirector.AFIInitializedIndicatorControl);
                }
                return _AFIInitializedIndicatorControlManager;
            }
        }

        protected override void InitializeDirector()
        {
            _Initialized = true;
        } 

        public override void Show()
        {
            if (!Initialized)
                InitializeDirector();
            base.Show();
            _AFIParentDirector.FittingCanvasControl.EnforceSideRules();
            _AFIParentDirector.FittingCanvasControl.ListenForSideChanges = true;

            // The existence check keeps repeated Show calls from registering the same manager
            // twice. The control is reattached here because Hide sets it to null.
            if (!Controller.DoesManagedMemoryBoundEntityExist(AFIInitializedIndicatorControlManager))
            {
                AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl = _AFIParentDirector.AFIInitializedIndicatorControl;
                Controller.ManageMemoryBoundEntity(AFIInitializedIndicatorControlManager);
            }
        }

        public override void Hide()
        {
            // Initialized is only set by InitializeDirector, which Show calls, so hiding a
            // director that was never shown does nothing.
            if (!Initialized)
                return;
            base.Hide();
            _AFIParentDirector.FittingCanvasControl.ListenForSideChanges = false;
            Controller.RemoveManagedMemoryBoundEntity(AFIInitializedIndicatorControlManager);
            AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl = null;
        }
    }
}
