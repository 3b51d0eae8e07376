/*
 * Payload for UnexpectedExceptionEaten. It pairs an exception that FeatureCommandExecutor did not
 * route to a side's error services with the proxy's unexpected-error message.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class UnexpectedExceptionEatenEventArgs : EventArgs
  {
    private Exception _Exception;
    private string _ErrorMessage;

    public UnexpectedExceptionEatenEventArgs(Exception exception, string errorMessage)
    {
      _Exception = exception;
      _ErrorMessage = errorMessage;
    }

    #region Properties
    public Exception Exception
    {
      get
      {
        return _Exception;
      }
    }

    public string ErrorMessage
    {
      get
      {
        return _ErrorMessage;
      }
    }

    #endregion Properties
  }
}
