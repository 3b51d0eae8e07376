/*
 * Connects to the measurement tool and prepares it. If Launch succeeds but leaves no server, the
 * launch fails with a critical error. Otherwise the startup sequence and an error-query prepare
 * command are sent, and the operation completes when the tool reports that it is ready to start.
 */
using System;
using Himsa.IMC2.DataDefinitions;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
  internal class IMCRemLaunchOperation : IMCRemOperation
  {
    public IMCRemLaunchOperation(IMCRemTool imcTool) : base(imcTool) {}

    public override RemOperationType Operation => RemOperationType.Launch;
    /// <summary>
    /// Passed to the tool's error processing in LockStateAndProcessErrors, so any tool error found
    /// during launch counts as critical.
    /// </summary>
    protected override bool AllErrorsAreCritical => true;

    protected override void OnIMCStart()
    {
      if (IMCTool.Launch())
      {
        if (IMCTool.IMCServer == null)
        {
          SetError(new RemToolError(RemToolErrorType.Critical, (Exception)null));
          AutoRealEarHelper.LogMessage($"{nameof(IMCRemLaunchOperation)}.{nameof(OnIMCStart)}: IMCServer is null!");
          return;
        }

        AutoRealEarHelper.LogMessage($"{nameof(IMCRemLaunchOperation)}.{nameof(OnIMCStart)}: Inspire is now connected to the measurement tool.");
        IMCTool.ExecuteCommand(IMCCommandEnum.CommandExecuteStartupSequence, 2);

        object result = new PrepareSystem { SubSystem = SubSystemPrepareSystem.SubSystemErrorQuery, UIStatus = ShowModePrepareSystem.GetErrorQueryInfo };
        IMCTool.ExecuteCommand(IMCCommandEnum.CommandPrepareSystem, 0, ref result);
      }
      else
      {
        // Launch returned false, so a critical error carrying the translated creation message is
        // recorded.
        string message = UITranslator.GetString(
          InspireStringEnums.InspireStringKeys.Feature_General_IMCRemTool_Error_Message_Creation);
        var error = new RemToolError(RemToolErrorType.Critical, message);
        SetError(error);
      }
    }

    public override void OnData(DataReady data)
    {
      if (data.Status == DataReadyType.DatatypeReadyToStart)
      {
        // End still checks tool errors and the status text before marking the launch complete.
        End(data.StatusText);
      }
    }
  }
}
