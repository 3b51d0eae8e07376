/*
 * Model calculation contract: each method takes a calculation type and a memory, given either as a
 * MemoryTypeID or as an int index, and returns a single value, fills element arrays, or builds
 * response curves held in a SortedList keyed by int.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    public interface IModelCalculation
    {
        double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double inputLevel);
        
        double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex,
                              int key, int frequency, double inputLevel);
        
        /// <summary>
        /// Because elements is passed by ref, an implementation may fill the caller's array or
        /// replace it with a new one.
        /// </summary>
        void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements);
        
        void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements);
        
        void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements,double fakeVCOffset);
        
        ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point);
        
        ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex);
        
        SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve);

        /// <summary>
        /// cacheResult defaults to true, so results are cached unless the caller passes false; a
        /// call that leaves out overallInputLevel binds to the shorter overload instead.
        /// </summary>
        SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex,
                                          SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true);
        
        SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves);

        /// <summary>
        /// Handles two input arrays in one call and returns two output element arrays through out
        /// parameters, which the implementation must assign.
        /// </summary>
        void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, 
            double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2);
    }
}
