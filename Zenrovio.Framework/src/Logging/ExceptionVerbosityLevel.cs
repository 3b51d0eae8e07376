namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// How serious a swallowed exception is, for <see cref="BasicLogExtensions.SwallowedExceptionDebug"/>.
    /// </summary>
    public enum ExceptionVerbosityLevel
    {
        MinorException
    }
}
