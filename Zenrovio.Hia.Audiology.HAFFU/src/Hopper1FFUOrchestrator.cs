/*
 * Specializes the Faraday1 upgrade orchestrator for Hopper1 by changing two inherited settings: it
 * skips four SDA bytes and names a Hopper1 pre-processor XML file.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Hopper1FFUOrchestrator : Faraday1FFUOrchestrator
    {
        public Hopper1FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface, HAFirmwareFieldUpgradeInfo upgradeInfo) : base(progressInterface, upgradeInfo)
        {
            // Assigned once the base constructor has returned, because C# runs base constructors
            // first.
            this.SDABytesToSkip = 4;
        } //New
        protected override string PreProcessorXmlFilePath
        {
            get
            {
                // Relative path, while the post-processor path is joined to the data units folder.
                return @"FFU-Hopper1\Current\Hopper1FFUPreProcessor.xml";
            }
        } //end property PreProcessorXmlFilePath
    } //end class Hopper1FFUOrchestrator
}
