/*
 * Adjusts a group of indicators held by an IndicatorManager, either all voice or all pure-tone
 * ones, as one control. The control moves every level together and tracks the combined offset in 5
 * dB steps. IndicatorList is the working set and RepopulateIndicatorList fills it by type. The
 * enabled subset derived from that list drives IsMax, IsMin, IsEnabled and the reset button.
 * Increment, Decrement and Reset suppress the manager's position change events while they move
 * levels, lift the suppression, then refresh those flags. The averaging methods give a reference
 * level from the current levels, from cue settings or from the audiogram.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public sealed class GlobalIndicator : IUpDownAdjustment, IToolTipAdjustment
    {
		/// <summary>
		/// Added to the rounded audiogram average in GetAudiogramAverageLevel, 35 for speech and 30
		/// for tone.
		/// </summary>
		private const int LEVEL_OFFSET_THRESHOLD_SPEECH = 35;
		private const int LEVEL_OFFSET_THRESHOLD_TONE = 30;
        internal static int TONE_DEFAULT_LEVEL = 75;
        internal static int VOICE_DEFAULT_LEVEL = 90;
		/// <summary>
		/// Floors for the audiogram-based level, so a low average never yields less than 75 for
		/// tone or 80 for speech.
		/// </summary>
		private const int TONE_MIN_LEVEL = 75;
		private const int SPEECH_MIN_LEVEL = 80;

		/// <summary>
		/// Sum of the +5 and -5 steps since the last ResetPerformanceString; setting it also
		/// rewrites PerformanceString.
		/// </summary>
		private int m_globalOffset;
		private readonly IndicatorManager m_indicatorMgr;
		private IAudiologyInstrument m_parentInstrument;

		public event EventHandler EnabledChanged;
		public event EventHandler IsResetButtonEnabledChanged;

		public event EventHandler PerformanceStringChanged;

		private bool m_ResetButtonEnabled;
		private double m_defaultLevel;
		private string m_globalPerformanceString = string.Empty;

		private readonly IndicatorPresentationType m_type = IndicatorPresentationType.Voice;
		private bool m_Enabled = true;

		public GlobalIndicator(IndicatorManager im, IndicatorPresentationType type)
		{
			IndicatorList = new List<IndicatorID>();
			m_indicatorMgr = im;
			// Any type other than Voice is treated as PureTone.
			m_type = type == IndicatorPresentationType.Voice ? IndicatorPresentationType.Voice : IndicatorPresentationType.PureTone;

			if (m_type == IndicatorPresentationType.PureTone)
			{
				m_defaultLevel = TONE_DEFAULT_LEVEL;
			}
			else
			{
				m_defaultLevel = VOICE_DEFAULT_LEVEL;
			}
			IndicatorList.Clear();
		}

		public IAudiologyInstrument AudiologyInstrument
		{
			get { return m_parentInstrument; }
			// Needs a non-null instrument, because its definition is read at once. A CIC shell
			// sets the default level to 95 for either type, replacing the value chosen in the
			// constructor.
			set
			{
				m_parentInstrument = value; 
				if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == Definition.ShellCode.CIC)
				{
					m_defaultLevel = 95;
				}
				else if (m_type == IndicatorPresentationType.Voice)
				{
					m_defaultLevel = VOICE_DEFAULT_LEVEL;
				}
				else
				{
					m_defaultLevel = TONE_DEFAULT_LEVEL;
				}
			}
		}

		public List<IndicatorID> IndicatorList { get; set; }

		public double DefaultLevel
		{
			get { return m_defaultLevel; }
			set { m_defaultLevel = value; }
		}

        public string PerformanceString
		{
			// Returns an empty string whenever IndicatorList is empty, whatever text is stored.
			get{ return IndicatorList.Any() ? m_globalPerformanceString : string.Empty; }
			private set
			{
				if (m_globalPerformanceString != value)
				{
					m_globalPerformanceString = value;
					if (PerformanceStringChanged != null)
						PerformanceStringChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool IsEnabled
		{
			get {return m_Enabled;}
			// Unlike PerformanceString, this raises EnabledChanged on every assignment, even when
			// the value does not change; IsResetButtonEnabled behaves the same way.
			private set
			{
				m_Enabled = value;
				if(EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}

		public bool IsResetButtonEnabled
		{
			get { return m_ResetButtonEnabled; }
			private set
			{
				m_ResetButtonEnabled = value;
				if (IsResetButtonEnabledChanged != null)
					IsResetButtonEnabledChanged(this, EventArgs.Empty);
			}
		}

	    public string ToolTipTextWithSide => null;

	    public string ToolTipTextBase => null;

	    /// <summary>
	    /// Rebuilds the list from every indicator in the manager: voice indicators for a voice
	    /// group, non-voice ones otherwise. The enable state is not checked here.
	    /// </summary>
	    public void RepopulateIndicatorList()
		{
			IndicatorList.Clear();
			foreach (IIndicator ind in m_indicatorMgr.Indicators.Values)
			{
				if ((m_type == IndicatorPresentationType.Voice && ind.IsVoice) ||
					(m_type != IndicatorPresentationType.Voice && !ind.IsVoice))
				{
					IndicatorList.Add(ind.ID);
				}
			}
		}

		public double CurrentAverageLevel()
		{
			// With no indicators, the default level stands in for the average; otherwise the
			// result is the mean of each indicator's Level.Value.
			if (IndicatorList.Count == 0)
				return DefaultLevel;

			return	IndicatorList.Average(i => m_indicatorMgr.Indicators[i].Level.Value);
		}

		/// <summary>
		/// Returns NaN when no indicator in IndicatorList has both its Enable and Alert cues at
		/// position 1, so callers must test the result for NaN.
		/// </summary>
		public double AlertCueAverageLevel()
		{
			double retVal = Double.NaN;
			// get all indicators on which both Enable and Alert cues are on, i.e., at position 1
			IndicatorID[] alertIndicators = m_indicatorMgr.Indicators.Values.
				Where(i => i.Enable != null && i.Alert != null && (i.Enable.Position == 1 && i.Alert.Position == 1)).
				Select(i => i.ID).ToArray();
			if (alertIndicators.Any())
			{
				// from the above list, use only the indicators that are enabled
				IndicatorID[] idList = IndicatorList.Where(i => alertIndicators.Contains(i)).ToArray();
				if (idList.Any())
				{
					retVal = idList.Average(i => m_indicatorMgr.Indicators[i].Level.Value);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Follows the same scheme as AlertCueAverageLevel, but checks only the Enable cue and
		/// counts only non-voice indicators. Returns NaN when none match.
		/// </summary>
		public double CueAverageToneLevel()
		{
			double retVal = Double.NaN;
			// get all tone indicators on which the Enable cue is on, i.e., at position 1
			IndicatorID[] toneIndicators = m_indicatorMgr.Indicators.Values.Where(i => i.Enable != null && i.Enable.Position == 1 && !i.IsVoice).Select(i => i.ID).ToArray();
			if (toneIndicators.Any())
			{
				// from the above list, use only the indicators that are enabled
				IndicatorID[] idList = IndicatorList.Where(i => toneIndicators.Contains(i)).ToArray();
				if (idList.Any())
				{
					retVal = idList.Average(i => m_indicatorMgr.Indicators[i].Level.Value);
				}
			}

			return retVal;
		}

		public double CurrentAverageLevelUsingAudiogram(IFittingMdaV1 mda)
		{
			var retVal = GetAudiogramAverageLevel(mda);
			// Voice levels are capped at 110 for a ContextCommunicator product and at 100
			// otherwise; pure-tone levels are not capped.
			if (m_type == IndicatorPresentationType.Voice)
				retVal = Math.Min(retVal, AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductType == Definition.ProductType.ContextCommunicator ? 110 : 100);
			return retVal;
		}

		public void Reset()
		{
			// The manager's suppression flag is set only while the indicators are reset. It is
			// cleared before the list, the flags and the performance string are rebuilt.
			m_indicatorMgr.SuppressPositionChangeEvents = true;

			IsEnabled = true;
			double indicatorTotal = 0;
			foreach (IndicatorID id in IndicatorList)
			{
				m_indicatorMgr.Indicators[id].Reset();
				// Sums the taper value at each indicator's reset position, which is not the
				// Level.Value that CurrentAverageLevel averages.
				indicatorTotal += ((IndicatorBase)m_indicatorMgr.Indicators[id]).Level.Taper[((IndicatorBase)m_indicatorMgr.Indicators[id]).Level.Position];
			}

			if (IndicatorList.Count == 0)
			{
				// no indicators, so earlier calc would fail with divide by zero.  Instead we force set to safe default.
				m_defaultLevel = VOICE_DEFAULT_LEVEL;
			}
			else
			{
				// Rounds the mean to the nearest multiple of 5, with halves rounded away from
				// zero. Taper values 72, 80 and 83 give 235 / 3 = 78.33, then / 5 = 15.67, rounded
				// to 16, times 5 = 80.
				m_defaultLevel = (Math.Round(indicatorTotal / IndicatorList.Count / 5.0, 0, MidpointRounding.AwayFromZero) * 5);
			}
			
			m_indicatorMgr.SuppressPositionChangeEvents = false;
			// The loop above ran over the list as it stood before this call; the list is rebuilt
			// only now, and the flags and the performance string are then refreshed from it.
			RepopulateIndicatorList();
			RecalculateAndSetIsMaxAndIsMin();
			ResetPerformanceString();
		}

		private double GetAudiogramAverageLevel(IFittingMdaV1 mda)
		{
			var audiogramCopy = mda.GetAudiogramCopy(true);
			Side side = mda.Side;

			// With no audiogram on this side, the fixed 90.0 is returned without the type offset
			// or the minimum below.
			if (audiogramCopy == null)
				return 90.0;

			AudiogramCurve audiogramCurve = audiogramCopy.GetATLOrBoneThresholdCurve(side, mda.FittingFormula);

			// We need to include both audiogram values, if they are related.
			FittingFormula ffa = mda.FittingFormula;
			IAudiologyInstrument aiOtherSide = (AudiologyInstrument as IAudiologyInstrument).GetOtherSideInstrument();
			var otherMDA = (aiOtherSide != null) ? (IFittingMdaV1)aiOtherSide.FittingMDA : null;
			if (otherMDA != null)
			{
				FittingFormula ffb = otherMDA.FittingFormula;
				// Like this side's, the other side's audiogram copy may be missing; then only this
				// side's audiogram is used.
				var otherAudiogramCopy = otherMDA.GetAudiogramCopy(true);
				AudiogramCurve oatlc = otherAudiogramCopy?.GetATLOrBoneThresholdCurve(side.OtherSide(), otherMDA.FittingFormula);

				if (otherAudiogramCopy != null && AudiogramProcessor.AreAudiogramsSimilar(audiogramCurve, oatlc, ffa, ffb))
				{
					audiogramCurve = AudiogramProcessor.CombinedAudiogram(audiogramCurve, oatlc, ffa).GetATLCurve(side);
				}
			}

			// Resamples the threshold curve at Audiogram.FREQUENCIES with linear interpolation, so
			// the values at 500, 1000 and 2000 are read directly from the curve.
			Curve curve = new Curve(Audiogram.FREQUENCIES);
			curve.Copy(Audiogram.TranslateATLCurve(audiogramCurve), InterpolationType.UseLinearInterpolation);
			//convert from HL to SPL and average
			double avg = (Corrections.FromHLToSPL(500, (long)curve[500]) +
				Corrections.FromHLToSPL(1000, (long)curve[1000]) +
				Corrections.FromHLToSPL(2000, (long)curve[2000])) / 3.00;

            // Rounds the SPL average to the nearest 5, adds the type offset, then applies the
            // floor. An average of 52 rounds to 50, giving 85 for speech and 80 for tone. An
            // average of 30 gives 65 for speech, which is raised to 80.
            return (m_type == IndicatorPresentationType.PureTone
                ? Math.Max(Math.Round(avg / 5.0, 0, MidpointRounding.AwayFromZero) * 5 + LEVEL_OFFSET_THRESHOLD_TONE, TONE_MIN_LEVEL)
                : Math.Max(Math.Round(avg / 5.0, 0, MidpointRounding.AwayFromZero) * 5 + LEVEL_OFFSET_THRESHOLD_SPEECH, SPEECH_MIN_LEVEL));
		}

		private int GlobalOffset
		{
			get { return m_globalOffset; }
			set
			{
				m_globalOffset = value;
				// Zero shows "="; any other value always shows its sign, so 10 gives "+10 dB" and
				// -5 gives "-5 dB".
				PerformanceString = value == 0 ? "=" : string.Format(CultureInfo.InvariantCulture, "{0:+#;-#} dB", m_globalOffset);
			}
		}

		private void SetEnabled()
		{
		    IsEnabled = EnabledIndicatorList.Any();
		}

		private void SetResetButtonEnabled()
		{
			// The reset button is offered when the global offset is not zero or when any enabled
			// indicator's LevelPerformanceString is not "=".
			bool result = false;

			if (GlobalOffset != 0)
			{
				result = true;
			}

			foreach (IndicatorID id in EnabledIndicatorList)
			{
				if (m_indicatorMgr.Indicators[id].LevelPerformanceString != "=")
				{
					result = true;
					break;
				}
			}
				
			IsResetButtonEnabled = result;
		}

		public void ResetPerformanceString()
		{
			GlobalOffset = 0;
			SetEnabled();
			SetResetButtonEnabled();
		}

		internal void RecalculateAndSetIsMaxAndIsMin()
		{
			var oldIsMax = this.IsMax;
			var oldIsMin = this.IsMin;
			// IsMax starts true and is cleared by the first enabled indicator that is not at its
			// maximum. With no enabled indicators, both IsMax and IsMin stay true, so Increment
			// and Decrement return without doing anything.
			this.IsMax = true;
			foreach (IndicatorID id in this.EnabledIndicatorList)
			{
				if (!((IndicatorBase) m_indicatorMgr.Indicators[id]).Level.IsMax)
				{
					this.IsMax = false;
					break;
				}
			}
			this.IsMin = true;
			foreach (IndicatorID id in this.EnabledIndicatorList)
			{
				if (!((IndicatorBase) m_indicatorMgr.Indicators[id]).Level.IsMin)
				{
					this.IsMin = false;
					break;
				}
			}
			// These change events fire only when a flag differs from its value before this call.
			if (this.IsMax != oldIsMax && this.IsMaxChanged != null)
			{
				this.IsMaxChanged(this, EventArgs.Empty);
			}
			if (this.IsMin != oldIsMin && this.IsMinChanged != null)
			{
				this.IsMinChanged(this, EventArgs.Empty);
			}
			this.SetEnabled();
			this.SetResetButtonEnabled();
		}

		/// <summary>
		/// Re-evaluated on every access, because it wraps a deferred LINQ query over IndicatorList.
		/// </summary>
		private IEnumerable<IndicatorID> EnabledIndicatorList => this.GetEnabledIndicators();

	    private IEnumerable<IndicatorID> GetEnabledIndicators()
		{
			return this.IndicatorList.Where(id =>
			{
				var indicator = this.m_indicatorMgr.Indicators[id];
				// An indicator without an Enable cue yields null here, and null != 0 is true, so
				// it counts as enabled; only an Enable cue at position 0 excludes an indicator.
				return indicator.Enable?.Position != 0 
						&& (!indicator.ID.IsFallManagementIndicator()//Only show FM config indicator if fall management is enabled.
							|| this.m_parentInstrument.IsFallManagementFeatureOn());
			});
		}

		public event EventHandler IsMaxChanged;
		public event EventHandler IsMinChanged;

	    public bool IsMax { get; private set; }

	    public bool IsMin { get; private set; }

	    /// <summary>
		/// Increase values of each control. Flag reset button's Enable in case some item is performance mismatch.
		/// </summary>
        public void Increment()
		{
			// IsMax is computed over enabled indicators only, but the step below moves every
			// indicator in IndicatorList.
			if (this.IsMax)
			{
				return;
			}

			AudiologyInstrumentBase ai = (AudiologyInstrumentBase) this.m_parentInstrument;
			string undoText = AdjustmentBase.FormatUndoText(this.UndoText, UndoTextType.IncreaseDecreaseWithColon, true);
			ai.FireUndoTransactionBegin(undoText);
			this.m_indicatorMgr.SuppressPositionChangeEvents = true;
			try
			{
				// All new positions are computed before any is written, so each one comes from the
				// indicator's position before the step. Lowering each position by one goes with
				// adding 5 dB to the offset.
				var savePositions = 
					this.IndicatorList.ToDictionary(iid => iid, iid => ((IndicatorBase)m_indicatorMgr.Indicators[iid]).Level.Position - 1);
				foreach (var iid in savePositions.Keys)
				{
					((IndicatorBase)m_indicatorMgr.Indicators[iid]).Level.Position = savePositions[iid];
				}
				this.GlobalOffset += 5;
			}
			finally
			{
				// The finally block closes the undo transaction and lifts the suppression even if
				// a position assignment throws, then refreshes the flags.
				ai.FireUndoTransactionEnd();
				this.m_indicatorMgr.SuppressPositionChangeEvents = false;
				this.RecalculateAndSetIsMaxAndIsMin();
			}
        }

		/// <summary>
		/// Decrease values of each control. Flag reset button's Enable in case some item is performance mismatch.
		/// </summary>
        public void Decrement()
		{
			// Mirror of Increment: each position rises by one and the offset falls by 5.
			if (this.IsMin)
			{
				return;
			}

			AudiologyInstrumentBase ai = (AudiologyInstrumentBase) this.m_parentInstrument;
			string undoText = AdjustmentBase.FormatUndoText(this.UndoText, UndoTextType.IncreaseDecreaseWithColon, false);
			ai.FireUndoTransactionBegin(undoText);
			this.m_indicatorMgr.SuppressPositionChangeEvents = true;
			try
			{
				var savePositions = 
					this.IndicatorList.ToDictionary(iid => iid, iid => ((IndicatorBase)m_indicatorMgr.Indicators[iid]).Level.Position + 1);
				foreach (var iid in savePositions.Keys)
				{
					((IndicatorBase)m_indicatorMgr.Indicators[iid]).Level.Position = savePositions[iid];
				}
				this.GlobalOffset -= 5;
			}
			finally
			{
				ai.FireUndoTransactionEnd();
				this.m_indicatorMgr.SuppressPositionChangeEvents = false;
				this.RecalculateAndSetIsMaxAndIsMin();
			}
		}

		public string UndoText => null;
	}
}
