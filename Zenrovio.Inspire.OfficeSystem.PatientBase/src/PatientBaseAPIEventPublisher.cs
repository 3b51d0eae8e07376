namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;

    /// <summary>
    /// Acts as the event publisher to allow the PatientBase to subscribe to events published by 
    /// the PatientBase and to allow the PatientBase to publish events and have them be subscribed to.
    /// This is a one time use object. Once the notification is sent it should be deleted.
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseAPIEventPublisher : Common.IPatientBaseEventPublisher
    {
        #region IPatientBaseEventPublisher Members
        /// <summary>
        /// Occurs when the PatientBase publishes a notification or notification needs to be sent.
        /// </summary>
        /// <!-- PatientBase -->
        public event EventHandler Notify;
        #endregion

        /// <summary>
        /// Raises the notify event causing the subscribed event handlers to be notified of the notification type.
        /// </summary>
        /// <param name="patientBaseAPINotificationType">The notification to be sent to the subscribed event handlers.</param>
        /// <!-- PatientBase -->
        public void RaiseEvent(PatientBaseAPINotificationType patientBaseAPINotificationType)
        {
            // The handler is checked and invoked in two reads of the field, so a subscriber
            // removed on another thread between them can leave a null to invoke.
            if (Notify != null)
            {
                // Only Notification is filled in; ActionId, ModuleId and SessionId stay zero in
                // the arguments raised here.
                Notify(this, new PatientBaseAPINotifyEventArgs() { Notification = patientBaseAPINotificationType });
            }
        }
    }
}
