/*
 * Provides the shared base for measurement-tool operations, an exception for failed tool commands,
 * and a provider that finds installed tools. IMCRemOperation registers itself as the tool's
 * current operation when started. Subclasses send commands in OnIMCStart and finish from OnData
 * through End, which decides the final state under the tool's state lock. GetDataPoints turns one
 * sweep into frequency-to-level pairs. IMCRemToolProvider scans on a background thread and hands
 * the tools it builds to ScanComplete.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.Noah4;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
  #region Exceptions

  internal class IMCCommandResultException : Exception
  {
    // Public Properties

    public IMCCommandEnum Command { get; }
    public IMC2RetParam Result { get; }
    public ErrorInfo? ErrorInfo { get; }

    /// <summary>
    /// The error type and status text are added only when error details came with the result.
    /// </summary>
    public override string Message => ErrorInfo != null
      ? $"Error executing command {Command}.  Result: {Result}, Error Type: {ErrorInfo?.ErrorType}, Error Status: {ErrorInfo?.StatusText}"
      : $"Error executing command {Command}.  Result: {Result}";


    // Ctor

    public IMCCommandResultException(IMCCommandEnum command, IMC2RetParam result, ErrorInfo? errorInfo = null)
    {
      Command = command;
      Result = result;
      ErrorInfo = errorInfo;
    }
  }

  #endregion


  #region IMC Remoting Operation Classes

  internal abstract class IMCRemOperation : RemOperation
  {
    // Protected Properties

    protected abstract void OnIMCStart();
    protected IMCRemTool IMCTool { get; }
    protected virtual bool AllErrorsAreCritical => false;

    /// <summary>
    /// Marker level for missing data; points whose output equals it, or whose input equals it in
    /// gain mode, are left out of the result.
    /// </summary>
    private const decimal NotValidLevel = -32767m;

    /// <summary>
    /// Represents the count of the data points -- left and right.
    /// </summary>
    private GenericPair<int> _sampleNumber = new GenericPair<int>(0, 0);


    // Ctor

    public IMCRemOperation(IMCRemTool imcTool)
    {
      IMCTool = imcTool;
    }


    // Overridden Functions

    // OperationAbstract

    protected override void OnReset()
    {
      // Restarts the per-side sweep counts for the next run.
      _sampleNumber = new GenericPair<int>(0, 0);
      base.OnReset();
    }

    protected sealed override void OnStart()
    {
      // Registered before OnIMCStart sends any command.
      IMCTool.CurrentOperation = this;

      // Assume any exceptions occur before we receive a result.
      try
      {
        OnIMCStart();
      }
      catch (Exception)
      {
        AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(OnStart)}: Exception caught; processing errors.");
        // We want the original exception so we can log it.
        ProcessErrors();
        // Any tool error is recorded as this operation's error first, and then the exception is
        // rethrown with its stack intact.
        throw;
      }
    }


    // IMC

    public virtual void OnData(DataReady data)
    {
    }

    /// <summary>
    /// Decides the final state in a fixed order: a tool error wins, then a pending stop, then the
    /// tool's check of the status text. A failed check records the status text itself as the error.
    /// </summary>
    protected void End(string toolStatus, WaitHandle[] waitHandles = null)
    {
      LockStateAndProcessErrors(
        (error) =>
        {
          if (waitHandles != null && waitHandles.Length != 0)
          {
            // The result is ignored, so End carries on after 20 ms even if a handle is still
            // unset.
            WaitHandle.WaitAll(waitHandles, 20);
          }
          // Null and empty statuses are logged as <null> and <empty> so they can be told apart in
          // the log.
          string loggedStatus =
            toolStatus == null
              ? "<null>" : toolStatus == string.Empty
                ? "<empty>" : toolStatus;
          AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(End)}: Ended status = {loggedStatus}");
          if (error != null)
          {
            AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(End)}: {Operation} operation error.");
            SetError(error);
          }
          else if (State == RemOperationState.Stopping)
          {
            AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(End)}: {Operation} operation stopped.");
            SetStopped();
          }
          else if (IMCTool.ValidateEndedStatus(this, toolStatus))
          {
            AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(End)}: {Operation} operation succeeded.");
            SetComplete();
          }
          else
          {
            AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(End)}: {Operation} operation failed.");
            SetError(new RemToolError(toolStatus, null));
          }
        });
    }

    /// <summary>
    /// Records any pending tool error as this operation's error; with no error the state is left
    /// unchanged.
    /// </summary>
    public void ProcessErrors()
    {
      LockStateAndProcessErrors((error) =>
        {
          if (error != null)
          {
            SetError(error);
          }
        });
    }

    protected void LockStateAndProcessErrors(Action<RemToolError> criticalSection)
    {
      AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(LockStateAndProcessErrors)}: Waiting for operation state lock.");
      // Holding the tool's lock makes error collection and the resulting state change one step for
      // every holder of the same lock.
      lock (IMCTool.LockOperationStateChanges)
      {
        AutoRealEarHelper.LogMessage($"{nameof(IMCRemOperation)}.{nameof(LockStateAndProcessErrors)}: Processing errors.");
        // AllErrorsAreCritical is passed on, which is how the launch operation treats every tool
        // error as critical.
        var error = IMCTool.ProcessErrors(AllErrorsAreCritical);
        criticalSection(error);
      }
    }

    /// <summary>
    /// Builds frequency to level pairs from one sweep: gain is output minus input, otherwise output
    /// alone. Points with a bad status or invalid output, or with invalid input for gain, are left
    /// out, and a repeated frequency keeps the last value.
    /// </summary>
    public SortedList<int, double> GetDataPoints(DataReady dataReady, bool gainData)
    {
      var result = new SortedList<int, double>();
      var side = IMCTool.ConvertSide(dataReady.Side);

      var info = new StringBuilder(
        string.Format(CultureInfo.InvariantCulture, "SweepEnded {0,6} {1,3}: ", dataReady.Side, _sampleNumber[side]));
      // An explicit enumerator is used so the text can tell whether another point follows.
      IEnumerator<MeasurementPoint> points = dataReady.Data.GetEnumerator();
      bool hasPoint = points.MoveNext();
      while (hasPoint)
      {
        MeasurementPoint mpoint = points.Current;
        info.Append("[");
        // Points with a status other than OK add nothing to the result, even if their levels look
        // valid.
        if (mpoint.Status == TPointStatus.OK)
        {
          info.Append(string.Format(CultureInfo.InvariantCulture, "F: {0,5:D0}; ", mpoint.Frequency));
          if (mpoint.Output != NotValidLevel)
          {
            info.Append(string.Format(CultureInfo.InvariantCulture, "O: {0,5:F1}; ", mpoint.Output));
            if (gainData)
            {
              if (mpoint.Input != NotValidLevel)
              {
                // Example: output 72.5 and input 60.0 give a gain of 12.5 at that frequency; a
                // point with invalid input is dropped only in gain mode.
                result[mpoint.Frequency] = (double)mpoint.Output - (double)mpoint.Input;
              }
            }
            else
            {
              result[mpoint.Frequency] = (double)mpoint.Output;
            }
          }
          else
          {
            info.Append("O: XXXXX; ");
          }

          if (mpoint.Input != NotValidLevel)
          {
            info.Append(string.Format(CultureInfo.InvariantCulture, "I: {0,5:F1}; ", mpoint.Input));
          }
          else
          {
            info.Append("I: XXXXX; ");
          }
        }
        else
        {
          info.Append("### Abnormal Point Status ###");
        }

        hasPoint = points.MoveNext();
        info.Append(hasPoint ? "] -- " : "]");
      }

      // Counts sweeps per side since the last reset.
      _sampleNumber.SetValue(side, _sampleNumber[side] + 1);
      return result;
    }
  }

  internal class IMCRemToolProvider : IRemToolProvider
  {
    /// <summary>
    /// When true, modules that fail the official support check are still offered.
    /// </summary>
    private bool AllowUnsupported { get; }
    /// <summary>
    /// Holds a value while a scan runs; StartScan ignores calls until the scan thread clears it.
    /// </summary>
    private Thread _scanThread;
    private object _lockScanThread = new object();

    public IMCRemToolProvider(bool allowUnsupported = false)
    {
      AllowUnsupported = allowUnsupported;
    }

    public Action<IRemToolProvider, IEnumerable<RemTool>> ScanComplete { get; set; }

    /// <summary>
    /// Starts one background scan, and a call made while a scan is running does nothing.
    /// ScanComplete is raised on the scan thread, not on the caller's thread.
    /// </summary>
    public void StartScan()
    {
      lock (_lockScanThread)
      {
        if (_scanThread == null)
        {
          _scanThread = new Thread(() =>
            {
              var modules = new List<RemTool>();
              // Only modules with a server and support for protocol number 2 are considered. The
              // query is deferred and runs again for the log message below.
              var noah4Modules = Noah4Root.Instance.Noah4.Modules.Where(
                m => m.IMCServer != null && m.Protocols.Any(p => p.Number == 2));
              foreach (var module in noah4Modules)
              {
                if (AllowUnsupported || IMCRemTool.IsOfficiallySupported(module))
                {
                  IMCRemTool tool;
                  // The module name selects the tool class; names with no match are logged and
                  // skipped.
                  if (module.Name == "AvantREM")
                  {
                    tool = new AvantREMTool(module);
                  }
                  else if (module.Name == "MedRx Studio")
                  {
                    tool = new MedRxStudioTool(module);
                  }
                  else if (module.Name == "OTOsuite")
                  {
                    tool = new OTOSuiteRemTool(module);
                  }
                  else if (module.Name == "Maestro")
                  {
                    tool = new MaestroRemTool(module);
                  }
                  else if (module.Name == "IMC Client Compliance Tester Module")
                  {
                    tool = new IMCComplianceRemTool(module);
                  }
                  else
                  {
                    AutoRealEarHelper.LogMessage($"Module name not implemented; ignoring: {module.Name}");
                    continue;
                  }

                  modules.Add(tool);
                }
              }

              AutoRealEarHelper.LogMessage(noah4Modules.Any()
                ? $"The following IMC measurement software modules are installed on this machine: {string.Join(", ", noah4Modules.Select(m => m.Name).ToArray())}"
                : $"There are no IMC measurement software modules installed on this machine.");
              // Cleared before ScanComplete is raised, so the handler can start a new scan.
              _scanThread = null;
              ScanComplete?.Invoke(this, modules);
            });
          _scanThread.Start();
        }
      }
    }

    public void Stop()
    {
    }
  }

  #endregion
}
