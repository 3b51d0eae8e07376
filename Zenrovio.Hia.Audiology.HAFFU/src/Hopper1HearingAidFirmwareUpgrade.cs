/*
 * Adapts the Faraday1 firmware upgrade to the Hopper1 platform by overriding where its XML
 * definitions come from, while the upgrade sequence itself is inherited. Each override supplies
 * either platform ID 11 or a Hopper1 file path and hands it to a base method or a CommonFunctions
 * helper.
 */
using System.IO;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    internal class Hopper1HearingAidFirmwareUpgrade : Faraday1HearingAidFirmwareUpgrade
    {
        /// <summary>
        /// Used by GetPlatformID and by both product-upgrade lookups, so all three refer to one
        /// platform.
        /// </summary>
        private const int HOPPER1PLATFORMID = 11;

        public Hopper1HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer) : base(instrumentProgrammer)
        {

        }

        public override string GetFFUPostProcessingFilename()
        {
            return Path.Combine(Zenrovio.Hia.Audiology.SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Hopper1\Current\Hopper1FFUPostProcessor.xml");
        }

        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, AudiologyInstrumentConfig instConfig)
        {
            // Forwards to the base overload that takes an explicit paths file, passing the Hopper1
            // one.
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, @"FFU-Hopper1\Current\Hopper1FFUPaths.xml");
        }

        public override string GetProductUpgradePostProcessingXMLstring(string upgradeID)
        {
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(HOPPER1PLATFORMID));
        }

        protected override int GetPlatformID()
        {
            return HOPPER1PLATFORMID;
        }

        protected override void LoadProductUpdateDef(AudiologyInstrumentConfig aiConfig, PUInfoDef def, IAudiologyInstrument ai)
        {
            // Resolves the same file that GetProductUpgradePostProcessingXMLstring reads for this
            // platform.
            string filename = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(HOPPER1PLATFORMID);
            
            base.LoadProductUpdateDef(aiConfig, def, ai, filename);
        }
    }
}
