using System;
using System.Collections.Generic;
using System.Threading;
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
  /// <summary>
  /// One sweep at a single input level, with the venting check, suppression check and unmuting
  /// before the sweep starts.
  /// </summary>
  internal class IMCRemAidedSubOperation : IMCRemOperation
  {
    private ManualResetEvent InSituSignal { get; } = new ManualResetEvent(false);

    public IMCRemAidedSubOperation(IMCRemTool imcTool, InputLevel level) : base(imcTool)
    {
      Level = level;
    }

    public override RemOperationType Operation => RemOperationType.AidedMeasurement;
    public override bool CanStop => true;

    public InputLevel Level { get; private set; }

    public event RemMeasurementDataHandler DataReceived;

    public Action<IRemOperation, bool> MuteHandler { get; set; }

    protected override void OnReset()
    {
      InSituSignal.Reset();
      base.OnReset();
    }

    protected override void OnIMCStart()
    {
      // Set measurement conditions.
      IMCTool.SetMeasurementConditions(
        TMeasurementIdentification.Lev, IMCTool.InputLevels[Level], TSignalType.FilteredAmplifiedSweep,
        15);

      // Some tools take a different path when doing open venting.
      object result = null; // Not used.
      // With open venting the BMLD venting check runs first and the suppression command gets
      // parameter 0 instead of 1.
      bool openVenting = IMCTool.IsLeftOpenVenting || IMCTool.IsRightOpenVenting;
      if (openVenting)
      {
        // Kept muted through the venting and suppression checks; unmuted only right before the
        // sweep.
        MuteHandler(this, true);
        if (CheckStopped())
        {
          return;
        }

        // Run BMLD Venting.  Response comes when the data handler 
        // gets the BMLDVentingResult data type.
        IMCTool.ExecuteCommand(IMCCommandEnum.CommandValidateBMLDVenting, 1, ref result);

        // Wait for the in situ results...  Our data received handler will
        // put us into this handler.
        while (InSituSignal.WaitOne(500) == false)
        {
          // Polls every 500 ms so a stop request is noticed while waiting for the venting result.
          if (CheckStopped())
          {
            return;
          }
        }
      }

      // Stop is checked between each tool command, since a stop can arrive at any step.
      if (CheckStopped())
      {
        return;
      }

      // Run Suppression.  Response comes after suppression finishes (status update).
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandValidateSuppression, openVenting ? 0 : 1, ref result);
      if (CheckStopped())
      {
        return;
      }

      MuteHandler(this, false);
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandStartSweep, 0, ref result);
    }

    private bool CheckStopped()
    {
      if (State == RemOperationState.Stopping)
      {
        SetStopped();
        return true;
      }

      return false;
    }

    protected override void OnStop()
    {
      object result = null;
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandStop, 1, ref result);
    }

    public override void OnData(DataReady data)
    {
      if (data.Status == DataReadyType.DatatypeBMLDVentingResults)
      {
        // Ends the open-venting wait loop in OnIMCStart.
        InSituSignal.Set();
      }
      else if (data.Status == DataReadyType.DatatypeSweepEnded && data.Data != null)
      {
        SortedList<int, double> gain = GetDataPoints(data, false);
        DataReceived?.Invoke(
          this, IMCTool.ConvertSide(data.Side), gain, IMCTool.InputLevels[Level], Level);
      }
      else if (data.Status == DataReadyType.DataTypeEndOfMeasurementForSweeps)
      {
        string toolStatus = data.StatusText;
        // With open venting InSituSignal is already set by the venting result; End waits at
        // most 20 ms for it.
        End(toolStatus, new WaitHandle[] { InSituSignal });
      }
    }
  }
}
