using System.Windows.Forms;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using SimulatorContentView = Zenrovio.Inspire.CounselingTools.HearingLossSimulator.HearingLossSimulatorView;

namespace Zenrovio.Inspire.Main
{
   /// <summary>
   /// The View for the Hearing Loss Simulator.
   /// </summary>
   class HearingLossSimulatorView : AbstractView<CounselingToolsModel, CounselingToolsController, CounselingToolsViewType>, ICounselingToolsView, IHearingLossSimulatorView, Directors.IDirector
   {
      private bool _mostRecentFittingParticipation;

      /// <summary>
      /// A Flag indicating if the common sounds are displayed.
      /// </summary>
      private bool _hlsStateCommonSounds;

      /// <summary>
      /// A Flag indicating if the spectrum of speech is displayed.
      /// </summary>
      private bool _hlsStatSpeechSpectrum;

      /// <summary>
      /// A Flag indicating if the speech sound is displayed.
      /// </summary>
      private bool _hlsStateSpeechSounds;

      /// <summary>
      /// Store if the overlays for the audiogram presets cannot be restored.
      /// </summary>
      private bool _overlaysNeedReset;

      /// <summary>
      /// The flag indicating if this control is showing - used so that show/hide don't run twice unless a complete show/hide cycle occurs.
      /// </summary>
      private bool _isShowing;

      /// <summary>
      /// The HLS view.
      /// </summary>
      private SimulatorContentView _hearingLossSimulatorView;

      /// <summary>
      /// The HLS's view model.
      /// </summary>
      private HearingLossSimulatorViewModel _hearingLossSimulatorViewModel;

      /// <summary>
      /// The HLS's print view.
      /// </summary>
      private SimulatorContentView _printView;

      /// <summary>
      /// Initializes an instance of a HearingLossSimulatorView.
      /// </summary>
      public HearingLossSimulatorView(CounselingToolsController controller, CounselingToolsViewType viewType)
          : base(controller, viewType)
      {
         // Add listen so we can save the hls state if a tab changes (but don't execute if just view switching)
         AppController.Instance.ViewChanged += new System.EventHandler<ViewChangedEventArgs>(Instance_ViewChanged);
      }

      #region IView Members

      /// <summary>
      /// Display the view.
      /// </summary>
      /// <param name="oldView">The old view.</param>
      public void Show(IView oldView)
      {
         // Show and Hide only act on a full show/hide cycle, so a second Show without an
         // intervening Hide does nothing and does not build a second content view.
         if (this._isShowing)
         {
            return;
         }

         (this.Controller as CounselingToolsController).InitializeSounds();

         // A fresh content view is built on each Show but reuses the view model kept from the last
         // Hide (null on the first Show), so the simulator's state survives the content being
         // disposed.
         this._hearingLossSimulatorView = new SimulatorContentView(this.Controller, this._hearingLossSimulatorViewModel, false);

         // Restore displaying common sounds unless something changed in between (NOTE: no longer restoring last user selected AudiogramPresetType or CommonAudiogram - they'll use defaults (which is Current)).
         if (!this._overlaysNeedReset)
         {
            // Saved display flags are restored only when no view change outside the HLS views
            // happened since the last Hide.
            this.RestoreHLSState();
         }

         // The reset request is consumed here, so the next Show restores state again unless
         // another outside view change occurs.
         this._overlaysNeedReset = false;

         this.InspireView.AddContent(this._hearingLossSimulatorView);

         this._isShowing = true;
      }

      /// <summary>
      /// Hide the view.
      /// </summary>
      /// <param name="newView">The new view.</param>
      public void Hide(IView newView)
      {
         if (!this._isShowing)
         {
            return;
         }

         // State must be read from the content's DataContext before the content is removed and
         // disposed below.
         SaveHLSState();

         (this.Controller as CounselingToolsController).UninitializeSounds();

         // Remove us, then dispose our content.
         this.InspireView.RemoveContent(this._hearingLossSimulatorView);

         // Dispose any resources our content uses.
         if (this._hearingLossSimulatorView != null)
         {
            // The view model is kept after the content is disposed so the next Show and
            // SyncViewModelsForReporting can still use it.
            this._hearingLossSimulatorViewModel = (HearingLossSimulatorViewModel)this._hearingLossSimulatorView.DataContext;
            this._hearingLossSimulatorView.Dispose();

            this._hearingLossSimulatorView = null;
         }

         // Cleared last so a repeated Hide returns early instead of disposing a null content view.
         this._isShowing = false;
      }

      /// <summary>
      /// Gets a value indicating if there is any active fitting participation (left or right sides).
      /// </summary>
      public bool FittingParticipation
      {
         get
         {
            // With no source view there is nothing to take participation from, and the cached
            // value is left unchanged.
            if (this.SourceView != null)
            {
               if (this.SourceView is IProductServicesView)
               {
                  // Keep track of most recent. Even if we come in thru another Counseling Tools view, which sends the source (non-counseling-tools).
                  if (!(((IProductServicesView)this.SourceView).SourceView is ICounselingToolsView))
                  {
                     // The cache is updated only when the product services view was itself reached
                     // from outside Counseling Tools; otherwise its participation would reflect a
                     // counseling view rather than the fitting.
                     this._mostRecentFittingParticipation = ((IProductServicesView)this.SourceView).FittingParticipation;
                  }

                  return this._mostRecentFittingParticipation;
               }
               else
               {
                  // Any non product services source counts as participating only when it is a
                  // fitting view.
                  this._mostRecentFittingParticipation = (this.SourceView is IFittingView);
                  return this._mostRecentFittingParticipation;
               }
            }

            return false;
         }
      }

