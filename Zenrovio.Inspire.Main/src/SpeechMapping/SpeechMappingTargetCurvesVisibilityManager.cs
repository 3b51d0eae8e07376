/*
 * Connects speech-mapping check boxes and fixed rules to the visibility of target and audiogram
 * curves. Each manager registers one custom handler as a simple vote and runs the handlers once at
 * construction. The target handler reads soft, average and loud visibility from three adapters and
 * raises a change whenever any of them is toggled, while the audiogram handler reports fixed
 * values. The managers' setters push the results onto the decorator's curves and skip any curve
 * that is null.
 */
namespace Zenrovio.Inspire.Main.SpeechMapping
{
	public class SpeechMappingTargetCurvesVisibilityManager : CurvesVisibilityManager
	{
		private TargetCurveDecorator _CurveDecorator;
		private CurveVisibilityHandler _CustomVisibilityHandler;

		public SpeechMappingTargetCurvesVisibilityManager(TargetCurveDecorator curveDecorator, CurveVisibilityHandler customVisiblityHandler)
		{
			_CurveDecorator = curveDecorator;
			_CustomVisibilityHandler = customVisiblityHandler;

			// Rules are registered before RunAllHandlers, so the first run already includes the
			// custom handler.
			RefreshRules();
			RunAllHandlers();
		}

		public void RefreshRules()
		{
			// Clearing first means repeated calls still leave exactly one handler registered.
			RemoveAllHandlers();
			AddHandler(_CustomVisibilityHandler, CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
		}

		protected override bool LoudCurveVisible
		{
			set
			{
				// A decorator without a loud curve simply ignores the value.
				if (_CurveDecorator.LoudTargetCurve != null)
				{
					_CurveDecorator.LoudTargetCurve.Visible = value;
				}
			}
		}

		protected override bool SoftCurveVisible
		{
			set
			{
				if (_CurveDecorator.SoftTargetCurve != null)
				{
					_CurveDecorator.SoftTargetCurve.Visible = value;
				}
			}
		}

		protected override bool AverageCurveVisible
		{
			set
			{
				if (_CurveDecorator.AverageTargetCurve != null)
				{
					_CurveDecorator.AverageTargetCurve.Visible = value;
				}
			}
		}
	}

	/// <summary>
	/// Soft, average and loud follow their adapters' Checked state; maximum output, threshold and
	/// multi-curve stimulus are always reported hidden.
	/// </summary>
	public class SpeechMappingTargetCurveVisibilityHandler : CurveVisibilityHandler
	{
		private SpeechMappingDisplaySoftAdapter _SoftAdapter;
		private SpeechMappingDisplayAverageAdapter _AverageAdapter;
		private SpeechMappingDisplayLoudAdapter _LoudAdapter;

		internal SpeechMappingTargetCurveVisibilityHandler(
			SpeechMappingDisplaySoftAdapter softAdapter,
			SpeechMappingDisplayAverageAdapter averageAdapter,
			SpeechMappingDisplayLoudAdapter loudAdapter
			)
		{
			_SoftAdapter = softAdapter;
			_AverageAdapter = averageAdapter;
			_LoudAdapter = loudAdapter;

			// One handler serves all three adapters, so any toggle raises the same visible-changed
			// notification without saying which curve changed.
			_SoftAdapter.CheckedChanged += Adapter_CheckedChanged;
			_AverageAdapter.CheckedChanged += Adapter_CheckedChanged;
			_LoudAdapter.CheckedChanged += Adapter_CheckedChanged;
		}

		#region TargetCurveVisibilityHandler Members

		/// <summary>
		/// Returns if the soft curve is visible
		/// </summary>
		public override bool SoftVisible
		{
			get { return _SoftAdapter.Checked; }
		}

		public override bool AverageVisible
		{
			get { return _AverageAdapter.Checked; }
		}

		public override bool LoudVisible
		{
			get { return _LoudAdapter.Checked; }
		}

		public override bool MaxOutputVisible	
		{
			get { return false; }
		}

		public override bool ThresholdVisible
		{
			get { return false; }
		}

		public override bool MulticurveInputStimulusVisible
		{
			get { return false; }
		}

		private void Adapter_CheckedChanged(object sender, System.EventArgs e)
		{
			FireVisibleChanged();
		}

		public override void Dispose()
		{
			// Detaching here stops the adapters' events from holding and calling this handler
			// after disposal.
			_SoftAdapter.CheckedChanged -= Adapter_CheckedChanged;
			_AverageAdapter.CheckedChanged -= Adapter_CheckedChanged;
			_LoudAdapter.CheckedChanged -= Adapter_CheckedChanged;
		}
		#endregion
	}

	/// <summary>
	/// Reports every curve visible except the multi-curve input stimulus.
	/// </summary>
	public class SpeechMappingAudiogramCurvesVisibilityHandler : CurveVisibilityHandler
	{
		internal SpeechMappingAudiogramCurvesVisibilityHandler()
		{
		}

		public override bool SoftVisible
		{
			get { return true; }
		}

		public override bool AverageVisible
		{
			get { return true; }
		}

		public override bool LoudVisible
		{
			get { return true; }
		}

		public override bool MaxOutputVisible
		{
			get { return true; }
		}

		public override bool ThresholdVisible
		{
			get { return true; }
		}

		public override bool MulticurveInputStimulusVisible
		{
			get { return false; }
		}

		public override void Dispose()
		{
			// Nothing to do ....
		}
	}

	public class SpeechMappingAudiogramCurvesVisibilityManager : CurvesVisibilityManager
	{
		private AudiogramCurveDecoratorBase _CurveDecorator;
		private CurveVisibilityHandler _CustomVisibilityHandler;

		internal SpeechMappingAudiogramCurvesVisibilityManager(AudiogramCurveDecoratorBase curveDecorator, CurveVisibilityHandler customVisiblityHandler)
		{
			_CurveDecorator = curveDecorator;
			_CustomVisibilityHandler = customVisiblityHandler;

			RefreshRules();
			RunAllHandlers();
		}

		public void RefreshRules()
		{
			RemoveAllHandlers();
			AddHandler(_CustomVisibilityHandler, CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
		}

		/// <summary>
		/// This is the only visibility setter overridden here, so the audiogram curve is the only
		/// curve this manager changes.
		/// </summary>
		protected override bool ThresholdCurveVisible
		{
			set
			{
				if (_CurveDecorator.AudiogramCurve != null)
				{
					_CurveDecorator.AudiogramCurve.Visible = value;
				}
			}
		}
	}
}
