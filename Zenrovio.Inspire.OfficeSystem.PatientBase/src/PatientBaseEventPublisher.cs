using System; 
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// PatientBase implementation of the IEventPublisher interface. This will simply take
    /// the patient base IPatientBaseEventPublisher events and transfer them to the current class
    /// and pass the sender to the implementation of the event publisher to refer
    /// back to the Publisher to query from
    /// </summary>
    public class PatientBaseEventPublisher : IEventPublisher
    {

        /// <summary>
        /// Constructor to create a representation of the IEventPublish class for the PatientBase Notifications
        /// </summary>
        /// <param name="patientBaseAPIEventPublisher">The NoteNotifications from the PatientBaseAPI</param>
        public PatientBaseEventPublisher(IPatientBaseEventPublisher patientBaseAPIEventPublisher)
        {
            // The subscription is never removed, so the API publisher keeps this wrapper alive as
            // long as the publisher itself lives.
            patientBaseAPIEventPublisher.Notify += new EventHandler(patientBaseAPIEventPublisher_Notify);
        }

        /// <summary>
        /// Notification Handler. registered as a listener for the patient base messages, will simply parse the 
        /// message and pass the source as this indicating the message is coming from the Publisher
        /// </summary>
        /// <param name="sender">The object that triggered the message</param>
        /// <param name="e">Event arguments that pertain to hte message</param>
        private void patientBaseAPIEventPublisher_Notify(object sender, EventArgs e)
        {
            // This wrapper is passed on as the sender, so handlers can query back through it
            // rather than the API object; with no subscribers the event is dropped.
            if (Notify != null)
                Notify(this, e);
        }

        /// <summary>
        /// Notify Event Handler functions identically to the PatientBase Interface Notification Handlers in 
        /// allowing registered delegates to recieve triggered notification messages.
        /// </summary>
        public event EventHandler Notify;
    }

}
