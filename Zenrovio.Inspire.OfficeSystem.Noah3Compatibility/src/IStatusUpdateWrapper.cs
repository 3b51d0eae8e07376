/*
 * Action wrapper exposing a status update's identifiers, status, session date and XML document as
 * read-only properties.
 */
#region
using System;

using System.Xml;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public interface IStatusUpdateWrapper : IActionWrapper
    {
        string DatabaseID { get; }

        int TransactionID { get; }

        int TransactionItemID { get; }

        int StatusUpdateID { get; }

        UpdateStatus Status { get; }

        DateTime SessionDate { get; }

        XmlDocument Document { get; }
    }
}
