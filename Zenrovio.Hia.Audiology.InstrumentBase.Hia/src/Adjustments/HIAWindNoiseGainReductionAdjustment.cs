/*
 * Wind-noise gain reduction adjustment bound to WindNoiseGainReductionParameter and its
 * ModeClassifierWindNoiseTruePositive flag, with the taper chosen by device features. Performance
 * strings come from a list filled once from the taper lookup, keyed by the name plus "_SolleNia"
 * on ProAkustik defeatured Z-series devices. SetToBestFitSetting gets best-fit values for both
 * parameters, writes them to firmware memory, and then syncs the position as untrusted.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIAWindNoiseGainReductionAdjustment : HIAGainReductionAdjustmentBase
	{
		public HIAWindNoiseGainReductionAdjustment()
		{
			m_name = "WindNoiseGainReduction";
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.WIND_NOISE_GAIN_REDUCTION_ADJUSTMENT);
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.WIND_NOISE_GAIN_REDUCTION_ADJUSTMENT_TOOL_TIP);
			m_undoTextType = UndoTextType.PrecededByChannels;
			m_firmwareParameter = ParamIdentifier.WindNoiseGainReductionParameter;
			m_firmwareFlagParameter = ParamIdentifier.ModeClassifierWindNoiseTruePositive;
		}
				
		protected override void OnParentSet()
		{
			var keyName = m_name;

			if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
			{
				// The suffixes accumulate, so a device that matches both checks uses the key with
				// "_SolleNia" followed by "_Evolv2".
				keyName += "_SolleNia";
			}
			
			// Only the taper key takes "_Evolv2". The performance string list keys below add only
			// "_SolleNia".
			if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.Evolv2Features))
			{
				keyName += "_Evolv2";
			}

			// m_taper is assigned before base.OnParentSet runs.
			m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(keyName);
			base.OnParentSet();
		}

		public override string PerformanceString
		{
			get
			{
				// A performance string set explicitly wins. Otherwise the text is taken from the
				// list at the current Position. The list is filled only once a parent instrument
				// exists, and until then this returns null.
				if (m_performanceString == null)
				{
					if (!m_performanceListFilled && m_parentInstrument != null)
					{
						string keyName = "";

						if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
						{
							keyName = "_SolleNia";
						}

						// Look up taper from taper collection
						m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
							m_name + keyName, Taper);
						m_performanceListFilled = true;
					}
					if (m_performanceStringList != null)
					{
						return m_performanceStringList[Position];
					}
					return null;
				}
				else
				{
					return m_performanceString;
				}
			}
		}
		
		/// <summary>
		/// Public pass-through that lets other code call SetEnabled.
		/// </summary>
		public void SetEnabledToCallInternalMethod(bool isEnabled)
		{
			SetEnabled(isEnabled);
		}

		public void SetToBestFitSetting()
		{
			// Both states start at value 0 with -99.0. After the best-fit call, their Value
			// properties are read back and written to firmware.
			ParameterState toggleParameterState = new ParameterState(ParamIdentifier.ModeClassifierWindNoiseTruePositive, 0, -99.0);			ParameterState wnGrParameterState = new ParameterState(ParamIdentifier.WindNoiseGainReductionParameter, 0, -99.0);
			ParameterStates parameterStates = new ParameterStates();
			parameterStates.Add(toggleParameterState);
			parameterStates.Add(wnGrParameterState);

			CommonAdjustmentFunctions.GetBestFitSettingsForParameters((HIAInstrument)m_parentInstrument,
				ParentMemory.MemoryIndex, parameterStates);

			MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
			((HIAInstrument)m_parentInstrument).SetParamValue(firmwareMemory, toggleParameterState.ParamIdentifier,
															  toggleParameterState.Value);
			((HIAInstrument)m_parentInstrument).SetParamValue(firmwareMemory, wnGrParameterState.ParamIdentifier,
															  wnGrParameterState.Value);
			// Untrusted sync, so the position follows the newly written parameters.
			OnSyncPositionWithParameters(false);
		}

		protected override void CalculateAndSetPerformanceString(int position)
		{
			// The fill flag is shared with the PerformanceString getter, and both build the same
			// key, so whichever runs first fills the list for both.
			if (!m_performanceListFilled)
			{
				var keyName = Name;

				if (CommonAdjustmentFunctions.IsProAkustikDefeaturedZSeriesDevice(m_parentInstrument.Definition))
				{
					keyName += "_SolleNia";
				}
				// Look up taper from taper collection
				m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(keyName, Taper);
				m_performanceListFilled = true;
			}

			// position must be a valid index into the filled list.
			SetPerformanceString(m_performanceStringList[position]);
		}
	}
}
