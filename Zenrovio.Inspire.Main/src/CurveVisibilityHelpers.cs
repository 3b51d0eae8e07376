using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
   public abstract class CurveVisibilityHandler : IDisposable
   {
      public abstract bool LoudVisible { get; }
      public abstract bool SoftVisible { get; }
      public abstract bool AverageVisible { get; }
      public abstract bool MaxOutputVisible { get; }
      public abstract bool ThresholdVisible { get; }
      public abstract bool MulticurveInputStimulusVisible { get; }

      private object m_tag;
      public object Tag
      {
         get
         {
            return m_tag;
         }
         set
         {
            m_tag = value;
         }
      }

      public event EventHandler VisibleChanged;
      protected void FireVisibleChanged()
      {
         if (VisibleChanged != null)
         {
            VisibleChanged(this, EventArgs.Empty);
         }
      }

      public abstract void Dispose();
   }

   /// <summary>
   /// Curve visibility controls
   /// </summary>
   public abstract class CurvesVisibilityManager : IDisposable
   {
      public enum VisibilityHandlerType
      {
         SimpleVote,
         Disabled
      }

      private List<CurveVisibilityHandler> _VisibilityHandlers;

      public CurvesVisibilityManager()
      {
         _VisibilityHandlers = new List<CurveVisibilityHandler>();
      }

      /// <summary>
      /// Adds a visibility handler to the collection of handlers.
      /// </summary>
      /// <param name="handler">Handler to add</param>
      /// <param name="handlerType">Type of handler</param>
      protected void AddHandler(CurveVisibilityHandler handler, VisibilityHandlerType handlerType)
      {
         // The tag controls how RunAllHandlers treats this handler. Adding a handler does not
         // refresh visibility by itself.
         handler.Tag = handlerType;

         //Add event
         handler.VisibleChanged += new EventHandler(CurveVisiblityHandler_VisibleChanged);

         //Add to list
         _VisibilityHandlers.Add(handler);
      }

      /// <summary>
      /// Removes the passed in type of CurveVisibilityHandlers from the collection of handlers.
      /// </summary>
      /// <param name="handlerType">Type of handler to remove</param>
      protected void RemoveHandlers(Type handlerType)
      {
         //Walk backwards and remove when needed
         for (int handler = _VisibilityHandlers.Count - 1; handler >= 0; handler--)
         {
            // The match is on the exact runtime type, so subclasses of handlerType are neither
            // removed nor found.
            if (_VisibilityHandlers[handler].GetType() == handlerType)
            {
               SafeRemoveHandler(handler);
            }
         }
      }

      /// <summary>
      /// Retrieves the first handler of the passed in type.
      /// </summary>
      /// <param name="handlerType">Type of handler</param>
      /// <returns>Handler, or null if not found</returns>
      protected CurveVisibilityHandler GetHandler(Type handlerType)
      {
         for (int handler = 0; handler < _VisibilityHandlers.Count; handler++)
         {
            if (_VisibilityHandlers[handler].GetType() == handlerType)
            {
               return _VisibilityHandlers[handler];
            }
         }
         return null;
      }

      /// <summary>
      /// Checks to see if the handler type exists
      /// </summary>
      /// <param name="handlerType">Handler type to check for</param>
      /// <returns>True if exists, false otherwise</returns>
      protected bool DoesHandlerExist(Type handlerType)
      {
         return (GetHandler(handlerType) != null);
      }

      /// <summary>
      /// Removes all visibiltiy handlers you didn't save prior to removing
      /// </summary>
      protected void RemoveAllHandlers()
      {
         // This does not refresh visibility; callers that need the graph updated must run the
         // handlers afterwards.
         while (_VisibilityHandlers.Count > 0)
         {
            SafeRemoveHandler(0);
         }
      }

      /// <summary>
      /// Removal helper method
      /// </summary>
      /// <param name="index"></param>
      private void SafeRemoveHandler(int index)
      {
         CurveVisibilityHandler handler = _VisibilityHandlers[index];
         // The handler is unsubscribed before it is disposed, so a VisibleChanged raised during
         // its own Dispose cannot trigger a refresh. A new delegate for the same instance and
         // method compares equal, so this removes the one added in AddHandler.
         handler.VisibleChanged -= new EventHandler(CurveVisiblityHandler_VisibleChanged);
         _VisibilityHandlers.RemoveAt(index);
         handler.Dispose();
      }

      /// <summary>
      /// Refreshes the visibility if there are any changes
      /// </summary>
      public virtual void RefreshVisibility()
      {
         RunAllHandlers();
      }

      protected void RunAllHandlers()
      {
         // Each curve is an AND of all SimpleVote handlers: it starts visible and any single false
         // vote hides it. With no handlers, or only Disabled ones, every curve ends up visible.
         bool bLoudVisible = true;
         bool bSoftVisible = true;
         bool bAverageVisible = true;
         bool bMaxOutputVisible = true;
         bool bThresholdVisible = true;
         bool multicurveInputStimulusVisible = true;
         foreach (CurveVisibilityHandler handler in _VisibilityHandlers)
         {
            // A handler must have been added through AddHandler, because its Tag has to hold a
            // boxed VisibilityHandlerType; a null Tag here throws when unboxed. Handlers tagged
            // Disabled stay subscribed but cast no vote.
            if ((VisibilityHandlerType) handler.Tag == VisibilityHandlerType.SimpleVote)
            {
               if (!handler.LoudVisible)
                  bLoudVisible = false;

               if (!handler.SoftVisible)
                  bSoftVisible = false;

               if (!handler.AverageVisible)
                  bAverageVisible = false;

               if (!handler.MaxOutputVisible)
                  bMaxOutputVisible = false;

               if (!handler.ThresholdVisible)
                  bThresholdVisible = false;

               if (!handler.MulticurveInputStimulusVisible)
                  multicurveInputStimulusVisible = false;
            }
         }

         // Every setter is written on each run, even if nothing changed, so subclasses must
         // tolerate repeated identical values. The base setters do nothing; only the overrides
         // reach the graph.
         LoudCurveVisible = bLoudVisible;
         SoftCurveVisible = bSoftVisible;
         AverageCurveVisible = bAverageVisible;
         MaxOutputCurveVisible = bMaxOutputVisible;
         ThresholdCurveVisible = bThresholdVisible;
         MulticurveVisible = multicurveInputStimulusVisible;
      }

      /// <summary>
      /// Updates the visibility logic when a handler changes
      /// </summary>
      /// <param name="sender">Visibility handler</param>
      /// <param name="e">Empty</param>
      private void CurveVisiblityHandler_VisibleChanged(Object sender, EventArgs e)
      {
         // Any handler change recomputes all votes, not just the one from the sender.
         RefreshVisibility();
      }

      protected virtual bool LoudCurveVisible { set { } }
      protected virtual bool SoftCurveVisible { set { } }
      protected virtual bool AverageCurveVisible { set { } }
      protected virtual bool MaxOutputCurveVisible { set { } }
      protected virtual bool ThresholdCurveVisible { set { } }

      protected virtual bool MulticurveVisible { set { } }

      /// <summary>
      /// Disposal
      /// </summary>
      public virtual void Dispose()
      {
         RemoveAllHandlers();
      }
   }

   /// <summary>
   /// Handles curve visibility for the Audiogram
   /// </summary>
   public class AudiogramCurveVisibilityManager : CurvesVisibilityManager
   {
      private GraphDisplayModeMediator _GraphDisplayModeMediator;
      private IAudiogramCurvesVisibilityUpdatesClient _UpdatesClient;
      private RealTimePresentationMediator _RealTimePresentationMediator;
      private readonly FittingInstrument _FittingInstrument;
      private readonly bool _onFittingReport;

      /// <summary>
      /// Constructor, sets everything up and fires off a visibility check
      /// </summary>
      /// <param name="updatesClient">Updates client, used to alter curves</param>
      /// <param name="graphDisplayModeMediator">GraphDisplayModeMediator</param>
      public AudiogramCurveVisibilityManager(IAudiogramCurvesVisibilityUpdatesClient updatesClient, GraphDisplayModeMediator graphDisplayModeMediator, RealTimePresentationMediator realTimePresentationMediator, FittingInstrument fi, bool onFittingReport)
      {
         // Fields are assigned before RefreshRules because the new handlers are built from them.
         _GraphDisplayModeMediator = graphDisplayModeMediator;
         _UpdatesClient = updatesClient;
         _RealTimePresentationMediator = realTimePresentationMediator;
         _FittingInstrument = fi;
         _onFittingReport = onFittingReport;
         RefreshRules();
         // Adding handlers never triggers a refresh, so the initial state is pushed to the client
         // here.
         RunAllHandlers();
      }

      /// <summary>
      /// Sets the threshold curve based on visibility
      /// </summary>
      protected override bool ThresholdCurveVisible
      {
         // Only the threshold curve is forwarded to the client; the other visibility results fall
         // through to the no-op base setters.
         set
         {
            _UpdatesClient.SetThresholdCurveVisible(value);
         }
      }

      /// <summary>
      /// Can be used to refresh the rules set
      /// </summary>
      public void RefreshRules()
      {
         //Clear out all rules
         RemoveAllHandlers();

         //Add novice logic
         AddHandler(new CurveVisibilityGainOutputHandler(_GraphDisplayModeMediator), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
         // This is the second rule. Because the result is an AND, its false votes override the
         // gain/output rule.
         AddHandler(new CurveVisibilityRealTimeHandler(_RealTimePresentationMediator, _FittingInstrument, _onFittingReport), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
      }

      //Dispose method
      public override void Dispose()
      {
         // The base disposal unsubscribes and disposes every handler first, so no VisibleChanged
         // can reach the client after it is set to null.
         base.Dispose();

         _UpdatesClient = null;
      }
   }

   /// <summary>
   /// Responsible for handling PTA curves when in Gain display mode.  Automatically turns curve off/on
   /// </summary>
   public class CurveVisibilityGainOutputHandler : CurveVisibilityHandler
   {
      public CurveVisibilityGainOutputHandler(GraphDisplayModeMediator graphDisplayModeMediator)
      {
         _GraphDisplayModeMediator = graphDisplayModeMediator;
         _GraphDisplayModeMediator.ShowingGainChanged += new EventHandler(GraphDisplayModeMediator_ShowingGainChanged);
      }

      public override bool LoudVisible
      {
         get
         {
            return true;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            return true;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return true;
         }
      }

      /// <summary>
      /// Returns false if gain is being show, true otherwise.  Logic can change within the future if needed.
      /// </summary>
      public override bool MaxOutputVisible
      {
         get
         {
            // In gain mode, max output and thresholds are hidden, and a gain-mode change raises
            // VisibleChanged through the mediator event.
            return !_GraphDisplayModeMediator.ShowingGain;
         }
      }

      /// <summary>
      /// Returns false if gain is being show, true otherwise.  Logic can change within the future if needed.
      /// </summary>
      public override bool ThresholdVisible
      {
         get
         {
            return !_GraphDisplayModeMediator.ShowingGain;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Turn on/off visibility per below logic when event is fired by mediatior
      /// </summary>
      /// <param name="sender">Sender</param>
      /// <param name="e">Data</param>
      private void GraphDisplayModeMediator_ShowingGainChanged(Object sender, EventArgs e)
      {
         FireVisibleChanged();
      }

      /// <summary>
      /// Disposal method, removes event
      /// </summary>
      public override void Dispose()
      {
         _GraphDisplayModeMediator.ShowingGainChanged -= new EventHandler(GraphDisplayModeMediator_ShowingGainChanged);
      }

      #region Constructors/Destructors
      //Disable default constructor
      private CurveVisibilityGainOutputHandler()
      {

      }
      #endregion

      #region Variables
      private GraphDisplayModeMediator _GraphDisplayModeMediator;
      #endregion
   }

   /// <summary>
   /// Second test for Auto Path Audiogram Manager.  Allows the global controller to change which raw managers to use.
   /// </summary>
   internal class AutoPathAREResponseCurveVisibilityHandler : CurveVisibilityHandler
   {
      /// <summary>
      /// The AutoPath handlers return fixed votes and never raise VisibleChanged, so their effect
      /// changes only when they are added or removed.
      /// </summary>
      public AutoPathAREResponseCurveVisibilityHandler()
      {
      }

      public override bool LoudVisible
      {
         get
         {
            //Automatically loud curve for autopath first
            return false;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            //Automatically soft curve for autopath first
            return false;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return true;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            //Always must be false because it is integrated into the eardrum response
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      public override void Dispose()
      {
      }
   }

   /// <summary>
   /// Second test for Auto Path Audiogram Manager.  Allows the global controller to change which raw managers to use.
   /// </summary>
   internal class AutoPathARETargetCurveVisibilityHandler : CurveVisibilityHandler
   {
      public AutoPathARETargetCurveVisibilityHandler()
      {
      }

      public override bool LoudVisible
      {
         get
         {
            //Automatically loud curve for autopath first
            return false;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            //Automatically soft curve for autopath first
            return false;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return true;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            //Always must be false because it is integrated into the eardrum response
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      public override void Dispose()
      {
      }
   }

   /// <summary>
   /// Second test for Auto Path Audiogram Manager.  Allows the global controller to change which raw managers to use.
   /// </summary>
   internal class AutoPathARETargetRegionVisibilityHandler : CurveVisibilityHandler
   {
      public AutoPathARETargetRegionVisibilityHandler()
      {
      }

      public override bool LoudVisible
      {
         get
         {
            //Automatically loud curve for autopath first
            return false;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            //Automatically soft curve for autopath first
            return false;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return true;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            //Always must be false because it is integrated into the eardrum response
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      public override void Dispose()
      {
      }
   }

   /// <summary>
   /// Second test for Auto Path Audiogram Manager.  Allows the global controller to change which raw managers to use.
   /// </summary>
   internal class AutoPathAREThresholdCurveVisibilityHandler : CurveVisibilityHandler
   {
      public AutoPathAREThresholdCurveVisibilityHandler()
      {
      }

      public override bool LoudVisible
      {
         get
         {
            //Automatically loud curve for autopath first
            return false;
         }
      }

      public override bool SoftVisible
      {
         get
         {
            //Automatically soft curve for autopath first
            return false;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return true;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      public override void Dispose()
      {
      }
   }

   /// <summary>
   /// Responsible for handling PTA curves when show/hide targets is enabled or not
   /// </summary>
   internal class AREResponseCurveVisibilityHandler : CurveVisibilityHandler
   {
      public AREResponseCurveVisibilityHandler(AdvancedRealEarViewModel advancedRealEarViewModel)
      {
         _AdvancedRealEarViewModel = advancedRealEarViewModel;
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }

      /// <summary>
      /// Returns curve visibility based on if ShowTargets is checked or not
      /// </summary>
      public override bool LoudVisible
      {
         get
         {
            //With ShowTarget == true, Loud Curve is controlled by itself, so always show
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.IsSelected;
         }
      }

      /// <summary>
      /// Returns false based on if ShowTargets is checked or not
      /// </summary>
      public override bool SoftVisible
      {
         get
         {
            //With ShowTarget == true, Soft Curve is controlled by itself, so always show
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.IsSelected;
         }
      }

      public override bool AverageVisible
      {
         get
         {
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.IsSelected;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Disposal method, removes event
      /// </summary>
      public override void Dispose()
      {
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }

      #region Variables
      private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;
      #endregion

      #region Event Handling
      private void DisplayOptionProperties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }

      private void DisplayOptionsCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }
      #endregion
   }

   /// <summary>
   /// Responsible for handling Targets curves when show/hide targets is enabled or not
   /// </summary>
   internal class ARETargetCurveVisibilityHandler : CurveVisibilityHandler
   {
      public ARETargetCurveVisibilityHandler(AdvancedRealEarViewModel advancedRealEarViewModel)
      {
         _AdvancedRealEarViewModel = advancedRealEarViewModel;
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.Targets.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }

      /// <summary>
      /// Returns curve visibility based on if ShowTargets is checked or not
      /// </summary>
      public override bool LoudVisible
      {
         get
         {
            //With ShowTarget == true, Loud Curve is controlled by itself, so always show
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.Targets.IsSelected &&
                   _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.IsEnabled && _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.IsSelected;
         }
      }

      /// <summary>
      /// Returns false based on if ShowTargets is checked or not
      /// </summary>
      public override bool SoftVisible
      {
         get
         {
            //With ShowTarget == true, Soft Curve is controlled by itself, so always show
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.Targets.IsSelected &&
                    _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.IsEnabled && _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.IsSelected;
         }
      }

      /// <summary>
      /// Returns false based on if ShowTargets is checked or not
      /// </summary>
      public override bool AverageVisible
      {
         get
         {
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.Targets.IsSelected &&
                  _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.IsEnabled && _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.IsSelected;
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Disposal method, removes event
      /// </summary>
      public override void Dispose()
      {
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.SoftResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.AverageResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.LoudResponse.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.Targets.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }

      #region Variables
      private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;
      #endregion

      #region Event Handling
      private void DisplayOptionProperties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }

      private void DisplayOptionsCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }
      #endregion
   }


   /// <summary>
   /// Responsible for handling Targets curves when show/hide targets is enabled or not
   /// </summary>
   internal class ARETargetRegionVisibilityHandler : CurveVisibilityHandler
   {
      public ARETargetRegionVisibilityHandler(AdvancedRealEarViewModel advancedRealEarViewModel, IGraphingData graphingData)
      {
         _AdvancedRealEarViewModel = advancedRealEarViewModel;
         _GraphingData = graphingData;
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         // CanExecute feeds the getters but does not raise PropertyChanged, so its change event is
         // watched separately.
         _AdvancedRealEarViewModel.DisplayOptionsCommand.CanExecuteChanged += new EventHandler(DisplayOptionsCommand_CanExecuteChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.TargetRegions.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _GraphingData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(GraphingData_PropertyChanged);
      }

      /// <summary>
      /// Returns curve visibility based on if ShowTargets is checked or not
      /// </summary>
      public override bool LoudVisible
      {
         get
         {
            //Target Region visibility is driven by the DisplayTargetOptions command
            //In OtoAccess or manual fit mode, TargetRegions should only be displayed in connected mode
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.TargetRegions.IsSelected &&
                     (_AdvancedRealEarViewModel.DisplayOptionsCommand.CanExecute(null) || !_GraphingData.CanCommunicateWithLiveInstrument);
         }
      }

      /// <summary>
      /// Returns false based on if ShowTargets is checked or not
      /// </summary>
      public override bool SoftVisible
      {
         get
         {
            //Target Region visibility is driven by the DisplayTargetOptions command
            //In OtoAccess or manual fit mode, TargetRegions should only be displayed in connected mode
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.TargetRegions.IsSelected &&
                      (_AdvancedRealEarViewModel.DisplayOptionsCommand.CanExecute(null) || !_GraphingData.CanCommunicateWithLiveInstrument);
         }
      }

      /// <summary>
      /// Returns false based on if ShowTargets is checked or not
      /// </summary>
      public override bool AverageVisible
      {
         get
         {
            //Target Region visibility is driven by the DisplayTargetOptions command
            //In OtoAccess or manual fit mode, TargetRegions should only be displayed in connected mode
            return _AdvancedRealEarViewModel.DisplayOptionsCommand.IsVisible && _AdvancedRealEarViewModel.DisplayOptionProperties.TargetRegions.IsSelected &&
                     (_AdvancedRealEarViewModel.DisplayOptionsCommand.CanExecute(null) || !_GraphingData.CanCommunicateWithLiveInstrument);   
         }
      }

      public override bool MaxOutputVisible
      {
         get
         {
            return false;
         }
      }

      public override bool ThresholdVisible
      {
         get
         {
            return false;
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Disposal method, removes event
      /// </summary>
      public override void Dispose()
      {
         (_AdvancedRealEarViewModel.DisplayOptionsCommand as System.ComponentModel.INotifyPropertyChanged).PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionsCommand_PropertyChanged);
         _AdvancedRealEarViewModel.DisplayOptionsCommand.CanExecuteChanged -= new EventHandler(DisplayOptionsCommand_CanExecuteChanged);
         _AdvancedRealEarViewModel.DisplayOptionProperties.TargetRegions.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
         _GraphingData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(GraphingData_PropertyChanged);
      }

      #region Variables
      private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;
      private readonly IGraphingData _GraphingData;
      #endregion

      #region Event Handling
      private void DisplayOptionProperties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }

      private void DisplayOptionsCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }

      private void DisplayOptionsCommand_CanExecuteChanged(object sender, EventArgs e)
      {
         FireVisibleChanged();
      }

      private void GraphingData_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // Only this property affects the vote; other graphing-data changes are filtered out to
         // avoid needless refreshes.
         if (e.PropertyName == "CanCommunicateWithLiveInstrument")
         {
            FireVisibleChanged();
         }
      }
      #endregion
   }


   /// <summary>
   /// Responsible for handling Threshold curves based on ShowPta being checked
   /// </summary>
   internal class AREThresholdCurveVisibilityHandler : CurveVisibilityHandler
   {
      public AREThresholdCurveVisibilityHandler(DisplayOptionProperties displayOptionProperties)
      {
         _DisplayOptionProperties = displayOptionProperties;
         _DisplayOptionProperties.AudiometricThresholds.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }


      public override bool LoudVisible
      {
         get
         {
            //No Loud Curve
            return false;
         }
      }


      public override bool SoftVisible
      {
         get
         {
            //No Soft Curve
            return false;
         }
      }


      public override bool AverageVisible
      {
         get
         {
            //No Average Curve
            return false;
         }
      }


      public override bool MaxOutputVisible
      {
         get
         {
            //No MPO Curve
            return false;
         }
      }


      public override bool ThresholdVisible
      {
         get
         {
            // This is the only curve this handler can show; all the others always vote false.
            return _DisplayOptionProperties.AudiometricThresholds.IsSelected; //Show thresholds if show ptas is selected
         }
      }

      public override bool MulticurveInputStimulusVisible
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// Disposal method, removes event
      /// </summary>
      public override void Dispose()
      {
         _DisplayOptionProperties.AudiometricThresholds.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(DisplayOptionProperties_PropertyChanged);
      }

      #region Event Handling
      private void DisplayOptionProperties_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         FireVisibleChanged();
      }

      #endregion

      #region Variables
      private readonly DisplayOptionProperties _DisplayOptionProperties;
      #endregion
   }

}
