/*
 * Provides a translated generic communications error message and two exception handlers, one of
 * which also takes a message.
 */
using System;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface ISideErrorAndExceptionServices
    {
        string TranslatedGenericCommunicationsErrorMessage { get; }
        void HandleExceptionIfNeeded(string errorMsg, Exception exception);
        void HandleException(Exception ex);
    }
}
