/*
 * Computes one RMS error between a fitting's modeled response and its target at soft, average and
 * loud levels. CalculateRMSError gathers three model curves, output or gain depending on the view
 * mode. It caps the frequency range at the last channel's model center frequency in memory 0, then
 * takes one of two paths. Instruments with dual compression ratios compare on the model's
 * DualCompressionRMSFrequencies; the others go through CalculateRMS, which aligns the target
 * curves to the model keys according to the firmware family. Curves are paired by position, so
 * soft, medium and loud must stay in that order on both sides.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetMatch;

namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    public static class RMSErrorCalculator {
        /// <summary>
        /// Returned when there is no target, so callers can tell it apart from a computed error.
        /// </summary>
        public const double UnknownRMSError = -1.0;

        public static double CalculateRMSError( FittingInstrument fi ) {
            double rmsError;

            if( fi.Target == null ) {//need target for RMS Error Calc
                rmsError = UnknownRMSError;
            }
            else {
                // get curves at target losses
                var modelCurves = new List<Curve>();

                if(fi.Instrument.Model.ViewMode == ViewMode.OutputSpectrum)
                {
                    var modelOutputCurves = fi.GetModelCurves<ModelOutputCurves>();
                    modelCurves.Add( modelOutputCurves.SoftCurve );
                    modelCurves.Add( modelOutputCurves.MediumCurve);
                    modelCurves.Add( modelOutputCurves.LoudCurve );
                }
                else
                {
                    var modelGainCurves = fi.GetModelCurves<ModelGainCurves>();
                    modelCurves.Add( modelGainCurves.SoftCurve );
                    modelCurves.Add( modelGainCurves.MediumCurve );
                    modelCurves.Add( modelGainCurves.LoudCurve );
                }

                // Upper frequency limit used by both RMS paths.
                int highestFreqForRMSCalculation = fi.Instrument.GetMemory( 0 ).Channels.Last().ModelCenterFrequency;
               
                if(fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios))
                {
                    rmsError = CalculateDualCompressionRatioRMS(fi, modelCurves.ToArray(), highestFreqForRMSCalculation);
                }
                else
                {
                    rmsError = CalculateRMS(fi.Target, modelCurves.ToArray(), highestFreqForRMSCalculation);
                }
            }

            return rmsError;
        }

        private static double CalculateRMS( Hia.Audiology.TargetGeneration.Target target, Curve[] modelCurves, int highestFreqForRMSCalculation ) {
            // Works on CloneCurve results, because the HA1 path rewrites the array through ref and
            // the other path replaces its entries.
            var targetCurves = new[] {
                    target.SoftTargetCurve.CloneCurve(),
                    target.AverageTargetCurve.CloneCurve(),
                    target.LoudTargetCurve.CloneCurve()
                };

            var modelCurvesForRMS = modelCurves;
            double rmsError;

            // HA1 keeps the full model curves and reshapes the targets to their keys, so no
            // frequency cap applies on this path.
            if( target.ProductFamily.ToFirmware() == Hia.Audiology.Definition.Firmware.HA1 )//original convert for the HA .  NEW models convert with spectral convert.
            {
                //change target keys to model center frequencies instead of 2 frequencies per channel, the lower used by hardware, the upper used for ui.
                Corrections.PrepareTargetCurvesForTargetMatching( ref targetCurves, modelCurves[0].TransferKeysOut() );
            }
            else//MDA2 and above
            {
                //MDA2 and above: Spectrally interpolate the model and target curves into 1 dB freq. spacings.
                //Calculate RMS Error from 250 Hz to highest output model center frequency on the chip being fit.
                List<Curve> shortenedModelCurves = new List<Curve>();
                foreach( var modelCurve in modelCurves ) 
                {
                    var shortenedModelCurve = new Curve();
                    foreach( var key in modelCurve ) 
                    {
                        // Keeps only keys up to the cap. Example: keys from 250 to 8000 with a cap
                        // of 6000 drop every key above 6000.
                        if( key <= highestFreqForRMSCalculation ) 
                        {
                            shortenedModelCurve.Add( key, modelCurve[key] );
                        }
                    }
                    shortenedModelCurves.Add( shortenedModelCurve );
                }
                modelCurvesForRMS = shortenedModelCurves.ToArray();

                // Every target curve is converted to the keys of the first (soft) trimmed model
                // curve.
                int[] frequencySet = modelCurvesForRMS[0].Keys.ToArray();
                targetCurves = targetCurves.Select( c => Curve.SpectralConvert( c, frequencySet ) ).ToArray();
            }

            rmsError = CalculateRMSError( modelCurvesForRMS, targetCurves );

            return rmsError;
        }

        private static double CalculateRMSError( Curve[] responseCurves, Curve[] targetCurves ) {
            double calculatedRMS;

            // The comparison frequencies come from the first response curve's keys.
            calculatedRMS = TargetMatchService.CalculateRMSErrorAtFrequencies( responseCurves, targetCurves, responseCurves[0].TransferKeysOut() );

            return calculatedRMS;
        }

        private static double CalculateDualCompressionRatioRMS(FittingInstrument fi, Curve[] responseCurves, int highestFreqForRMSCalculation)
        {
            // Target curves are converted to the full dual-compression frequency set, but the
            // error is computed only at frequencies not above the cap. Example: frequencies 500,
            // 1000 and 8000 with a cap of 6000 use 500 and 1000.
            int[] dualCompFrequencies = fi.Instrument.Model.FrequencySetProvider.DualCompressionRMSFrequencies;
            
            Curve[] targetCurves = new[] {
                    Curve.SpectralConvert( fi.Target.SoftTargetCurve.CloneCurve(), dualCompFrequencies ),
                    Curve.SpectralConvert( fi.Target.AverageTargetCurve.CloneCurve(), dualCompFrequencies ),
                    Curve.SpectralConvert( fi.Target.LoudTargetCurve.CloneCurve(), dualCompFrequencies )
                };

            return TargetMatchService.CalculateRMSErrorAtFrequencies(responseCurves, targetCurves, 
                                                                        dualCompFrequencies.Where( f => f <= highestFreqForRMSCalculation ).ToArray() );
            
        }
    }
}
