namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
    /// <summary>
    /// The ProHearConfig structure is used to pass the Zenrovio Proprietary configuration values from the CS Layer to the
    /// OfficeSystem layer.
    /// </summary>
    public struct ProHearConfig
    {
        public string UserInitials;
        public string PatientFirstName;
        public string PatientLastName;
        public string PatientMiddleName;
        public string ProHearDbPath;
        public System.DateTime BirthDate;
        public string ClientID;

        public int ManufacturerCode;
        public int ModuleCode;
        /// <summary>
        /// -1 means no session to resume, as the root checks.
        /// </summary>
        public int SessionID;
    }
}
