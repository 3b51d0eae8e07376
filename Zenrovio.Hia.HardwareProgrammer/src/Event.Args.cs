using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    #region Custom BatteryLow EventArgs

    /// <summary>
    /// provides the Message for the BatteryLow Event
    /// </summary>
    public class BatteryLowEventArgs : EventArgs
    {
        /// <summary>
        /// The message is stored as given, and null is allowed.
        /// </summary>
        private string Message_;

        /// <summary>
        /// class constructor setting the battery low message
        /// </summary>
        /// <param name="Message"></param>
        public BatteryLowEventArgs(string Message)
        {
            Message_ = Message;
        }

        /// <summary>
        /// return the battery low message.
        /// </summary>
        public string Message
        {
            get
            {
                return Message_;
            }
        }
    }

    #endregion

    #region Custom ChannelError EventArgs

    /// <summary>
    /// Contains information detailing the nature of the Channel Error
    /// </summary>
    public class ChannelErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The message is stored as given and is not validated.
        /// </summary>
        private string Message_;

        /// <summary>
        /// class constructor setting the message for the channel error
        /// </summary>
        public ChannelErrorEventArgs(string Message)
        {
            Message_ = Message;
        }

        /// <summary>
        /// returns the message for the channel error
        /// </summary>
        public string Message
        {
            get
            {
                return Message_;
            }
        }
    }

    #endregion

    #region Custom PowerOff EventArgs

    /// <summary>
    /// provides the Message and Reason for the PowerOff Event
    /// </summary>
    public class PowerOffEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are set only in the constructor and are read-only afterwards.
        /// </summary>
        private string Message_;
        private PowerOffReason Reason_;

        /// <summary>
        /// class constructor setting the Message and Reason for the PowerOff action.
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="Reason"></param>
        public PowerOffEventArgs(string Message, PowerOffReason Reason)
        {
            Message_ = Message;
            Reason_ = Reason;
        }

        /// <summary>
        /// get the power off message.
        /// </summary>
        public string Message
        {
            get
            {
                return Message_;
            }
        }

        /// <summary>
        /// get the reason that Power has been cut off (due to swap or low battery).
        /// </summary>
        public PowerOffReason Reason
        {
            get
            {
                return Reason_;
            }
        }
    }

    #endregion

    #region Custom Error EventArgs

    /// <summary>
    /// Contains information detailing the nature of the Instruement Error
    /// </summary>
    public class SystemErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The message is stored unchanged.
        /// </summary>
        private string Message_;

        /// <summary>
        /// Class constructor setting the message for the system error
        /// </summary>
        public SystemErrorEventArgs(string Message)
        {
            Message_ = Message;
        }

        /// <summary>
        /// returns the message for the system error
        /// </summary>
        public string Message
        {
            get
            {
                return Message_;
            }
        }
    }

    #endregion
}
