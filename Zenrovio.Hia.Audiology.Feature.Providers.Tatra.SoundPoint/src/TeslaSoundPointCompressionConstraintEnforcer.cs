/*
 * Keeps Tesla SoundPoint compression ratios between 1 and 3, on top of the Tatra enforcer.
 * Thresholds for the soft, average and loud points are cached per channel. Each channel's soft and
 * loud gains are then adjusted against its average gain, and the resulting high ratio is stored.
 * The properties select which gain parameters and acoustic thresholds these lookups use.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    internal class TeslaSoundPointCompressionConstraintEnforcer : TatraSoundPointCompressionConstraintEnforcer
    {
        public TeslaSoundPointCompressionConstraintEnforcer(HIAInstrument hiaInst, int memoryIndex)
            : base(hiaInst, memoryIndex)
        {
        }

        protected override void CacheTKValues(MemoryTypeID memory)
        {
            // All three thresholds, the average one included, are cached because
            // EnforceCompressionRatios reads each of them from tkValues.
            CacheTKValues(memory, SoftThresholdParam);
            CacheTKValues(memory, AverageThresholdParam);
            CacheTKValues(memory, LoudThresholdParam);
        }

        protected override void EnforceCompressionRatios()
        {
            foreach (var ch in ChannelsByPriority)
            {
                var tkSoft = tkValues[SoftThresholdParam][ch];
                var gainSoft = parameterValues[SoftGainParam.RegisterParameter][ch];
                var tkAverage = tkValues[AverageThresholdParam][ch];
                var gainAverage = parameterValues[AverageGainParam.RegisterParameter][ch];
                // The ratio is 1 / (slope + 1). For example, thresholds 40 and 65 with gains 30
                // and 20 give a slope of -0.4 and a ratio of 1/0.6 ≈ 1.67, which is left alone.
                var lowSlope = (gainAverage - gainSoft) / (tkAverage - tkSoft);
                var lowCR = 1.0 / (lowSlope + 1.0);
                // A ratio from 0 up to just below 1 sets the soft gain equal to the average gain,
                // which makes the slope 0 and the ratio 1.
                if (lowCR >= 0.0 && lowCR < 1.0)
                {
                    parameterValues[SoftGainParam.RegisterParameter][ch] = gainAverage;
                }
                else if (lowCR > 3.0 || lowCR < 0.0)
                {
                    // This soft gain makes the slope -2/3, so the ratio becomes 3. For example,
                    // thresholds 40 and 65 with an average gain of 20 give a soft gain of 2/3 × 25
                    // + 20 ≈ 36.67.
                    parameterValues[SoftGainParam.RegisterParameter][ch] = 2.0 / 3.0 * (tkAverage - tkSoft) + gainAverage;
                }

                var tkLoud = tkValues[LoudThresholdParam][ch];
                var gainLoud = parameterValues[LoudGainParam.RegisterParameter][ch];
                var highSlope = (gainLoud - gainAverage) / (tkLoud - tkAverage);
                var highCR = 1.0 / (highSlope + 1.0);
                if (highCR >= 0.0 && highCR < 1.0)
                {
                    parameterValues[LoudGainParam.RegisterParameter][ch] = gainAverage;
                    // highCR is set to what the adjusted gains imply, so the stored ratio matches
                    // them: 1 here, and 3 in the branch below.
                    highCR = 1.0;
                }
                else if (highCR > 3.0 || highCR < 0.0)
                {
                    parameterValues[LoudGainParam.RegisterParameter][ch] = -2.0 / 3.0 * (tkLoud - tkAverage) + gainAverage;
                    highCR = 3.0;
                }
                // Ratios already from 1 to 3 are stored unchanged. Only the high segment's ratio
                // is stored; the low ratio is not written anywhere.
                parameterValues[CompressionRatioParam.RegisterParameter][ch] = highCR;
            }
        }

        protected override RegisterMemoryParameterMap SoftGainParam
        {
            get 
            {
                return (new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_LOW_GAIN, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN));
            }
        }

        protected virtual RegisterMemoryParameterMap AverageGainParam
        {
            get
            {
                return (new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_AVERAGE_GAIN, ParamIdentifier.COMPRESSION_RATIO_AVERAGE_GAIN));
            }
        }

        protected override RegisterMemoryParameterMap LoudGainParam
        {
            get 
            {
                return (new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_HIGH_GAIN, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN));
            }
        }

        protected override RegisterMemoryParameterMap CompressionRatioParam
        {
            get
            {
                return (new RegisterMemoryParameterMap(ParamIdentifier.LIMITING_CHANNEL_HIGH_LIMIT, ParamIdentifier.COMPRESSION_RATIO));
            }
        }

        protected override ParamIdentifierAcoustic SoftThresholdParam
        {
            get
            {
                return ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_LOW_GAIN;
            }
        }

        protected virtual ParamIdentifierAcoustic AverageThresholdParam
        {
            get
            {
                return ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_AVERAGE_GAIN;
            }
        }

        protected override ParamIdentifierAcoustic LoudThresholdParam
        {
            get
            {
                return ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_HIGH_GAIN;
            }
        }

        protected override int[] ChannelsByPriority
        {
            get
            {
                // Lists channels 23 down to 0, as a new array on each get. Each pass of
                // EnforceCompressionRatios reads and writes only its own channel, so this order
                // does not change its results.
                return new[]
                {
                    23,22,21,20,19,18,17,16,
                    15,14,13,12,11, 10, 9, 8,
                    7, 6, 5, 4, 3, 2, 1, 0
                };
            }
        }
    }
}
