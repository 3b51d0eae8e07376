/*
 * Runs an aided real-ear measurement as a chain of sub-operations, one per input level, each
 * paired with a validation twin: Average always, and Soft and Loud only when SetParameters enables
 * them. OnIMCStart sets the calibration mode and sound limit, then runs the main sub-operations in
 * order. It repeats that whole pass until the tolerance handler accepts it, and then runs each
 * validation sub-operation once. RunMeasurement starts one sub-operation and blocks on
 * MeasurementCompleteSignal, which the sub-operation's state handler sets when it finishes. OnStop
 * shares _lockStop with the start step and either stops the running sub-operation or marks this
 * operation stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
  internal class IMCRemAidedOperation : IMCRemOperation, IRemAidedOperation
  {
    #region Private Properties

    /// <summary>
    /// Set by MeasurementOp_StateUpdated when the current sub-operation reaches a finished state.
    /// RunMeasurement resets it before each start so that a signal from an earlier sub-operation
    /// cannot release the wait.
    /// </summary>
    private ManualResetEvent MeasurementCompleteSignal { get; } = new ManualResetEvent(false);
    /// <summary>
    /// Stays set after OnStop until OnReset, so every later RunMeasurement call refuses to start
    /// and the remaining sub-operations are skipped.
    /// </summary>
    private ManualResetEvent StopSignal { get; } = new ManualResetEvent(false);
    private List<IMCRemAidedSubOperation> MeasurementOperations { get; set; } =
      new List<IMCRemAidedSubOperation>();
    private List<IMCRemAidedSubOperation> ValidationMeasurementOperations { get; set; } =
      new List<IMCRemAidedSubOperation>();
    /// <summary>
    /// Serializes OnStop against the check-and-start step in RunMeasurement, so a stop lands either
    /// before the StopSignal check or after Start has been called.
    /// </summary>
    private object _lockStop = new object();

    #endregion

    #region Ctor

    public IMCRemAidedOperation(IMCRemTool imcTool) : base(imcTool) {}

    #endregion

    #region Public Properties

    public override RemOperationType Operation => RemOperationType.AidedMeasurement;
    public override bool CanStop => true;

    #region IRemAidedOperation

    public int MaxSoundLevel { get; private set; }
    public bool MeasureSoft { get; private set; }
    public bool MeasureLoud { get; private set; }

    #endregion

    #endregion

    #region Events & Function Handlers

    #region IRemAidedOperation

    public event RemMeasurementDataHandler DataReceived;
    public event RemAidedMeasurementCompleteHandler MeasurementComplete;

    /// <summary>
    /// Called after each full pass of the main measurements. Returning false repeats the pass, and
    /// when no handler is set a single pass is accepted.
    /// </summary>
    public Func<IRemOperation, bool> AreWithinToleranceHandler { get; set; }
    /// <summary>
    /// Required before start. It is copied into each sub-operation when that sub-operation is
    /// created, and it is called with true after every pass, on every failure and at the end.
    /// </summary>
    public Action<IRemOperation, bool> MuteHandler { get; set; }

    #endregion

    #endregion

    #region Exposed Functions

    #region IRemAidedOperation

    public void SetParameters(int maxSoundLevel, bool measureSoft, bool measureLoud)
    {
      MaxSoundLevel = maxSoundLevel;
      MeasureSoft = measureSoft;
      MeasureLoud = measureLoud;
    }

    #endregion

    #endregion

    #region OperationAbstract Members

    /// <summary>
    /// Clears both signals and replaces both sub-operation lists, so the next start builds its
    /// sub-operations afresh.
    /// </summary>
    protected override void OnReset()
    {
      MeasurementCompleteSignal.Reset();
      MeasurementOperations = new List<IMCRemAidedSubOperation>();
      ValidationMeasurementOperations = new List<IMCRemAidedSubOperation>();
      StopSignal.Reset();
      base.OnReset();
    }

    protected override void OnIMCStart()
    {
      if (MuteHandler == null)
      {
        // Checked up front because AddMeasurement copies this handler into each sub-operation and
        // every exit path of the run calls it.
        throw new Exception("MuteHandler must be set before execution.");
      }

      // Set mask mode.
      object maskMode =
        IMCTool.IsLeftOpenVenting || IMCTool.IsRightOpenVenting
          ? TMeasurementCalibrationMode.NoCalibrate
          : TMeasurementCalibrationMode.BTE;
      // Open venting on either side selects no calibration; otherwise the BTE mode is sent.
      IMCTool.ExecuteCommand(IMCCommandEnum.CommandSetMeasurementCalibrateMode, 0, ref maskMode);

      // Set max sound level.
      IMCTool.SetMaxSoundLevel(MaxSoundLevel);

      // Add measurements.
      if (MeasureSoft)
      {
        // Each level gets a main and a validation sub-operation, so with both options on there are
        // three of each, run in the order Soft, Average, Loud.
        AddMeasurement(InputLevel.Soft);
        AddMeasurement(InputLevel.Soft, true);
      }

      AddMeasurement(InputLevel.Average);
      AddMeasurement(InputLevel.Average, true);

      if (MeasureLoud)
      {
        AddMeasurement(InputLevel.Loud);
        AddMeasurement(InputLevel.Loud, true);
      }

      // Loop until tolerance is met.
      while (true)
      {
        foreach (IMCRemAidedSubOperation measurement in MeasurementOperations)
        {
          // A failed measurement ends the whole operation; RunMeasurement has already set the
          // error or stopped state when the sub-operation reached one.
          if (!RunMeasurement(measurement))
          {
            MuteHandler(this, true);
            return;
          }
        }

        MuteHandler(this, true);
        // A rejected pass reruns every main sub-operation, so if tolerance is never met this loop
        // only ends on a stop or an error.
        if (AreWithinToleranceHandler == null || AreWithinToleranceHandler(this))
        {
          break;
        }
      }

      // Run validation measurements.
      foreach (IMCRemAidedSubOperation measurement in ValidationMeasurementOperations)
      {
        if (!RunMeasurement(measurement, true))
        {
          MuteHandler(this, true);
          return;
        }
      }

      MuteHandler(this, true);
      SetComplete();
    }

    protected override void OnStop()
    {
      lock (_lockStop)
      {
        // Looks for the sub-operation that is executing, searching the main list before the
        // validation list.
        var measurement =
          MeasurementOperations.FirstOrDefault(op => op.State == RemOperationState.Executing) ??
          ValidationMeasurementOperations.FirstOrDefault(op => op.State == RemOperationState.Executing);
        if (measurement != null)
        {
          // Stopping the sub-operation lets its state handler set MeasurementCompleteSignal, so
          // the waiting RunMeasurement wakes and acts on the final state.
          measurement.Stop();
        }
        else
        {
          // Between sub-operations nothing is executing, so this operation is marked stopped
          // directly.
          SetStopped();
        }

        StopSignal.Set();
      }
    }

    #endregion

    #region Private Functions

    private void AddMeasurement(InputLevel level, bool validation = false)
    {
      // The mute handler is copied at this point, so a later change to MuteHandler does not reach
      // sub-operations that already exist.
      var newMeasurement = new IMCRemAidedSubOperation(IMCTool, level) { MuteHandler = MuteHandler };
      newMeasurement.DataReceived += MeasurementOp_DataReceived;
      newMeasurement.StatusUpdated += MeasurementOp_StatusUpdated;
      newMeasurement.StateUpdated += MeasurementOp_StateUpdated;
      if (validation)
      {
        ValidationMeasurementOperations.Add(newMeasurement);
      }
      else
      {
        MeasurementOperations.Add(newMeasurement);
      }
    }

    private void MeasurementOp_DataReceived(
      IRemOperation sender, Side side, SortedList<int, double> dataPoints, int inputLevel,
      InputLevel level = InputLevel.Average, bool isVerificationMeasurement = false,
      SortedList<int, double> speechRegionLower = null, SortedList<int, double> speechRegionUpper = null)
    {
      // The validation flag comes from which list holds the sender, not from the incoming flag,
      // and the speech-region arguments are not passed on.
      IMCRemAidedSubOperation subOperation = sender as IMCRemAidedSubOperation;
      DataReceived?.Invoke(
        this, side, dataPoints, inputLevel, level, ValidationMeasurementOperations.Contains(subOperation));
    }

    private void MeasurementOp_StatusUpdated(IRemOperation operation) => SetStatus(operation.Status);

    private void MeasurementOp_StateUpdated(IRemOperation operation)
    {
      // Any state ordered at or after Stopped counts as finished; RunMeasurement then tells
      // Complete, Error and Stopped apart.
      if (operation.State >= RemOperationState.Stopped)
      {
        MeasurementCompleteSignal.Set();
      }
    }

    private bool RunMeasurement(IMCRemAidedSubOperation measurement, bool validation = false)
    {
      // Reset before starting so that a signal left by the previous sub-operation does not end
      // this wait at once.
      MeasurementCompleteSignal.Reset();
      measurement.Reset();

      // Only lock up pause and start.
      lock (_lockStop)
      {
        // A zero timeout only polls the flag; a stop requested earlier ends the run here without
        // starting the sub-operation.
        if (StopSignal.WaitOne(0))
        {
          SetStopped();
          return false;
        }

        // The dB value shown comes from the tool's level table and is formatted with the invariant
        // culture.
        string level = IMCTool.InputLevels[measurement.Level].ToString(CultureInfo.InvariantCulture);
        string statusFormatString = UITranslator.GetString(
          validation
            ? InspireStringEnums.InspireStringKeys.Feature_AutoReal_Status_Aided_Validation_Measurement_FormatString
            : InspireStringEnums.InspireStringKeys.Feature_AutoReal_Status_Aided_Measurement_FormatString);
        SetStatus(string.Format(CultureInfo.InvariantCulture, statusFormatString, level));

        // Start the measurement.
        if (validation)
        {
          AutoRealEarHelper.LogMessage(
            $"{nameof(IMCRemAidedOperation)}.{nameof(RunMeasurement)}: " +
            $"Starting the validation measurement run at {level} dB SPL (Loud).");
        }
        else
        {
          AutoRealEarHelper.LogMessage(
            $"{nameof(IMCRemAidedOperation)}.{nameof(RunMeasurement)}: " +
            $"Starting the measurement run at {level} dB SPL (Loud).");
        }

        measurement.Start();
      }

      // Waits without a timeout and returns only once the sub-operation's state handler signals a
      // finished state.
      MeasurementCompleteSignal.WaitOne();

      // Error passes the sub-operation's error up and Stopped stops this operation; any other
      // unfinished state just returns false.
      if (measurement.State != RemOperationState.Complete)
      {
        if (measurement.State == RemOperationState.Error)
        {
          SetError(measurement.Error);
        }
        else if (measurement.State == RemOperationState.Stopped)
        {
          SetStopped();
        }

        return false;
      }

      // Reported with the tool's side rather than a side taken from the measurement data.
      MeasurementComplete?.Invoke(this, IMCTool.Side, measurement.Level, validation);
      return true;
    }

    #endregion
  }
}
