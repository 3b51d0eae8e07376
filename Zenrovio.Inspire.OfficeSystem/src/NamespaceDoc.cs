namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// Class that contains the namespace documentation for Zenrovio.Inspire.OfficeSystem.
    /// </summary>
    /// <summary xml:lang="en-us">
    /// Contains settings specific to an Office System environment.
    /// </summary>
    public class NamespaceDoc
    {

    }
}
