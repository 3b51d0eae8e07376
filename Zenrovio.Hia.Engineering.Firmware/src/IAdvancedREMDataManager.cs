/*
 * Declares a store for measured response curves at soft, medium and loud levels, each paired with
 * an _Aid twin, together with real-ear and model-error curves, frequency axes, quality, tolerance,
 * correction settings and test counters. The update and init methods each come in two forms. One
 * takes a settings object. The other takes a parameter collection with a memory type and values,
 * so an implementer can be filled from either source. ReplaceAdvancedREMMeasuredData overwrites
 * the level curves and the model-error curve from plain arrays that share one frequencies array.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public interface IAdvancedREMDataManager
    {
         double[] MeasuredResponse_SoftLevel{ get; set;}
         double[] MeasuredResponse_SoftLevel_Aid { get; set; }
         double[] MeasuredResponse_MediumLevel { get; set; }
         double[] MeasuredResponse_MediumLevel_Aid { get; set; }
         double[] MeasuredResponse_LoudLevel { get; set; }
         double[] MeasuredResponse_LoudLevel_Aid { get; set; }
         double[] RealEarResponse { get; set; }
         double[] RealEarResponse_Aid { get; set; }
         bool AdvancedREMResponseDataAvailable { get; set; }

         int[] Frequencies { get; set; }
         int[] AidFrequencies { get; set; }

         int AdvancedREMResponseQuality { get; set; }
         REMTolerance AdvancedREMTolerance { get; set; }
         REMCorrection REMCorrection { get; set; }
         REMCorrectionType REMCorrectionType { get; set; }

         int TotalTestCount { get; set; }
         int FailedTestCount { get; set; }
         int AbortedTestCount { get; set; }

         double[] ModelErrorResponseMedium { get; set; }
         double[] ModelErrorResponseMedium_Aid { get; set; }



         bool SoftLevelAvailableFlag { get; set; }
         bool MediumLevelAvailableFlag { get; set; }
         bool LoudLevelAvailableFlag { get; set; }

         /// <summary>
         /// SortedList keeps its int keys in ascending order and throws on a duplicate key passed
         /// to Add, so each of these curves holds at most one value per key.
         /// </summary>
         SortedList<int, double> MLE_Data { get; set; }
         SortedList<int, double> MicCalExtResp_Data { get; set; }
         SortedList<int, double> MicPlusElectInputGain_Data { get; set; }

         /// <summary>
         /// Each string key maps to its own key-sorted curve, so several stimulus curves can be
         /// tracked side by side.
         /// </summary>
         Dictionary<String, SortedList<int, double>> InputStimulusCurveTracker { get; set; }

         void UpdateAdvancedREMData(IParameterSettings settings);
         void UpdateAdvancedREMData(IParameterCollection parameterCollection, MemoryTypeID memType, IParameterValues paramValues);
         void TestResults();
         void InitFromCalData(IParameterSettings settings);
         void InitFromCalData(IParameterCollection parameterCollection, MemoryTypeID memType, IParameterValues paramValues);
         void ReplaceAdvancedREMMeasuredData(double[] softLevelData, double[] mediumLevelData, double[] loudLevelData, double[] modelErrorLevelData, int[] frequencies);
    }
}
