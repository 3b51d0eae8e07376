/*
 * Forwards info, warning and error messages, each with an optional exception, to the logger that
 * BasicLogManager returns for the given type. PatientBaseLogging falls back to it when no external
 * logger is wired.
 */
using System;
using System.Data.SqlClient;
using Zenrovio.Framework.Logging;

namespace Zenrovio.PatientBase.Config
{
    internal class BasicLogWrapper
    {
        public static void Info(Type loggerType, string message, Exception ex = null)
        {
            BasicLogManager.GetLogger(loggerType).Info(message, ex);
        }
        public static void Warn(Type loggerType, string message, Exception ex = null)
        {
            BasicLogManager.GetLogger(loggerType).Warn(message, ex);
        }
        public static void Error(Type loggerType, string message, Exception ex = null)
        {
            BasicLogManager.GetLogger(loggerType).Error(message, ex);
        }
    }
}
