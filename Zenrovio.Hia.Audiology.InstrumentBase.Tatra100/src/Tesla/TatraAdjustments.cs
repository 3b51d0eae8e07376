using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CompetitiveFit;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
	/// <summary>Tatra directionality. It takes the HIA base's settings.</summary>
	public class TatraDirectionalityAdjustment : HIADirectionalityAdjustment
	{
	}

	/// <summary>
	/// Tatra band adjustment with the dual compression ratio: a band change that moves the
	/// channel's G-Soft moves its G-Average by the same number of positions.
	/// </summary>
	public class TatraDualCompRatioBandAdjustment : HIABandAdjustment
	{
		public TatraDualCompRatioBandAdjustment(int bandNumber) : base(bandNumber)
		{
		}

		/// <summary>True when band changes move the G-Average of the channel.</summary>
		protected virtual bool ChangeGAverage(IChannel channel)
		{
			return true;
		}

		protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			HIAChannel channel = GetChannelWhichContainsMe();
			IAdjustment gSoft = channel.Adjustments["GSoft"];
			int gSoftPositionBefore = gSoft.Position;

			base.ChangeThingsThatAffectOtherAdjustments(e);

			HIAAdjustmentBase gAverage = channel.Adjustments["GAverage"] as HIAAdjustmentBase;
			int delta = gSoft.Position - gSoftPositionBefore;
			if (delta != 0 && gAverage != null && ChangeGAverage(channel))
			{
				gAverage.SetPositionInternally(Math.Max(0, Math.Min(gAverage.Taper.Count - 1, gAverage.Position + delta)));
			}
		}
	}

	/// <summary>
	/// Tatra G-Average with the dual compression ratio. A position change set from outside is
	/// followed by the changes it makes to the other adjustments (by default, the model of the
	/// memory changed).
	/// </summary>
	public class TatraDualCompRatioGAverageAdjustment : HIAGAverageAdjustment
	{
		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
			ChangeThingsThatAffectOtherAdjustments(e);
		}

		protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
		}

		/// <summary>
		/// Lowest position the gain may take for the attempted one. The HIA G-Average has no
		/// kneepoint limits: the attempted position.
		/// </summary>
		protected virtual int LowestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument, HIAChannel channel)
		{
			return attemptPosition;
		}

		/// <summary>
		/// Highest position the gain may take for the attempted one. The HIA G-Average has no
		/// kneepoint limits: the attempted position.
		/// </summary>
		protected virtual int HighestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument, HIAChannel channel)
		{
			return attemptPosition;
		}
	}

	/// <summary>Tatra G-Soft with the dual compression ratio.</summary>
	public class TatraDualCompRatioGSoftAdjustment : HIAGSoftAdjustment
	{
	}

	/// <summary>Tatra G-Loud.</summary>
	public class TatraGLoudAdjustment : HIAGLoudAdjustment
	{
	}

	/// <summary>Tatra experience manager level. It takes the HIA base's settings.</summary>
	public class TatraExperienceManagerLevelAdjustment : HIAExperienceManagerLevelAdjustment
	{
		/// <summary>
		/// Re-targets the instrument for the competitive fit of the current position, through the
		/// target variable provider registered on the instrument (none registered: nothing is done).
		/// </summary>
		/// <returns>True if the targeting occurred.</returns>
		protected bool CompetitiveFitProcessing()
		{
			var targetVariableProvider = ParentInstrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
			return CompetitiveFitProcessor.DoCompetitiveFitProcessing(ParentInstrument, targetVariableProvider);
		}
	}

	/// <summary>
	/// Tatra max output. Positions below <see cref="MaxOCLPosition"/> are the OCL-plus positions
	/// above the normal maximum; the HIA taper has none, so the normal maximum is position 0.
	/// </summary>
	public class TatraMaxOutputAdjustment : HIAMaxOutputAdjustment, IMaxOutputAdjustment
	{
		/// <summary>Lowest and highest value of the channel's OCL threshold parameter.</summary>
		protected double m_minParamValue;
		protected double m_maxParamValue;

		/// <summary>
		/// Reads the limits of the channel's OCL threshold parameter before the taper is built
		/// within them (no definition: both stay 0).
		/// </summary>
		protected override void OnParentSet()
		{
			HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
			Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition oclDefinition = instrument.GetParamDefinition(
				CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex),
				Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.OCLThreshold,
				Channel.DSPChannels[0].ChannelIndex);
			if (oclDefinition != null)
			{
				m_minParamValue = oclDefinition.MinValue;
				m_maxParamValue = oclDefinition.MaxValue;
			}
			base.OnParentSet();
		}

		/// <summary>The upper range of the modelled OCLs by channel: the product catalog's OCLs.</summary>
		public virtual double[] PeakModeledOCLValues
		{
			get { return m_defaultOCLValuesFromProductCatalog; }
		}

		/// <summary>Position of the normal maximum output.</summary>
		public virtual int MaxOCLPosition
		{
			get { return 0; }
		}

		/// <summary>Highest OCL-plus position.</summary>
		public virtual int MaxOCLPlusPosition
		{
			get { return 0; }
		}

		public bool IsInOCLPlusZone
		{
			get { return Position < MaxOCLPosition; }
		}

		// The Tatra max output has no peak-clipping zone.
		public bool IsInPeakClippingZone
		{
			get { return false; }
		}

		/// <summary>Reads the position again from the OCL thresholds after OCL plus changed.</summary>
		public virtual void RefreshForOCLPlusChange()
		{
			OnSyncPositionWithParameters(false);
		}

		/// <summary>
		/// Position for a difference in dB from the normal maximum: the difference in steps of
		/// the taper below the maximum.
		/// </summary>
		protected virtual int DetermineNewPositionFromDifferenceOffset(double maxDifference)
		{
			double step = Taper.Count > MaxOCLPosition + 1 ? Math.Abs(Taper[MaxOCLPosition + 1] - Taper[MaxOCLPosition]) : StepInDb;
			return MaxOCLPosition + Convert.ToInt32(Math.Round(maxDifference / step, MidpointRounding.AwayFromZero));
		}

		/// <summary>A channel difference goes no further than the taper value of the normal maximum allows.</summary>
		protected virtual double ClipDifference(double channelDifference)
		{
			return Math.Max(channelDifference, -Taper[MaxOCLPosition]);
		}

		/// <summary>
		/// Moves to the position whose OCL threshold for the channel lies nearest the given value
		/// (the channel's baseline plus the taper value).
		/// </summary>
		public void SetToValueDirectly(double value, int channelIndex)
		{
			Position = Taper.FindNearestPositionForValue(value - GetBaselineValue(channelIndex));
		}

		/// <summary>Every position of the taper is enabled.</summary>
		protected virtual void SetEnabledStates()
		{
			if (Taper != null)
			{
				Taper.EnabledStates = Enumerable.Repeat(true, Taper.Count).ToArray();
			}
		}
	}

	/// <summary>Tatra VC-max beep-tone frequency. It takes the HIA base's settings.</summary>
	public class TatraVCMaxBeepTonesFrequencyAdjustment : HIAVCMaxBeepTonesFrequencyAdjustment
	{
	}

	/// <summary>Tatra VC-min beep-tone frequency. It takes the HIA base's settings.</summary>
	public class TatraVCMinBeepTonesFrequencyAdjustment : HIAVCMinBeepTonesFrequencyAdjustment
	{
	}

	/// <summary>Topaz Two volume-control beep-tone frequency. It takes the HIA base's settings.</summary>
	public class TopazTwoVolumeControlBeepTonesFrequencyAdjustment : HIAVolumeControlBeepTonesFrequencyAdjustment
	{
	}

	/// <summary>Tatra memory-change beep-tone frequency. It takes the HIA base's settings.</summary>
	public class TatraMemoryChangeBeepTonesFrequency : HIAMemoryChangeBeepTonesFrequency, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Tatra memory-change beep-tone level. It takes the HIA base's settings.</summary>
	public class TatraMemoryChangeBeepTonesLevel : HIAMemoryChangeBeepTonesLevel, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two volume-control beep-tone switch. It takes the HIA base's settings.</summary>
	public class TopazTwoVolumeControlBeepTonesEnabledAdjustment : HIAVolumeControlBeepTonesEnabledAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two volume-control beep-tone level. It takes the HIA base's settings.</summary>
	public class TopazTwoVolumeControlBeepTonesLevelAdjustment : HIAVolumeControlBeepTonesLevelAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two VC-max beep-tone switch. It takes the HIA base's settings.</summary>
	public class TopazTwoVCMaxBeepTonesEnabledAdjustment : HIAVCMaxBeepTonesEnabledAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two VC-max beep-tone level. It takes the HIA base's settings.</summary>
	public class TopazTwoVCMaxBeepTonesLevelAdjustment : HIAVCMaxBeepTonesLevelAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two VC-min beep-tone switch. It takes the HIA base's settings.</summary>
	public class TopazTwoVCMinBeepTonesEnabledAdjustment : HIAVCMinBeepTonesEnabledAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}

	/// <summary>Topaz Two VC-min beep-tone level. It takes the HIA base's settings.</summary>
	public class TopazTwoVCMinBeepTonesLevelAdjustment : HIAVCMinBeepTonesLevelAdjustment, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
	{
		/// <summary>
		/// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
		{
			get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
		}
	}
}

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
	using InspireStringEnums;

	/// <summary>
	/// A Tatra gain multi-adjustment (overall, low, high or ultra-low frequency gain): the builder
	/// fills it with the bands it moves, and each step moves every band one position.
	/// </summary>
	public class TatraGainMultiAdjustment : MultiAdjustmentBase
	{
		public TatraGainMultiAdjustment(IMemory parentMemory, string adjustmentName, AudiologyStringKeys nameKey, AudiologyStringKeys toolTipKey)
			: base(parentMemory)
		{
			m_name = adjustmentName;
			m_undoText = AudiologyTranslator.GetString(nameKey);
			m_baseToolTipText = AudiologyTranslator.GetString(toolTipKey);
		}
	}
}
