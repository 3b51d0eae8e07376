namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A notification of the patient database as the office system handles it: the API's notifications
    /// (PatientBaseAPINotificationType) map onto the members of the same name, and the office system root
    /// also handles the action, session and patient-switch notifications below.
    /// </summary>
    public enum PatientBaseNotificationType
    {
        ActionAdded,
        ActionsAdded,
        ActionRemoved,
        ActionPurged,
        ActionRestored,
        ActionUpdated,
        SessionAdded,
        SessionRemoved,
        PatientUpdated,
        PatientAdded,
        PatientDeleted,
        LanguageChanged,
        PatientChanged,
        SafeToClose,
        StatusUpdateAdd,
        StatusUpdateUpdate,
        UserChanged,
        UserUpdated,
        RegionChanged,
        ModuleDisconnect,
        ActionSaved,
        ActionInserted,
        ActionDeleted,
        ActionChanged,
        NoahSessionSaved,
        SwitchPatients,
        SwitchPatientsWithoutCheckingForEditWindow,
        SessionLocked,
        PatientModified,
        SessionChanged,
        SessionCreated
    }
}
