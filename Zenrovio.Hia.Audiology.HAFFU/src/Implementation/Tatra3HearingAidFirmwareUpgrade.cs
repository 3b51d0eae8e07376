namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
    using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;
    using System.IO;
    using log4net;

    /// <summary>
    /// Implementation of Hearing Aid Field Firmware Upgrade for Tatra 3 hearing aids.
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.HAFFU.Implementation.Tatra1HearingAidFirmwareUpgrade" />
    internal class Tatra3HearingAidFirmwareUpgrade : Tatra1HearingAidFirmwareUpgrade
    {
        /// <summary>
        /// Passed to the shared Tatra helpers to select this platform's product and tier upgrade
        /// files, and also returned by GetPlatformID. Every use relies on this single constant.
        /// </summary>
        private const int TATRA3PLATFORMID = 7;

        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra3HearingAidFirmwareUpgrade));

        /// <summary>
        /// Initializes a new instance of the <see cref="Tatra3HearingAidFirmwareUpgrade"/> class.
        /// </summary>
        /// <param name="instrumentProgrammer">The instrument programmer.</param>
        public Tatra3HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer)
            : base(instrumentProgrammer)
        {
        }

        /// <summary>
        /// Gets the FFU post processing file name from the Hearing Instrument SDK settings.
        /// </summary>
        /// <returns></returns>
        public override string GetFFUPostProcessingFilename()
        {
            // Relative path under the data units folder, next to the paths file used by
            // LoadUpgradeInfoFromXML. The backslash separators tie it to Windows paths.
            return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra3\Current\Tatra3FFUPostProcessor.xml");
        }

        /// <summary>
        /// Loads the firmware's tags and properties from the given hardware info.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="useSpecifiedTargetVersion">if set to <c>true</c> [use specified target version].</param>
        /// <param name="timingOnly">if set to <c>true</c> [timing only].</param>
        /// <param name="instConfig">The instConfig.</param>
        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, AudiologyInstrumentConfig instConfig)
        {
            // Delegates to the overload that takes a paths file. Only the Tatra3 file name differs
            // from the shared behaviour.
            this.LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, @"FFU-Tatra3\Current\Tatra3FFUPaths.xml");
        }

        /// <summary>
        /// Gets the product upgrade post processing XML.
        /// </summary>
        /// <param name="upgradeID">The upgrade identifier.</param>
        /// <returns>
        /// Product upgrade post processing XML.
        /// </returns>
        public override string GetProductUpgradePostProcessingXMLstring(string upgradeID)
        {
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA3PLATFORMID));
        }

        /// <summary>
        /// Gets the tier upgrade post processing XML.
        /// </summary>
        /// <param name="upgradeID">The upgrade identifier.</param>
        /// <returns>
        /// Tier upgrade post processing XML.
        /// </returns>
        public override string GetTierUpgradePostProcessingXMLstring(string upgradeID)
        {
            // Uses the same helper as the product upgrade, fed the tier upgrade file instead, so
            // both files are read the same way.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTierUpgradeFilename(TATRA3PLATFORMID));
        }

        /// <summary>
        /// Loads the product update definition.
        /// </summary>
        /// <param name="aiConfig">The audiology instrument configuration.</param>
        /// <param name="def">The definition.</param>
        /// <param name="ai">The audiology instrument.</param>
        protected override void LoadProductUpdateDef(AudiologyInstrumentConfig aiConfig, PUInfoDef def, IAudiologyInstrument ai)
        {
            // This is the same file that GetProductUpgradePostProcessingXMLstring reads, so the
            // definition and the post-processing string come from one source.
            string path = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA3PLATFORMID);

            base.LoadProductUpdateDef(aiConfig, def, ai, path);
        }

        /// <summary>
        /// Gets the platform identifier.
        /// </summary>
        /// <returns>
        /// Platform identifier for the  instrument
        /// </returns>
        protected override int GetPlatformID()
        {
            return TATRA3PLATFORMID;
        }
    }
}
