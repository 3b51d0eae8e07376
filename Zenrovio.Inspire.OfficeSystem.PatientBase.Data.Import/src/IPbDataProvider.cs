/*
 * Data provider that also exposes settable lists of users, user conflicts, database settings,
 * recent-client records and fitting preferences alongside clients and actions.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbDataProvider : IDataProvider
    {
        List<IUserConflictData> UserConflicts { get; set; }

        List<IPbUser> Users { get; set; }

        List<IPbDatabaseSetting> DatabaseSettings { get; set; }

        List<IPbClientsRecent> ClientsRecents { get; set; }

        List<IPbFittingPreference> FittingPreferences { get; set; }
    }
}
