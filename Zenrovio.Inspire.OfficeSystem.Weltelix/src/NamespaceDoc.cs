/*
 * Declares the namespace with an empty class that has no members.
 */
namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    class NamespaceDoc
    {
    }
}
