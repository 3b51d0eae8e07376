/*
 * Applies per-channel compression constraints before the base range check. For each channel, from
 * 15 down to 0, it reads the cached TK thresholds and the soft and loud gain values. It then
 * limits the loud gain by the slope between them, recomputes the compression ratio parameter and
 * clamps that ratio to 1 through 3. CacheTKValues must have filled tkValues for both threshold
 * parameters before the rules run.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	/// <summary>
	/// Class representing possible constraints arising in a specific sound point
	/// related firmware builds.
	/// </summary>
	class TatraSoundPointCompressionConstraintEnforcer : SoundPointConstraintEnforcer
	{
		public TatraSoundPointCompressionConstraintEnforcer(HIAInstrument hiaInst, int memoryIndex) :
			base(hiaInst, memoryIndex) { }

		protected override void EnforceRules()
		{
			// Compression ratios are adjusted before the range check, so the range check sees the
			// adjusted values.
			EnforceCompressionRatios();
			EnforceParamDefRange();
		}

		#region Overridables

		/// <summary>
		/// Fills tkValues for the two thresholds that EnforceCompressionRatios reads.
		/// </summary>
		protected override void CacheTKValues(MemoryTypeID memory)
		{
			CacheTKValues(memory, SoftThresholdParam);
			CacheTKValues(memory, LoudThresholdParam);
		}

		protected virtual void EnforceCompressionRatios()
		{
			foreach (int currentChannel in ChannelsByPriority)
			{
				double inputKnee = tkValues[SoftThresholdParam][currentChannel];
				double outputMid = tkValues[LoudThresholdParam][currentChannel];

				double softGain = parameterValues[SoftGainParam.RegisterParameter][currentChannel];
				double loudGain = parameterValues[LoudGainParam.RegisterParameter][currentChannel];

				// The slope of gain against level between the two thresholds. For example, with
				// inputKnee 40, outputMid 70, soft gain 20 and loud gain 30, the slope is 1/3 and
				// the divider is 0.75.
				double actualTotalCompRatio = (loudGain - softGain) / (outputMid - inputKnee);
				double actualTotalCompressionDivider = 1.0d / (1.0d + (actualTotalCompRatio));

				// Enforce the compression ratio limitations.
				if (actualTotalCompressionDivider >= 0 && actualTotalCompressionDivider < 1)
				{
					// A divider in [0, 1) means the slope is positive, so the loud gain is set
					// equal to the soft gain. In the example above, the loud gain becomes 20.
					parameterValues[LoudGainParam.RegisterParameter][currentChannel] = softGain;
				}
				else if (actualTotalCompressionDivider > 3 || actualTotalCompressionDivider < 0)
				{
					// A divider below 0 or above 3 means the slope is below -2/3. The loud gain is
					// then set so the slope is exactly -2/3. For example, a loud gain of -10 gives
					// a slope of -1 and an infinite divider, and the loud gain becomes -2/3·30 +
					// 20 = 0.
					parameterValues[LoudGainParam.RegisterParameter][currentChannel] = -2.0 * (1.0 / 3.0) * ((outputMid - inputKnee)) + softGain;
				}

				// extrapolate the constrained loud gain using the compression ratio to determine the loud gain
				// it will be 15 dB higher than the outputMid
				double lcl_outputHigh = outputMid + 15;
				// Uses the loud gain read before the limits above and the compression ratio
				// currently stored. In the first example, a ratio of 2 gives (0.5 - 1)·15 + 30 =
				// 22.5.
				double loudGainConstrained = (((1 / parameterValues[CompressionRatioParam.RegisterParameter][currentChannel]) - 1) * (lcl_outputHigh - outputMid)) + loudGain;

				// Compute the updated ratio.
				loudGain = parameterValues[LoudGainParam.RegisterParameter][currentChannel]; // pick up any changes to loudGain. 
				// Measured against the possibly limited loud gain. In the first example, 22.5 - 20
				// = 2.5 over 15 dB gives a slope of about 0.167 and a multiplier of about 0.857,
				// which the clamp below raises to 1.
				var actualOutputAtOuputHigh = loudGainConstrained - loudGain;
				var inputLevelAboveSoftThreshold = lcl_outputHigh - outputMid; ;
				double actualTotalCompRatio2 = actualOutputAtOuputHigh / inputLevelAboveSoftThreshold;
				double actualTotalCompressionMultiplier = 1.0d / (actualTotalCompRatio2 + 1.0d);

				// The stored compression ratio is always kept between 1 and 3.
				if (actualTotalCompressionMultiplier < 1)
				{
					actualTotalCompressionMultiplier = 1;
				}
				else if (actualTotalCompressionMultiplier > 3)
				{
					actualTotalCompressionMultiplier = 3;
				}

				parameterValues[CompressionRatioParam.RegisterParameter][currentChannel] = actualTotalCompressionMultiplier;
			}
		}

		/// <summary>
		/// Each getter returns a new map, and all three use the same identifier for memory and
		/// register.
		/// </summary>
		protected virtual RegisterMemoryParameterMap SoftGainParam { get { return new RegisterMemoryParameterMap(ParamIdentifier.AgrHighOutputMid); } }
		protected virtual RegisterMemoryParameterMap LoudGainParam { get { return new RegisterMemoryParameterMap(ParamIdentifier.AgrHighKneepoint); } }
		protected virtual RegisterMemoryParameterMap CompressionRatioParam { get { return new RegisterMemoryParameterMap(ParamIdentifier.AgrInputKnee); } }
		protected virtual ParamIdentifierAcoustic SoftThresholdParam { get { return ParamIdentifierAcoustic.AgrpsInputKnee; } }
		protected virtual ParamIdentifierAcoustic LoudThresholdParam { get { return ParamIdentifierAcoustic.AgrpsHighOutputMid; } }
		/// <summary>
		/// Sixteen channels are processed in descending order. Subclasses can override this to
		/// change the order or the set of channels.
		/// </summary>
		protected virtual int[] ChannelsByPriority { get { return new[]{15,14,13,12,11,10,9,8,7,6,5,4,3,2,1,0}; } }

		#endregion
	}
}
