// Stand-in for HIMSA's NOAH IMC2 data definitions, which no registry serves: the commands, results and data records exchanged with an IMC2 measurement module; the records hold what they are given.
using System.Collections.Generic;

namespace Himsa.IMC2.DataDefinitions
{
    /// <summary>The result a measurement module returns for a command.</summary>
    public enum IMC2RetParam
    {
        IMC_SUCCEEDED,
        IMC_OK,
        IMC_PENDING,
        IMC_DEFFERED,
        IMC_EXCEPTION,
        IMC_UNEXPECTED
    }

    public enum IMCCommandEnum
    {
        LaunchModuleEvent,
        RemoteLeftInstrumentEvent,
        CommandExecuteStartupSequence,
        CommandPrepareSystem,
        CommandCalibrateProbe,
        CommandSetMeasurementCalibrateMode,
        CommandValidateBMLDVenting,
        CommandValidateSuppression,
        CommandStartSweep,
        CommandStop,
        SetSoundLevel,
        SetMeasurementConditions,
        IM_START_IN_SITU,
        IM_STOP_IN_SITU
    }

    public enum IMCErrorType
    {
        ErrorInfo,
        Disconnected,
        TIMEOUT,
        ABORTED,
        MODULE_BUSY,
        POP_MSG,
        FitLevelExceeds
    }

    public struct ErrorInfo
    {
        public IMCErrorType ErrorType { get; set; }
        public string StatusText { get; set; }
    }

    public enum DataReadyType
    {
        Busy,
        ERROR,
        RESULTS,
        DatatypeReadyToStart,
        DatatypeGainMeasurementFinish,
        DatatypeBMLDVentingResults,
        DatatypeSweepEnded,
        DataTypeEndOfMeasurementForSweeps,
        IM_DATA_READY_SUCCESS,
        IM_DATA_READY_ERROR,
        IM_DATA_READY_IN_SITU_COMPLETE
    }

    /// <summary>Data a measurement module reports, with the measured points of one side.</summary>
    public class DataReady
    {
        public DataReadyType Status { get; set; }
        public string StatusText { get; set; }
        public TSide Side { get; set; }
        public List<MeasurementPoint> Data { get; set; }
    }

    public class TargetData
    {
        public int EventType { get; set; }
        public string StatusText { get; set; }
    }

    public enum TPointStatus
    {
        OK,
        ST_NOTDONE,
        ST_CANCEL
    }

    public class MeasurementPoint
    {
        public int Frequency { get; set; }
        public decimal Input { get; set; }
        public decimal Output { get; set; }
        public TPointStatus Status { get; set; }
    }

    public enum TSide
    {
        Left,
        Right,
        Both
    }

    /// <summary>The maximum levels a module may output, per frequency, for one side.</summary>
    public class SoundLevel
    {
        public TSide Side { get; set; }
        public List<MeasurementPoint> MeasurePoints { get; set; }
    }

    public enum TMeasurementIdentification { Lev, IM_REAL_EAR }

    public enum TSignalType { FilteredAmplifiedSweep, IM_SIGNAL_SIGNAL_2 }

    public enum TCouplerType { FittingRangeEarphone }

    public enum TMeasurementMode { Normal }

    public enum TMeasurementResolution { Live }

    public enum TSignalOutput { Microphone }

    public enum TReferenceMicrophonePosition { One }

    public enum TAveragingType { Segments }

    public enum TVocalEffort { Normal }

    public enum TMeasurementCalibrationMode { NoCalibrate, BTE }

    public enum ShowMode { Export }

    /// <summary>The probe-microphone calibration a module is asked to run.</summary>
    public class ProbeCalibration
    {
        public ShowMode UIStatus { get; set; }
        public TSide Side { get; set; }
    }

    public enum SubSystemPrepareSystem { SubSystemErrorQuery }

    public enum ShowModePrepareSystem { GetErrorQueryInfo }

    /// <summary>The system preparation a module is asked to run.</summary>
    public class PrepareSystem
    {
        public SubSystemPrepareSystem SubSystem { get; set; }
        public ShowModePrepareSystem UIStatus { get; set; }
    }

    public class MeasurementConditions
    {
        public TSide Side { get; set; }
        public TCouplerType CouplerType { get; set; }
        public TMeasurementIdentification MeasurementIdentification { get; set; }
        public TMeasurementMode MeasurementMode { get; set; }
        public TMeasurementResolution MeasurementResolution { get; set; }
        public TSignalType SignalType { get; set; }
        public int SignalLevel { get; set; }
        public int SignalDuration { get; set; }
        public TSignalOutput SignalOutput { get; set; }
        public int FreeFieldAngle { get; set; }
        public TReferenceMicrophonePosition ReferenceMicrophonePostion { get; set; }
        public TAveragingType AveragingType { get; set; }
        public int AveragingTime { get; set; }
        public TVocalEffort VocalEffort { get; set; }
        public int[] Percentiles { get; set; }
        public int CouplerAdapter { get; set; }
        public int EarPiece { get; set; }
        public int TransducerType { get; set; }
        public string TransducerId { get; set; }
    }
}
