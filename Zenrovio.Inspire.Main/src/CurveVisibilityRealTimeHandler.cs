/*
 * Layers real-time display options over the user-preference visibility rules of the base class.
 * When the real-time view is presented and the handler is not serving a fitting report, loud, soft
 * and average curves need both their matching Show option on the RealTimeDisplayManager and the
 * base preference. Max output and thresholds instead take the display option alone. In all other
 * cases the base result is returned unchanged. Changes to the presented state or to the sound view
 * display options raise VisibleChanged.
 */
using System;

using Zenrovio.Inspire.Framework.FittingLogicCore;

using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main
{
	public class CurveVisibilityRealTimeHandler : CurveVisibilityUserPreferencesHandler
	{
		private readonly RealTimePresentationMediator _RealTimePresentationMediator;
		private readonly bool _onFittingReport;

		public CurveVisibilityRealTimeHandler(RealTimePresentationMediator realTimePresentationMediator, FittingInstrument fi, bool onFittingReport) : base(fi)
		{
			_RealTimePresentationMediator = realTimePresentationMediator;
			_RealTimePresentationMediator.RealTimeViewPresentedChanged += RealTimePresentationManager_RealTimeViewPresentedChanged;
            _RealTimePresentationMediator.RealTimeDisplayManager.SoundViewDisplayOptionsChanged += RealTimeDisplayManager_SoundViewDisplayOptionsChanged;
            _onFittingReport = onFittingReport;
		}

		#region Overridden Properties
		public override bool LoudVisible
		{
			get
			{
				// Example: the view is presented, this is not a report,
				// ShowLoudTargetsAndResponseCurves is true, and the loud target level preference
				// is -1. The base then gives false, so the result is false.
				if (!_onFittingReport && _RealTimePresentationMediator.IsRealTimeViewPresented)
				{
					return _RealTimePresentationMediator.RealTimeDisplayManager.ShowLoudTargetsAndResponseCurves && base.LoudVisible;
				}
				return base.LoudVisible;
			}
		}

		public override bool SoftVisible
		{
			get
			{
				if (!_onFittingReport && _RealTimePresentationMediator.IsRealTimeViewPresented)
				{
					return _RealTimePresentationMediator.RealTimeDisplayManager.ShowSoftTargetsAndResponseCurves && base.SoftVisible;
				}
				return base.SoftVisible;
			}
		}

		public override bool AverageVisible
		{
			get
			{
				if (!_onFittingReport && _RealTimePresentationMediator.IsRealTimeViewPresented)
				{
					return _RealTimePresentationMediator.RealTimeDisplayManager.ShowAverageTargetsAndResponseCurves && base.AverageVisible;
				}
				return base.AverageVisible;
			}
		}

		public override bool MaxOutputVisible
		{
			get
			{
				if (!_onFittingReport && _RealTimePresentationMediator.IsRealTimeViewPresented)
				{
					// Unlike loud, soft and average, the preference is not consulted here; the
					// display option alone decides.
					return _RealTimePresentationMediator.RealTimeDisplayManager.ShowMaxOutputCurves;
				}
				return base.MaxOutputVisible;
			}
		}

		public override bool ThresholdVisible
		{
			get
			{
				// Thresholds also follow the display option while the real-time view is reporting,
				// not only while it is presented.
				if (!_onFittingReport && (_RealTimePresentationMediator.IsRealTimeViewPresented || _RealTimePresentationMediator.IsRealTimeViewReporting))
				{
					return _RealTimePresentationMediator.RealTimeDisplayManager.ShowAudiometricThreasholdCurves;
				}
				return base.ThresholdVisible;
			}
		}

		public override bool MulticurveInputStimulusVisible
		{
			get
			{
				// This check ignores _onFittingReport, so it also applies on reports. The stimulus
				// shows only when the average curves option is off and the base allows it.
				if (_RealTimePresentationMediator.IsRealTimeViewPresented)
				{
					return !_RealTimePresentationMediator.RealTimeDisplayManager.ShowAverageTargetsAndResponseCurves && base.MulticurveInputStimulusVisible;
				}
				return base.MulticurveInputStimulusVisible;
			}
		}
		#endregion

		#region Event Handlers
		private void RealTimeDisplayManager_SoundViewDisplayOptionsChanged(object sender, EventArgs e)
		{
			FireVisibleChanged();
		}

		private void RealTimePresentationManager_RealTimeViewPresentedChanged(object sender, EventArgs e)
		{
			FireVisibleChanged();
		}
		#endregion
	}
}
