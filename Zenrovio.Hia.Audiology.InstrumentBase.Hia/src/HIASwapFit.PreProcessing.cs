/*
 * Carries settings from a source instrument to a destination instrument during a swap fit.
 * LookupVCActionsInXML reads volume-control mapping attributes from a configuration file.
 * GetMemoryUsingGMRinEnvironment finds the first streaming memory.
 * DoSwapFitPreProcessingOnSourceInstrument changes only the source, clearing settings the
 * destination lacks. PerformImprovedSpeechIndicatorBasedModifications writes destination
 * indicators from the source or from a defaults instrument, and only when exactly one of the two
 * instruments supports multiple memories. It then always passes on to
 * HandleVCAndBalalancelIndicators. The methods share no fields and work only through the
 * instruments passed to them.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public partial class HIASwapFit : SwapFitBase
    {
        /// <summary>
        /// Gives back the three attribute values of the VCSource node that matches both types. A
        /// matching node with VCAction and SwitchMode must exist: if SelectSingleNode finds
        /// nothing, or either attribute is missing, the Value access throws NullReferenceException.
        /// </summary>
        private void LookupVCActionsInXML(string sourceVC, string destinationVC, out string vcAction, out string switchMode, out string identicalSetting)
        {
            var config = new XmlDocument();
            // The mapping file is loaded from disk again on each call, with no caching, so edits
            // to the file are picked up on the next lookup.
            config.Load(Path.Combine(SDKAppSettings.ConfigPath, "SwapFitMappings.xml"));
            // The destination type fills {0} and the source type fills {1}, the reverse of the
            // parameter order. For example, destination "A" and source "B" select
            // VCDestination[@Type='A']/VCSource[@Type='B'].
            var configNodeString = @"SwapFitMappings/VCDestinations/VCDestination[@Type='{0}']/VCSource[@Type='{1}']";
            var configNode = config.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, configNodeString, destinationVC, sourceVC));

            vcAction = configNode.Attributes["VCAction"].Value;
            switchMode = configNode.Attributes["SwitchMode"].Value;
            // IdenticalSetting is optional. When it is absent the caller gets an empty string, so
            // this out value is never null.
            if (configNode.Attributes["IdenticalSetting"] != null)
            {
                identicalSetting = configNode.Attributes["IdenticalSetting"].Value;
            }
            else
            {
                identicalSetting = "";
            }
        }

        /// <summary>
        /// Scans Memories in order and returns the MemoryIndex of the first memory whose
        /// environment is either streaming type. If memories 0 to 3 have only memory 2 set to
        /// MusicBluetoothStreaming, the result is 2. When no memory matches, the result is -1, so
        /// callers must check for it before using the value as an index.
        /// </summary>
        private int GetMemoryUsingGMRinEnvironment(IAudiologyInstrument ai)
        {
            var mem = ai.Memories.FirstOrDefault(m => m.MemoryEnvironment == MemoryEnvironment.MusicAudioStreaming ||
                                                        m.MemoryEnvironment == MemoryEnvironment.MusicBluetoothStreaming);

            if(mem != null)
            {
                return mem.MemoryIndex;
            }

            return -1;
        }
        /// <summary>
        /// Each block below runs only when the destination lacks a feature that the source has. The
        /// block then moves that source setting to a neutral position, so the source settings fit
        /// what the destination supports.
        /// </summary>
        private void DoSwapFitPreProcessingOnSourceInstrument(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var sourceInstrument = (IFittingMdaV1)aiSource.FittingMDA;

            //reset directionality to omnidirectional when the destination does not support directionality
            if(!aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.Directional) &&
                aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                // A memory whose environment is LatestDirectionalPreferenceMemory keeps its
                // directional position. Every other memory with a non-zero position is reset to 0.
                foreach(IMemory memory in aiSource.Memories)
                {
                    // This null check skips memories that have no Directionality adjustment. The
                    // cast below assumes the adjustment is an IPositionAdjustment.
                    if (memory.Adjustments["Directionality"] != null)
                    {
                        if(((IPositionAdjustment)memory.Adjustments["Directionality"]).Position != 0)
                        {
                            if(sourceInstrument.GetMemoryEnvironment(memory.MemoryIndex) != MemoryEnvironment.LatestDirectionalPreferenceMemory)
                            {
                                ((IPositionAdjustment)memory.Adjustments["Directionality"]).Position = 0;
                            }
                        }
                    }
                }
            }

            //reset dynamic directional switching thresholds when the destination does not support them
            if (aiDestination.Adjustments["DynDirSwitchingThresholds"] == null && aiSource.Adjustments["DynDirSwitchingThresholds"] != null)
            {

                //set to the middle position of the taper
                var maxPos = aiSource.Adjustments["DynDirSwitchingThresholds"].Taper.Count / 2;
                // maxPos comes from integer division, so a taper of 7 entries gives 3 and a taper
                // of 6 gives 3 as well. The position is written only when it differs from that
                // value.
                if (((IPositionAdjustment)aiSource.Adjustments["DynDirSwitchingThresholds"]).Position != maxPos)
                {
                    ((IPositionAdjustment)aiSource.Adjustments["DynDirSwitchingThresholds"]).Position = maxPos;
                    
                }
            }
            //reset wind noise and machine noise gain reduction in the source instrument
            //when the destination instrument does not support them
            if (aiDestination.Memories[0].Adjustments["WindNoiseGainReduction"] == null && aiSource.Memories[0].Adjustments["WindNoiseGainReduction"] != null)
            {
                // Support is judged from memory 0 alone. This loop casts each memory's adjustment
                // without a null check, so every source memory must have WindNoiseGainReduction
                // once memory 0 does. Memories in the LatestDirectionalPreferenceMemory
                // environment are left unchanged.
                foreach (IMemory memory in aiSource.Memories)
                {
                    if (((IPositionAdjustment) memory.Adjustments["WindNoiseGainReduction"]).Position != 0)
                    {
                        if (sourceInstrument.GetMemoryEnvironment(memory.MemoryIndex) != MemoryEnvironment.LatestDirectionalPreferenceMemory)
                        {
                            ((IPositionAdjustment) memory.Adjustments["WindNoiseGainReduction"]).Position = 0;
                        }
                    }
                }
            }
            
            // Works the same way as the wind-noise block: support is decided from memory 0, each
            // source memory must have the adjustment, and LatestDirectionalPreferenceMemory
            // memories keep their value.
            if (aiDestination.Memories[0].Adjustments["MachineNoiseGainReduction"] == null && aiSource.Memories[0].Adjustments["MachineNoiseGainReduction"] != null)
            {
                foreach (IMemory memory in aiSource.Memories)
                {
                    if (((IPositionAdjustment)memory.Adjustments["MachineNoiseGainReduction"]).Position != 0)
                    {
                        if (sourceInstrument.GetMemoryEnvironment(memory.MemoryIndex) != MemoryEnvironment.LatestDirectionalPreferenceMemory)
                        {                        
                            ((IPositionAdjustment)memory.Adjustments["MachineNoiseGainReduction"]).Position = 0;
                        }
                    }
                }
            }

            // Applies only when the source has exactly two memories and the destination has
            // exactly four base memories. In that case an IncludeLastMemoryInRotation position of
            // 1 is cleared to 0, and any other value is left alone.
            if (aiSource.Memories.Count == 2 && aiDestination.BaseMemories.Count() == 4)
            {
                if (aiSource.Adjustments["IncludeLastMemoryInRotation"] != null)
                {
                    if (((IPositionAdjustment)aiSource.Adjustments["IncludeLastMemoryInRotation"]).Position == 1)
                    {
                        ((IPositionAdjustment)aiSource.Adjustments["IncludeLastMemoryInRotation"]).Position = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The two branches exclude each other. In the first, only the destination supports
        /// MultiMemory; in the second, only the source does. When both or neither support it, no
        /// indicator is copied here and only the final VC and balance handling runs.
        /// </summary>
        private void PerformImprovedSpeechIndicatorBasedModifications(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefaults)
        {

            if (aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiMemory) &&//src non memory indicators to destination memory indicators
                !aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiMemory))
            {
                // If the source has no StreamBoostMemory indicator, the destination's stream-boost
                // memory indicators take Enable and Level from the defaults. If the source has
                // one, this is skipped, and the loop below fills those indicators from the source
                // instead.
                if (!aiSource.IndicatorMgr.Indicators.ContainsKey(IndicatorID.StreamBoostMemory))//use defaults for the stream boost memory indicators
                {
                    foreach (var i in GetTrulinkStreamBoostMemoryIndicators(aiDestination))
                    {
                        ((IPositionAdjustment) i.Enable).Position = ((IPositionAdjustment) aiDefaults.IndicatorMgr.Indicators[i.ID].Enable).Position;
                        ((IPositionAdjustment) i.Level).Position = ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[i.ID].Level).Position;
                    }
                }

                // Reads each source indicator and writes only to destination indicators. Source
                // keys that the destination lacks are dropped, except MusicT and
                // StreamBoostMemory.
                foreach (var ai in aiSource.IndicatorMgr.Indicators)
                {
                    {
                        // Leaves the destination's value in place for the keys listed in
                        // IsAnIndicatorThatIsSetToDefaultForAccessory when the destination has
                        // PerPackageFittingEnabled.
                        if (IsAnIndicatorThatIsSetToDefaultForAccessory(aiDestination, ai.Key))
                            continue;

                        // Balance and volume indicators are not carried over when only one of the
                        // two instruments is a DualInstrument.
                        if ((ai.Key.IsBalanceIndicator() || ai.Key.IsVolumeIndicator()) && (aiDestination.Has(AudiologyFeature.DualInstrument) !=
                            aiSource.Has(AudiologyFeature.DualInstrument)))
                        {
                            continue;
                        }
                        if (!aiDestination.IndicatorMgr.Indicators.ContainsKey(ai.Key))
                        {
                            // MusicT is spread over the destination's PhoneMemory1 to PhoneMemory4
                            // indicators. Entry i of indicatorIds is paired with
                            // aiDestination.Memories[i], so memory i must exist whenever its
                            // PhoneMemory indicator does.
                            if (ai.Key == IndicatorID.MusicT)//Destination doesn't support this indicator. Apply its settings per memory, using TEL settings for telephone memories
                            {
                                var indicatorIds = new[] { IndicatorID.PhoneMemory1, IndicatorID.PhoneMemory2, IndicatorID.PhoneMemory3, IndicatorID.PhoneMemory4 };
                                // When the source has no Telephone indicator, FirstOrDefault
                                // returns a default pair whose Value is null. The null check below
                                // then sends those memories down the MusicT path.
                                var telIndicator = aiSource.IndicatorMgr.Indicators.FirstOrDefault(r => r.Key == IndicatorID.Telephone).Value;
                                for (int i = 0; i < indicatorIds.Length; i++)
                                {
                                    // Memories that are disabled, or that have no PhoneMemory
                                    // indicator, are skipped. Because of the short-circuit,
                                    // Memories[i] is only read when the indicator exists.
                                    if (aiDestination.IndicatorMgr.Indicators.ContainsKey(indicatorIds[i]) && aiDestination.Memories[i].Enabled)
                                    {
                                        var tempIndicator = aiDestination.IndicatorMgr.Indicators[indicatorIds[i]];
                                        ((IPositionAdjustment) tempIndicator.Enable).Position = ((IPositionAdjustment) ai.Value.Enable).Position;

                                        // Telephone memories take Frequency and Level from the
                                        // source Telephone indicator. Alert also comes from the
                                        // Telephone indicator, but falls back to the MusicT Alert
                                        // when the Telephone Alert is null.
                                        if (aiDestination.Memories[i].MemoryEnvironment.IsAnyTypeOfTelephone() && telIndicator != null)
                                        {
                                            ((IPositionAdjustment) tempIndicator.Frequency).Position = ((IPositionAdjustment) telIndicator.Frequency).Position;
                                            ((IPositionAdjustment) tempIndicator.Level).Position = ((IPositionAdjustment) telIndicator.Level).Position;
                                            ((IPositionAdjustment)tempIndicator.Alert).Position = ((IPositionAdjustment)telIndicator.Alert)?.Position ?? ((IPositionAdjustment)ai.Value.Alert).Position;
                                        }
                                        else
                                        {
                                            ((IPositionAdjustment) tempIndicator.Frequency).Position = ((IPositionAdjustment) ai.Value.Frequency).Position;
                                            ((IPositionAdjustment) tempIndicator.Level).Position = ai.Value.IsVoice ? ai.Value.Level.Taper.FindPositionForValue(70) : ((IPositionAdjustment) ai.Value.Level).Position;
                                            // Non-telephone memories copy MusicT. A voice-type
                                            // MusicT level is replaced by the taper position that
                                            // FindPositionForValue returns for 70, instead of the
                                            // source position.
                                            if (ai.Value.Alert != null)
                                            {
                                                ((IPositionAdjustment) tempIndicator.Alert).Position = ((IPositionAdjustment) ai.Value.Alert).Position;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (ai.Key == IndicatorID.StreamBoostMemory)//setup the existing StreamBoostMemory indicators
                            {
                                // The source StreamBoostMemory Enable and Level are copied into
                                // every stream-boost memory indicator of the destination.
                                foreach (var i in GetTrulinkStreamBoostMemoryIndicators(aiDestination))
                                {
                                    ((IPositionAdjustment)i.Enable).Position = ((IPositionAdjustment)ai.Value.Enable).Position;
                                    ((IPositionAdjustment)i.Level).Position = ((IPositionAdjustment)ai.Value.Level).Position;
                                }
                            }
                        }
                        else
                        {
                            ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[ai.Key].Enable).Position = ((IPositionAdjustment)ai.Value.Enable).Position;
                            ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[ai.Key].Frequency).Position = ((IPositionAdjustment)ai.Value.Frequency).Position;
                            // For a matching key, Enable and Frequency are copied as they are. For
                            // Level, a chimes TelCoil destination takes the default level, a voice
                            // destination takes the default level, and all other destinations take
                            // the source level.
                            if(ai.Key == IndicatorID.TelCoil && aiDestination.IndicatorMgr.Indicators[ai.Key].IsChimes)
                            {
                                //chimes indicator does not support level adjustment, needs to be reset
                                ((IPositionAdjustment) aiDestination.IndicatorMgr.Indicators[ai.Key].Level).Position = ((IPositionAdjustment) aiDefaults.IndicatorMgr.Indicators[ai.Key].Level).Position;
                            }
                            else
                            {
                                ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[ai.Key].Level).Position = aiDestination.IndicatorMgr.Indicators[ai.Key].IsVoice ? ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[ai.Key].Level).Position : ((IPositionAdjustment)ai.Value.Level).Position;
                            }
						
                            // Only destinations with an Alert get it copied, and only when the
                            // source has an Alert too.
                            if (aiDestination.IndicatorMgr.Indicators[ai.Key].Alert != null && ai.Value.Alert != null)
                            {
                                ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[ai.Key].Alert).Position = ((IPositionAdjustment)ai.Value.Alert).Position;
                            }
                        }
                    }
                }
            }
            else if (!aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiMemory) &&//src memory indicators to destination non memory indicators
                     aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiMemory))
            {
                // The second branch works the other way round. It walks the destination's
                // indicators and skips any that are not available.
                foreach (var ai in aiDestination.IndicatorMgr.Indicators)
                {
                    if (!ai.Value.IsIndicatorAvailable)
                        continue;

                    // As in the first branch, balance and volume indicators are skipped when the
                    // DualInstrument support differs.
                    if ((ai.Key.IsBalanceIndicator() || ai.Key.IsVolumeIndicator()) && (aiDestination.Has(AudiologyFeature.DualInstrument) != aiSource.Has(AudiologyFeature.DualInstrument)))
                        continue;

                    if (!aiSource.IndicatorMgr.Indicators.ContainsKey(ai.Key))
                    {
                        // A destination MusicT with no source counterpart is built from the
                        // source's per-memory phone indicators. Those for telephone memories set
                        // the Telephone indicator, and the rest set MusicT.
                        if (ai.Key == IndicatorID.MusicT)//destination device does not support memory control. iterate through the source memory indexes
                        {
                            // Collects the indexes of all source memories whose environment is any
                            // type of telephone.
                            var gsmMemoryIndexes = aiSource.Memories.Where(x => x.MemoryEnvironment.IsAnyTypeOfTelephone()).Select(x => x.MemoryIndex).ToList();
                            var sourceMemoryIndicators = new List<IIndicator>();
                            foreach (var index in gsmMemoryIndexes)
                            {
                                // Turns a memory index into an indicator ID by offset: index 2
                                // gives the ID two past PhoneMemory1. The source must hold that
                                // key, or the dictionary lookup throws KeyNotFoundException.
                                sourceMemoryIndicators.Add(aiSource.IndicatorMgr.Indicators[(IndicatorID)(index + (int)IndicatorID.PhoneMemory1)]);//memory index to indicator id
                            }

                            // The Telephone indicator is enabled if any collected indicator is
                            // enabled. Its frequency always comes from the defaults. Its level
                            // comes from the defaults when all collected indicators are voice, and
                            // otherwise from the first one. The destination must have a Telephone
                            // indicator.
                            if (sourceMemoryIndicators.Count > 0)
                            {
                                ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[IndicatorID.Telephone].Enable).Position = sourceMemoryIndicators.Any(x => ((IPositionAdjustment)x.Enable).Position == 1) ? 1 : 0;
                                ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[IndicatorID.Telephone].Frequency).Position = ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[IndicatorID.Telephone].Frequency).Position;
                                ((IPositionAdjustment)aiDestination.IndicatorMgr.Indicators[IndicatorID.Telephone].Level).Position = sourceMemoryIndicators.All(x => x.IsVoice) ? ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[IndicatorID.Telephone].Level).Position : ((IPositionAdjustment)sourceMemoryIndicators[0].Level).Position;
                            }

                            // Keeps the enabled PhoneMemory1 to PhoneMemory4 indicators and
                            // removes those already taken for telephone memories. What is left
                            // describes the non-telephone memories.
                            var genericTelcoilIndicators = aiSource.IndicatorMgr.Indicators.Where(r => ((IPositionAdjustment)r.Value.Enable).Position == 1 && (r.Key == IndicatorID.PhoneMemory1
                                            || r.Key == IndicatorID.PhoneMemory2 || r.Key == IndicatorID.PhoneMemory3 || r.Key == IndicatorID.PhoneMemory4)).Select(x => x.Value).Except(sourceMemoryIndicators).ToList();

                            // Every entry passed the Enable == 1 filter, so Enable is always set
                            // to 1 whenever this list is non-empty.
                            if (genericTelcoilIndicators.Count > 0)
                            {
                                ((IPositionAdjustment)ai.Value.Enable).Position = genericTelcoilIndicators.Any(x => ((IPositionAdjustment)x.Enable).Position == 1) ? 1 : 0;
                                // When all are voice, the frequency is the fixed position 5. When
                                // all are tones, it is their shared frequency, or 3 if they
                                // differ: frequencies 2 and 2 give 2, while 2 and 4 give 3.
                                if (genericTelcoilIndicators.All(x => x.IsVoice))
                                {
                                    ((IPositionAdjustment)ai.Value.Frequency).Position = 5;
                                }
                                else if (genericTelcoilIndicators.All(x => !x.IsVoice))
                                {
                                    ((IPositionAdjustment)ai.Value.Frequency).Position = genericTelcoilIndicators.All(x => ((IPositionAdjustment)x.Frequency).Position == ((IPositionAdjustment)genericTelcoilIndicators[0].Frequency).Position) ? ((IPositionAdjustment)genericTelcoilIndicators[0].Frequency).Position : 3;
                                }
                                //voice and tone indicators are mixed, use the default frequency
                                else
                                {
                                    ((IPositionAdjustment)ai.Value.Frequency).Position = ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[IndicatorID.MusicT].Frequency).Position;
                                }
                                ((IPositionAdjustment)ai.Value.Level).Position = ai.Value.IsVoice ? ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[IndicatorID.MusicT].Level).Position : ((IPositionAdjustment)genericTelcoilIndicators[0].Level).Position;

                                // Alert is on if any remaining indicator has its Alert on. Each
                                // indicator's Alert is cast without a null check, so all of them
                                // must have one.
                                if (ai.Value.Alert != null)
                                {
                                    ((IPositionAdjustment)ai.Value.Alert).Position = genericTelcoilIndicators.Any(x => ((IPositionAdjustment)x.Alert).Position == 1) ? 1 : 0;
                                }
                            }
                        }
                        else if (ai.Key == IndicatorID.StreamBoostMemory)
                        {
                            ((IPositionAdjustment)ai.Value.Enable).Position = 1;
                            // StreamBoostMemory is always enabled. Its level comes from the first
                            // enabled stream-boost memory indicator of the source, or from the
                            // defaults when none is enabled.
                            var tstrMemory = GetTrulinkStreamBoostMemoryIndicators(aiSource).FirstOrDefault(x => ((IPositionAdjustment)x.Enable).Position == 1);
                            ((IPositionAdjustment)ai.Value.Level).Position = (tstrMemory != null) ? ((IPositionAdjustment)tstrMemory.Level).Position : ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[ai.Key].Level).Position;
                        }
                        else if (ai.Key != IndicatorID.Telephone)//All other indicator values are copied from defaults  
                        {
                            // Other keys with no source counterpart are reset fully from the
                            // defaults. A Telephone indicator with no counterpart is left
                            // untouched here.
                            var defaultIndicator = aiDefaults.IndicatorMgr.Indicators[ai.Key];
                            ((IPositionAdjustment)ai.Value.Enable).Position = ((IPositionAdjustment)defaultIndicator.Enable).Position;
                            ((IPositionAdjustment)ai.Value.Frequency).Position = ((IPositionAdjustment)defaultIndicator.Frequency).Position;
                            ((IPositionAdjustment)ai.Value.Level).Position = ((IPositionAdjustment)defaultIndicator.Level).Position;
                            if (ai.Value.Alert != null)
                            {
                                ((IPositionAdjustment)ai.Value.Alert).Position = ((IPositionAdjustment)defaultIndicator.Alert).Position;
                            }
                        }
                    }
                    else
                    {
                        ((IPositionAdjustment)ai.Value.Enable).Position = ((IPositionAdjustment)aiSource.IndicatorMgr.Indicators[ai.Key].Enable).Position;
                        ((IPositionAdjustment)ai.Value.Frequency).Position = ((IPositionAdjustment)aiSource.IndicatorMgr.Indicators[ai.Key].Frequency).Position;
                        ((IPositionAdjustment)ai.Value.Level).Position = ai.Value.IsVoice ? ((IPositionAdjustment)aiDefaults.IndicatorMgr.Indicators[ai.Key].Level).Position : ((IPositionAdjustment)aiSource.IndicatorMgr.Indicators[ai.Key].Level).Position;
                        // For a shared key, Enable and Frequency are copied and Level follows the
                        // same voice rule as above. Alert is copied only when both indicators have
                        // one.
                        if (ai.Value.Alert != null && aiSource.IndicatorMgr.Indicators[ai.Key].Alert != null)
                        {
                            ((IPositionAdjustment)ai.Value.Alert).Position = ((IPositionAdjustment)aiSource.IndicatorMgr.Indicators[ai.Key].Alert).Position;
                        }
                    }
                }

            }
            // Runs after whichever branch was taken, and also when neither branch applied.
            HandleVCAndBalalancelIndicators(aiSource, aiDestination, aiDefaults);
        }

        /// <summary>
        /// Returns true only when the instrument has PerPackageFittingEnabled and the ID is a
        /// volume indicator, a memory indicator, DynamicRange, AppVolumeOnset or MusicT. Callers
        /// pass the destination and skip copying when the result is true, which leaves the
        /// destination's existing value in place.
        /// </summary>
        private static bool IsAnIndicatorThatIsSetToDefaultForAccessory(IAudiologyInstrument ai, IndicatorID indicatorId)
        {
            if (ai.Has(AudiologyFeature.PerPackageFittingEnabled))
            {
                if (indicatorId.IsVolumeIndicator() || indicatorId.IsMemoryIndicator() || indicatorId 
                    == IndicatorID.DynamicRange || indicatorId == IndicatorID.AppVolumeOnset ||
                     indicatorId == IndicatorID.MusicT)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
