namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    /// <summary>
    /// Arguements that are passed when the PatientBase notifies a subscribed module of a notification
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseAPINotifyEventArgs : EventArgs
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="T:PatientBaseAPINotifyEventArgs"/> class.
        /// </summary>
        public PatientBaseAPINotifyEventArgs()
        {
        }
        
        /// <summary>
        /// Not set by RaiseEvent, so subscribers see zero unless another sender fills it in.
        /// </summary>
        public int ActionId { get; set; }
        
        public int ModuleId { get; set; }
        
        /// <summary>
        /// Gets or sets the notification.
        /// </summary>
        /// <value>The notification.</value>
        /// <!-- PatientBase -->
        public PatientBaseAPINotificationType Notification { get; set; }
              
        /// <summary>
        /// Gets or sets the session id.
        /// </summary>
        /// <value>The session id.</value>
        /// <!-- PatientBase -->
        public int SessionId { get; set; }
    }
}
