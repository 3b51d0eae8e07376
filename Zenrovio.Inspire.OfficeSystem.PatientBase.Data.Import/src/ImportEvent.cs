/*
 * Stages reported through ImportProgressEventArgs: fetching each kind of data from the source,
 * importing each kind, then database optimization.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public enum ImportEvent
    {
        FetchUsers,
        FetchClients,
        FetchDatabaseSettings,
        FetchClientsRecent,
        FetchFittingPreferences,
        FetchFittingActions,
        /// <summary>
        /// ProHear32DataProvider.FetchData raises this stage before reading its customer list.
        /// </summary>
        FetchDataList,

        /// <summary>
        /// The import stages follow the fetch stages in the same order, with no counterpart for
        /// FetchDataList.
        /// </summary>
        ImportUsers,
        ImportClients,
        ImportDatabaseSettings,
        ImportClientsRecent,
        ImportFittingPreferences,
        ImportFittingActions,

        OptimizingDatabase,

        // Stages that Zenrovio.Inspire.OfficeSystem.PatientBase.UI's progress view names; this importer reports none of them.
        AdoptingEventClientAppPairs,
        MatchingPairs,
        CleaningUpData,
        AssigningEvents,
        SettingUpDefaultData,
        UpdatingMetaData
    }
}
