/*
 * Builds the copy-fitting aspect used when a fitting moves to an instrument of an upgraded product
 * family. The source instrument is captured when the aspect is built, and the inner aspect runs
 * only if CommonFunctions judges the two product families an upgrade pair. Parameters come from
 * product-upgrade post-processing data that is looked up from the destination platform, the
 * families, the style and the matrix. Each parameter defined on the destination becomes a
 * memory-access memento, followed by the instrument/memory adjustment-sync cleanup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.CopyFittingAspects
{
    public static class ProductUpgradeAspect
    {
        public static CopyFittingMementoAspect GetProductUpgradeAspectFor(TatraInstrument instrument)
        {
            // The outer lazy aspect receives the source, so both the upgrade check and the
            // parameter lookup close over that specific source.
            return new LazyCopyFittingAspect(sourceInstrument => GetWorkingAspectFor(instrument, sourceInstrument));
        }

        private static bool IsProductUpgradeScenario(TatraInstrument destinationInstrument,
            IAudiologyInstrument sourceInstrument)
        {
            return CommonFunctions.CompareProductFamiliesForProductUpgrade(
                destinationInstrument.Definition.AudiologyInstrumentConfig.ProductFamily,
                sourceInstrument.Definition.AudiologyInstrumentConfig.ProductFamily);
        }

        private static CopyFittingMementoAspect GetWorkingAspectFor(TatraInstrument destinationInstrument,
            IAudiologyInstrument sourceInstrument)
        {
            // The condition takes no argument because the source is already captured; a null
            // source would throw NullReferenceException inside IsProductUpgradeScenario.
            return GetCoreAspect(destinationInstrument, sourceInstrument)
                .WithCleanup(HIACopyFittingMementoAspect.CleanupToSyncInstrumentAndMemoryAdjustmentsFor(destinationInstrument))
                .OnlyIf(() => IsProductUpgradeScenario(destinationInstrument, sourceInstrument));
        }

        private static CopyFittingMementoAspect GetCoreAspect(TatraInstrument destinationInstrument, IAudiologyInstrument sourceInstrument)
        {
            return new LazyCopyFittingAspect(() =>
            {
                // The same destination-definition filter as in the forced-compatibility path
                // applies, so parameters missing from the destination produce no memento.
                var aspects = GetParameters(destinationInstrument, sourceInstrument).Where(param =>
                        destinationInstrument.GetParamDefinition(
                            param.MemoryBlock,
                            param.ParameterState.ParamIdentifier,
                            param.ParameterState.ChannelIndex) != null)
                    .Select(param => new CommonMemoryAccessMemento(
                        destinationInstrument,
                        param.MemoryBlock,
                        param.ParameterState.ParamIdentifier,
                        param.ParameterState.ChannelIndex))
                    .ToArray();

                return new CompositeCopyFittingAspect(aspects);
            });
        }

        /// <summary>
        /// Only the product family ID comes from the source. Style, matrix and platform ID all come
        /// from the destination, and the platform ID selects the post-processing file.
        /// </summary>
        private static List<HIAParameterStateExtended> GetParameters(TatraInstrument destinationInstrument, IAudiologyInstrument sourceInstrument)
        {
            var destinationProductFamilyID = destinationInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID.ToString(CultureInfo.InvariantCulture);
            var sourceproductFamilyID = sourceInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID.ToString(CultureInfo.InvariantCulture);
            var styleAI = destinationInstrument.Definition.AudiologyInstrumentConfig.StyleID;
            var matrixAI = destinationInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
            var platformID = ((EngineeringInstrument)destinationInstrument).FirmwareData.FirmwareConfig.PlatformID;

            var items = new List<HIAParameterStateExtended>();

            var postProcessingFiles = new List<string>();
            // Both out arguments replace the initial lists. The returned file list is not used,
            // and items is whatever the lookup produced.
            CommonFunctions.TatraGetProductUpgradePostProcessingData("0", CommonFunctions.GetTatraProductUpgradePostProcessingFilename(platformID), "ProductFamilyUpgrade",
                sourceproductFamilyID, destinationProductFamilyID, styleAI, matrixAI, out items,
                out postProcessingFiles);

            return items;
        }
    }
}
