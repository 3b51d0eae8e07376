namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Event arguments for the <see cref="IProgrammingService.PowerOff"/> event.
    /// </summary>
    public class PowerOffEventArgs : System.EventArgs
    {
        /// <summary>
        /// Both fields are set only in the constructor, so an instance never changes after it is
        /// raised.
        /// </summary>
        private string Message_;
        private PowerOffReason Reason_;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="Message">Message to accompany this event.</param>
        /// <param name="Reason">The reason the device is being powered off.</param>
        public PowerOffEventArgs(string Message, PowerOffReason Reason)
        {
            // Neither value is checked here; a null message or any PowerOffReason value is passed
            // through unchanged.
            Message_ = Message;
            Reason_ = Reason;        }

        /// <summary>
        /// Gets the message to accompany this event.
        /// </summary>
        public string Message { get { return Message_; } }

        /// <summary>
        /// Gets the reason the device is powering off.
        /// </summary>
        public PowerOffReason Reason { get { return Reason_; } }
    }
}
