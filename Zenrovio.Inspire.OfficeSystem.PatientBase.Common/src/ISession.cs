using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A session (the actions of one time stamp) as a NOAH style module sees it.
    /// </summary>
    public interface ISession
    {
        IActions Actions { get; }

        DateTime ActionGroup { get; }

        bool IsSet();
    }
}
