/*
 * Empty public class in the namespace with no members.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class NamespaceDoc
    {
    }
}
