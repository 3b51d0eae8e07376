namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// The swallowed exceptions Noah4Library logs. The logger takes the number as the stack frame
    /// it names, so each member is 1: the method that swallowed the exception.
    /// </summary>
    internal enum Noah4DebugMessageEnum
    {
        NoSetupDataFound = 1,
        FileNotFoundExceptionPrefXml = 1
    }
}
