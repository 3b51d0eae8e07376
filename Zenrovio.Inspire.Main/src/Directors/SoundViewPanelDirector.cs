/*
 * Director for the sound view fitting panel. Show raises the incompatible-window count, subscribes
 * to both instruments' change events, takes over the media player's selection when the player is
 * idle and hidden, refreshes real-time presentation rules and applies an adjustment decorator.
 * Hide undoes each of these steps, and restores the saved selection only if this director took
 * control on Show.
 */
using System;
using System.Text;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.Main.Directors
{
	public class SoundViewPanelDirector : FittingMainDirector
	{
		private IDecorator _AdjustmentDecorator;
		private bool _IsControllingAudioFiles = false;
		private Category _AudioCategoryBeforeShow;
		private AudioFile _AudioFileBeforeShow;

		public SoundViewPanelDirector(InspireFittingController fittingController) : base(fittingController)
		{
		}

		protected override string GetTitle()
		{
			// The title depends on whether the state supports DisplayScalingDefinitionGraph.
			if (State.SupportsFeature(FittingFeatures.DisplayScalingDefinitionGraph))
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.scoringAccuracyButton_Text);
			else
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.universalInputTestButton_Text);
		}

		protected override FittingPanel CreateFittingPanel()
		{
			SoundViewPanel panel = new SoundViewPanel() { Director = this };
			// The CROS transmitter side is hidden only when it is a single side rather than Both
			// and the state says not to show its data.
			if (State.CrosTransmitterSide != Hia.Audiology.Side.Both && !State.ShowCrosTransmitterData)
				panel.HideCrosTransmitterSide(State.CrosTransmitterSide);
			return panel;
		}

		 #region Audio File Management

		/// <summary>
		/// Both lookups index the media player's collections by key and cast the result. They are
		/// reread on every access, so Hide compares against the category as it is at that moment.
		/// </summary>
		static Category SoundViewCategory
		{
			get { return (Category)MediaPlayerManager.Instance.Categories["SoundView"]; }
		}

		static AudioFile CalibrationFile
		{
			get { return (AudioFile)SoundViewCategory.AudioFiles["ISTSCalibration"]; }
		}

		#endregion

		public override void Show()
		{
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

			base.Show();
			Controller.Model.FittingDataManager.RightInstrumentChanged += new EventHandler(FittingDataManager_InstrumentChanged);
			Controller.Model.FittingDataManager.LeftInstrumentChanged += new EventHandler(FittingDataManager_InstrumentChanged);

			// The player is taken over only when nothing is playing or paused and its window is
			// hidden. For example, a paused track makes this false, and the user's selection is
			// left unchanged on both Show and Hide.
			_IsControllingAudioFiles = !MediaPlayerManager.Instance.IsPlayingOrPaused
										&& !MediaPlayerManager.Instance.IsMediaPlayerShowing;

			if (_IsControllingAudioFiles)
			{
				_AudioCategoryBeforeShow = MediaPlayerManager.Instance.SelectedCategory;
				_AudioFileBeforeShow = MediaPlayerManager.Instance.SelectedAudioFile;
				MediaPlayerManager.Instance.SelectedCategory = SoundViewCategory;
				MediaPlayerManager.Instance.SelectedAudioFile = CalibrationFile;
			}

			Controller.RealTimePresentationMediator.RefreshPresentationRules();

			// The decorator is created once and then reused. Hide calls UnDecorate on it, so Show
			// must have run before Hide.
			if (null == _AdjustmentDecorator)
			{
				_AdjustmentDecorator = _MainGraphDecorator.CreateSoundViewAdjustmentDecorator(this.VisualCuesMediatorManager);
			}
			_AdjustmentDecorator.Decorate();
		}

		/// <summary>
		/// Hides the director, performing any cleanups or graph event handling.
		/// </summary>
		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

			base.Hide();
			// Unsubscribing with a new delegate instance works because delegates to the same
			// method on the same target compare equal.
			Controller.Model.FittingDataManager.RightInstrumentChanged -= new EventHandler(FittingDataManager_InstrumentChanged);
			Controller.Model.FittingDataManager.LeftInstrumentChanged -= new EventHandler(FittingDataManager_InstrumentChanged);

			if (_IsControllingAudioFiles)
			{
				// The earlier selection is restored only while the sound view category is still
				// selected, so a category the user picked during the session is kept. The file is
				// set before the category, the reverse of the order used in Show.
				if (MediaPlayerManager.Instance.SelectedCategory == SoundViewCategory)
				{
					MediaPlayerManager.Instance.SelectedAudioFile = _AudioFileBeforeShow;
					MediaPlayerManager.Instance.SelectedCategory = _AudioCategoryBeforeShow;
				}
			}

			_AdjustmentDecorator.UnDecorate();
		}

		/// <summary>
		/// Queries the fitting director to determine if it supports the specified feature
		/// </summary>
		/// <param name="feature"></param>
		/// <returns></returns>
		public override bool IsFeatureAvailable(FittingFeatures feature)
		{
			return base.IsFeatureAvailable(feature);
		}

		void FittingDataManager_InstrumentChanged(object sender, EventArgs e)
		{
			// May need to go to a different mediator if we split this view (i.e. Real-Time Audiometry)
			Controller.RealTimePresentationMediator.RefreshPresentationRules();
			if (Controller.RealTimePresentationMediator.IsRealTimePresentationAvailable)
			{
				// Presenting the real-time view is queued through BeginInvoke, so it runs after
				// this handler has returned.
				AppController.Instance.BeginInvoke.BeginInvoke((Action)(() =>
				{
					Controller.RealTimePresentationMediator.IsRealTimeViewPresented = true;
				}));
			}
		}
	}
}
