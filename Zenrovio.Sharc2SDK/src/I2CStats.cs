namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Wraps the Connection properties of a SURF device.  
    /// </summary>
    public class I2CStats
    {
        #region Constructor
        /// <summary>
        /// Internal use only.
        /// </summary>
        internal I2CStats()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Number of Bus Error Detected during attempted Transmission to the COM Receiver on the SURF.
        /// </summary>
        public ushort TransmitComBusErrors { get; set; }

        /// <summary>
        /// Number of Negative Acknowledgements (NAKs) from COM Receiver on the SURF.
        /// </summary>
        public ushort TransmitComBusNegativeAcknowledgements { get; set; }

        /// <summary>
        /// Number of Bus Error Detected during attempted Reception of Radio Link status
        /// </summary>
        public ushort ReceiveComBusErrors { get; set; }

        /// <summary>
        /// Number of Negative Acknowledgements (NAKs) from Radio Link Status Raster 
        /// </summary>
        public ushort ReceiveComBusNegativeAcknowledgements { get; set; }

        /// <summary>
        /// Not used. Returns count of zero.
        /// </summary>
        public ushort TransmitLqaBusErrors { get; set; }

        /// <summary>
        /// Not used. Returns count of zero.
        /// </summary>
        public ushort TransmitLqaBusNegativeAcknowledgements { get; set; }

        /// <summary>
        /// Not used. Returns count of zero.
        /// </summary>
        public ushort ReceiveLqaBusErrors { get; set; }

        /// <summary>
        /// Not used. Returns count of zero.
        /// </summary>
        public ushort ReceiveLqaBusNegativeAcknowledgements { get; set; }
        #endregion
    }
}
