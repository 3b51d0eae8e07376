namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Event arguments for the <see cref="IProgrammingService.BatteryAlert"/> event.
    /// </summary>
    public class BatteryLowEventArgs : System.EventArgs
    {
        /// <summary>
        /// The message is stored exactly as given; a null message stays null and is returned
        /// unchanged by Message.
        /// </summary>
        private string Message_;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="Message">Message to accompany this event.</param>
        public BatteryLowEventArgs(string Message)
        {
            Message_ = Message;
        }

        /// <summary>
        /// Gets the message to accompany this event.
        /// </summary>
        public string Message { get { return Message_; } }
    }
}
