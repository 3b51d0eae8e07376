/*
 * Lists the kinds of change or state that can be passed to external code through the PatientBase
 * API notification, with one member per event kind.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Notification type received by external code through API (IPatientBaseAPILogin implementation)
    /// </summary>
    public enum PatientBaseAPINotificationType
    {
        /// <summary>
        /// As the first member, None has the value 0, so it is the default for an unset value of
        /// this type.
        /// </summary>
        None,
        ActionAdded,
        ActionsAdded,
        ActionRemoved,
        ActionPurged,
        ActionRestored,
        ActionUpdated,
        UnboundActionAdded,
        UnboundActionRemoved,
        UnboundActionRestored,
        UnboundActionUpdated,
        SessionAdded,
        SessionRemoved,
        PatientUpdated,
        PatientAdded,
        PatientDeleted,
        EnableeTONADeclined,
        eTONADisabled,
        eTONAEnabled,
        LanguageChanged,
        PatientChanged,
        SafeToClose,
        StatusUpdateAdded,
        StatusUpdateUpdated,
        UserChanged,
        UserUpdated,
        RegionChanged,
        ModuleDisconnect,
        StateReestablished,
        MustDisconnect
    }
}