      /// <summary>
      /// Gets or sets the source view.
      /// </summary>
      public IView SourceView { get; set; }
      #endregion

      /// <summary>
      /// Create a print view.
      /// </summary>
      public void CreatePrintView()
      {
         // The print view is built with no view model; its values are filled later through
         // SyncViewModelsForReporting.
         this._printView = new SimulatorContentView(this.Controller, null, true);
      }

      /// <summary>
      /// Our's was the requested view type
      /// </summary>
      /// <param name="type">The requested view type</param>
      /// <returns>True if ours</returns>
      public override bool IsViewType(object type)
      {
         return type is CounselingToolsViewType && ((CounselingToolsViewType)type == CounselingToolsViewType.HearingLossSimulator);
      }

      /// <summary>
      /// Save off things that the user has modified that they will probably expect to keep doing on the other view tab that it gets used on.
      /// </summary>
      private void SaveHLSState()
      {
         // Requires the content view to exist, so this runs only while showing.
         HearingLossSimulatorViewModel hlsViewModel = this._hearingLossSimulatorView.DataContext as HearingLossSimulatorViewModel;
         if (hlsViewModel != null)
         {
            this._hlsStateCommonSounds = hlsViewModel.DisplayCommonSounds;
            this._hlsStatSpeechSpectrum = hlsViewModel.DisplaySpeechSpectrum;
            this._hlsStateSpeechSounds = hlsViewModel.DisplaySpeechSounds;
         }
      }

      /// <summary>
      /// Restore states that were saved - when we changed to  view.
      /// </summary>
      private void RestoreHLSState()
      {
         HearingLossSimulatorViewModel hlsViewModel = this._hearingLossSimulatorView.DataContext as HearingLossSimulatorViewModel;
         if (hlsViewModel != null)
         {
            hlsViewModel.DisplayCommonSounds = this._hlsStateCommonSounds;
            hlsViewModel.DisplaySpeechSpectrum = this._hlsStatSpeechSpectrum;
            hlsViewModel.DisplaySpeechSounds = this._hlsStateSpeechSounds;
         }
      }

      /// <summary>
      /// Handle the AppController ViewChanged to tell if we can restore simulations (only for certain items) or if not overlays should be removed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The EventArgs.</param>
      private void Instance_ViewChanged(object sender, ViewChangedEventArgs e)
      {
         // Once a reset is pending, later view changes cannot undo it; only Show clears the flag.
         if (this._overlaysNeedReset)
         {
            return;
         }

         // Don't change anything if changing between alternate HLS views.
         if (e.NewView is HearingLossSimulatorView)
         {
            // Moving between HLS views keeps the user's overlay choices, since no fitting change
            // can happen in between.
            return;
         }

         // If they're coming from something, except for in a different HLS view, don't allow the changes to be restored - fittings may have changed the display.
         this._overlaysNeedReset = true;
      }

      /// <summary>
      /// Disposes of this view.
      /// </summary>
      public override void Dispose()
      {
         base.Dispose();
      }

      /// <summary>
      /// Sync results with the last time they views where on screen together.
      /// </summary>
      /// <param name="printViewModel">The HLS view model, that may need to sync with this view model.</param>
      public void SyncViewModelsForReporting(HearingLossSimulatorViewModel printViewModel)
      {
         // While showing, the live content's model is current; otherwise the model kept at Hide is
         // used. Before the first Hide that model is null and the print model keeps its defaults.
         HearingLossSimulatorViewModel hlsViewModel = _isShowing ? (HearingLossSimulatorViewModel)this._hearingLossSimulatorView.DataContext : this._hearingLossSimulatorViewModel;
         if (hlsViewModel == null)
         {
            return;
         }

         // Sync the data
         printViewModel.DisplayCommonSounds = hlsViewModel.DisplayCommonSounds;
         printViewModel.DisplaySpeechSounds = hlsViewModel.DisplaySpeechSounds;
         printViewModel.DisplaySpeechSpectrum = hlsViewModel.DisplaySpeechSpectrum;

         // The preset type is copied per single side so left and right keep independent
         // selections.
         foreach (Side side in SideHelper.BinauralSingleSideIterator)
         {
            printViewModel.SetLastSelectedAudiogramPresetType(side, hlsViewModel.GetLastSelectedAudiogramPresetType(side));
         }

         // Copied after the side presets so the print model ends up with the same mode the screen
         // displayed.
         printViewModel.CurrentlyDisplayedAudiogramMode = hlsViewModel.CurrentlyDisplayedAudiogramMode;
      }
   }
}
