using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This class handles the resolving of pre-defined binaural conflicts between the master and slave
    /// audiology instruments. Starting points for this class were MEDMAX's BinauralSynchronize class
    /// and the eventual desire for NAPA+ binaural communication.
    /// </summary>
    public class BinauralSynchronizer
    {
        /// <summary>
        /// Automatically resolves binaural conflicts regardless of master/slave.  Used only when wireless is
        /// in sync (StarInitialQuarterSuccessful is true).  This method will and should only manipulate adjustments that
        /// exist within the Star::Normal memory. 
        /// </summary>
        public static void ResolveConflictsAutomatically(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Only the data log setting and the loop indicator are handled here, both on the
            // Star::Normal side, as the summary requires.
            ResolveDataLogEnableDifferences(master, slave);
            ResolveLoopNormalIndicatorConflict(master, slave);
        }

        private static void ResolveLoopNormalIndicatorConflict(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            ProductFamily masterFamily = master.Definition.AudiologyInstrumentConfig.ProductFamily;
            ProductFamily slaveFamily = slave.Definition.AudiologyInstrumentConfig.ProductFamily;

            // Both devices must be Napa or newer and wireless; otherwise the loop indicator is
            // left untouched.
            if (!masterFamily.IsNapaOrNewer() || masterFamily.IsWiredProductFamily())
            {
                return;
            }

            if (!slaveFamily.IsNapaOrNewer() || slaveFamily.IsWiredProductFamily())
            {
                return;
            }

            //determine if loop normal memory exists in og device
            bool masterHasLoopMemory = master.GetAllMemories().FirstOrDefault(x => x.MemoryEnvironment == MemoryEnvironment.LoopA) != null;
            //determine if loop normal memory exists in regular device
            bool slaveHasLoopMemory = slave.GetAllMemories().FirstOrDefault(x => x.MemoryEnvironment == MemoryEnvironment.LoopA) != null;

            //if both devices support G1, or both do not support G1 then no conflict
            if (masterHasLoopMemory == slaveHasLoopMemory)
            {
                return;
            }

            IAudiologyInstrument ogDevice = masterHasLoopMemory ? master : slave;
            IAudiologyInstrument regularDevice = masterHasLoopMemory ? slave : master;

            //og device should have indicator, determine which indicator based on memory index
            var memoryIndex = ogDevice.GetAllMemories().FirstOrDefault(x => x.MemoryEnvironment == MemoryEnvironment.LoopA).MemoryIndex;

            IAdjustment indicator1 = ogDevice.IndicatorMgr.Indicators[IndicatorIDExtensions.FromMemoryIndex(memoryIndex)].Frequency;
            IAdjustment indicator2 = regularDevice.IndicatorMgr.Indicators[IndicatorIDExtensions.FromMemoryIndex(memoryIndex)].Frequency;

            if (indicator1.Value == indicator2.Value)
            {
                return;
            }

            // The device without the loop memory has its indicator refreshed as if it were in the
            // LoopA environment; values are never copied across. Indicators that do not support
            // this refresh are left alone.
            var positionBasedOnValue = indicator2 as IRefreshPositionBasedOnMemoryEnvironment;
            positionBasedOnValue?.RefreshBasedOnMemoryEnvironment(MemoryEnvironment.LoopA);
        }

        /// <summary>
        /// Attempts to automatically resolve any differences, if the differences are able to be resolved
        /// by MEDM.  The master determines what the positions should be set to.  Returns true if everything
        /// was resolved, false otherwise.  The caller will raise an exception if items could not be resolved.
        /// </summary>
        public static bool ResolveDifferences(IAudiologyInstrument master, IAudiologyInstrument slave, bool memoryIndicatorsOnly=false)
        {
            // This is a list of all (hopefully) differences we can possibly encounter, where we 
            // want to automatically resolve the differences.
            ResolveTinnitusMuteDifferences(master, slave);
            // The order matters: indicator resolution reads VoiceLanguage, and may disable Push to
            // Alert and fall detection as it finishes.
            ResolveIndicatorDifferences(master, slave, memoryIndicatorsOnly);
            ResolveVolumeResetOnMemoryChangeEnabledDifferences(master, slave);
            ResolveInitialFitLevelDifferences(master, slave);
            ResolveDataLogEnableDifferences(master, slave);
            // Always true; none of the resolve steps reports failure.
            return true;
        }

        private static void ResolveTinnitusMuteDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            E2ESynchronizer.ResolveAudioStreamingMicrophoneEnabledPerMemory(master, slave);
        }

        private static void ResolveInitialFitLevelDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            IFittingMdaV6 _masterFittingMda = master.FittingMDA as IFittingMdaV6;
            IFittingMdaV6 _slaveFittingMda = slave.FittingMDA as IFittingMdaV6;
            
            // double null check
            if (_masterFittingMda != null && _slaveFittingMda != null)
            {
                // If the master is using 'Off' initial fit level and the slave is not,
                // the master takes over the slave's initial fit level.
                if (_masterFittingMda.InitialFitExperienceLevel == InitialFitExperienceLevel.Off && _slaveFittingMda.InitialFitExperienceLevel != InitialFitExperienceLevel.Off)
                {
                    _masterFittingMda.InitialFitExperienceLevel = _slaveFittingMda.InitialFitExperienceLevel;
                }

                // The converse of the first if statement.  If the slave is Off and the master is not, the
                // slave takes over the master's initial fit level.
                if (_slaveFittingMda.InitialFitExperienceLevel == InitialFitExperienceLevel.Off && _masterFittingMda.InitialFitExperienceLevel != InitialFitExperienceLevel.Off)
                {
                    // If the master was Off, it already took the slave's level above, so this
                    // condition is false and the second copy is skipped.
                    _slaveFittingMda.InitialFitExperienceLevel = _masterFittingMda.InitialFitExperienceLevel;
                }
            }
        }

        private static void ResolveDataLogEnableDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            const string DataLogEnabled = "DataLogEnabled";

            // Both sides must have the adjustment; if either lacks it, the data log setting is
            // left unchanged.
            if (master.Adjustments[DataLogEnabled] == null || slave.Adjustments[DataLogEnabled] == null)
            {
                return;
            }

            IInstrumentAdjustment masterAdjustment = master.Adjustments[DataLogEnabled];
            IInstrumentAdjustment slaveAdjustment = slave.Adjustments[DataLogEnabled];

            // if we are not using cros at all and either side is at the data log disabled position (0), set both to it.
            // the position with data logging enabled could be 0 (not supported), 1 (enabled), or 2 (visual and sound indication)
            // We really cant sync these up, so we will just set them to the disabled position (0)
            if (master.CrosBiCrosDeviceType.IsNotPartOfCrosBiCrosSystem() && slave.CrosBiCrosDeviceType.IsNotPartOfCrosBiCrosSystem())
            {
                // Outside a CROS/BiCROS pair, disabled (0) on either side wins. Two different
                // enabled positions, such as 1 and 2, are both kept.
                if (masterAdjustment.Position == 0 || slaveAdjustment.Position == 0)
                {
                    masterAdjustment.Position = 0;
                    slaveAdjustment.Position = 0;
                }
            }
            else
            {
                // the slave is always the receiver so we want the master to either send his position or receive the slave's position
                if (master.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                {
                    slaveAdjustment.Position = masterAdjustment.Position;
                }
                else
                {
                    masterAdjustment.Position = slaveAdjustment.Position;
                }

            }
        }

        /// <summary>
        /// Determines if there are any differences between binaural instruments
        /// </summary>
        public static Dictionary<BinauralConflicts, List<string>> GetBinauralConflicts(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            var conflicts = new Dictionary<BinauralConflicts, List<string>>();

            var conflictingIndicatorAdjustments = new List<string>();
            // Only indicator conflicts are reported; an empty dictionary means no conflict was
            // found.
            if (IndicatorConflictExists(instrument1, instrument2, out conflictingIndicatorAdjustments))
            {
                conflicts[BinauralConflicts.Indicators] = conflictingIndicatorAdjustments;
            }

            return conflicts;
        }

        private static bool IndicatorConflictExists(IAudiologyInstrument master, IAudiologyInstrument slave, out List<string> adjustments)
        {
            var dict = GetIndicatorConflictsInternal(master, slave, out adjustments);
            return dict.Any();
        }

        public static Dictionary<IndicatorConflicts, List<IndicatorID>> GetIndicatorConflicts(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // The adjustment names are thrown away; callers of this method only need the
            // conflicting indicator IDs.
            var unusedAdjustmentNames = new List<string>();

            return GetIndicatorConflictsInternal(master, slave, out unusedAdjustmentNames);
        }

        private static Dictionary<IndicatorConflicts, List<IndicatorID>> GetIndicatorConflictsInternal(IAudiologyInstrument master, IAudiologyInstrument slave, out List<string> adjNames)
        {
            adjNames = new List<string>();

            // This method is called by multiple components, so instead of having one enum definition in each
            // particular component calling this method, we're using the enumerations within the class itself.
            var dict = new Dictionary<IndicatorConflicts, List<IndicatorID>>();

            // When either device lacks adaptive binaural indicators, an empty result is returned.
            if (master.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveBinauralIndicators) &&
                slave.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveBinauralIndicators))
            {
                #region in-situ indicators

                // Make sure the voice language is ok first.
                if (master.Adjustments["VoiceLanguage"] != null && slave.Adjustments["VoiceLanguage"] != null)
                {
                    if (master.Adjustments["VoiceLanguage"].Position != slave.Adjustments["VoiceLanguage"].Position)
                    {
                        var resolve = new List<IndicatorID>();
                        resolve.Add(IndicatorID.AllIndicators);
                        dict.Add(IndicatorConflicts.VoiceLanguage, resolve);
                        adjNames.Add("VoiceLanguage");
                    }
                }

                IndicatorManager masterInstrumentIndicatorManager = master.IndicatorMgr;
                IndicatorManager slaveInstrumentIndicatorManager = slave.IndicatorMgr;

                if (slaveInstrumentIndicatorManager.IndicatorLevelDependency.Position != masterInstrumentIndicatorManager.IndicatorLevelDependency.Position)
                {
                    var resolve = new List<IndicatorID>();
                    resolve.Add(IndicatorID.AllIndicators);
                    dict.Add(IndicatorConflicts.LevelDependancy, resolve);
                    adjNames.Add(masterInstrumentIndicatorManager.IndicatorLevelDependency.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                var stimulusConflicts = new List<IndicatorID>();
                var speechAlertToneConflicts = new List<IndicatorID>();

                bool enableMemoryIndicators = master.Has(AudiologyFeature.TargetProcessing) && slave.Has(AudiologyFeature.TargetProcessing);

                foreach (IndicatorID indicatorID in masterInstrumentIndicatorManager.Indicators.Keys)
                {
                    // only plug in/tcoil stimulus and speech alert tone conflicts exist if the slave has the indicator that the master has
                    if (slaveInstrumentIndicatorManager.Indicators.ContainsKey(indicatorID))
                    {
                        var masterIndicator = masterInstrumentIndicatorManager.Indicators[indicatorID];
                        var slaveIndicator = slaveInstrumentIndicatorManager.Indicators[indicatorID];

                        // only look for conflicts if both the master and the slave have this indicator available and enabled
                        if (masterIndicator.IsIndicatorAvailable && 
                            slaveIndicator.IsIndicatorAvailable && 
                            masterIndicator.Enable.Enabled &&
                            slaveIndicator.Enable.Enabled)
                        {
                            // Only the master is checked for wireless; the slave's wireless
                            // support is not tested.
                            if (DeviceIsWireless(master))
                            {
                                // For Memory5 and Memory6 under target processing, a different
                                // enable state is enough to flag a stimulus conflict. The continue
                                // skips the frequency check and the alert check for that
                                // indicator.
                                if (enableMemoryIndicators && IsTrulinkOrStreamBoostMemoryIndicator(indicatorID) &&
                                    slaveIndicator.Enable.Position != masterIndicator.Enable.Position)
                                {
                                    stimulusConflicts.Add(indicatorID);
                                    adjNames.Add(indicatorID.ToString() + masterIndicator.Frequency.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    continue;
                                }

                                // The values are compared after truncation to int, so fractional
                                // differences of less than 1 are not a conflict. For example,
                                // 1000.4 and 1000.9 match.
                                if (slaveIndicator.Frequency.Position != masterIndicator.Frequency.Position || (int)slaveIndicator.Frequency.Value != (int)masterIndicator.Frequency.Value)
                                {
                                    stimulusConflicts.Add(indicatorID);
                                    adjNames.Add(indicatorID.ToString() + masterIndicator.Frequency.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }

                            if (masterIndicator.Alert != null && 
                                slaveIndicator.Alert != null && 
                                slaveIndicator.Alert.Position != masterIndicator.Alert.Position)
                            {
                                speechAlertToneConflicts.Add(indicatorID);
                                adjNames.Add(indicatorID.ToString() + masterIndicator.Alert.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
                if (stimulusConflicts.Count > 0)
                {
                    dict.Add(IndicatorConflicts.Stimulus, stimulusConflicts);
                }
                if (speechAlertToneConflicts.Count > 0)
                {
                    dict.Add(IndicatorConflicts.SpeechAlertTone, speechAlertToneConflicts);
                }
                #endregion
            }

            return dict;
        }

        private static void ResolveIndicatorDifferences(IAudiologyInstrument master, IAudiologyInstrument slave, bool memoryIndicatorsOnly=false)
        {
            // The level dependency and VoiceLanguage are only synced here;
            // ResolveManualAlertUserControl and ResolveFallDetectionEnabled are not reached when
            // this returns early.
            if (!master.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveBinauralIndicators) ||
                !slave.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveBinauralIndicators))
            {
                return;
            }

            #region in situ indicators
            IndicatorManager masterInstrumentIndicatorManager = master.IndicatorMgr;
            IndicatorManager slaveInstrumentIndicatorManager = slave.IndicatorMgr;

            if (!memoryIndicatorsOnly && slaveInstrumentIndicatorManager.IndicatorLevelDependency.Position != masterInstrumentIndicatorManager.IndicatorLevelDependency.Position)
            {
                slaveInstrumentIndicatorManager.IndicatorLevelDependency.Position = masterInstrumentIndicatorManager.IndicatorLevelDependency.Position;
            }

            // Make sure the voice language is ok first.
            if (master.Adjustments["VoiceLanguage"] != null && slave.Adjustments["VoiceLanguage"] != null)
            {
                var masterVoiceLanguageAdjustment = master.Adjustments["VoiceLanguage"];
                var slaveVoiceLanguageAdjustment = slave.Adjustments["VoiceLanguage"];
                if (masterVoiceLanguageAdjustment.Position != slaveVoiceLanguageAdjustment.Position)
                {
                    // When the master's language value is in this list, it is replaced on the
                    // master itself by its counterpart from GetReplacementTaperPosition, when the
                    // master's taper has it, before being copied to the slave.
                    var nonTlomIntEnums = new List<double>
                    {
                        (double)InspireStringEnums.INDICATOR_LOC.NONE,
                        (double)InspireStringEnums.INDICATOR_LOC.LOMOK1,
                        (double)InspireStringEnums.INDICATOR_LOC.INKOLOM1,
                        (double)InspireStringEnums.INDICATOR_LOC.INKOLOM2,
                        (double)InspireStringEnums.INDICATOR_LOC.LOMOIN1,
                        (double)InspireStringEnums.INDICATOR_LOC.LOMOIN2,
                    };

                    var masterValue = masterVoiceLanguageAdjustment.Taper[masterVoiceLanguageAdjustment.Position];

                    if (nonTlomIntEnums.Contains(masterValue))
                    {
                        var replacement = GetReplacementTaperPosition(masterValue);

                        // IndexOf returns -1 when the replacement value is not in the master's
                        // taper.
                        var replacementIndex = masterVoiceLanguageAdjustment.Taper.IndexOf(replacement);
                        if (replacementIndex >= 0)
                        {
                            masterVoiceLanguageAdjustment.Position = replacementIndex;
                            masterValue = masterVoiceLanguageAdjustment.Taper[masterVoiceLanguageAdjustment.Position];
                        }
                    }

                    // The value is matched against the slave's own taper rather than copying a
                    // position, because the two tapers may list values in a different order.
                    var slaveIndex = slaveVoiceLanguageAdjustment.Taper.IndexOf(masterValue);
                    if (slaveIndex >= 0)
                    {
                        slaveVoiceLanguageAdjustment.Position = slaveIndex;
                    }
                }
            }

            IEnumerable<IndicatorID> indicatorIds;
            if (!memoryIndicatorsOnly)
            {
                var allIndicatorIds = masterInstrumentIndicatorManager.Indicators.Keys;
                indicatorIds = allIndicatorIds;
            }
            else
            {
                // memoryIndicatorsOnly restricts the loop to memory indicators and also skips the
                // level dependency sync above.
                indicatorIds = masterInstrumentIndicatorManager.MemoryIndicators;
            }
            var indic = indicatorIds;

            bool enableMemoryIndicators = master.Has(AudiologyFeature.TargetProcessing) && slave.Has(AudiologyFeature.TargetProcessing);
            foreach (IndicatorID indicatorID in indic)
            {
                // only resolve plug in/tcoil stimulus and speech alert tone conflicts if the slave has the indicator that the master has
                if (slaveInstrumentIndicatorManager.Indicators.ContainsKey(indicatorID))
                {
                    var masterIndicator = masterInstrumentIndicatorManager.Indicators[indicatorID];
                    var slaveIndicator = slaveInstrumentIndicatorManager.Indicators[indicatorID];

                    // When the enable state is copied for a Memory5 or Memory6 indicator, that
                    // indicator's frequency and alert are not synced in the same pass.
                    if( enableMemoryIndicators && IsTrulinkOrStreamBoostMemoryIndicator(indicatorID) &&
                        slaveIndicator.Enable.Position != masterIndicator.Enable.Position )
                    {
                        slaveIndicator.Enable.Position = masterIndicator.Enable.Position;
                    }
                    else
                    {
                        // A frequency position is copied only when both tapers have the same
                        // number of positions, so an index is never carried over to a differently
                        // sized range.
                        if (slaveIndicator.Frequency.Position != masterIndicator.Frequency.Position &&
                            slaveIndicator.Frequency.Positions.Count() == masterIndicator.Frequency.Positions.Count())
                        {
                            slaveIndicator.Frequency.Position = masterIndicator.Frequency.Position;
                        }

                        if (masterIndicator.Alert != null && 
                            slaveIndicator.Alert != null && 
                            slaveIndicator.Alert.Position != masterIndicator.Alert.Position)
                        {
                            slaveIndicator.Alert.Position = masterIndicator.Alert.Position;
                        }
                    }

                }
            }
            #endregion

            ResolveManualAlertUserControl(master, slave);
            ResolveFallDetectionEnabled(master, slave);
        }

        private static void ResolveManualAlertUserControl(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Only process Push to Alert changes when 'Off' is selected for Voice Language
            if (master.Adjustments["VoiceLanguage"]?.Position != 0)
                return;

            // Attempt to determine Push to Alert settings and disable on both master and slave instruments
            // if either are not 'Off'
            var extendedPressGestureAdjustmentMaster = master.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
            // When either side is set to manual alert, it is turned off separately on each side; a
            // side without the gesture adjustment is skipped.
            if (extendedPressGestureAdjustmentMaster != null && extendedPressGestureAdjustmentMaster.PositionAsUserControlFunction.IsManualAlert())
            {
                // Disable Push to Alert
                extendedPressGestureAdjustmentMaster.Position = 0;
            }

            var extendedPressGestureAdjustmentSlave = slave.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
            if (extendedPressGestureAdjustmentSlave != null && extendedPressGestureAdjustmentSlave.PositionAsUserControlFunction.IsManualAlert())
            {
                // Disable Push to Alert
                extendedPressGestureAdjustmentSlave.Position = 0;
            }
        }

        private static void ResolveFallDetectionEnabled(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // only deal with FDR changes when Voice Language is 'Off'
            // Alert selections are assumed always enabled for instruments with FDR
            // For voice language enabled, don't need to disable FDR.
            if (master.Adjustments["VoiceLanguage"]?.Position != 0)
                return;

            // Attempt to determine fall detection enabled on both master and slave instruments
            // and enable (turned off since voice language is off) if either are enabled
            var fallDetectionEnabledMaster = master.Adjustments["FallDetectionEnabled"];
            // Position 1 means enabled and is turned off; any other position is left as it is.
            if (fallDetectionEnabledMaster != null && fallDetectionEnabledMaster.Position == 1)
            {
                // Disable Fall Detection
                fallDetectionEnabledMaster.Position = 0;  
            }

            var fallDetectionEnabledSlave = slave.Adjustments["FallDetectionEnabled"];
            if (fallDetectionEnabledSlave != null && fallDetectionEnabledSlave.Position == 1)
            {
                // Disable Fall Detection
                fallDetectionEnabledSlave.Position = 0;
            }
        }

        private static double GetReplacementTaperPosition(double position)
        {
            // The value is truncated to int, and a value with no counterpart comes back unchanged.
            switch ((int)position)
            {
                case (int)InspireStringEnums.INDICATOR_LOC.NONE:
                    return (int)InspireStringEnums.INDICATOR_LOC.TLMC1;
                case (int)InspireStringEnums.INDICATOR_LOC.LOMOK1:
                    return (int)InspireStringEnums.INDICATOR_LOC.LOMOKS1;
                case (int)InspireStringEnums.INDICATOR_LOC.INKOLOM1:
                    return (int)InspireStringEnums.INDICATOR_LOC.INKOLOM1S;
                case (int)InspireStringEnums.INDICATOR_LOC.INKOLOM2:
                    return (int)InspireStringEnums.INDICATOR_LOC.INKOLOM2S;
                case (int)InspireStringEnums.INDICATOR_LOC.LOMOIN1:
                    return (int)InspireStringEnums.INDICATOR_LOC.LOMOIN1S;
                case (int)InspireStringEnums.INDICATOR_LOC.LOMOIN2:
                    return (int)InspireStringEnums.INDICATOR_LOC.LOMOIN2S;
            }

            return position;
        }

        private static void ResolveVolumeResetOnMemoryChangeEnabledDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            IInstrumentAdjustment m_adjustment = master.Adjustments["VolumeResetOnMemoryChangeEnabled"];
            IInstrumentAdjustment s_adjustment = slave.Adjustments["VolumeResetOnMemoryChangeEnabled"];
            bool hasMasterVolResetAdjustment = m_adjustment != null;
            bool hasSlaveVolResetAdjustment = s_adjustment != null;

            // When only one device has the volume reset adjustment, that one is set to 0, so both
            // sides behave as if it were disabled.
            if (hasMasterVolResetAdjustment != hasSlaveVolResetAdjustment)
            {
                if (hasMasterVolResetAdjustment)
                {
                    m_adjustment.Position = 0;
                }
                if (hasSlaveVolResetAdjustment)
                {
                    s_adjustment.Position = 0;
                }
            }
            else if (hasMasterVolResetAdjustment && hasSlaveVolResetAdjustment)
            {
                // If both devices have Volume reset at different positions, set both to have Volume reset.  This occurs in the scenario of a multi-mem device and a single-mem device
                if (m_adjustment.Position != s_adjustment.Position)
                {
                    m_adjustment.Position = 1;
                    s_adjustment.Position = 1;
                }
            }
        }

        private static bool DeviceIsWireless(IAudiologyInstrument instrument)
        {
            // Livio Lite families always count as not wireless, even when they support a duplex
            // transducer or StreamerPlus.
            if (instrument != null && 
                !instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily() &&
               ( instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.DuplexOutputTransducer ) ||
                 instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.StreamerPlus ) ) )
            {
                return true;
            }

            return false;
        }

        private static bool IsTrulinkOrStreamBoostMemoryIndicator( IndicatorID indicatorID )
        {
            return ( indicatorID == IndicatorID.Memory5 || indicatorID == IndicatorID.Memory6 );
        }

        #region Binaural related enumerations

        public enum BinauralConflicts
        {
            Indicators,
        }

        public enum IndicatorConflicts
        {
            VoiceLanguage,
            LevelDependancy,
            Stimulus,
            SpeechAlertTone,
            // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
            Gen2_169,
            Gen2_170,
            Gen8_38,
            GenNone_33
        }
        #endregion

    }
}
