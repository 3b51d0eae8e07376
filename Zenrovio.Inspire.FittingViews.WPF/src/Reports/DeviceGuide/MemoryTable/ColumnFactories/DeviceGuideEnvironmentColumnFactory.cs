/*
 * Builds the environment text for one memory row of the device guide table. Offset environments
 * show "---". On 2.4 GHz wireless product families, custom and auto-streaming memories get fixed
 * wireless labels. On other instruments with the MemoryWirelessRemote feature, an auto-streaming
 * memory gets a label chosen by its environment. Everything else is looked up by environment name,
 * with a suffix for the star normal memory and one for E2EPhoneStreamingMode.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideEnvironmentColumnFactory : MemoryTableColumnFactory
    {
        /// <summary>
        /// Added to the lookup name only for the memory whose index equals the instrument's star
        /// normal memory index.
        /// </summary>
        private const string STAR_NORMAL_SUFFIX = "Star";

        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            if (memory.MemoryEnvironmentType.IsOffsetEnvironment())
            {
                return "---";
            }

            // A wireless-family memory that is neither custom nor auto-streaming leaves this block
            // and gets the general lookup below, because the else-if branch is never tried for
            // these families.
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
            {
                if (memory.IsCustomMemory)
                {
                    return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.MobileScreenWirelessMemoryColumnHeader);
                }
                else if (memory.IsAutoStreamingMemory)
                {
                    return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(AudiologyStringKeys.SelectableDisplayTerm_MemoryWirelessRemote);
                }
            }
            else if (ai.Has(AudiologyFeature.MemoryWirelessRemote) && memory.IsAutoStreamingMemory)
            {
                // An auto-streaming memory in any other environment falls through to the general
                // name lookup.
                if (memory.MemoryEnvironment == MemoryEnvironment.ZenrovioMedia)
                {
                    return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(AudiologyStringKeys.SelectableDisplayTerm_MemoryWirelessRemote);
                }
                else if (memory.MemoryEnvironment == MemoryEnvironment.WirelessRemote3)
                {
                    return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(AudiologyStringKeys.SelectableDisplayTerm_MemoryWirelessRemoteStreaming);
                }
            }

            // Example: if FindStarNormalMemoryIndex returns 0, the memory at index 0 is looked up
            // with the suffix "Star" and every other index with no suffix.
            var normalSuffix = ai.FindStarNormalMemoryIndex() == index ? STAR_NORMAL_SUFFIX : null;
             return GetStringForEnvironment(memory, normalSuffix);
        }


        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideEnvironmentColumnHeader);
        }

        private string GetStringForEnvironment(IMemory memory, string suffix = null, string productFamilyString = null)
        {
            string stringToUse = suffix;
            //Add support for E2E Streaming Option - unfortunately it doesn't match up 1-to-1 with environment, but just add to the string given
            //as an inverse suffix.
            if (memory.Adjustments["E2EPhoneStreamingMode"]?.Position == 1)
            {
                // A missing adjustment gives null, which is not equal to 1, so no suffix is added.
                // Concatenating onto a null suffix gives just "_Streaming", while the star memory
                // gets "Star_Streaming".
                stringToUse += "_Streaming";
            }

            var lookupString = Naming.GetEnviromentNameLookupString(memory.MemoryEnvironment, stringToUse, productFamilyString);
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetAudiologyString(lookupString); 
        }
    }
}
