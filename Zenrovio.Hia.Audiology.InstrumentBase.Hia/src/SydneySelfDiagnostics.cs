/*
 * Holds one instrument's self-diagnostic results: it reads them from a calibration memory block
 * through the parent engineering instrument, keeps them in base-class fields, and writes them out
 * either as comma-separated text or to a coded stream with numbered fields. The constructor sets
 * healthy defaults and the parameter identifiers that ReadDataFromAid later looks up.
 * RefreshSelfDiagnosticData calls ReadDataFromAid only when session data is off and a read is
 * pending. DeserializeInto restores the text form and turns session data back on, so loaded values
 * are not overwritten by a device read. The baseline properties return fixed values and touch no
 * device memory.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
  public class SydneySelfDiagnostics : HIASelfDiagnostics
  {
    /// <summary>
    /// Field numbers identify each value in the coded stream; ComputeSize and
    /// Serialize(CodedOutputStream) must pair the same number with the same value, and renumbering
    /// makes earlier data decode into the wrong field.
    /// </summary>
    private const int BaselineAttemptedField = 1;
    private const int BaselineCapturedField = 2;
    private const int BaselineFailureReasonField = 3;
    private const int DiagnosticsCompletedStateField = 4;
    private const int DiagnosticsPassedField = 5;
    private const int CircuitPercentGoodField = 6;
    private const int ReceiverPercentGoodField = 7;
    private const int OmniMicPercentGoodField = 8;
    private const int DirMicPercentGoodField = 9;
    private const int NumberOfUserRunsField = 10;
    private const int DataReadFromLiveAidField = 11;
    private const int HeartRateSensorIsGoodField = 12;

    /// <summary>
    /// Constructor for SydneySelfDiagnostics
    /// </summary>
    /// <param name="Inst">a HIAInstrument object</param>
    public SydneySelfDiagnostics(HIAInstrument Inst) : base(Inst)
    {
      m_instr = Inst;
      // The cast throws InvalidCastException if Inst is not an EngineeringInstrument, and every
      // memory read in ReadDataFromAid goes through this reference.
      m_ParentEngineeringInstrument = (Engineering.Instrument.EngineeringInstrument)Inst;
      // With session data on and no read pending, RefreshSelfDiagnosticData does nothing until
      // these flags change.
      m_useSessionData = true;
      m_needToReadFromAid = false;

      // Set values to a default state
      m_DiagnosticsCompletedState = DiagnosticsCompletedState.NeverRan;
      // Defaults describe a device that never ran diagnostics: passed, every percentage at 100,
      // zero runs and a good heart-rate sensor, while DataReadFromLiveAid stays false to mark that
      // none of it came from the device.
      m_DiagnosticsPassed = true;
      m_CircuitPercentGood = 100;
      m_ReceiverPercentGood = 100;
      m_OmniMicPercentGood = 100;
      m_DirMicPercentGood = 100;
      m_NumberOfUserRuns = 0;
      m_DataReadFromLiveAid = false;
      m_HeartRateSensorIsGood = true;

      //selfDiag Parameters
      selfDiagOverallCheckSumInvalid = Engineering.Firmware.ParamIdentifier.selfDiagOverallCheckSumInvalid;
      selfDiagRunDoneStatus = Engineering.Firmware.ParamIdentifier.selfDiagRunDoneStatus;
      selfDiagNumRunsUser = Engineering.Firmware.ParamIdentifier.selfDiagNumRunsUser;
      selfDiagRunPassedStatus = Engineering.Firmware.ParamIdentifier.selfDiagRunPassedStatus;
      selfDiagEEPROMPassedStatus = Engineering.Firmware.ParamIdentifier.selfDiagEEPROMPassedStatus;
      // The receiver value uses the identifier with the 2 suffix, unlike the other percentages.
      selfDiagReceiverPercentGood = Engineering.Firmware.ParamIdentifier.selfDiagReceiverPercentGood2;
      selfDiagOmniMicPercentGood = Engineering.Firmware.ParamIdentifier.selfDiagOmniMicPercentGood;
      selfDiagDirMicPercentGood = Engineering.Firmware.ParamIdentifier.selfDiagDirMicPercentGood ;
      selfDiagHeartRateAttempted = Engineering.Firmware.ParamIdentifier.selfDiagHeartRateAttempted;
      selfDiagHeartRateSuccess = Engineering.Firmware.ParamIdentifier.selfDiagHeartRateSuccess;
      // All parameter reads in ReadDataFromAid look up their identifiers inside this memory block.
      selfDiagMemoryBlock = MemoryTypeID.CalibSelfDiag;
    }

    /// <summary>
    /// Reads the data from instrument memory.
    /// </summary>
    public override void ReadDataFromAid()
    {
      // Diagnostics completed?
      m_DiagnosticsCompletedState = m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagRunDoneStatus) == 0 ? DiagnosticsCompletedState.CompletedNotPassed : DiagnosticsCompletedState.CompletedPassed;

      // Did the HeartRate sensor pass the selfdiag?
      m_HeartRateSensorIsGood = false;
      // The sensor counts as good only when both the attempted and the success parameters are
      // nonzero, so an unattempted test reports false, not the constructor default of true.
      var attempted = m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagHeartRateAttempted);
      if (attempted != 0)
        m_HeartRateSensorIsGood = m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagHeartRateSuccess) != 0;


      // Number of user runs
      m_NumberOfUserRuns = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagNumRunsUser);

      // All other values are only valid if diagnostics were run
      m_DiagnosticsPassed = false;
      // These fields are reset before the check so a run that is not done never keeps percentages
      // from an earlier read or deserialization; for example, a run-done value of 0 gives
      // CompletedNotPassed, passed false and all four percentages 0.
      m_CircuitPercentGood = 0;
      m_ReceiverPercentGood = 0;
      m_OmniMicPercentGood = 0;
      m_DirMicPercentGood = 0;
      // CompletedPassed here only means the run-done parameter was nonzero; the actual pass result
      // is read separately on the next step.
      if (m_DiagnosticsCompletedState == DiagnosticsCompletedState.CompletedPassed)
      {
        // Did it pass?
        m_DiagnosticsPassed = m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagRunPassedStatus) != 0;

        // Circuit percentage (just an EEprom passed check for now)
        m_CircuitPercentGood = m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagEEPROMPassedStatus) != 0 ? 100 : 0;

        // Receiver percentage
        m_ReceiverPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagReceiverPercentGood);

        // Omni percentage
        m_OmniMicPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagOmniMicPercentGood);

        // Dir percentage
        m_DirMicPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagDirMicPercentGood);
      }

      // Done
      m_needToReadFromAid = false;
      m_DataReadFromLiveAid = true;

    }
    /// <summary>
    /// Whether a baseline test has been attempted.
    /// </summary>
    public override bool BaselineAttempted
    {
      // Fixed value; no baseline parameter is read from the device.
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Whether the baseline results are captured.
    /// </summary>
    /// <remarks>Will be at default value</remarks>
    public override bool BaselineCaptured
    {
      // Fixed value, independent of any device data.
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets a value indicating whether a running baseline task currently exists for this instrument.
    /// </summary>
    public override bool RunningBaselineTaskFlag => false;

    /// <summary>
    /// Serializes this object.
    /// </summary>
    /// <returns>A string containing the serialized data.</returns>
    public override string Serialize()
    {

      // The order of these nine values is the text format, because DeserializeInto reads them by
      // index 0 to 8. The enum is written as its integer, and the booleans are written as True or
      // False, which Convert.ToBoolean accepts.
      List<String> ALLDATA = new List<String>(20)
      {
        ((int)DiagnosticsCompletedState).ToString(System.Globalization.CultureInfo.InvariantCulture),
        DiagnosticsPassed.ToString(System.Globalization.CultureInfo.InvariantCulture),
        CircuitPercentGood.ToString(System.Globalization.CultureInfo.InvariantCulture),
        ReceiverPercentGood.ToString(System.Globalization.CultureInfo.InvariantCulture),
        OmniMicPercentGood.ToString(System.Globalization.CultureInfo.InvariantCulture),
        DirMicPercentGood.ToString(System.Globalization.CultureInfo.InvariantCulture),
        NumberOfUserRuns.ToString(System.Globalization.CultureInfo.InvariantCulture),
        DataReadFromLiveAid.ToString(System.Globalization.CultureInfo.InvariantCulture),
        HeartRateSensorIsGood.ToString(System.Globalization.CultureInfo.InvariantCulture)
      };

      // Its a CSV list of data
      string serialData = null;
      // Every value is followed by a comma, including the last one, so the text ends with a
      // trailing comma, as in "...,100,100,100,3,True,True,". Split then yields a tenth empty
      // entry, which is ignored.
      foreach (var value in ALLDATA)
      {
        // serialData starts as null; concatenating null with a string yields just the string.
        serialData += (value + ",");
      }

      return serialData;
    }

    /// <summary>
    /// Deserializes the supplied string data into this object.
    /// </summary>
    /// <param name="serializedData">The serialized data to store in this object.</param>
    public override void DeserializeInto(string serializedData)
    {
      // Null input throws NullReferenceException, fewer than nine entries throw
      // IndexOutOfRangeException, and a malformed number or boolean throws FormatException.
      var data = serializedData.Split(',');

      // The integer is cast to the enum without checking that it is a defined member.
      m_DiagnosticsCompletedState = (DiagnosticsCompletedState)Convert.ToInt32(data[0], CultureInfo.InvariantCulture);
      m_DiagnosticsPassed = Convert.ToBoolean(data[1], CultureInfo.InvariantCulture);
      m_CircuitPercentGood = Convert.ToInt32(data[2], CultureInfo.InvariantCulture);
      m_ReceiverPercentGood = Convert.ToInt32(data[3], CultureInfo.InvariantCulture);
      m_OmniMicPercentGood = Convert.ToInt32(data[4], CultureInfo.InvariantCulture);
      m_DirMicPercentGood = Convert.ToInt32(data[5], CultureInfo.InvariantCulture);
      m_NumberOfUserRuns = Convert.ToInt32(data[6], CultureInfo.InvariantCulture);
      m_DataReadFromLiveAid = Convert.ToBoolean(data[7], CultureInfo.InvariantCulture);
      // Forcing session data on afterwards keeps RefreshSelfDiagnosticData from replacing these
      // loaded values with a device read.
      m_HeartRateSensorIsGood = Convert.ToBoolean(data[8], CultureInfo.InvariantCulture);

      // Session data used always
      m_useSessionData = true;
    }

    /// <summary>
    /// Refreshes any changed self-diagnostic data from the connected instrument.
    /// </summary>
    public override void RefreshSelfDiagnosticData()
    {
      // Both conditions are required: a device read happens only when session data is off and a
      // read is still pending.
      if (!m_useSessionData && m_needToReadFromAid)
      {
        ReadDataFromAid();
      }
    }

    public override void BeginDeserialize(CodedInputStream stream)
    {
      // DeserializeField is reached through the IGpbSerializable interface and passed as the
      // callback the stream invokes for each field it decodes.
      stream.BeginDeserialize(((IGpbSerializable)this).DeserializeField);
    }

    /// <inheritdoc/>
    public override int ComputeSize()
    {
      // Sums the encoded size of each field, using the same field numbers and values that
      // Serialize(CodedOutputStream) writes; any field added to one method must be added to the
      // other, or the computed size will not match the bytes written.
      Int32 fieldSize = 0;
      fieldSize += CodedOutputStream.ComputeInt32Size(DiagnosticsCompletedStateField, (int)DiagnosticsCompletedState);
      fieldSize += CodedOutputStream.ComputeBoolSize(DiagnosticsPassedField, DiagnosticsPassed);
      fieldSize += CodedOutputStream.ComputeInt32Size(CircuitPercentGoodField, CircuitPercentGood);
      fieldSize += CodedOutputStream.ComputeInt32Size(ReceiverPercentGoodField, ReceiverPercentGood);
      fieldSize += CodedOutputStream.ComputeInt32Size(OmniMicPercentGoodField, OmniMicPercentGood);
      fieldSize += CodedOutputStream.ComputeInt32Size(DirMicPercentGoodField, DirMicPercentGood);
      fieldSize += CodedOutputStream.ComputeInt32Size(NumberOfUserRunsField, NumberOfUserRuns);
      fieldSize += CodedOutputStream.ComputeBoolSize(DataReadFromLiveAidField, DataReadFromLiveAid);
      fieldSize += CodedOutputStream.ComputeBoolSize(HeartRateSensorIsGoodField, HeartRateSensorIsGood);

      return fieldSize;
    }

    /// <inheritdoc/>
    public override void Serialize(CodedOutputStream stream)
    {
      // Writes fields 4 through 12 in ascending order, mirroring ComputeSize.
      stream.WriteInt32(DiagnosticsCompletedStateField, (int)DiagnosticsCompletedState);
      stream.WriteBool(DiagnosticsPassedField, DiagnosticsPassed);
      stream.WriteInt32(CircuitPercentGoodField, CircuitPercentGood);
      stream.WriteInt32(ReceiverPercentGoodField, ReceiverPercentGood);
      stream.WriteInt32(OmniMicPercentGoodField, OmniMicPercentGood);
      stream.WriteInt32(DirMicPercentGoodField, DirMicPercentGood);
      stream.WriteInt32(NumberOfUserRunsField, NumberOfUserRuns);
      stream.WriteBool(DataReadFromLiveAidField, DataReadFromLiveAid);
      stream.WriteBool(HeartRateSensorIsGoodField, HeartRateSensorIsGood);
    }
  }
}
