using Zenrovio.Hia.Audiology;
using System.Linq;

namespace Zenrovio.Inspire.Main.Directors
{
   /// <summary>
   /// Facilitates presenting an active feedback intercept form in the free space when an active feedback intercept has occurred
   /// </summary>
   class ActiveFeedbackInterceptFormDirectorSideBase : FittingDirector
   {
      #region private data members

      /// <summary>
      /// direcor of the parent form in which this active feedback intercept form is housed
      /// </summary>
      ActiveFeedbackInterceptFormDirector _AFIParentDirector;

      /// <summary>
      /// this directors control that indicates the AFI has been initialized (i.e. client had the opportunity to rate the amplification system prior choosing values)
      /// </summary>
      AFIInitializedIndicatorControlManager _AFIInitializedIndicatorControlManager;

      #endregion

      #region public constructors

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="parentDirector">Parent role director of the intercept form to be presented</param>

      public ActiveFeedbackInterceptFormDirectorSideBase(ActiveFeedbackInterceptFormDirector parentDirector)
         : base(parentDirector)
      {
          // The parent is kept under its own type because base only keeps it as a plain director,
          // and the indicator control and fitting canvas are reached through this reference.
          _AFIParentDirector = parentDirector;
      }
      #endregion

      #region private properties

      /// <summary>
      /// Get the AFIInitializedIndicatorControlManager. Create one if not available.
      /// </summary>
      private AFIInitializedIndicatorControlManager AFIInitializedIndicatorControlManager
      {
         get
         {
             // The manager is created on first use and reused afterwards, so Show and Hide always
             // attach and detach the same instance.
             if (_AFIInitializedIndicatorControlManager == null)
             {
                 // State must already be available here; the control passed in is also assigned
                 // again on each Show because Hide clears it.
                 _AFIInitializedIndicatorControlManager = new AFIInitializedIndicatorControlManager(State, _AFIParentDirector.AFIInitializedIndicatorControl);
            }
            return _AFIInitializedIndicatorControlManager;
         }
      }
      #endregion

      #region protected methods

      /// <summary>
      /// Initialize all instance directors.
      /// </summary>
      /// <remarks>
      /// Executes once on first Show for the entire lifecycle of the application; does not execute
      /// on subsequent bounces.
      /// </remarks>

      protected override void InitializeDirector()
      {
         // Set to the current side.
         Side = State.CurrentSide;

         // Only happens once
         _Initialized = true;
      }
      #endregion

      #region public methods

      /// <summary>
      /// Show all instance views.
      /// </summary>
      /// <remarks>
      /// The entire state of the system might have changed since last showing,
      /// but all stored references will still apply. Thus, each Show need only
      /// refresh, not recreate.
      /// </remarks>
      public override void Show()
      {
          // Initialization runs before base.Show so that Side is set to the current side before
          // any view is shown.
          if (!Initialized)
          {
              InitializeDirector();
          }

          // Mimic Standard WPF behavior
          base.Show();

          // Ensure the controls on the canvas represent the appropriate side 
          _AFIParentDirector.FittingCanvasControl.EnforceSideRules();

          // Start listening for manual switching of sides
          _AFIParentDirector.FittingCanvasControl.ListenForSideChanges = true;
          // The check stops a repeated Show from registering the same manager twice with the
          // controller.
          if (!Controller.DoesManagedMemoryBoundEntityExist(AFIInitializedIndicatorControlManager))
          {
             // set the control the manager is to manage
             AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl = _AFIParentDirector.AFIInitializedIndicatorControl;

             //Manage this managed entity
             Controller.ManageMemoryBoundEntity(AFIInitializedIndicatorControlManager);
         }

      }

      /// <summary>
      /// Hide all instance views.
      /// </summary>
      /// <remarks>
      /// Hides whichever view and disconnects it from the control panel, and lets it go
      /// so the application can dispose of it. Repeatedly show/hide of the same role can
      /// result in vast memory consumption.
      /// </remarks>
      public override void Hide()
      {
         // Hide before any Show has nothing to undo, so it returns without touching the canvas or
         // the controller.
         if (!Initialized)
         {
            return;
         }

         // Mimic WPF
         base.Hide();

         // Stop listening for manual switching of sides
         _AFIParentDirector.FittingCanvasControl.ListenForSideChanges = false;
         // The manager is removed from the controller before its control is cleared, so the
         // controller never holds a manager whose control is null.
         Controller.RemoveManagedMemoryBoundEntity(AFIInitializedIndicatorControlManager);
         // remove the control from the manager
         AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl = null;
      }

      #endregion

   }
}
