namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    ///   The <c>Zenrovio.Inspire.OfficeSystem.Noah4</c> namespace.
    /// </summary>
    internal class NamespaceDoc
    {
        public NamespaceDoc()
        {
        }
    }
}
