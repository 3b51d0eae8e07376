using System;
using System.Windows.Input;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using static Zenrovio.Hia.Audiology.Feedback;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
   /// <summary>
   /// The navigation command. This is publicly exposed only
   /// via the Factory's method of the same name
   /// </summary>
   class NavigationCommand : INavigationCommand
   {
      protected FittingViewType _FittingViewType;
      #region Construction

      public NavigationCommand(FittingViewType viewType)
      {
         _FittingViewType = viewType;
      }

      bool _DisabledExternally;

      #endregion

      #region ICommand

      public virtual bool CanExecute(object parameter)
      {
         // The base command is enabled unless turned off from outside; subclasses add their own
         // conditions to this.
         return !_DisabledExternally;
        }

      protected void FireCanExecuteChanged()
      {
         if (CanExecuteChanged != null)
         {
            CanExecuteChanged(this, EventArgs.Empty);
         }
      }

      public event EventHandler CanExecuteChanged;

      public virtual void Execute(object parameter)
      {
         AppController.Instance.NavigateToFitting(_FittingViewType);
      }

      #endregion

      #region INavigationCommand

      public bool DisabledExternally
      {
         get { return _DisabledExternally; }
         set
         {
            // States are compared through the virtual CanExecute so subclass conditions are
            // included and listeners are only told about a real change.
            bool oldState = this.CanExecute(null);
            _DisabledExternally = value;
            bool newState = this.CanExecute(null);
            if (oldState != newState)
            {
               this.FireCanExecuteChanged();
            }
         }
      }

      #endregion
   }

   /// <summary>
   /// The navigation command. This is publicly exposed only
   /// via the Factory's method of the same name
   /// </summary>
   class AFINavigationCommand : NavigationCommand, IDisposable
   {
      #region Construction

      public AFINavigationCommand()
         : base(FittingViewType.AssistedFittingInitializationView)
      {
         // With no bound fitting controller nothing is subscribed and _CanExecute stays false, so
         // the command stays disabled.
         _Controller = CurrentViewManager.Instance.BoundFittingController;

         if (_Controller != null)
         {
            // Products without automated fitting initialization are sent straight to the Feedback
            // view instead.
            if (!_Controller.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.AutomatedFittingInitialization))
            {
               // If it doesn't support Assisted or Automated Fitting Initialization, send them directly to the Feedback View.
               _FittingViewType = FittingViewType.FeedbackView;
            }

            _Controller.AFIEnabledStateUpdate += new EventHandler(Controller_AFIEnabledStateUpdate);

            _Controller.Model.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            _Controller.Model.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);

            _Controller.RefreshReadCompleteStateChanged += this._Controller_RefreshReadCompleteStateChanged;

            // Sets the starting enabled state, as none of the subscribed events may fire before
            // the command is shown.
            Refresh();
         }
      }

      public void Dispose()
      {
         if (_Controller == null)
         {
            return;
         }

         // Each unsubscription must match a subscription in the constructor, otherwise the
         // controller and instruments keep this command alive.
         _Controller.AFIEnabledStateUpdate -= new EventHandler(Controller_AFIEnabledStateUpdate);

         _Controller.Model.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
         _Controller.Model.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);

         _Controller.RefreshReadCompleteStateChanged -= this._Controller_RefreshReadCompleteStateChanged;
      }

      #endregion

      #region Overrides

      public override void Execute(object parameter)
      {
         // From these views the automated view is opened instead of the base navigation to the
         // stored view type.
         if (_Controller.CurrentView.IsViewType(FittingViewType.FeedbackCancellationView) ||
             _Controller.CurrentView.IsViewType(FittingViewType.AssistedFittingInitializationViewModified))
         {
            // If you get here and you're in Advanced mode, you have an Automated supporting product
            // but the source is the hamburger. Revert back to the Automated View
            AppController.Instance.NavigateToFitting(FittingViewType.AutomatedFittingInitializationView);
            return;
         }

         base.Execute(parameter);
      }

      public override bool CanExecute(object parameter)
      {
         // Both the instrument readiness state and the external disable must allow execution.
         return _CanExecute && base.CanExecute(parameter);
      }
      #endregion

      #region Event Handlers

      void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
      {
         Refresh();
      }

      void Controller_AFIEnabledStateUpdate(object sender, EventArgs e)
      {
         Refresh();
      }

      /// <summary>
      /// Handles the event where the last item is removed from the _Controller.RefreshReadComplete dictionary.  This
      /// menu item needs to be refreshed when that occurs, since RefreshReadComplete gets cleared and reset with
      /// values and _Controller.Model.IsAnyRefreshReadPending is based on that dictionary.
      /// </summary>
      /// <param name="sender">The Sender.</param>
      /// <param name="e">The Event.</param>
      void _Controller_RefreshReadCompleteStateChanged(object sender, EventArgs e)
      {
         Refresh();
      }
      #endregion

      #region Private Methods

      private void Refresh()
      {
         FittingModel fittingModel = _Controller.Model;

         // If either or both are not Ready, AFI should be Disabled.
         if (!fittingModel.GetAreAllSidesAFIReady())
         {
            SetCanExecute(false);
            return;
         }

         // If either product supports AFI, then enable this
         if (fittingModel.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.AutomatedFittingInitialization))
         {
            SetCanExecute(true);
            return;
         }

         // Only 1 product supports AFI: By default, don't allow use of AFI unless the product is an output device
         // (enabling this command would just display a Disabled Grid for the selected product if the other doesn't support this feature).
         Side side = fittingModel.FittingDataManager.ActiveFeedbackInterceptManager.DetermineValidSideForFeature(fittingModel.CurrentSide);
         // Enabled only when a valid side for the feature exists for the current side; Side.None
         // means neither qualifies.
         SetCanExecute((side != Side.None));
      }

      private void SetCanExecute(bool value)
      {
         // Listeners are notified only when the value actually changes.
         if (_CanExecute != value)
         {
            _CanExecute = value;
            this.FireCanExecuteChanged();
         }
      }

      private readonly InspireFittingController _Controller;
      private bool _CanExecute;

      #endregion
   }
}
