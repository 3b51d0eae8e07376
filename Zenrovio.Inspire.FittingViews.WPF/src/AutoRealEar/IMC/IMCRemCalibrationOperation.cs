/*
 * Runs probe-microphone calibration for the tool's side. OnIMCStart applies the sound limit and
 * sends the calibrate-probe command, each finished sweep is turned into gain points for
 * DataReceived, and the gain-finish message ends the operation through End.
 */
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Hia.Audiology;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
  class IMCRemCalibrationOperation : IMCRemOperation, IRemCalibrationOperation
  {
    // Ctor

    public IMCRemCalibrationOperation(IMCRemTool imcTool) : base(imcTool) {}

    // Public Properties

    public override RemOperationType Operation => RemOperationType.Calibration;
    public override bool CanStop => true;


    // IRemCalibrationOperation

    public int MaxSoundLevel { get; private set; }


    // Events & Function Handlers

    // IRemCalibrationOperation

    public event RemCalibrationDataHandler DataReceived;


    // Exposed Functions

    // IRemCalibrationOperation

    public void SetParameters(int maxSoundLevel)
    {
      MaxSoundLevel = maxSoundLevel;
    }


    protected override void OnIMCStart()
    {
      // Set max sound level.
      IMCTool.SetMaxSoundLevel(MaxSoundLevel);

      // Perform probe mic calibration.
      object probeCal = new ProbeCalibration { UIStatus = ShowMode.Export, Side = IMCTool.IMCSide };
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandCalibrateProbe, 0, ref probeCal);
    }

    protected override void OnStop()
    {
      object result = null;
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandStop, 2, ref result);
    }

    public override void OnData(DataReady data)
    {
      if (data.Status == DataReadyType.DatatypeGainMeasurementFinish)
      {
        // End decides the outcome from pending tool errors, a requested stop and the tool's check
        // of this status text.
        End(data.StatusText);
      }
      else if (data.Status == DataReadyType.DatatypeSweepEnded && data.Data != null)
      {
        // Gain mode: each point's value is output minus input, so 70 dB out at 55 dB in gives 15.
        SortedList<int, double> gain = GetDataPoints(data, true);
        DataReceived?.Invoke(this, IMCTool.ConvertSide(data.Side), gain);
      }
    }
  }
}
