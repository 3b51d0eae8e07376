namespace Zenrovio.Sharc2SDK
{
    using System;
    using System.Linq;

    /// <summary>
    /// Counters for link and command errors reported by the USB programmer layer. All counters are
    /// static, so every instance shares and resets the same totals.
    /// </summary>
    public class ErrorStats
    {
        #region Class Fields
        private const string m_myClassName = "ErrorStats";
        #endregion

        #region Enums
        // DO NOT change the enumeration values!
        // they are a contract on the USB Programmer layer, 
        // and must continue to be of these values!
        public enum ErrorType 
        { 
            NoError                 = 0x00, 
            NeedLinkReset           = 0x01,
            LinkLayerAckTimeout     = 0x02,
            AppResponseTimeout      = 0x03,
            CommandFailure          = 0x04,
            CommandIDMismatch       = 0x05,
            SurfXmitFailure         = 0x06,
            BrokenConnection        = 0x07,
            SomethingElse           = 0x08     // example: Under HW mode, DLL can't connect to HW
        }
        #endregion

        #region Class Properties
        private static string ClassName 
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Class Fields

        /// <summary>
        /// Counters are uint and wrap back to zero after uint.MaxValue increments without any error
        /// being raised.
        /// </summary>
        private static uint m_needLinkReset          = 0;
        private static uint m_linkLayerAckTimeout    = 0;
        private static uint m_appResponseTimeout     = 0;
        private static uint m_commandFailure         = 0;
        private static uint m_commandIDMismatch      = 0;
        private static uint m_surfXmitFailure        = 0;
        private static uint m_brokenConnection       = 0;
        /// <summary>
        /// Free-text description for errors that fit no counter; null means none has been set.
        /// </summary>
        private static string m_somethingElse        = null;
        #endregion

        public ErrorStats()
        {
        }

        #region Public Methods
        /// <summary>
        /// Clears the shared totals for every instance, not only this one, because the fields are
        /// static.
        /// </summary>
        public void Reset()
        {
            m_needLinkReset         = 0;
            m_linkLayerAckTimeout   = 0;
            m_appResponseTimeout    = 0;
            m_commandFailure        = 0;
            m_commandIDMismatch     = 0;
            m_surfXmitFailure       = 0;
            m_brokenConnection      = 0;
            m_somethingElse         = null;
        }

        /// <summary>
        /// Increments the error counters 
        /// </summary>
        /// <param name="etype">Type of the error.</param>
        public void Increment(ErrorType etype)
        {
            // NoError and SomethingElse fall through every branch and change no counter;
            // SomethingElse is reported through E_somethingElse instead.
            if (etype == ErrorType.NeedLinkReset)
            {
                // means we had a serial error or timeout; need a reset to resume comm
                m_needLinkReset++;
            }
            else if (etype == ErrorType.LinkLayerAckTimeout)
            {
                // means when we tried to send a packet to the PC, we never received
                // an acknowledge to our packet indicating that the PC received it
                m_linkLayerAckTimeout++;
            }
            else if (etype == ErrorType.AppResponseTimeout)
            {
                // means when we were waiting for a packet from the application, an
                // interval timer expired before we got the packet; we transmit a NAK
                // to indicate this condition (so that the SDK doesn't just sit & wait
                // for an eternity for a packet that may never come)
                m_appResponseTimeout++;
            }
            else if (etype == ErrorType.CommandFailure)
            {
                // means app response packet we received was not an OK packet,
                // such as a NAK ( for whatever reason the app didn't like our command) 
                m_commandFailure++;
            }
            else if (etype == ErrorType.CommandIDMismatch)
            {
                // means USB programmer commands and response didn't get handled
                // in 1:1 manner. This would be indication of transmit and receive 
                // stuff out of sync, which means we don't path unit testing.
                m_commandIDMismatch ++;
            }
            else if (etype == ErrorType.SurfXmitFailure)
            {
                // means the SURF didn't indicate it received our command packet,
                // and yet we didn't detect the PC not receiving the command packet
                // from our serial port. This should never happen, it implies that
                // what is going over the serial connection is being interpreted
                // differently between the USB Programmer (PC side) and the SURF.
                m_surfXmitFailure++;
            }
            else if (etype == ErrorType.BrokenConnection)
            {
                // means the app didn't respond to our heartbeat... normal operation.
                m_brokenConnection ++;
            }            
        }
        #endregion

        #region Class Properties

        // for extended status stuff
        public uint E_needLinkReset
        {
            get { return m_needLinkReset; }
        }

        public uint E_linkLayerAckTimeout
        {
            get { return m_linkLayerAckTimeout; }
        }

        public uint E_appResponseTimeout
        {
            get { return m_appResponseTimeout; }
        }

        public uint E_commandFailure
        {
            get { return m_commandFailure; }
        }

        public uint E_commandIDMismatch
        {
            get { return m_commandIDMismatch; }
        }

        public uint E_surfXmitFailure
        {
            get { return m_surfXmitFailure; }
        }

        public uint E_brokenConnection
        {
            get { return m_brokenConnection; }
        }

        // for some nonspecific thingy like "Hey, can't connect to yourself."
        public string E_somethingElse
        {
            // Increment never sets this value; it is only written through this setter and cleared
            // by Reset.
            get { return m_somethingElse; }
            set { m_somethingElse = value; }
        }
        #endregion
    }         
}
