using System;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Main.Directors;
using IAudiometerManager = Zenrovio.Inspire.Framework.Communications.IAudiometerManager;
namespace Zenrovio.Inspire.Main {
	/// <summary>
	/// Interface for all main graph decorators.
	/// </summary>
	public interface IMainGraphDecorator : IDisposable {
		/// <summary>
        /// Returns the root-most Visual that was added to an XamlGraph (or whatever WPF host this decorator was attached to).
		/// </summary>
		object Content { get; }

		/// <summary>
		/// Resets the GraphDirector.
		/// </summary>
		void ResetDirector(FittingDirector fittingDirector);

		/// <summary>
		/// Updates the decorator when the instrument changes.
		/// </summary>
		void UpdateOnInstrumentChanged();
		/// <summary>
		/// Overrides the standard decorate method. Each decorator can add specialized 
        /// decorators in this method.  All other IMainGraphDecorators provide their own Decorate method
        /// which will decorate the items not defined here. 
		/// </summary>
		void Decorate();

		/// <summary>
		/// Overrides the standard UnDecorate method. Each decorator can remove specialized 
		/// decorators in this method. 
		/// </summary>
		void UnDecorate();

		/// <summary>
		/// Sets the BinauralSelect to be visible or not visible.
		/// </summary>
		/// <param name="value">True if enabled, otherwise false.</param>
		void SetBinauralSelectEnabled(bool value);

		/// <summary>
		/// Sets the Best Fit Target Match Button to be visible or not visible.
		/// </summary>
		/// <param name="value">True if Visible, otherwise false.</param>
		void SetBestFitTargetMatchVisible(bool value);

		/// <summary>
		/// Sets the GraphBalloons to be shown in single mode or multi mode
		/// </summary>
		/// <param name="side">The side for which to impact the balloon.</param>
		/// <param name="onlyShowCurrentItem">Set boolean to true if you want to only show the current selected item, otherwise false.</param>
		void ChangeMemoryBalloonShowMode(Side side, Boolean onlyShowCurrentItem);

		/// <summary>
		/// Sets the overridden enabled state of all graph memory buttons.
		/// </summary>
		/// <param name="side">The side</param>
		/// <param name="enabledState">True if enabled, otherwise false.</param>
		/// <param name="doOverride">True to override, otherwise false.</param>
        /// <remarks>This option will override anything that might have set the balloon status,
        /// meaning there is no way to repermenantally undo this action. </remarks>
		void SetOverrideEnabledStateOfAllMemoryButtons( Side side, Boolean enabledState, Boolean doOverride);
        /// <summary>
        /// Sets the enabled state of all graph memory buttons.
        /// </summary>
        /// <param name="side">The side</param>
        /// <param name="enabledState">True if enabled, otherwise false.</param>
        void SetEnableStateOfAllMemoryButtons(Side side, Boolean enabledState);
        /// <summary>
        /// The tinnitus cues mediator.
        /// </summary>
        /// <param name="mediator">The mediator</param>
        void SetTinnitusCuesMediator(ITinnitusCuesMediator mediator);
        /// <summary>
        /// The music cues mediator.
        /// </summary>
        /// <param name="mediator">The mediator</param>
        void SetMusicCuesMediator(IMusicCuesMediator mediator);

        /// <summary>
        /// Suspends painting of the graph control.  Decorators should
        /// make sure they aren't re-registering while paint is suspended.
        /// </summary>
        void SuspendPainting();
        /// <summary>
        /// Resumes painting of the graph control.  This will re-register all
        /// decorators.
        /// </summary>
        void ResumePainting();
        /// <summary>
        /// Resynchronizes the decorator child class having the
        /// XamlClientAreaManager object that actually controls the
        /// painting of the decorator and the sub decorators.
        /// The child class must implement this method.
        /// </summary>
        void ResyncDecorators();
        /// <summary>
        /// First calls UnDecorate(), then removes decorators that are shared across
        /// multiple modes such as the audiogram.
        /// </summary>
        void RemoveStandardDecorations();

        /// <summary>
        /// Restore the graph control to subscribe to the current state's supported side
        /// without updating the State's supported side.  Used to restore the control
        /// state after an inspire session has ended, which in turn changes which side
        /// is supported for binaural sites.
        /// </summary>
		void RestoreBinauralSupportedSide();
        /// <summary>
        /// Decorates the graph control based on the visual cues state for multicurve.  Will call the actual visual cue method with the
        /// specialized visualCuesMediatorgenerated by the event.
        /// </summary>
        /// <param name="e">The arguments</param>
		void HighlightMulticurveFrequencies(VisualCuesUpdatedEventArgs e);
        /// <summary>
        /// Decorates the graph control based on the visual cues state for standard fitting. Will call the actual visual cue method with the
        /// specialized visualCuesMediatorgenerated by the event.
        /// </summary>
        /// <param name="e">The arguments</param>
		void HighlightStandardFrequencies(VisualCuesUpdatedEventArgs e);

        /// <summary>
        /// Decorates the graph control based on the visual cues state for multicurve. 
        /// </summary>
        /// <param name="vcm">The visualCuesMediator.</param>
        void HighlightMulticurveFrequencies(VisualCuesMediator vcm);

        /// <summary>
        /// Decorates the graph control based on the visual cues state for multicurve. 
        /// </summary>
        /// <param name="vcm">The visualCuesMediator.</param>
        void HighlightStandardFrequencies(VisualCuesMediator vcm);
        /// <summary>
        /// Assigns the audiometer and the opposite audiometer to the correct decorators.
        /// </summary>
        /// <param name="sideAudiometerManager">The audiometer for the current side decorator.</param>
        /// <param name="side">The side of the current side decorator.</param>
        /// <param name="oppositeSideAudiometerManager">The audiometer for the opposite side.</param>
        void SetAudiometerManager(InSituAudiometerManager sideAudiometerManager, Side side, InSituAudiometerManager oppositeSideAudiometerManager);

        /// <summary>
        /// Creates a band adjustment change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateBandAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Creates a channel adjustment change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateChannelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Creates a max output adjustment change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateMaxOutputAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Creates a sound view adjustment change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateSoundViewAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Creates a WPF quick-fit panel change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateWpfQuickFitPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Creates a frequency fitting panel change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <param name="graphicalAdjustmentInfo">The adjustment info for the decorators.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateFrequencyFittingPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager, IGraphicalAdjustmentInfo[] graphicalAdjustmentInfo);
        /// <summary>
        /// Creates a fine tuning tables panel change decorator.
        /// </summary>
        /// <param name="visualCuesMediatorManager">The visual cues manager.</param>
        /// <returns>The new decorator.</returns>
        IDecorator CreateFineTuningTablesPanelAdjustmentDecorator(VisualCuesMediatorManager visualCuesMediatorManager);
        /// <summary>
        /// Returns a VerifyLoudnessGraphDecorator to serve as a RaRA decorator.
        /// </summary>
        /// <param name="singleSide"></param>
        /// <param name="m_AudiometerManager"></param>
        /// <param name="visualCuesMediatorManager"></param>
        /// <returns></returns>
        IVerifyLoudnessGraphDecorator CreateVerifyLoudnessDecorator(Side singleSide, IAudiometerManager m_AudiometerManager, VisualCuesMediatorManager visualCuesMediatorManager);
	}
}
