using System.IO;
using System.Xml;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.HAFFU;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.InstrumentCommunications;


namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// Class inherited from Tatra1HearingAidFirmwareUpgrade, implements
    /// the firmware upgrade for Tatra2 platforms
    /// </summary>
    public class Tatra2HearingAidFirmwareUpgrade : Tatra1HearingAidFirmwareUpgrade
    {
        /// <summary>
        /// Shared by GetPlatformID and the product-update post-processing lookup, so changing it
        /// moves both together.
        /// </summary>
        private const int TATRA2PLATFORMID = 6;       // Platform ID for Tatra2

        public Tatra2HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer)
            : base(instrumentProgrammer)
        {    
        }

        /// <summary>
        /// Figure out which postprocessing file to use based on instrument platform and
        /// return the full path of the postprocessor file.
        /// </summary> 
        public override string GetFFUPostProcessingFilename()
        {
            // Get the program data units folder.
            string basePath = SDKAppSettings.GetProgramDataDataUnitsPath();

            // Compose the relative path
            string relativePath = @"FFU-Tatra2\Current\Tatra2FFUPostProcessor.xml";
            // Path.Combine adds the separator when basePath lacks a trailing one; the backslashes
            // in relativePath assume Windows paths.
            return Path.Combine(basePath, relativePath);
        }

        /// <summary>
        /// Get the information from the xml files which are specific for the instrument
        /// and target firmware.
        /// </summary>
        /// <param name="version">Current and target version of firmware to download to device</param>
        /// <param name="useSpecifiedTargetVersion">Is user specifying the target version
        /// that is specified in the update paths file</param>    
        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, AudiologyInstrumentConfig instConfig)
        {
            // Open the FFU Path Xml file for Tatra specific platforms.
            string xmlPath = @"FFU-Tatra2\Current\Tatra2FFUPaths.xml";
            // Only the Tatra2 paths file is chosen here; all other arguments pass unchanged to the
            // overload that takes the path. This path stays relative and is not combined with the
            // data units folder here.
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, xmlPath);
        }
        
        /// <summary>
        /// Load up the Product Update Definitions for the Instrument Categories we expect to have on a Tatra connected instruments.
        /// </summary>
        /// <param name="aiConfig">Audiology Config Settings for this instrument</param>
        /// <param name="def">Device Specific Definition</param>
        /// <param name="ai">Instrument that we are updating.</param>
        protected override void LoadProductUpdateDef(AudiologyInstrumentConfig aiConfig, PUInfoDef def, IAudiologyInstrument ai)
        {
            // Get the post-processing filename for Tatra2 platforms
            string postProcessingFile = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA2PLATFORMID);

            // This post-processing file comes from CommonFunctions by platform ID, separately from
            // GetFFUPostProcessingFilename.
            LoadProductUpdateDef(aiConfig, def, ai, postProcessingFile);
        }

        /// <summary>
        /// Returns the platform ID value 
        /// </summary>
        /// <returns></returns>
        protected override int GetPlatformID()
        {
            // Returns the same constant used for the post-processing lookup above.
            return TATRA2PLATFORMID;
        }
    }
}
