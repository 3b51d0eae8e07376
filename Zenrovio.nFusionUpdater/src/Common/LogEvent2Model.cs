namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Model for the LogEvent2 Web Service Method
    /// </summary>
    public class LogEvent2Model {
        /// <summary>
        /// Filled positionally by LoggingServerInternetFacade with many adjacent strings, so a
        /// swapped argument still compiles. machineName comes before country and eventName here,
        /// unlike the property order.
        /// </summary>
        public LogEvent2Model(string clientId2, System.Guid? updateID, string machineName, string country, string eventName, string applicationName, string applicationVersion, string manufacturer, string targetAudience, string locale, string billToAccountNumber, string shipToAccountNumber, string oSVersion, byte sSBit) {
            // Values are stored as given, with no null or format checks despite the "Required"
            // notes below.
            ClientID2 = clientId2;
            UpdateID = updateID;
            MachineName = machineName;
            Country = country;
            EventName = eventName;
            ApplicationName = applicationName;
            ApplicationVersion = applicationVersion;
            Manufacturer = manufacturer;
            TargetAudience = targetAudience;
            Locale = locale;
            // The account-number parameters map to BillTo and ShipTo, and sSBit maps to
            // OSBitWidth. All properties are get-only, so an instance is fixed once constructed.
            BillTo = billToAccountNumber;
            ShipTo = shipToAccountNumber;
            OSVersion = oSVersion;
            OSBitWidth = sSBit;
        }
        /// <summary>
        /// Global Client ID. Required
        /// </summary>
        public string ClientID2 { get; }
        /// <summary>
        /// Globally-Unique Identifier. Required for download or install - but not always available.
        /// </summary>
        public System.Guid? UpdateID { get; }
        /// <summary>
        /// Update Event Name. Required
        /// </summary>
        public string EventName { get; }
        /// <summary>
        /// Name of the Application that is being updated. Required
        /// </summary>
        public string ApplicationName { get; }
        /// <summary>
        /// Update Version. Required for download or install - but not always available.
        /// </summary>
        public string ApplicationVersion { get; }
        /// <summary>
        /// Machine Name. Required.
        /// </summary>
        public string MachineName { get; }
        /// <summary>
        /// Country Code. 2-character ISO Code. Required.
        /// </summary>
        public string Country { get; }
        /// <summary>
        /// Target Audience. Required.
        /// </summary>
        public string TargetAudience { get; }
        /// <summary>
        /// Locale of the Updater / User Processing 
        /// </summary>
        public string Locale { get; }
        /// <summary>
        /// Manufacturer of the device/software being updated.
        /// </summary>
        public string Manufacturer { get; }
        /// <summary>
        /// Account of the customer the software is sold to.
        /// </summary>
        public string BillTo { get; }
        /// <summary>
        /// Account of the customer the devices or software is being sent to.
        /// </summary>
        public string ShipTo { get; }
        /// <summary>
        /// Version of the OS that the Updater is running on.
        /// </summary>
        public string OSVersion { get; }
        /// <summary>
        /// The bit width of the OS the updater is running on.
        /// </summary>
        public byte OSBitWidth { get; }
    }
}
