namespace Zenrovio.Hia.Engineering.Firmware.Tatra1
{
    public partial class TatraREMDataManager
    {
        private REMCorrectionType m_REMCorrectionType;

        /// <summary>
        /// The kind of correction applied to REM measurements. This manager keeps the value for
        /// its callers; its RECD calculation does not depend on it.
        /// </summary>
        public REMCorrectionType REMCorrectionType
        {
            get { return this.m_REMCorrectionType; }
            set { this.m_REMCorrectionType = value; }
        }
    }
}
