/*
 * Measures the range that the combined loud/soft pushable adjustments can reach. It moves them to
 * each end of their taper, asks the acoustic model for output or gain curves, then rolls the
 * instrument back from an undo snapshot. The same partial class also fixes instruments, looks up
 * manufacturer data areas, reports calibration and compensation state, and applies manufacturing
 * and ship settings. When manufacturing settings are applied, parameters are serialized before and
 * after adjustment synchronization, and any changed values are logged as an XML diff. Private
 * parameter access must be enabled before either settings method runs, and the first enable also
 * loads the private parameters into the engineering instrument.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;

#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        /// <summary>
        /// Output variant without the max-output step: it fills the four curves with acoustic
        /// output and leaves the MaxOutput adjustments untouched.
        /// </summary>
        public override void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud)
        {
            GetPushableAdjustmentMinMaxRangeOutputOrGain(memoryIndex, channelIndexesUsedToMeasureSoft, channelIndexesUsedToMeasureLoud, maxCurveSoft, minCurveSoft, maxCurveLoud, minCurveLoud, true, false);
        }

        /// <summary>
        /// Get the min and max output curves
        /// </summary>
        /// <param name="memoryIndex">Memory that is being measured</param>
        /// <param name="channelIndexesUsedToMeasureSoft">Channel indexes to use when measuring soft output</param>
        /// <param name="channelIndexesUsedToMeasureLoud">Channel indexes to use when measuring loud output</param>
        /// <param name="maxCurveSoft">Curve to receive limits measured for soft output at max</param>
        /// <param name="minCurveSoft">Curve to receive limits measured for soft output at min</param>
        /// <param name="maxCurveLoud">Curve to receive limits measured for loud output at max</param>
        /// <param name="minCurveLoud">Curve to receive limits measured for loud output at min</param>
        /// <param name="useMaxOutputAdjustment"> true to use max output adjustment for the channels to make adjustment on</param>
        public override void GetPushableAdjustmentMinMaxRangeOutput(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud, bool useMaxOutputAdjustment)
        {
            // Same output measurement, but when the flag is true the MaxOutput adjustment of each
            // soft channel is also driven to its extremes alongside the soft position.
            GetPushableAdjustmentMinMaxRangeOutputOrGain(memoryIndex, channelIndexesUsedToMeasureSoft, channelIndexesUsedToMeasureLoud, maxCurveSoft, minCurveSoft, maxCurveLoud, minCurveLoud, true, useMaxOutputAdjustment);
        }

        /// <summary>
        /// Gain variant: identical adjustment sweeps, but each measurement calls GetAcousticGain
        /// instead of GetAcousticOutput, and MaxOutput is never touched.
        /// </summary>
        public override void GetPushableAdjustmentMinMaxRangeGain(int memoryIndex, int[] channelIndexesUsedToMeasureSoft, int[] channelIndexesUsedToMeasureLoud, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud)
        {
            GetPushableAdjustmentMinMaxRangeOutputOrGain(memoryIndex, channelIndexesUsedToMeasureSoft, channelIndexesUsedToMeasureLoud, maxCurveSoft, minCurveSoft, maxCurveLoud, minCurveLoud, false, false);
        }

        /// <summary>
        /// Takes four model readings in a fixed order: soft channels at position 0 fill
        /// maxCurveSoft, then soft at the last taper index fills minCurveSoft, then loud at
        /// position 0 fills maxCurveLoud, then loud at the last index fills minCurveLoud. Soft
        /// readings use Model.SoftInputLevel and loud readings use Model.LoudInputLevel. The
        /// instrument state captured at the start is deserialized back once all four curves are
        /// filled.
        /// </summary>
        private void GetPushableAdjustmentMinMaxRangeOutputOrGain(int memoryIndex, IEnumerable<int> channelIndexesUsedToMeasureSoftIter, IEnumerable<int> channelIndexesUsedToMeasureLoudIter, Curve maxCurveSoft, Curve minCurveSoft, Curve maxCurveLoud, Curve minCurveLoud, bool useOutput, bool useMaxOutputAdjustment)
        {
            IMemory memory = Memories[memoryIndex];
            int numChannels = memory.Channels.Count;
            List<int> channelIndexesUsedToMeasureSoft = channelIndexesUsedToMeasureSoftIter.ToList();
            List<int> channelIndexesUsedToMeasureLoud = channelIndexesUsedToMeasureLoudIter.ToList();
            // One flag per channel, so a channel that appears in both lists, or twice in one list,
            // is visited only once when event suppression is switched on and off. An index outside
            // 0..numChannels-1 throws here, before any model or adjustment state has been touched.
            bool[] uniqueChannelIndexes = new bool[numChannels];

            foreach (int i in channelIndexesUsedToMeasureSoft)
            {
                uniqueChannelIndexes[i] = true;
            }

            foreach (int i in channelIndexesUsedToMeasureLoud)
            {
                uniqueChannelIndexes[i] = true;
            }

            HIAModelAdapter modelAdapter = (HIAModelAdapter)Model.ModelAdapter;
            // The model change sequence is opened before the try block, so the outer finally
            // always closes it, and it also clears the suppression flag set on the next line.
            modelAdapter.ModelChangeSequenceStarting();
            TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(true);

            try
            {
                // Snapshot is taken before any position changes. Every position and MaxOutput
                // change made below is undone from this buffer after the last curve is read.
                byte[] beforeBuffer = ((IUndoItem)this).SerializeForUndo();

                for (int i = 0; i < numChannels; i++)
                {
                    if(uniqueChannelIndexes[i])
                    {
                        // Suppression covers only the GSoft and GLoud adjustments of the listed
                        // channels. A channel that lacks one of them is skipped through the null
                        // check instead of failing.
                        HIAAdjustmentBase adjGSoft = (HIAAdjustmentBase)memory.Channels[i].Adjustments["GSoft"];
                        if(null != adjGSoft)
                        {
                            adjGSoft.SuppressPositionChangeAttemptedEvent = true;
                        }
                        HIAAdjustmentBase adjGLoud = (HIAAdjustmentBase)memory.Channels[i].Adjustments["GLoud"];
                        if (null != adjGLoud)
                        {
                            adjGLoud.SuppressPositionChangeAttemptedEvent = true;
                        }
                    }
                }

                try
                {
                    // Position 0 of the combined adjustment is the state measured into
                    // maxCurveSoft.
                    foreach (int i in channelIndexesUsedToMeasureSoft)
                    {
                        LoudSoftPushableCombinedAdjustment loudSoftPushableCombinedAdj = (LoudSoftPushableCombinedAdjustment)memory.Channels[i].MultiAdjustments["LoudSoftPushableCombined"];
                        loudSoftPushableCombinedAdj.SoftPosition = 0;
                    }

                    // MaxOutput is driven to its maximum only for the soft-measured channels. It
                    // is left that way through the first soft reading and moved to its last taper
                    // index before the second.
                    if (useMaxOutputAdjustment)
                    {
                        foreach (int i in channelIndexesUsedToMeasureSoft)
                        {
                            HIAMaxOutputAdjustment maxOutputAdjustment = (HIAMaxOutputAdjustment)memory.Channels[i].Adjustments["MaxOutput"];
                            maxOutputAdjustment.SetToMax();
                        }
                    }

                    if (useOutput)
                    {
                        Model.GetAcousticOutput(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.SoftInputLevel, maxCurveSoft);
                    }
                    else
                    {
                        Model.GetAcousticGain(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.SoftInputLevel, maxCurveSoft);
                    }

                    // The last valid taper index is read from channel 0's GSoft and applied to
                    // every listed channel. For example, a taper of 41 entries gives position 40.
                    // The position variable is then reused for MaxOutput and GLoud.
                    int position = memory.Channels[0].Adjustments["GSoft"].Taper.Count - 1;

                    foreach (int i in channelIndexesUsedToMeasureSoft)
                    {
                        LoudSoftPushableCombinedAdjustment loudSoftPushableCombinedAdj = (LoudSoftPushableCombinedAdjustment)memory.Channels[i].MultiAdjustments["LoudSoftPushableCombined"];
                        loudSoftPushableCombinedAdj.SoftPosition = position;
                    }

                    if (useMaxOutputAdjustment)
                    {
                        // MaxOutput goes to the end of channel 0's MaxOutput taper, the opposite
                        // end from SetToMax above, before minCurveSoft is read.
                        position = memory.Channels[0].Adjustments["MaxOutput"].Taper.Count - 1;

                        foreach (int i in channelIndexesUsedToMeasureSoft)
                        {
                            HIAMaxOutputAdjustment maxOutputAdjustment = (HIAMaxOutputAdjustment)memory.Channels[i].Adjustments["MaxOutput"];
                            maxOutputAdjustment.Position = position;
                        }
                    }

                    if (useOutput)
                    {
                        Model.GetAcousticOutput(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.SoftInputLevel, minCurveSoft);
                    }
                    else
                    {
                        Model.GetAcousticGain(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.SoftInputLevel, minCurveSoft);
                    }

                    // The soft channels stay at their last-index position, and MaxOutput stays
                    // where it was moved, while both loud readings are taken. Nothing resets them
                    // until the undo snapshot is restored.
                    foreach (int i in channelIndexesUsedToMeasureLoud)
                    {
                        LoudSoftPushableCombinedAdjustment loudSoftPushableCombinedAdj = (LoudSoftPushableCombinedAdjustment)memory.Channels[i].MultiAdjustments["LoudSoftPushableCombined"];
                        loudSoftPushableCombinedAdj.LoudPosition = 0;
                    }

                    if (useOutput)
                    {
                        Model.GetAcousticOutput(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.LoudInputLevel, maxCurveLoud);
                    }
                    else
                    {
                        Model.GetAcousticGain(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.LoudInputLevel, maxCurveLoud);
                    }

                    // Same last-index rule as for soft, but taken from channel 0's GLoud taper
                    // length.
                    position = memory.Channels[0].Adjustments["GLoud"].Taper.Count - 1;

                    foreach (int i in channelIndexesUsedToMeasureLoud)
                    {
                        LoudSoftPushableCombinedAdjustment loudSoftPushableCombinedAdj = (LoudSoftPushableCombinedAdjustment)memory.Channels[i].MultiAdjustments["LoudSoftPushableCombined"];
                        loudSoftPushableCombinedAdj.LoudPosition = position;
                    }

                    if (useOutput)
                    {
                        Model.GetAcousticOutput(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.LoudInputLevel, minCurveLoud);
                    }
                    else
                    {
                        Model.GetAcousticGain(memoryIndex, ModelConsumerType.ADAPTIVE_FIT, Model.LoudInputLevel, minCurveLoud);
                    }

                    ((IUndoItem)this).DeserializeIntoForUndo(beforeBuffer);
                }
                finally
                {
                    // Runs even if a measurement throws. It clears suppression on exactly the
                    // channels flagged earlier, so each GSoft and GLoud adjustment goes back to
                    // raising position-change-attempted events.
                    for (int i = 0; i < numChannels; i++ )
                    {
                        if (uniqueChannelIndexes[i])
                        {
                            HIAAdjustmentBase adjGSoft = (HIAAdjustmentBase)memory.Channels[i].Adjustments["GSoft"];
                            if (null != adjGSoft)
                            {
                                adjGSoft.SuppressPositionChangeAttemptedEvent = false;
                            }
                            HIAAdjustmentBase adjGLoud = (HIAAdjustmentBase)memory.Channels[i].Adjustments["GLoud"];
                            if (null != adjGLoud)
                            {
                                adjGLoud.SuppressPositionChangeAttemptedEvent = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The sequence is finished first, and only then is the suppression of the
                // sequence-finished firing removed.
                modelAdapter.ModelChangeSequenceFinished();
                TrySetSuppressFiringAdjustmentPositionChangeSequenceFinished(false);
            }
        }

        /// <summary>
        /// Returns whatever HIAFixes reports as the latent flag for the display-settings corruption
        /// fix.
        /// </summary>
        public override bool FixAid()
        {
            return FixFitWithDisplaySettingsCorruption();
        }

        /// <summary>
        /// Fixes the AID when it is brought into fitting 
        /// </summary>
        /// <returns>The forced change, or ForcedChangeType.None</returns>
        public override ForcedChangeType FixAidWhenBroughtIntoFitting()
        {

            // Only the Opal product family group gets a forced change. Every other group returns
            // None with no changes made.
            if (Definition.AudiologyInstrumentConfig.ProductFamilyGroup == Zenrovio.Hia.Audiology.Definition.ProductFamilyGroup.Opal)
            {
                return CommonAdjustmentFunctions.OpalDenverFixAidWhenBroughtIntoFitting(this); 
            }
            return ForcedChangeType.None;
        }

        private bool FixFitWithDisplaySettingsCorruption()
        {
            bool isLatentFlagSet = HIAFixes.FixFitWithDisplaySettingsCorruption(this, m_log);
            return isLatentFlagSet;
        }

        public override IByteBuffer GetByteBufferForMda(AudiologyIdentityMdaType mdaType)
        {
            IMemoryBlockData mda;

            switch (mdaType)
            {
                // CreateOrFind returns the block, and creates one if the collection has none of
                // that type. The block is returned directly as the byte buffer.
                case AudiologyIdentityMdaType.SHIP_SETTINGS: mda = m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SHIP_SETTINGS); break;
                case AudiologyIdentityMdaType.MFG_SETTINGS: mda = m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MFG_SETTINGS); break;
                // Only the ship and manufacturing settings areas are supported. Any other MDA type
                // is rejected with an ArgumentException naming mdaType.
                default: throw new System.ArgumentException("Invalid MDA type specified", "mdaType");
            }

            return mda;
        }


        public override YesNoUnknown IsInstrumentCalibrated(CalibrationType calibrationType)
        {
            // A fresh calibration helper is built on every call around the engineering instrument.
            // Its answer is converted to the three-state YesNoUnknown result.
            HIACommonInstrumentCalibration calibration = new HIACommonInstrumentCalibration(m_engineeringInstrument);
            return calibration.DoesInstrumentHaveCalibrations(calibrationType).ToYesNoUnknown();
        }

        /// <summary>
        /// Determines if the hearing instrument has been compensated for the receiver.
        /// </summary>
        /// <exception cref="IO.Instrument.AudiologyException">Compensation Not Supported</exception>
        public override YesNoUnknown IsCompensated()
        {
            // Products without the compensation feature throw instead of answering. NOVA3 products
            // always report Unknown.
            if (!Definition.SupportsAudiologyFeature(AudiologyFeature.Compensation))
            {
                throw new AudiologyException("Compensation Not Supported.");
            }

            if (Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.NOVA3)
            {
                return YesNoUnknown.Unknown;
            }

            //if we don't have a memory with weighting table, report not compensated.
            if (!m_engineeringInstrument.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.GTARGET_MEMORY))
            {
                return YesNoUnknown.No;
            }

            // Reads the two enable parameters on channel 0 in order and stops at the first
            // non-zero one. Only a value of exactly 1 counts as Yes. For example, PA 0 and EW 1
            // gives Yes, PA 2 stops the loop and gives Unknown, and both 0 gives Unknown.
            double paramValue = 0;
            foreach (ParamIdentifier paramId in new[] { ParamIdentifier.LEVEL_PA_ENABLE_PARAM, ParamIdentifier.LEVEL_EW_ENABLE_PARAM })
            {
                paramValue = m_engineeringInstrument.GetInstrumentParameter(MemoryTypeID.GTARGET_MEMORY, paramId, 0);

                if (paramValue != 0) { break; }
            }

            if (paramValue != 1)
            {
                return YesNoUnknown.Unknown;
            }

            return YesNoUnknown.Yes;
        }

        private void SetCapSwitchToSweepVolumeTouchMemory()
        {
            // Positions 1 and 2 are written only when the circuit supports the cap switch volume
            // control feature. Otherwise the gesture adjustments are left as they are.
            if (Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitchVolumeControl))
            {
                //set cap switch to sweep function
                ((IPositionAdjustment)Adjustments["GestureShortPress"]).Position = 1;
                ((IPositionAdjustment)Adjustments["GestureCapacativeSweep"]).Position = 2;
            }
        }

        /// <summary>
        /// The cap switch step runs before the private-access check below, so its position changes
        /// remain even when that check throws.
        /// </summary>
        public override void SetToMfgSettings()
        {
            // Set cap switch to prefer VolumeControl,
            // so that if VC is specified in any of the environment
            // rules, it is selected as the first choice.
            SetCapSwitchToSweepVolumeTouchMemory();

            // Fails unless the PrivateFirmwareAccessEnabled setter was last given true.
            if (!m_bPrivateFirmwareAccessEnabled)
            {
                throw new AudiologyException("Since manufacturing settings may contain private parameter data, you must first enable private parameter access.");
            }

            // Memories with index 0 or 1 are left alone. A higher memory is switched to
            // MFG_DEFAULT only if that environment is in its own environment list.
            foreach (IMemory i in Memories.Where(m => m.MemoryIndex > 1))
            {
                var environmentList = i.GetEnvironmentList().Where(e => e.MemoryEnvironment == MemoryEnvironment.MFG_DEFAULT);

                if (environmentList.Any())
                {
                    i.MemoryEnvironment = MemoryEnvironment.MFG_DEFAULT;
                }
            }

            // Branding parameters are loaded first. The manufacturing parameter set version is
            // written after them, so it comes after anything the branding load sets.
            HIAInstrumentBuilder.LoadBrandingParameters(this, false);
            SetManufacturingParameterSetVersion();

            // The identity MDA is set to read-write while its version is read and AidState is set,
            // and switched back to read-only afterwards.
            IdentityMDA.AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;

            // AidState is written only when the identity area reports minimum version 1.3. Either
            // way, the access mode is returned to read-only afterwards.
            var aidIdentity = (IAudiologyIdentityMdaV1)IdentityMDA;

            if (((IManufacturerDataArea)aidIdentity).IsMinimumVersion(1, 3))
            {
                //  Series 1 firmware can't be guaranteed to ignore this, so we'll just skip it for those products.
                aidIdentity.AidState = AidStateEnum.STATE_IN;
            }

            IdentityMDA.AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;

            // The SyncAdjustmentsWithUntrustedParameters() method
            // makes changes to the parameters that may have a
            // negative affect on the manufacturing settings.
            // Serialize() the parameters before and after the method call.
            // Any differences will be serialized to the log file.
            String before = Serialize();

            // LILY products skip synchronization, so their before and after serializations are
            // normally equal and no diff is built.
            if (Definition.AudiologyInstrumentConfig.ProductFamilyID != (int)ProductType.LILY)
            {
                SyncAdjustmentsWithUntrustedParameters();
            }

            String after = Serialize();

            // Any textual difference at all between the two serializations triggers the XML diff
            // below.
            int compare = String.Compare(before, after, StringComparison.InvariantCulture);

            if (compare != 0)
            {
                StringBuilder sb = new StringBuilder();

                // Parsing both strings first means malformed XML raises XmlException here, and the
                // catch block swallows it. The builder stays empty, so nothing is logged.
                try
                {
                    XDocument beforeXDoc = new XDocument();
                    beforeXDoc = XDocument.Parse(before);
                    XDocument afterXDoc = new XDocument();
                    afterXDoc = XDocument.Parse(after);

                    String diff = GetParameterDifferences(before, after);
                    // An empty diff serializes as a self-closing root. That happens when every
                    // change was filtered out, for instance when only CueIndicatorSpeechLevel
                    // changed or the changed parameters appear on one side only.
                    if (diff != "<EngineeringInstrumentDiff />")
                    {
                        sb.AppendLine("Manufacturing settings have been compromised by synchronizing adjustments! The before and after parameter sets have been logged. These are the differences:");
                        sb.AppendLine(diff);
                    }
                }
                catch (XmlException)
                {
                }

                // The diff text and both full serializations are written to the debug log only
                // when a non-empty diff was produced.
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    m_log.Debug(sb);

                    m_log.Debug("Parameters before synchronizing: " + before);

                    m_log.Debug("Parameters after synchronizing: " + after);

                    // The flag latches true the first time a difference is logged, and nothing in
                    // this method resets it.
                    if (!_mfgSettingsMessageHasBeenShown)
                    {
                        _mfgSettingsMessageHasBeenShown = true;
                    }
                }
            }

            // Environment rules and gains for manufacturing are applied only to products outside
            // the five ear protection families.
            if (!IsEarProtection())
            {
                SetEnvironmentRulesAndGainsForManufacturing();
            }
        }

        /// <summary>
        /// Memories are inner-joined on Type plus SerializationParameterFormat, and parameters on
        /// ID plus Channel. Anything present on only one side is therefore dropped rather than
        /// reported. A missing attribute makes .Value throw, because Attribute returns null. Each
        /// surviving parameter with a changed Value is emitted with its OldValue and NewValue.
        /// </summary>
        private string GetParameterDifferences(String before, String after)
        {
            XDocument beforeDoc = XDocument.Parse(before);
            XDocument afterDoc = XDocument.Parse(after);

            var diffs = from mem1 in beforeDoc.Descendants("Memory")
                        let type1 = mem1.Attribute("Type").Value
                        let serializationType = mem1.Attribute("SerializationParameterFormat").Value
                        join mem2
                        in afterDoc.Descendants("Memory") on
                        new { memType = type1, serializationType } equals
                        new { memType = mem2.Attribute("Type").Value, serializationType = mem2.Attribute("SerializationParameterFormat").Value }
                        select new XElement("Memory",
                            new XAttribute("Type", type1),
                            new XAttribute("SerializationParameterFormat", serializationType),
                            from param1
                                in mem1.Elements("Parameter")
                            let id1 = param1.Attribute("ID").Value
                            let channel1 = param1.Attribute("Channel").Value
                            join param2
                            in mem2.Elements("Parameter") on
                            new { id = id1, channel = channel1 } equals
                            new { id = param2.Attribute("ID").Value, channel = param2.Attribute("Channel").Value }
                            let oldValue = param1.Attribute("Value").Value
                            let newValue = param2.Attribute("Value").Value
                            where oldValue != newValue
                            // Remove the CueIndicatorSpeechLevel parameter from the comparison.
                            // This parameter will always be changed when the AidIdentityMDA is updated.
                            where param1.Attribute("ID").Value != "CueIndicatorSpeechLevel"
                            select new XElement("Parameter",
                                new XAttribute("ID", param1.Attribute("ID").Value),
                                new XAttribute("Channel", param2.Attribute("Channel").Value),
                                new XAttribute("OldValue", oldValue),
                                new XAttribute("NewValue", newValue)));

            var xml = new XDocument();
            xml.Add(new XElement("EngineeringInstrumentDiff", diffs));
            // Memory elements with no changed parameters are removed. A diff where nothing changed
            // reduces to just the empty EngineeringInstrumentDiff root.
            xml.Descendants("Memory").Where(x => !x.HasElements).Remove();

            return xml.ToString();
        }

        internal void SetManufacturingParameterSetVersion()
        {
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();

            // If the factory does not return an IAudiologyParametersData, no version is written
            // and an error is logged instead.
            if (dataFactory.Create("IAudiologyParametersData") is IAudiologyParametersData dataAccess)
            {
                int mfgParameterVersion =
                dataAccess.GetManufacturingParameterSetVersion(
                    Definition.AudiologyInstrumentConfig);
                // The firmware check picks where the version is stored: PARAMETER_SET_VERSION on
                // channel 0 for the newer firmware, or ADAPTIVE_FIT_RESERVED_3 on channel 10
                // otherwise. In either case it is written only if the version is positive and the
                // parameter exists in BASE_MEMORY_PARAMS.
                if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(this)) //Use New Param Ch 0 Var 27 187
                {
                    if (mfgParameterVersion > 0 && m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.BASE_MEMORY_PARAMS, ParamIdentifier.PARAMETER_SET_VERSION, 0))
                    {
                        SetParamValue(MemoryTypeID.BASE_MEMORY_PARAMS, ParamIdentifier.PARAMETER_SET_VERSION, 0, mfgParameterVersion);
                    }
                }
                else //Use Old Param Ch 10 Var 3 Return 185
                {
                    if (mfgParameterVersion > 0 && m_engineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.BASE_MEMORY_PARAMS, ParamIdentifier.ADAPTIVE_FIT_RESERVED_3, 10))
                    {
                        SetParamValue(MemoryTypeID.BASE_MEMORY_PARAMS, ParamIdentifier.ADAPTIVE_FIT_RESERVED_3, 10, mfgParameterVersion);
                    }
                }
            }
            else
            {
                m_log.Error("Unable to access the data access layer to get the parameterset version for ManufacturingParamSetVersion: ParameterSetVersion Ch 10.");
            }
        }

        /// <summary>
        /// Determines whether the product is an ear protection product
        /// </summary>
        private bool IsEarProtection()
        {
            // Ear protection means any of exactly five product family IDs: LYNX, MAESTRO_MEDIUM,
            // MAESTRO_SMALL, UNITY_BTE or LILY.
            bool isEarProtection = Definition.AudiologyInstrumentConfig.ProductFamilyID == (int)ProductType.LYNX ||
                                   Definition.AudiologyInstrumentConfig.ProductFamilyID == (int)ProductType.MAESTRO_MEDIUM ||
                                   Definition.AudiologyInstrumentConfig.ProductFamilyID == (int)ProductType.MAESTRO_SMALL ||
                                   Definition.AudiologyInstrumentConfig.ProductFamilyID == (int)ProductType.UNITY_BTE ||
                                   Definition.AudiologyInstrumentConfig.ProductFamilyID == (int)ProductType.LILY;
            return isEarProtection;
        }


        public override void SetToShipSettings()
        {
            // Ship settings carry the same private-access requirement as manufacturing settings.
            // They are then loaded straight into the engineering instrument for the current
            // config.
            if (!m_bPrivateFirmwareAccessEnabled)
            {
                throw new AudiologyException("Since ship settings may contain private parameter data, you must first enable private parameter access.");
            }

            HIAInstrumentBuilder.LoadShipSettingParameters(m_engineeringInstrument,
                                             Definition.AudiologyInstrumentConfig);
        }

        public override bool PrivateFirmwareAccessEnabled
        {
            set
            {
                // The flag is stored on every set, but private parameters are loaded into the
                // engineering instrument only on the first set, even if that first value is false.
                // Later sets never reload them.
                m_bPrivateFirmwareAccessEnabled = value;
                if (!_privateFirmwareLoaded)
                {
                    _privateFirmwareLoaded = true;
                    EngineeringInstrumentBuilder.EnablePrivateParameters(m_engineeringInstrument);
                }
            }
            get { return m_bPrivateFirmwareAccessEnabled; }
        }

        public override FirmwareInfo[] GetAvailableFirmwarePrograms()
        {
            // The engineering config is cast to the manufacturable acoustic model type to get its
            // instrument ID. Each returned version is then cast to FirmwareInfo, and any element
            // of another type throws InvalidCastException.
            var firmwareVersions = EngineeringInstrument.GetFirmwareVersions(((EngineeringInstrumentConfigManufacturableAcousticModel)m_engineeringInstrument.EngineeringInstrumentConfig).EngineeringInstrumentId);
            return firmwareVersions.Cast<FirmwareInfo>().ToArray();
        }
    }
}
