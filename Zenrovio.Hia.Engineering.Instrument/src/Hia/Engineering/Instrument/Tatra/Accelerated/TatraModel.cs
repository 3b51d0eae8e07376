/*
 * Converts model requests from the engineering ModelBase API into calls on a wrapped
 * IModelCalculation. Each CalculateResponse overload turns points or sorted lists into puretone
 * arrays or 80-point broadband stimuli, dispatches on the calculation type, and maps the result
 * back to model elements. Static model curves are logged before calculations and intermediate
 * curves after an acoustic output, both only while ModelCurveCache logging is on. For broadband
 * acoustic output at overall levels 50, 65 and 80, the front stages' result is cached per level
 * from an 80-point call, so later shorter curves run only the back stages. Parameter changes clear
 * those cached operands and raise model-changed events per memory.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using Zenrovio.Hia.Engineering.Firmware;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using System.Globalization;
using log4net;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
   using IModelCalculation = Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation;

   /// <summary>
   /// Wraps one IModelCalculation created in the constructor and owns it: Dispose disposes it once
   /// if it is IDisposable.
   /// </summary>
   public class TatraModel : ModelBase, IDisposable
   {
      #region ModelCalculation interface

      /// <summary>
      /// Assigned once from CreateAcousticModel and used by every calculation. The broadband
      /// caching path and DumpModelState also cast it to internal interfaces, and those casts fail
      /// if the created model does not implement them.
      /// </summary>
      readonly IModelCalculation _model;

      /// <summary>
      /// Set only in SetEngineeringInstrument from ModelData; until then both flags are false, so
      /// LogStaticModelCurves skips the optional plumbing and HearClear2 curves.
      /// </summary>
      bool _containsFilter;
      bool _containsHearClear2;

      /// <summary>
      /// Regex.Escape turns "*" into "\*" and "?" into "\?", so the two replacements restore them
      /// as ".*" and "." and every other character stays literal. The anchors force a whole-string
      /// match. For example, "Mic?Out*" becomes "^Mic.Out.*$".
      /// </summary>
      static string WildcardToRegex(string pattern)
      {
         string regex = Regex.Escape(pattern);
         regex = regex.Replace("\\*", ".*");
         regex = regex.Replace("\\?", ".");
         regex = "^" + regex + "$";
         return regex;
      }

      /// <summary>
      /// Spreads the 16 detector channel values over 80 entries keyed in 100 Hz steps. Channel 0
      /// fills keys 100 and 200. Channels 1 to 15 fill five keys each, from 300 to 7700. Channel 15
      /// also fills keys 7800 to 8000, so it covers eight keys in all. The source stimulus must
      /// hold at least 16 values.
      /// </summary>
      static ModelElement[] GetDetectorLevels80Freqeuncies(Broadband16Stimulus fastLogMean)
      {
         ModelElement[] fastLogMean80 = new ModelElement[80];

         float[] fd = fastLogMean.Data;

         fastLogMean80[0].Key = 100;
         fastLogMean80[0].Value = fd[0];

         fastLogMean80[1].Key = 200;
         fastLogMean80[1].Value = fd[0];

         // i is the last key written and j is the last index written. Both continue from the two
         // channel-0 entries, so the first loop pass writes index 2 with key 300.
         int i = 200;
         int j = 1;

         for (int channel = 1; channel < 16; ++channel)
         {
            for (int k = 0; k < 5; ++k)
            {
               // Tracing the loop: channel 1 writes indices 2 to 6 with keys 300 to 700, and
               // channel 15 ends at index 76 with key 7700. That leaves indices 77 to 79 for the
               // fixed tail below.
               i += 100;
               ++j;
               fastLogMean80[j].Key = i;
               fastLogMean80[j].Value = fd[channel];
            }
         }

         fastLogMean80[77].Key = 7800;
         fastLogMean80[77].Value = fd[15];

         fastLogMean80[78].Key = 7900;
         fastLogMean80[78].Value = fd[15];

         fastLogMean80[79].Key = 8000;
         fastLogMean80[79].Value = fd[15];

         return fastLogMean80;
      }

      /// <summary>
      /// Logs a curve taken from the static model data as a Static curve in 100 Hz bandwidth. It
      /// returns early, without touching ModelData, when logging is off.
      /// </summary>
      void Log(ModelDataComponent modelDataComponent, string name, string units)
      {
         if (ModelCurveCache.LogEnabled == false)
         {
            return;
         }

         ModelCurveCache.AddCurve(new CurveInformation() { AnalysisBandwidth = AnalysisBandwidth.f100Hz, CurveType = CurveType.Static, Name = name, Units = units, Curve = new SortedList<int, double>(ModelData.GetValueSet(modelDataComponent)) });
      }

      /// <summary>
      /// Logs a computed curve as a Dynamic curve. The bandwidth defaults to NotApplicable unless
      /// the caller gives one.
      /// </summary>
      void Log(ModelElement[] curve, string name, string units, AnalysisBandwidth analysisBandWidth = AnalysisBandwidth.NotApplicable)
      {
         if (ModelCurveCache.LogEnabled == false)
         {
            return;
         }

         ModelCurveCache.AddCurve(new CurveInformation() { AnalysisBandwidth = analysisBandWidth, CurveType = CurveType.Dynamic, Name = name, Units = units, Curve = curve.ToSortedList() });
      }

      /// <summary>
      /// Called at the start of each public calculation. The five fixed curves are always logged
      /// when logging is on. The plumbing and HearClear2 curves are added only when
      /// SetEngineeringInstrument found them in ModelData.
      /// </summary>
      void LogStaticModelCurves()
      {
         Log(ModelDataComponent.MicSensitivity, CurveNames.MicSensitivity, CurveUnits.dB_V_re_74_dB_SPL_in);
         Log(ModelDataComponent.HybridInputTransferFunction, CurveNames.HybridInputTransferFunction, CurveUnits.dB_FS_re_dB_V_in);
         Log(ModelDataComponent.HybridOutputTransferFunction, CurveNames.HybridOutputTransferFunction, CurveUnits.dB_FS_re_dB_V_in);
         Log(ModelDataComponent.ReceiverSensitivity, CurveNames.ReceiverSensitivity, CurveUnits.dB_V_re_minus_74_dB_SPL_in);
         Log(ModelDataComponent.SystemSaturation, CurveNames.SystemSaturation, CurveUnits.dB_SPL);
         if (_containsFilter == true)
         {
            Log(ModelDataComponent.AcousticPlumbingItem, CurveNames.AcousticPlumbingItem, CurveUnits.dB);
         }
         if (_containsHearClear2 == true)
         {
            Log(ModelDataComponent.HearClear2, CurveNames.HearClear2, CurveUnits.dB);
         }
      }

      /// <summary>
      /// Only the AcousticOutput branch of the point-based CalculateResponse calls this, right
      /// after its calculation. Each intermediate stage in LastResults is logged only when it is
      /// non-null. The detector stage is widened from 16 channels to 80 keys and logged at 500 Hz
      /// bandwidth, while the other stages use 100 Hz.
      /// </summary>
      void LogDynamicModelCurves()
      {
         if (ModelCurveCache.LogEnabled == false)
         {
            return;
         }

         if (LastResults.MicrophoneInput != null)
         {
            Log(LastResults.MicrophoneInput.ToModelElementArray(), CurveNames.MicInputLevel, CurveUnits.dB_SPL, AnalysisBandwidth.f100Hz);
         }
         if (LastResults.FirmwareInput != null)
         {
            Log(LastResults.FirmwareInput.ToModelElementArray(), CurveNames.ElectricalInputLevel, CurveUnits.dB_V, AnalysisBandwidth.f100Hz);
         }
         if (LastResults.FastLogMean != null)
         {
            Log(GetDetectorLevels80Freqeuncies(LastResults.FastLogMean), CurveNames.DetectionLevel, CurveUnits.dB_FS, AnalysisBandwidth.f500Hz);
         }
         if (LastResults.FirmwareOutput != null)
         {
            Log(LastResults.FirmwareOutput.ToModelElementArray(), CurveNames.FirmwareOutputLevel, CurveUnits.dB_FS, AnalysisBandwidth.f100Hz);
         }
         if (LastResults.ReceiverInput != null)
         {
            Log(LastResults.ReceiverInput.ToModelElementArray(), CurveNames.ReceiverInputLevel, CurveUnits.dB_V, AnalysisBandwidth.f100Hz);
         }
         if (LastResults.AcousticOutput != null)
         {
            Log(LastResults.AcousticOutput.ToModelElementArray(), CurveNames.PlumbingOutputLevel, CurveUnits.dB_SPL, AnalysisBandwidth.f100Hz);
         }
      }

      /// <summary>
      /// All five array- and value-based result getters reject every call. Callers must use the
      /// CalculateResponse overloads.
      /// </summary>
      public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements)
      {
         throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead");
      }

      public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
      {
         throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead");
      }

      public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
      {
         throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead");
      }

      public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double inputLevel)
      {
         throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead");
      }

      public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double inputLevel)
      {
         throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead");
      }

      /// <summary>
      /// Converts the sorted list to points, runs the point overload, and turns the result back
      /// into a list keyed by the same frequencies.
      /// </summary>
      public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve)
      {
         LogStaticModelCurves();

         return CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve.ToModelElementArray()).ToSortedList();
      }

      /// <summary>
      /// Puretone calls become one tone per point, and broadband calls become an 80-point stimulus.
      /// Some types accept only one stimulus mode. Types with no response throw either
      /// NotSupportedException, NotImplementedException, EngineeringException or ArgumentException,
      /// depending on the case.
      /// </summary>
      public override ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] points)
      {
         LogStaticModelCurves();

         switch (calculationType)
         {
            case ModelCalculationType.AcousticOutput:
               int[] keys = null;
               // For puretone input, the keys filled by ToPuretoneStimulusArray let the output map
               // back onto the caller's frequencies. The dynamic curves are logged only after the
               // model has run, so LastResults reflects this call.
               var result = stimulusMode == StimulisMode.Puretone ? _model.CalculateAcousticOutput(points.ToPuretoneStimulusArray(ref keys), memoryIndex).ToModelElementArray(keys) : _model.CalculateAcousticOutput(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();
               LogDynamicModelCurves();
               return result;

            case ModelCalculationType.DigitalStageOutputLevel:
               // The broadband path ignores points and returns the digital stage level of the
               // memory alone.
               if (stimulusMode == StimulisMode.Puretone)
               {
                  throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support puretone", ModelCalculationType.DigitalStageOutputLevel));
               }
               return _model.CalculateDigitalStageOutputLevel(memoryIndex).ToModelElementArray();

            case ModelCalculationType.FirmwareInputLevel:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateInputStageLevel(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateInputStageLevel(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.FirmwareOutputLevel:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateOutputStageLevel(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateOutputStageLevel(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.DetectionLevel:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateInputToLevelDetect(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateInputToLevelDetect(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.ElectricalInputLevel:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateElectricalInputLevel(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateElectricalInputLevel(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.GainForSpeechAcousticTranslation:
               // Only Broadband is rejected here; any other stimulus mode goes through the
               // puretone conversion.
               if (stimulusMode == StimulisMode.Broadband)
               {
                  throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support broadband", ModelCalculationType.GainForSpeechAcousticTranslation));
               }
               return _model.CalculateDigitalStageGainForSpeechAcousticTranslation(points.ToPuretoneStimulusArray(),
                                                   memoryIndex).ToModelElementArray();

            case ModelCalculationType.GainForSpeechTranslation:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateFirmwareInputToDetectorLevel(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateFirmwareInputToDetectorLevel(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.OutputLevel:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateFirmwareInputToHearingInstrumentOutputLevel(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateFirmwareInputToHearingInstrumentOutputLevel(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();
            
            case ModelCalculationType.SimpleGain:
               return stimulusMode == StimulisMode.Puretone ? _model.CalculateElectricalGain(points.ToPuretoneStimulusArray(), memoryIndex).ToModelElementArray() : _model.CalculateElectricalGain(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.TotalGain:
               // Only Puretone is rejected; every other mode is treated as broadband.
               if (stimulusMode == StimulisMode.Puretone)
               {
                  throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support puretone", ModelCalculationType.TotalGain));
               }
               return _model.CalculateMicrophonePlusElectricalInputGain(points.ToBroadband80Stimulus(), memoryIndex).ToModelElementArray();

            case ModelCalculationType.GainForSpeechAcousticTranslation50dB:
               throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Alex Morgan or Sam Rivera if you need this model calculation");

            case ModelCalculationType.GainForSpeechAcousticTranslation80dB:
               throw new System.NotImplementedException("This modeling function is not implemented because it is not found to be in use.");

            case ModelCalculationType.InputLevel:
               // InputLevel throws here; CalculateResponsePoint handles InputLevel point by point.
               throw new EngineeringException("AM: Let me know if you are using this. It's not implemented correctly, but I'm not going to fix it unless it's needed");

            case ModelCalculationType.AnalogIOCurveNoSaturation:
            case ModelCalculationType.AnalogIOCurveWithSaturation:
            case ModelCalculationType.GainForSpeechAcousticTranslation65dB:
               // The channel-index CalculateResponsePoint overload handles all three of these. The
               // point overload handles only AnalogIOCurveNoSaturation and sends the others back
               // here.
               throw new NotImplementedException("This ModelCalculationType does not return a response. Call  CalculateResponsePoint instead.");

            case ModelCalculationType.AllGainPoints:
            case ModelCalculationType.SimpleGain80dB:
            case ModelCalculationType.BroadbandGainImpact:
            case ModelCalculationType.BroadbandPowerImpact:
            case ModelCalculationType.BroadbandPowerScaleFactor:
            case ModelCalculationType.BroadbandPowerScaleFactorTable:
            case ModelCalculationType.CompressionThreshold:
            case ModelCalculationType.CompressionThresholdAcousticToDigitalDifference:
            case ModelCalculationType.CompressionSlopeDigital:
            case ModelCalculationType.CompressionSlopeAcoustic:
            case ModelCalculationType.DigitalToAcousticMapping:
            case ModelCalculationType.GainForMos:
               throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The {0} acoustic translation is not implemented yet.", calculationType));

            default:
               throw new ArgumentException("Unsupported or unrecognized ModelCalculationType");
         }
      }

      /// <summary>
      /// Keyed by overall input level, and filled only for levels 50, 65 and 80 by the cached
      /// CalculateResponse overload. An 80-point call with cacheResult true replaces the level's
      /// entry. A failed consistency check removes it, and parameter changes clear the operands but
      /// keep the entries.
      /// </summary>
      readonly Dictionary<OverallInputLevel, InputCurveCacheValue> _inputCurveCache = new Dictionary<OverallInputLevel, InputCurveCacheValue>();
      private static readonly ILog _log = LogManager.GetLogger(typeof(TatraModel));

      /// <summary>
      /// Input is the 80-point stimulus the entry was built from. ModelOperand is the front-stage
      /// result, or null after InvalidateInputCurveCache. MemoryIndex is the memory that operand
      /// was computed for.
      /// </summary>
      private sealed class InputCurveCacheValue
      {
         public Broadband80Stimulus Input;
         public object ModelOperand;
         public int MemoryIndex;
      }
      /// <summary>
      /// Ignores both the format string and the provider passed to Format. It always writes two
      /// decimals in the culture current when the formatter was created, so 3.14159 becomes "3.14"
      /// under a culture using a point separator.
      /// </summary>
      internal class CustomFloatFormatter : IFormatProvider, ICustomFormatter
      {
         readonly CultureInfo culture = CultureInfo.CurrentCulture;

         public string Format(string format, object arg, IFormatProvider formatProvider)
         {
            return string.Format(culture, "{0:0.00}", arg);
         }

         public object GetFormat(Type formatType)
         {
            // Returning itself only for ICustomFormatter is what makes ToString and AppendFormat
            // route values through Format.
            return formatType == typeof(ICustomFormatter) ? this : null;
         }
      }
      
      /// <summary>
      /// Converts the list to points and runs the cached point overload below, passing the level
      /// and cache flag unchanged.
      /// </summary>
      public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
      {
         LogStaticModelCurves();

         return CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve.ToModelElementArray(), overallInputLevel, cacheResult).ToSortedList();
      }

      /// <summary>
      /// Runs the front part of the model, from the CalculateMicOutput stage through
      /// CalcFastLogMeanBroadband. ICloneable operands are returned as a clone; any other operand
      /// is returned as computed.
      /// </summary>
      static object ExecuteFrontStages(IModelCalculationInternal internalInterface, Broadband80Stimulus broadband80Stimulus, int memoryIndex)
      {
         // The stage names split the model in two: this call runs from CalculateMicOutput through
         // CalcFastLogMeanBroadband. The later call in CalculateResponse runs CalcOCLEnvelope
         // through CalcAcousticOutput on the kept operand.
         object mo = internalInterface.ExecutePartBroadband<Broadband80Stimulus, IModelOperand>(broadband80Stimulus, 
             @"CalculateMicOutput", @"CalcFastLogMeanBroadband", memoryIndex);

         if (mo is ICloneable)
         {
            mo = (mo as ICloneable).Clone();
         }

         return mo;
      }

      /// <summary>
      /// Accepts only AcousticOutput. For broadband at levels 50, 65 or 80, a full 80-point call
      /// runs the front stages and keeps their operand. A later shorter curve at the same level
      /// must match the cached inputs, and then runs only the back stages for its keys. Other
      /// levels need all 80 points and run the full model. Puretone runs the input-to-receiver
      /// stage, may apply LevelCorrection, and then runs the output stage.
      /// </summary>
      public ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs, int overallInputLevel, bool cacheResult = true)
      {
         LogStaticModelCurves();

         if (calculationType != ModelCalculationType.AcousticOutput)
         {
            throw new ArgumentException("This method only supports the ModelCalculationType.AcousticOutput calculation type");
         }

         switch (stimulusMode)
         {
            case StimulisMode.Broadband:

               Broadband80Stimulus broadband80Stimulus;

               // there is a caching feature

               // purpose of the caching feature is to allow computing responses on less than 80 points, but to reuse the result of CalcMicrOutput 

               // first we need to determine whether the passed input curve is of 80 elements or less

               var internalInterface = _model as IModelCalculationInternal;
               // The caching path needs stage-by-stage execution, so a model without
               // IModelCalculationInternal cannot serve broadband input here, even at levels that
               // are not cached.
               if (internalInterface == null)
               {
                  throw new InvalidOperationException($"Model type {_model.GetType().FullName} does not implement the interface {typeof(IModelCalculationInternal<>).FullName}");
               }

               InputCurveCacheValue cache = null;

               // cache only supports certain inputLevels
               switch (overallInputLevel)
               {
                  case 50:
                  case 65:
                  case 80:
                  {
                     bool cacheHit;

                     // A curve of any length other than 80 is treated as a subset of the cached
                     // curve and needs an existing entry for this level.
                     if (inputs.Length != 80)
                     {
                        if (cacheResult == false)
                        {
                           throw new EngineeringException("Input caching has been turned off, and a 5-point curve provided as broadband input. Cannot compute response.");
                        }

                        // if we have fewer than 80 points in the input curve, there must be a cache hit before we can proceed
                        if (_inputCurveCache.TryGetValue((OverallInputLevel)overallInputLevel, out cache) == false)
                        {
                           throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "You must call this method at least once with 80 points for input level {0} to create a cache that will allow you to get < 80 frequencies.", overallInputLevel));
                        }

                        // make sure the fewer than 80 values are consistent with the cache
                        cacheHit = true;

                        float[] v = cache.Input.Data;
                        // Each point's key is mapped to an 80-band index with Broadband() and
                        // compared with the cached value at that index. For example, a cached
                        // 65.00 against 65.005 passes (difference 0.005), but against 65.02 fails.
                        // The loop stops at the first mismatch.
                        for (int i = 0; i < inputs.Length; ++i)
                        {
                           double d = Math.Abs(v[(int)inputs[i].Key.Broadband()] - inputs[i].Value);

                           cacheHit &= d <= 0.01f;
                           if (cacheHit == false)
                           {
                              break;
                           }
                        }
                        // A mismatch drops the level's entry, so the next shorter curve also fails
                        // until an 80-point call rebuilds it.
                        if (cacheHit == false)
                        {
                           // remove cache because the 65/80dB curves changed
                           _inputCurveCache.Remove((OverallInputLevel)overallInputLevel);

                           throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "The values for level {0} have changed since they were last cached. You must call this method with 80 new values to re-cache values for level {0}", overallInputLevel));
                        }

                        // re-use broadband80stimulus serialized from the cache
                        broadband80Stimulus = cache.Input;

                        // The kept operand belongs to the memory and the parameters it was
                        // computed with. For another memory, or after a model parameter change,
                        // the front part runs again on the cached 80-point input.
                        if (cache.ModelOperand == null || cache.MemoryIndex != memoryIndex)
                        {
                           // The operand is rebuilt from the cached input when a parameter change
                           // cleared it, or when the caller asks for a different memory. The entry
                           // then records the new memory, so switching back also recomputes.
                           cache.ModelOperand = ExecuteFrontStages(internalInterface, broadband80Stimulus, memoryIndex);
                           cache.MemoryIndex = memoryIndex;
                        }
                     }
                     else
                     {
                        // otherwise, convert input into broadband80
                        broadband80Stimulus = inputs.ToBroadband80Stimulus();

                        // Runs only the front part of the model. Its operand is kept so that later
                        // calls with fewer points can start from it.
                        object mo = ExecuteFrontStages(internalInterface, broadband80Stimulus, memoryIndex);

                        // This entry is built even when cacheResult is false, so the current call
                        // still takes the back-stage path below. It is stored only when
                        // cacheResult is true.
                        cache = new InputCurveCacheValue
                        {
                           Input = broadband80Stimulus,
                           ModelOperand = mo,
                           MemoryIndex = memoryIndex,
                        };

                        if (cacheResult == true)
                        {
                           _inputCurveCache[(OverallInputLevel)overallInputLevel] = cache;
                        }
                     }
                  }
                     break;

                  default:
                  {
                     // Levels outside 50, 65 and 80 leave cache null and need the whole curve.
                     if (inputs.Length != 80)
                     {
                        throw new EngineeringException("Cannot cache speech curve for levels other than 50, 65 or 80. Pass all 80 points.");
                     }

                     broadband80Stimulus = inputs.ToBroadband80Stimulus();
                  }
                     break;
               }

               if (cache != null)
               {
                  // Only the caller's keys are passed to the back stages, and the result is mapped
                  // onto the caller's points. A 5-point curve therefore yields 5 output points.
                  int[] output = inputs.Select(me => me.Key).ToArray();

                  return internalInterface.ExecutePartBroadband<IModelOperand, Broadband80Stimulus>((cache.ModelOperand as IModelOperand), @"CalcOCLEnvelope",
                      @"CalcAcousticOutput", memoryIndex, output).ToModelElementArray(inputs);
               }

               // Reached only for uncached levels: the whole acoustic model runs in one call on
               // the 80-point stimulus.
               return _model.CalculateAcousticOutput(broadband80Stimulus, memoryIndex).ToModelElementArray(inputs);

            case StimulisMode.Puretone:
               
               // convert points to puretone
               int[] outputKeys = null;

               // outputKeys is filled by the conversion and later maps the output-stage result
               // back to the input frequencies.
               var puretones = _model.CalculateMicrophoneInputToReceiverInput(inputs.ToPuretoneStimulusArray(ref outputKeys), memoryIndex);

               // When Create returns null, the correction below is skipped and the receiver-input
               // tones go to the output stage unchanged.
               ParameterWrapper p = ParameterWrapper.Create(FirmwareData.ParameterValues, (MemoryTypeID)551, (ParamIdentifier)27, 0);
							
               if (p != null)
               {
                  int parameterValue = Convert.ToInt32(p.Value);
								
                  // The correction applies only when the parameter converts to 10 and the overall
                  // level is at least 110. Tone i is then lowered by LevelCorrection[i], so
                  // positions follow the order of the puretone array.
                  if ((parameterValue == 10) && (overallInputLevel >= 110))
                  {
                     for (int i = 0; i < puretones.Length; i++)
                     {
                        puretones[i].Value = puretones[i].Value - LevelCorrection[i];
                     }
                  }
               }

               // The output stage runs last on the possibly corrected receiver-input tones.
               return _model.CalculateOutputStageLevel(puretones, memoryIndex).ToModelElementArray(outputKeys);

            default:
               throw new ArgumentException("This method only supports broadband and puretone calculations");
         }
      }

      /// <summary>
      /// Accepts only MicrophoneOutputAndReceiverInput with broadband input. Both outputs are set
      /// to null first, so a stimulus mode other than Broadband or Puretone returns with two null
      /// curves.
      /// </summary>
      public override void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
      {
         LogStaticModelCurves();

         outputCurves1 = null;
         outputCurves2 = null;

         if (calculationType != ModelCalculationType.MicrophoneOutputAndReceiverInput)
         {
            throw new ArgumentException("This method only supports the ModelCalculationType.MicrophoneOutputAndReceiverInput calculation type");
         }

         switch (stimulusMode)
         {
            case StimulisMode.Broadband:
               Broadband80Stimulus broadband80Stimulus1;
               Broadband80Stimulus broadband80Stimulus2;

               // Each Broadband16Stimulus reads its channel value by casting the channel to an
               // array index. Each input array therefore needs an entry for every channel, and the
               // values are narrowed from double to float.
               _model.CalculateMicrophoneOutputAndReceiverInput(
                  // broadband 16 input (microphone output)    
                  new Broadband16Stimulus(i => (float)inputCurves1[(int)i]),
                  // broadband 16 input (microphone output)    
                  new Broadband16Stimulus(i => (float)inputCurves2[(int)i]),
                  // memory index
                  memoryIndex,
                  // broadband 80 output
                  out broadband80Stimulus1,
                  // broadband 80 output
                  out broadband80Stimulus2);

               outputCurves1 = broadband80Stimulus1.ToModelElementArray();
               outputCurves2 = broadband80Stimulus2.ToModelElementArray();

               break;

            case StimulisMode.Puretone:
               throw new NotSupportedException("MicrophoneOutputAndReceiverInput does not support puretone");
         }
      }

      public override SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
      {
         // Each curve is converted to points and goes through the point overload below.
         return CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves.Select(curve => curve.ToModelElementArray()).ToArray()).Select(curve => curve.ToSortedList()).ToArray();
      }

      /// <summary>
      /// Each curve goes separately through the four-argument CalculateResponse, without the input
      /// cache. An empty outer array gives an empty result.
      /// </summary>
      public override ModelElement[][] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[][] points)
      {
         LogStaticModelCurves();

         var responseCurves = new List<ModelElement[]>();

         foreach (var curve in points)
         {
            responseCurves.Add(CalculateResponse(calculationType, stimulusMode, memoryIndex, curve));
         }

         return responseCurves.ToArray();
      }

      /// <summary>
      /// AnalogIOCurveNoSaturation and InputLevel use the full analog calculation for one tone.
      /// DigitalStageOutputLevel takes the first value of a one-tone run. Every other type goes
      /// through CalculateResponse as a one-point puretone curve, which throws for types that give
      /// no response there.
      /// </summary>
      public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
      {
         LogStaticModelCurves();

         switch (calculationType)
         {
            case ModelCalculationType.AnalogIOCurveNoSaturation:
            case ModelCalculationType.InputLevel:
               return new ModelElement(point.Key, _model.CalculateFullAnalogWithoutSaturationConsideration(point.Key.PureTone(), memoryIndex));

            case ModelCalculationType.DigitalStageOutputLevel:
               return new ModelElement(point.Key, _model.CalculateDigitalStageOutputLevel(new Puretone[]{point.Key.PureTone()}, memoryIndex)[0].Value);

            default:
               return CalculateResponse(calculationType, StimulisMode.Puretone, memoryIndex, new[] { point }).First();
         }
      }

      /// <summary>
      /// The channel index is cast to Broadband16, and its geometric center frequency becomes the
      /// output key. The exception is CompressionSlopeAcousticTranslated, which takes its key from
      /// HelperExtensions.GetCenterFrequency.
      /// </summary>
      public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
      {
         LogStaticModelCurves();

         int frequency = ((Broadband16) channelIndex).GeometricCenterFrequency();

         switch (calculationType)
         {
            case ModelCalculationType.DigitalStageOutputLevel:
               return new ModelElement(frequency, _model.CalculateDigitalStageOutputLevel(new Puretone[] { frequency.PureTone() }, memoryIndex)[0].Value);

            case ModelCalculationType.GainForSpeechAcousticTranslation65dB:
               // This case answers a type that the point-based CalculateResponse rejects, using
               // the per-channel level detect calculation.
               return new ModelElement(frequency, _model.CalculateInputToLevelDetectForChannel((Broadband16)channelIndex, memoryIndex));

            case ModelCalculationType.AnalogIOCurveNoSaturation:
            case ModelCalculationType.AnalogIOCurveWithSaturation:
            case ModelCalculationType.InputLevel:
               return new ModelElement(frequency, _model.CalculateFullAnalogWithoutSaturationConsideration(frequency.PureTone(), memoryIndex));

            case ModelCalculationType.OCLthreshold:
               return new ModelElement(frequency, _model.CalculateHiOutputLevelMinOclThreshold_dBSPL((Broadband16)channelIndex));

            case ModelCalculationType.CompressionSlopeAcousticTranslated:
               return new ModelElement {Key = HelperExtensions.GetCenterFrequency(channelIndex), Value = _model.CalculateGainAtCompressionThresholdAcousticToDigitalDifference((Broadband16)channelIndex)};
            default:
               throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The {0} calculationType is not supported by this method.", calculationType));
         }
      }

      #endregion

      #region Constructor

      /// <summary>
      /// CreateAcousticModel is virtual and runs inside this constructor. An override therefore
      /// runs before a derived class's own constructor body, and must not rely on fields that body
      /// sets.
      /// </summary>
      public TatraModel()
      {
         _model = CreateAcousticModel();
      }

      /// <summary>
      /// Derived classes override this to wrap a different IModelCalculation; the base returns
      /// AcousticModel.
      /// </summary>
      protected virtual IModelCalculation CreateAcousticModel()
      {
         return new AcousticModel();
      }
      #endregion

      #region General Functions

      /// <summary>
      /// Only parameters accepted by ModelChangedEventIsNeeded act. The cache is cleared before the
      /// event, so handlers that recalculate do not reuse operands computed with the old
      /// parameters.
      /// </summary>
      public override void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId)
      {
         if (ModelChangedEventIsNeeded(paramId))
         {
            InvalidateInputCurveCache();
            RaiseModelChangedEvent(memoryTypeID);
         }
      }

      /// <summary>
      /// The first relevant parameter triggers one invalidation and one event, and the loop stops.
      /// A batch of changes raises events only once.
      /// </summary>
      public override void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates)
      {
         foreach (ParameterState ps in paramStates)
         {
            if (ModelChangedEventIsNeeded(ps.ParamIdentifier))
            {
               InvalidateInputCurveCache();
               RaiseModelChangedEvent(memoryTypeID);
               break;
            }
         }
      }

      /// <summary>
      /// Keeps the cached 80-point inputs but drops their operands, so the next shorter curve
      /// runs the front part again with the changed parameters.
      /// </summary>
      void InvalidateInputCurveCache()
      {
         // Every level's operand is cleared whichever memory changed, because an entry does not
         // record which parameters fed it.
         foreach (InputCurveCacheValue cache in _inputCurveCache.Values)
         {
            cache.ModelOperand = null;
         }
      }

      /// <summary>
      /// The base setup runs first, then the instrument is linked back to this model and given the
      /// firmware definition. The wrapped model gets the same instrument. Reading the optional
      /// ModelData components last means the logging flags follow the instrument just set.
      /// </summary>
      public override void SetEngineeringInstrument(EngineeringInstrument engineeringInstrument)
      {
         base.SetEngineeringInstrument(engineeringInstrument);
         engineeringInstrument.SetModel(this);
         engineeringInstrument.SetFirmwareDefinition(m_FirmwareDefinition);

         _model.Instrument = engineeringInstrument;

         _containsFilter = ModelData.Contains(ModelDataComponent.AcousticPlumbingItem);
         _containsHearClear2 = ModelData.Contains(ModelDataComponent.HearClear2);
      }
      #endregion

      #region IDisposable Implementation
      public void Dispose()
      {
         // Invoke target class disposal method
         Dispose(true);

         // SuppressFinalize actually makes sense here because the subsequent dispose
         // will be a redundant call
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// This is the destructor for the class. It is called on GC only in the event
      /// that the user does NOT call Dispose.
      /// DO NOT MODIFY THIS METHOD. If you need to make changes to the destructor
      /// behavior, create a DisposeUnmanagedResources() method and add the relevant
      /// code there. This will ensure that the Clean-up process works properly
      /// </summary>
      ~TatraModel()
      {
         // Invoke target class disposal method with "false" to indicate that
         // the clients has not called Dispose() explicitely; if it is called so,
         // objects referenced in the class must be disposed of explicitly
         Dispose(false);
      }

      void DisposeManagedResources()
      {

      }

      /// <summary>
      /// Disposes the wrapped model if it implements IDisposable. The _disposed check makes later
      /// Dispose or finalizer calls return without disposing it again.
      /// </summary>
      void DisposeUnmanagedResources()
      {
         // DO NOT MODIFY THIS METHOD.
         // This method gets called by both ClassNames.Dispose() and a ClassNames destructor
         // in case client doesn't explictely call Dispose()...the destructor calls Dispose
         // for safety

         // This class is not thread-safe, so there is no need to use Interlocked.Exchange
         if (_disposed == true)
         {
            return;
         }

         var disp = _model as IDisposable;

         if (disp != null)
         {
            disp.Dispose();
         }

         _disposed = true;
      }

      /// <summary>
      /// Becomes true only after the wrapped model has been handled, so a second call finds it set
      /// and does nothing.
      /// </summary>
      bool _disposed;

      /// <summary>
      /// Performs clean-up of unmanaged code
      /// DO NOT MODIFY THIS METHOD.
      /// </summary>
      /// <paramRef name="disposing">A flag indicating whether the client explictely called
      /// by the client or from the destructor. If <see langword="true"/>, dispose of the
      /// managed resources as well.</param>
      void Dispose(bool disposing)
      {
         // Don't allow Dispose() to be called when _disposed == true;
         // this would cause an error if the managed resources were disposed
         // twice (happens commonly if the class is declared outside of a using block
         // or if its declared in a block, but the block is exited via a GOTO statement.

         // If the client explictely called Dispose, dispose any managed resources. (If we were
         // called by the destructor, we will get here with disposed=false, and disposing
         // of potentially already disposed managed resources isn't safe...
         if (disposing == true)
         {
            // This method is always called first, so allow derived classes to
            // access perform cleanup with a well-defined method
            DisposeManagedResources();
         }
         DisposeUnmanagedResources();
      }
      #endregion

      /// <summary>
      /// Holds 80 per-position values subtracted from the puretone receiver-input levels in
      /// CalculateResponse, and only under the parameter and level condition checked there.
      /// </summary>
      private static readonly float[] LevelCorrection =
      {
         -4.19f, -3.43f, -5.16f, -4.61f, 0f, -2.37f, -2.75f, -2.10f, -1.63f, 0f, -2.15f, -2.40f, -3.08f, -1.72f, 0f,
         0f, 0f, 0f, -1.39f, -0.26f, -1.42f, -1.94f, -1.24f, -0.02f, 0f, -0.29f, -1.19f, -0.51f, 0f, 0f, 0f, -0.76f,
         -1.35f, -1.29f, -0.07f, -2.63f, -3.53f, -2.99f, -1.50f, 0f, 0f, -0.23f, -1.18f, -1.19f, 0f, -0.70f, -1.79f,
         -2.20f, -1.78f, 0f, -1.70f, -2.48f, -2.28f, -1.16f, 0f, 0f, 0f, -0.53f, -0.14f, 0f, -1.66f, -2.04f, -0.85f,
         0f, 0f, -1.61f, -3.29f, -1.98f, -0.05f, 0f, -0.38f, -3.12f, 0f, 0f, 0f, -2.29f, -14.58f, -2.69f, -2.36f,
         -4.34f
      };

      #region Private Methods

      /// <summary>
      /// Lists the parameters whose change alters model results. Any other parameter returns false,
      /// so neither the cache nor listeners are touched for it.
      /// </summary>
      static bool ModelChangedEventIsNeeded(ParamIdentifier paramId)
      {
         switch (paramId)
         {
            case ParamIdentifier.HybridInputResponse:
            case ParamIdentifier.ResponseShaping:
            case ParamIdentifier.AcousticDamperShaping:
            case ParamIdentifier.PartialLowFrequencyRollOff:
            case ParamIdentifier.FullLowFrequencyRollOff:
            case ParamIdentifier.OCLThresholdOffset:
            case ParamIdentifier.DirectionalFullOnGain:
            case ParamIdentifier.ManualResponseShaping:
            case ParamIdentifier.MicrophoneFrequencyResponseCalibrationActual:
            case ParamIdentifier.OutputCalibrationActual:
            case ParamIdentifier.ThresholdAtExpansion:
            case ParamIdentifier.ThresholdAtCompression:
            case ParamIdentifier.SliderShapingVector:
            case ParamIdentifier.OCLThreshold:
            case ParamIdentifier.DirectionalLowFrequencyRollOffEnable:
            case ParamIdentifier.FullLowFrequencyRollOffEnable:
            case ParamIdentifier.VolumeControlIndex:
            case ParamIdentifier.ProductConfig:
               return true;

            default:
               return false;
         }
      }

      /// <summary>
      /// Maps a memory type to a model index; volatile and non-volatile forms share an index. For
      /// example, MemoryHA2Volatile gives 1, and MemoryMC1 gives 4. Product memories raise the
      /// event for all six indices. Unmapped types keep -1 and raise nothing.
      /// </summary>
      void RaiseModelChangedEvent(MemoryTypeID memoryTypeID)
      {
         int index = -1;
         switch (memoryTypeID)
         {
            case MemoryTypeID.MemoryHA1:
            case MemoryTypeID.MemoryHA1Volatile:
               index = 0;
               break;

            case MemoryTypeID.MemoryHA2:
            case MemoryTypeID.MemoryHA2Volatile:
               index = 1;
               break;

            case MemoryTypeID.MemoryHA3:
            case MemoryTypeID.MemoryHA3Volatile:
               index = 2;
               break;

            case MemoryTypeID.MemoryHA4:
            case MemoryTypeID.MemoryHA4Volatile:
               index = 3;
               break;

            case MemoryTypeID.MemoryMC1:
               index = 4;
               break;

            case MemoryTypeID.MemoryST1:
               index = 5;
               break;

            case MemoryTypeID.MemoryProduct:
            case MemoryTypeID.MemoryProductVolatile:
               // call all of them..
               index = int.MaxValue;
               break;
         }
         if (index > -1)
         {
            if (index == int.MaxValue)
            {
               OnModelChanged(0);
               OnModelChanged(1);
               OnModelChanged(2);
               OnModelChanged(3);
               OnModelChanged(4);
               OnModelChanged(5);
            }
            else
            {
               OnModelChanged(index);
            }
         }
      }

      /// <summary>
      /// Builds one state per requested memory and defaults to memories 0 to 3 when none are given.
      /// For each memory, CurrentMemory is set on the model parameters before reading, so every
      /// value belongs to that memory. Most values use their own ToString. The hybrid input
      /// transfer and both low-frequency roll-off arrays use the two-decimal formatter.
      /// </summary>
      public override ModelState[] DumpModelState(params int[] memories)
      {
         CustomFloatFormatter formatter = new CustomFloatFormatter();

         if (memories == null || memories.Length == 0)
         {
            memories = allMemories;
         }

         TatraModelState[] modelStates = new TatraModelState[memories.Length];

         int i = 0;
         foreach (int memory in memories)
         {
            modelStates[i] = new TatraModelState(memory.ToString(CultureInfo.InvariantCulture));

            // This explicit cast throws InvalidCastException if the wrapped model does not expose
            // TatraModelParameters.
            var p = ((IModelCalculationInternal<TatraModelParameters>)_model).Parameters;
            p.CurrentMemory = memory;

            // The hybrid input transfer is shown with the calibration adjustment subtracted, not
            // as the raw response.
            modelStates[i].SetHybridInputTransfer((p.HybridInputResponse - p.CalibrationAdjustment).ToString(formatter));
            modelStates[i].SetHybridOutputTransfer(p.HybridOutputResponse.ToString());
            modelStates[i].SetResponseShapingVector(p.ResponseShaping.ToString());
            modelStates[i].SetAcousticDamperShaping(p.AcousticDamperShaping.ToString());
            modelStates[i].SetPartialLowFrequencyRollOff(ArrayToString(p.PartialLowFrequencyRollOff, formatter));
            modelStates[i].SetFullLowFrequencyRollOff(ArrayToString(p.FullLowFrequencyRollOff, formatter));
            modelStates[i].SetOCLThresholdOffset(p.OCLThresholdOffset.ToString());
            modelStates[i].SetFinerResponseShapingFilter1Real(ArrayToString(p.FinerRespShapingFilter1Real));
            modelStates[i].SetFinerResponseShapingFilter1Imaginary(ArrayToString(p.FinerRespShapingFilter1Imaginary));
            modelStates[i].SetFinerResponseShapingFilter2Real(ArrayToString(p.FinerRespShapingFilter2Real));
            modelStates[i].SetFinerResponseShapingFilter2Imaginary(ArrayToString(p.FinerRespShapingFilter2Imaginary));
            modelStates[i].SetFinerResponseShapingFilter3Real(ArrayToString(p.FinerRespShapingFilter3Real));
            modelStates[i].SetFinerResponseShapingFilter3Imaginary(ArrayToString(p.FinerRespShapingFilter3Imaginary));
            modelStates[i].SetFinerResponseShapingBandSelect(p.FinerRespBandSelect.ToString(CultureInfo.InvariantCulture));
            modelStates[i].SetDirectionalFullOnGain(p.DirectionalFullOnGain.ToString());
            modelStates[i].SetManualResponseShaping(p.ManualShaping.ToString());
            modelStates[i].SetMicrophoneFrequencyResponseCalibrationActual(p.MicrophoneResponseCalibrationActual.ToString());
            modelStates[i].SetOutputCalibrationActual(p.OutputCalibrationActual.ToString());
            modelStates[i].SetThresholdAtExpansiondBFS(p.ThresholdAtExpansion.ToString());
            modelStates[i].SetThresholdAtCompressiondBFS(p.ThresholdAtCompression.ToString());
            modelStates[i].SetUsedSlopeOfExpansion(p.SlopeOfExpansion.ToString());
            modelStates[i].SetGainAtExpansionThreshold(p.GainAtExpansion.ToString());
            modelStates[i].SetSlopeOfCompression(p.SlopeOfCompression.ToString());
            modelStates[i].SetGainAtCompressionThreshold(p.GainAtCompression.ToString());
            modelStates[i].SetSliderShapingVector(p.SliderShaping.ToString());
            modelStates[i].SetOCLThreshold(p.OCLThreshold.ToString());
            modelStates[i].SetVolumeControlPosition(p.VolumeControlIndex.ToString(CultureInfo.InvariantCulture));
            modelStates[i].SetStaticDirectionalModeEnable(p.StaticDirectionalityEnable.ToString());
            modelStates[i].SetLowFrequencyRollOffEnable(p.DirectionalLowFrequencyRollOffEnable.ToString());
            modelStates[i].SetFullLowFrequencyRollOffEnable(p.FullLowFrequencyRollOffEnable.ToString());

            i++;
         }

         return modelStates;
      }

      readonly static int[] allMemories = new int[] { 0, 1, 2, 3 };

      /// <summary>
      /// Joins the elements with ", " and gives an empty string for an empty array. Without a
      /// provider it uses the current number format. With CustomFloatFormatter, {1.5f, 2f} gives
      /// "1.50, 2.00" under a culture using a point separator.
      /// </summary>
      static string ArrayToString<T>(T[] array, IFormatProvider formatProvider = null)
      {
         formatProvider = formatProvider ?? NumberFormatInfo.CurrentInfo;

         StringBuilder builder = new StringBuilder();
         if (array.Length > 0)
         {
            builder.AppendFormat(formatProvider, "{0}", array[0]);
         }
         for (int i = 1; i < array.Length; ++i)
         {
            builder.AppendFormat(formatProvider, ", {0}", array[i]);
         }
         return builder.ToString();
      }
      #endregion

   }
}
