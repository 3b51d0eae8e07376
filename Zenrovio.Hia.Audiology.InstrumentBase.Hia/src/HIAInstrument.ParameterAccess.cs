namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;

    /// <summary>
    /// A H.I.A. device.
    /// </summary>
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        /// <summary>
        /// Zero the parameters associated with Self-Correction for feedback.
        /// </summary>
        public void ClearSelfLearningParams()
        {
            EngineeringInstrument eInstr = this.EngineeringInstrument;
            // SLMODE and SLSTATE are reset to their defaults on channel 0 of each memory's
            // firmware block, after the block is mapped to the program-specific or base type.
            foreach (IMemory memory in this.GetAllMemories())
            {
                MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

                // determine if its listening program or base memory and use the corresponding memoryID 
                memoryID = this.GetMemoryType(memoryID);
                // SLMode
                double value = eInstr.FirmwareData.GetParamDefinition(memoryID, ParamIdentifier.SLMODE, 0).Default;
                eInstr.SetParamValue(memoryID, ParamIdentifier.SLMODE, 0, value);

                // SLState
                value = eInstr.FirmwareData.GetParamDefinition(memoryID, ParamIdentifier.SLSTATE, 0).Default;
                eInstr.SetParamValue(memoryID, ParamIdentifier.SLSTATE, 0, value);
            }

            // The observation-state defaults are looked up with the base memory index as the
            // channel.
            foreach (IMemory bMemory in this.BaseMemories)
            {
                // SLPobsStateProg
                MemoryTypeID memoryID = this.GetMemoryType(MemoryTypeID.M2_PATCHX, ParamIdentifier.SLPOBSSTATE_PROG);
                double value = eInstr.FirmwareData.GetParamDefinition(memoryID, ParamIdentifier.SLPOBSSTATE_PROG, bMemory.MemoryIndex).Default;
                eInstr.SetParamValue(memoryID, ParamIdentifier.SLPOBSSTATE_PROG, bMemory.MemoryIndex, value);

                // SLPObsStateQuiet
                memoryID = this.GetMemoryType(MemoryTypeID.M2_PATCHX, ParamIdentifier.SLPOBSSTATE_QUIET);

                value = eInstr.FirmwareData.GetParamDefinition(memoryID, ParamIdentifier.SLPOBSSTATE_QUIET, bMemory.MemoryIndex).Default;
                eInstr.SetParamValue(memoryID, ParamIdentifier.SLPOBSSTATE_QUIET, bMemory.MemoryIndex, value);
            }
        }

        /// <summary>
        /// Zero the parameters associated with controlling Feedback Cancellation.
        /// </summary>
        public void ResetFBCStaticFilters()
        {
            IParameterCollection collection = EngineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.M3_FBCBULK);
            foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
            {
                // Every definition in the bulk block is set back to its own default on its own
                // channel.
                this.SetParamValue(MemoryTypeID.M3_FBCBULK, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default, false);
            }
        }

        /// <summary>
        /// Clear the Feedback cancellation data and determine if FBCBulkParams block and global block data also needs to be updated.
        /// </summary>
        /// <param name="bWriteFBCBulkParamsData">True if data exists and needs to be updated.</param>
        /// <param name="bWriteGlobalData">True if data exists and needs to be updated.</param>
        public void ClearFBCData(out bool bWriteFBCBulkParamsData, out bool bWriteGlobalData)
        {
            bWriteFBCBulkParamsData = false;
            bWriteGlobalData = false;
            int channel = 0;

            // used to determine if we need to clear global and/or fbcbulkparams
            double feedbackCancellationModeValue = 0.0;
            double feedbackCancellationCountValue = 0.0;

            // The value -1 is only a placeholder, because every branch below assigns both sets.
            MemoryTypeID registerSet = (MemoryTypeID)(-1);
            MemoryTypeID tableSet = (MemoryTypeID)(-1);

            // v3_11 uses its own register and table sets. Version 5.0 or later uses the T7500 and
            // T7501 pair, and all other firmware mixes T7500 with M2TABSET.
            if (this.Definition.AudiologyInstrumentConfig.Firmware == global::Zenrovio.Hia.Audiology.Definition.Firmware.v3_11)
            {
                registerSet = MemoryTypeID.M2REGSET;
                tableSet = MemoryTypeID.M2TABSET;
            }
            else if (global::Zenrovio.Hia.Audiology.Definition.FirmwareEnumExtensions.IsGreaterThanOrEqualTo(this.Definition.AudiologyInstrumentConfig.Firmware, global::Zenrovio.Hia.Audiology.Definition.Firmware.v5_0))
            {
                registerSet = MemoryTypeID.M2_T7500;
                tableSet = MemoryTypeID.M2_T7501;
            }
            else
            {
                registerSet = MemoryTypeID.M2_T7500;
                tableSet = MemoryTypeID.M2TABSET;
            }

            // Acoustic curves are cleared on every call, even when no FBC data is found
            // afterwards.
            EngineeringInstrument.ClearAcousticCurves();

            feedbackCancellationModeValue = this.GetParamValue(registerSet, ParamIdentifier.FBC_MODE);
            feedbackCancellationCountValue = this.GetParamValue(registerSet, ParamIdentifier.FBC_COUNT);

            // if m2registerset has data
            if ((feedbackCancellationModeValue == 1.0) || (feedbackCancellationCountValue == 1.0))
            {
                // The global block has to be rewritten when either the mode or the count is set.
                // The bulk block flag is set only on the count path.
                bWriteGlobalData = true;
                IFirmwareData firmwareData = EngineeringInstrument.FirmwareData;

                // if  m2registerset has data then clear it
                if (feedbackCancellationModeValue == 1.0)
                {
                    // fbcMode
                    IParamDefinition paramDef = firmwareData.GetParamDefinition(registerSet, ParamIdentifier.FBC_MODE, channel);
                    this.SetParamValue(registerSet, ParamIdentifier.FBC_MODE, channel, paramDef.Default, false);
                }

                // if   m2registerset and other blocks have data then clear it
                if (feedbackCancellationCountValue == 1.0)
                {
                    // The count path also resets the adaptive and frequency registers and the four
                    // foreground coefficients in the table set, all on channel 0.
                    bWriteFBCBulkParamsData = true;

                    // fbcCount
                    IParamDefinition paramDef = firmwareData.GetParamDefinition(registerSet, ParamIdentifier.FBC_COUNT, channel);
                    this.SetParamValue(registerSet, ParamIdentifier.FBC_COUNT, channel, paramDef.Default, false);

                    // VofsOutMaxAdaptbulk
                    paramDef = firmwareData.GetParamDefinition(registerSet, ParamIdentifier.VOF_MAX_ADAPTIVE, channel);
                    this.SetParamValue(registerSet, ParamIdentifier.VOF_MAX_ADAPTIVE, channel, paramDef.Default, false);

                    // VofsgenBulk
                    paramDef = firmwareData.GetParamDefinition(registerSet, ParamIdentifier.VO_FREQUENCY_ADD, channel);
                    this.SetParamValue(registerSet, ParamIdentifier.VO_FREQUENCY_ADD, channel, paramDef.Default, false);

                    // varCoefK
                    paramDef = firmwareData.GetParamDefinition(tableSet, ParamIdentifier.FOREGROUND_COEFFA, channel);
                    this.SetParamValue(tableSet, ParamIdentifier.FOREGROUND_COEFFA, channel, paramDef.Default, false);

                    // varCoefA
                    paramDef = firmwareData.GetParamDefinition(tableSet, ParamIdentifier.FOREGROUND_COEFFB, channel);
                    this.SetParamValue(tableSet, ParamIdentifier.FOREGROUND_COEFFB, channel, paramDef.Default, false);

                    // varCoefU
                    paramDef = firmwareData.GetParamDefinition(tableSet, ParamIdentifier.FOREGROUND_COEFFC, channel);
                    this.SetParamValue(tableSet, ParamIdentifier.FOREGROUND_COEFFC, channel, paramDef.Default, false);

                    // fixedpartcoefA
                    paramDef = firmwareData.GetParamDefinition(tableSet, ParamIdentifier.FOREGROUND_COEFFD, channel);
                    this.SetParamValue(tableSet, ParamIdentifier.FOREGROUND_COEFFD, channel, paramDef.Default, false);
                }
            }
        }

        /// <summary>
        /// Clears the Feedback cancellation FBCMSG data and returns true/false if data was cleared indicating if sufficient data existed in the block before writing out deafult values.
        /// </summary>
        /// <returns>True if FBCMSG data existed. False otherwise.</returns>
        public bool ClearFBCMSGData()
        {
            bool memoryBlockDataExisted = false;
            IParameterCollection fbcmsgCollection = EngineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.M7_FBCMSG);
            // A missing FBCMSG collection returns false and writes nothing. An existing collection
            // is reset to its defaults and returns true, whatever its current values are.
            if (fbcmsgCollection != null)
            {
                memoryBlockDataExisted = true;
                foreach (IParamDefinition paramDef in fbcmsgCollection.ParameterDefinitionList)
                {
                    this.SetParamValue(MemoryTypeID.M7_FBCMSG, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default, false);
                }
            }

            return memoryBlockDataExisted;
        }

        /// <summary>
        /// If the hearing aid has feedback cancellation, set its registers so it restarts its
        ///  "initialization periods" with the sharpest notch filters (Q) and the lowest notch 
        /// filter depths (Amount).
        /// </summary>
        public void AdjustFBCInitializationTaper()
        {
            // Memories are processed from the highest index to the lowest. Memories where the
            // adjustment comes back null are skipped.
            foreach (IMemory memory in this.GetAllMemories().OrderByDescending(m => m.MemoryIndex))
            {
                IAdjustment hiaFBCAdjustment = memory.Adjustments["FeedbackCancellation"];
                if (hiaFBCAdjustment != null)
                {
                    ((HIAFeedbackCancellationAdjustment)hiaFBCAdjustment).PerformPostFBCInitializationActions();
                }
            }
        }

        /// <summary>
        /// This function will load the "self-check Baseline Branding Parameters" from the "OatRamDataDefinition.xml" file
        ///  into a collection so that they can be added to the "Download Collection" of an instrument if its "GeneralFeatures" contains "Self Check".
        /// </summary>
        public override void LoadSelfCheckBaselineBrandingParameters()
        {
            // Devices without SelfCheck skip loading entirely.
            if (!Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.SelfDiagnostics))
            {
                return;
            }

            CommonAdjustmentFunctions.LoadSelfCheckBaselineBrandingParameters(this);
        }

        /// <summary>
        /// Only condition where this is going to work with a device with no programInfo (ie., old array file) is if there is only 1 program.. otherwise difficult to tell.
        /// </summary>
        public void IncrementAvailablePrograms()
        {
            MemoryTypeID memoryTypeID = this.GetMemoryType(MemoryTypeID.M0_PROGINFO);
            // this MemoryType can go away entirely when we finally get rid of the Flemming firmware in legacy format.  We may ONLY se the contents of the M0_PROGINFO MemoryType
            //   when the M0_TWONTYPROG exists--that is, Florence or later.
            if (!this.Definition.SupportsAudiologyFeature(AudiologyFeature.AiProgramsPerLstn)
                || !m_engineeringInstrument.FirmwareData.MemoryBlockExists(memoryTypeID))
            {
                // The method returns without writing when the feature is unsupported or the
                // program-info block is absent.
                return;
            }

            ParamIdentifier paramIdentifier = this.GetParamID(ParamIdentifier.PROGRAMS_AVAILABLE);

            double maxValue = this.GetParamValue(memoryTypeID, paramIdentifier);
            int max = (int)maxValue;
            // The firmware value arrives as a double and is truncated to an int. A negative value,
            // or int.MaxValue where ++ would overflow, resets the count to 1. Otherwise it is
            // incremented, for example 3 becomes 4.
            if (max >= int.MaxValue || max < 0)
            {
                max = 1;
            }
            else
            {
                max++;
            }

            this.SetParamValue(memoryTypeID, paramIdentifier, max);
        }

        /// <summary>
        /// Sets the firmware param value.
        /// </summary>
        /// <param name="memoryTypeID">The memory type id.</param>
        /// <param name="paramID">The param id.</param>
        /// <param name="channelIndex">Channel index to set.</param>
        /// <param name="value">value to set.</param>
        /// <returns>The value after it has been possibly clipped.</returns>
        public virtual double SetFirmwareParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex, double value)
        {
            return this.EngineeringInstrument.SetParamValue(memoryTypeID, paramID, channelIndex, value);
        }

        /// <summary>
        /// Gets the firmware param value.
        /// </summary>
        /// <param name="memoryTypeID">The memory type id.</param>
        /// <param name="paramID">The param id.</param>
        /// <param name="channelIndex">Channel index to set.</param>
        /// <returns>The value of the param.</returns>
        public virtual double GetFirmwareParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            return this.EngineeringInstrument.GetParamValue(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// Sets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="paramID">Name of the of the parameter to set.</param>
        /// <param name="value">New value.</param>
        /// <returns>The value after setting, possibly clipped to the min or max value.</returns>
        public virtual double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, double value)
        {
            return this.EngineeringInstrument.SetParamValue(memoryTypeID, paramID, value);
        }

        /// <summary>
        /// Sets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="acousticParamID">The acoustic parameter id.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="value">New value.</param>
        /// <returns>The value after setting, possibly clipped to the min or max value.</returns>
        public virtual double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex, double value)
        {
            return this.EngineeringInstrument.SetParamValue(memoryTypeID, acousticParamID, channelIndex, value);
        }

        /// <summary>
        /// Sets the parameter value.
        /// </summary>
        /// <param name="memoryTypeID">The memory type ID.</param>
        /// <param name="acousticParamID">The paramId.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="value">The value.</param>
        /// <param name="clipIfValueOutOfBounds">if set to <c>true</c> [clip if value out of bounds].</param>
        /// <returns>The value after setting, possibly clipped to the min or max value.</returns>
        public virtual double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex, double value, bool clipIfValueOutOfBounds)
        {
            return this.EngineeringInstrument.SetParamValue(memoryTypeID, acousticParamID, channelIndex, value, clipIfValueOutOfBounds);
        }

        /// <summary>
        /// Sets the specified value in the file.
        /// If the value does not exist and "auto add" is enabled the value is added to the end of the collection
        /// with the specified value as the default value and min/max +/- range of 50 from the desired value.
        /// Many time firmwares will require data about the value and that data is not known.
        /// If you ware working with new data use this method to set and add the value then use GetParamDefinition to get the param and modify the range.
        /// If the value does not exist and "auto add" is disabled the change is ignored with no warning.
        /// </summary>
        /// <param name="memoryTypeID">The -Enunmeration of the memory block.</param>
        /// <param name="paramID">The -Enunmeration of the of the parameter to set.</param>
        /// <param name="channelIndex">The channel number.</param>
        /// <param name="value">New value.</param>
        /// <param name="clipIfValueOutOfBounds">if set to <c>true</c> [clip if value out of bounds].</param>
        /// <returns>New value after setting.</returns>
        public virtual double SetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex, double value, bool clipIfValueOutOfBounds = false)
        {
            return this.EngineeringInstrument.SetParamValue(memoryTypeID, paramID, channelIndex, value);
        }

        /// <summary>
        /// Sets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="paramID">Name of the of the parameter to set.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="value">New value.</param>
        public virtual void SetParamValue(string memoryTypeID, string paramID, int channelIndex, double value)
        {
            this.EngineeringInstrument.SetParamValue(memoryTypeID, paramID, channelIndex, value);
        }

        /// <summary>
        /// Sets the value of a parameter in the file.
        /// If the value does not exist and "auto add" is enabled the value is added to the end of the collection
        /// with the specified value as the default value and min/max +/- range of 50 from the desired value.
        /// Many time firmwares will require data about the value and that data is not known.
        /// If you ware working with new data use this method to set and add the value then use GetParamDefinition to get the param and modify the range.
        /// If the value does not exist and "auto add" is disabled the change is ignored with no warning.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="paramID">Name of the of the parameter to set.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="value">New value.</param>
        public virtual void SetAcousticParamValue(string memoryTypeID, string paramID, int channelIndex, double value)
        {
            this.EngineeringInstrument.SetAcousticParamValue(memoryTypeID, paramID, channelIndex, value);
        }

        /// <summary>
        /// Checks the state of memory block.
        /// </summary>
        /// <param name="memoryTypeID">The memory type id.</param>
        private void CheckStateOfMemoryBlock(MemoryTypeID memoryTypeID)
        {
            // The block-state check applies only to the older FirmwareDefinition data. Any other
            // firmware data returns immediately.
            if (!(m_engineeringInstrument.FirmwareData is FirmwareDefinition))
            {
                return;
            }

            DateTime curDate = DateTime.Today;
            if (curDate.Month < 4)
            {
                if (curDate.Year == 2009)
                {
                    MemoryBlockCollection memBlockCollection = this.EngineeringInstrument.Firmware.MemoryBlocks;
                    MemoryBlockDefinition memBlockDef = memBlockCollection.Find(memoryTypeID);

                    if (memBlockDef == null)
                    {
                        return;
                    }

                    if (!memBlockDef.DataChangedEventEnable)
                    {
                        // A suspended memory block, one with data-changed events disabled, raises
                        // an AudiologyException instead of being read or written.
                        throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "MemoryBlock {0} is suspended, cannot get or set data!", memoryTypeID));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="acousticParamID">The acoustic param enum ID.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>Value of the specified parameter.</returns>
        public virtual double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex)
        {
            this.CheckStateOfMemoryBlock(memoryTypeID);
            return this.EngineeringInstrument.GetParamValue(memoryTypeID, acousticParamID, channelIndex);
        }

        /// <summary>
        /// Gets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">Name of the memory block.</param>
        /// <param name="paramID">Name of the of the parameter to return a value for.</param>
        /// <returns>Value of the specified parameter.</returns>
        public virtual double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
        {
            this.CheckStateOfMemoryBlock(memoryTypeID);
            return this.EngineeringInstrument.GetParamValue(memoryTypeID, paramID);
        }

        /// <summary>
        /// Gets the value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">The - Enunmeration of the memory block.</param>
        /// <param name="paramID">The - Enunmeration of the  of the parameter to return a value for.</param>
        /// <param name="channelIndex">The channel number.</param>
        /// <returns>Value of the specified parameter.</returns>
        public virtual double GetParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            this.CheckStateOfMemoryBlock(memoryTypeID);
            return this.EngineeringInstrument.GetParamValue(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// Gets the DAI Mode value of a parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">The - Enunmeration of the memory block.</param>
        /// <param name="paramID">The - Enunmeration of the of the parameter to return a value for.</param>
        /// <returns>Value of the specified parameter.</returns>
        public virtual double GetDAIModeParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
        {
            this.CheckStateOfMemoryBlock(memoryTypeID);
            return this.EngineeringInstrument.GetDAIModeParamValue(memoryTypeID, paramID);
        }

        /// <summary>
        /// Sets the value of the DAI Mode parameter in the file.
        /// </summary>
        /// <param name="memoryTypeID">The - Enunmeration of the memory block.</param>
        /// <param name="paramID">The - Enunmeration of the of the parameter to set.</param>
        /// <param name="value">New value.</param>
        /// <returns>New value after setting.</returns>
        public virtual double SetDAIModeParamValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, double value)
        {
            this.CheckStateOfMemoryBlock(memoryTypeID);
            return this.EngineeringInstrument.SetDAIModeParamValue(memoryTypeID, paramID, value);
        }

        /// <summary>
        /// Returns the definition of param at a certain memory block, param id and channel.
        /// </summary>
        /// <param name="memoryTypeID">Block that this param is contained in.</param>
        /// <param name="paramID">The param that we want to get.</param>
        /// <param name="channelIndex">The channel to retrieve.</param>
        /// <returns>ParamDefinition from the specified memory block, paramid, and channel</returns>
        public virtual IParamDefinition GetParamDefinition(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            return this.EngineeringInstrument.FirmwareData.GetParamDefinition(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// Returns the definition of a param that is not per channel (channel 0, as the engineering
        /// instrument reads such params).
        /// </summary>
        public virtual IParamDefinition GetParamDefinition(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
        {
            return this.GetParamDefinition(memoryTypeID, paramID, 0);
        }

        /// <summary>
        /// Returns the definition of the digital param behind an acoustic param.
        /// </summary>
        public virtual IParamDefinition GetParamDefinition(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID, int channelIndex)
        {
            return this.GetParamDefinition(memoryTypeID, this.EngineeringInstrument.GetDigitalParameterIdentifier(acousticParamID), channelIndex);
        }

        /// <summary>
        /// Returns the definition of param from the old firmware definition.
        /// </summary>
        /// <param name="memoryTypeID">Block that this param is contained in.</param>
        /// <param name="paramID">The param that we want to get.</param>
        /// <param name="channelIndex">The channel to retrieve.</param>
        /// <returns>ParamDefinition from the specified memory block, paramid, and channel</returns>
        [Obsolete("Only used with old FirmwareDefinition. Use GetParamDefinition. This method will go away after Lyon release", true)]
        public virtual ParamDefinition GetParameterDefinition(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            return this.EngineeringInstrument.Firmware.GetParameterDefinition(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// Gets the max value.
        /// </summary>
        /// <param name="memoryTypeID">The memory type ID.</param>
        /// <param name="paramID">The parameter ID.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>The max value.</returns>
        public virtual double GetMaxValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            return this.EngineeringInstrument.FirmwareData.GetMaxValue(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// Gets the min value.
        /// </summary>
        /// <param name="memoryTypeID">The memory type ID.</param>
        /// <param name="paramID">The parameter ID.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>
        /// The min value.
        /// </returns>
        public virtual double GetMinValue(MemoryTypeID memoryTypeID, ParamIdentifier paramID, int channelIndex)
        {
            return this.EngineeringInstrument.FirmwareData.GetMinValue(memoryTypeID, paramID, channelIndex);
        }

        /// <summary>
        /// gets the firmware specific bit of data instrument stores too.
        /// </summary>
        /// <param name="memoryTypeID">The abstract memory block.</param>
        /// <returns>The specific implereality.</returns>
        public virtual MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID)
        {
            return memoryTypeID;
        }

        /// <summary>
        /// gets the firmware specific bit of data instrument stores too.
        /// </summary>
        /// <param name="memoryTypeID">The abstract memory block.</param>
        /// <param name="acousticParamID">The acoustic parameter id.</param>
        /// <returns>The specific implereality.</returns>
        public virtual MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID)
        {
            return memoryTypeID;
        }

        /// <summary>
        /// gets the firmware specific bit of data instrument stores too.
        /// </summary>
        /// <param name="memoryTypeID">The abstract memory block.</param>
        /// <param name="paramID">The param id.</param>
        /// <returns>The specific implereality.</returns>
        public virtual MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID, ParamIdentifier paramID)
        {
            return memoryTypeID;
        }

        /// <summary>
        /// Allows implementing class to set indicator level appropriately, specifically pertains to hte NEXT product.
        /// </summary>
        /// <param name="memoryTypeID">The memory type ID.</param>
        /// <param name="channel">int channel</param>
        /// <param name="newPosition">The new position.</param>
        /// <param name="taper">The taper.</param>
        /// <param name="toneLevelParamAcoustic">Acoustic tone level Parameter.</param>
        /// <param name="speechLevelParamAcoustic">Acoustic speech level parameter.</param>
        /// <param name="productType">The product type.</param>
        /// <returns>The position that was set.</returns>
        protected internal int SetIndicatorLevel(MemoryTypeID memoryTypeID, int channel, int newPosition, Taper taper, ParamIdentifierAcoustic toneLevelParamAcoustic, ParamIdentifierAcoustic speechLevelParamAcoustic, ProductType productType)
        {
            this.SetParamValue(memoryTypeID, toneLevelParamAcoustic, channel, taper[newPosition]);
            // The tone level is read back after the write, because the stored value may be
            // clipped. If the read-back value maps to a different taper position, that position is
            // used and written instead, so the returned position matches the device.
            int nearestPosition = taper.FindNearestPositionForValue(this.GetParamValue(memoryTypeID, toneLevelParamAcoustic, channel));
            if (newPosition != nearestPosition)
            {
                newPosition = nearestPosition;
                this.SetParamValue(memoryTypeID, toneLevelParamAcoustic, channel, taper[newPosition]);
            }

            double maxSpeechLevelIndicator = this.MaxIndicatorSpeechLevelIn_dB(productType);
            // The speech level is capped by the product maximum. A taper value of 105 stays 105 on
            // MicCros, where the cap is 110, but becomes 100 on other products.
            double minOfTwo = Math.Min(taper[newPosition], maxSpeechLevelIndicator);
            // ILLEGAL_PARAM means there is no speech-level parameter, so only the tone level is
            // set.
            if (speechLevelParamAcoustic != ParamIdentifierAcoustic.ILLEGAL_PARAM)
            {
                this.SetParamValue(memoryTypeID, speechLevelParamAcoustic, channel, minOfTwo);
            }

            return newPosition;
        }

        /// <summary>
        /// This default implementation of this method returns the maximum allowed indicator value for a speech level. We don't
        /// expect this value to be high.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>The maximum speech level indicator in db.</returns>
        public virtual double MaxIndicatorSpeechLevelIn_dB(ProductType productType)
        {
            // MicCros allows 110 dB, and every other product type allows 100 dB.
            return productType == ProductType.MicCros ? 110 : 100;
        }

        /// <summary>
        /// This default implementation of this method returns the minimum allowed indicator value for a speech level. We don't
        /// expect this value to be low.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>The minimum speech level indicator n db.</returns>
        public virtual double MinIndicatorSpeechLevelIn_dB(ProductType productType)
        {
            return 60;
        }

        /// <summary>
        /// Get the RF Region (US, EU, KO) using the region specific discovery channels from the Engineering Data Record.
        /// </summary>
        /// <returns>RF Region by string - US, EU, KO.</returns>
        public override string GetRFRegionUsingDiscoveryChannels()
        {
            // Brute force paramId duplication from Flemming to Florence because they decides to re-map some paramIds (BAD move).
            string taskRFRegion;
            double rfBandStatus = 0;
            // The M0_TASKDYNAMIC location is preferred, with M0NVMCONFIG as the fallback. When
            // neither parameter exists, the band status stays 0 and the region falls to "US".
            if (this.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.M0_TASKDYNAMIC, ParamIdentifier.RFBAND_CONFIG, 0))
            {
                rfBandStatus = this.GetParamValue(MemoryTypeID.M0_TASKDYNAMIC, ParamIdentifier.RFBAND_CONFIG, 0);
            }
            else if (this.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.M0NVMCONFIG, ParamIdentifier.RFBAND_CONFIG, 0))
            {
                rfBandStatus = this.GetParamValue(MemoryTypeID.M0NVMCONFIG, ParamIdentifier.RFBAND_CONFIG, 0);
            }

            // The cast truncates the double, so only the integer part selects the region. Any
            // value other than the two listed maps to "US".
            switch ((int)rfBandStatus)
            {
                case 226:
                    taskRFRegion = "EU";
                    break;
                case 430:
                    taskRFRegion = "KO";
                    break;
                default:
                    taskRFRegion = "US";
                    break;
            }

            return taskRFRegion;
        }

        /// <summary>
        /// Checks to see if the E2E paired address is Invalid or not.
        /// </summary>
        /// <returns>True - If valid. False - If invalid.</returns>
        public override bool IsE2EPairAddressValid()
        {
            // Validity is a plain string inequality against the invalid marker for the same E2E
            // path. Formatting has to match exactly.
            return this.GetAddressToCompareForPairing(true) != this.GetInvalidAddress(true);
        }

        /// <summary>
        /// Invalidates the E2E pair address.
        /// </summary>
        public override void InvalidateE2EPairAddress()
        {
            // NFMI Cros devices clear both the NFMI address and the E2E address.
            if (this.IsNFMICrosDevice())
            {
                this.PairedNFMIInstrumentAddress = this.GetInvalidAddress(true);
            }

            this.E2EPairedAddress = this.GetInvalidAddress(true);
        }

        /// <summary>
        /// Gets the address from the paired address or, if it is NFMI Cros Device, returns the Paired NFMI Address.
        /// </summary>
        /// <param name="useE2E">flag for E2E</param>
        /// <returns>Address string. May be empty.</returns>
        protected override string GetAddressToCompareForPairing(bool useE2E)
        {
            // NFMI Cros devices always compare against the NFMI address, whatever useE2E says.
            // Only non-E2E requests on other devices use PairAddress.
            if (this.IsNFMICrosDevice())
            {
                return this.PairedNFMIInstrumentAddress;
            }
            else if (!useE2E)
            {
                return this.PairAddress;
            }

            return this.E2EPairedAddress;
        }

        /// <summary>
        /// Gets or sets the paired address for an instrument whether it is using simple paring or E2E.
        /// The Setter should check the ProductOptions.IsEnabled(ProductOption.WirelessSimplePairing) if
        /// the firmware supports both simple pairing as well as E2E pairing and set the PairAddress
        /// instead of E2ePairAddress
        /// </summary>
        public virtual string E2EPairedAddress
        {
            get
            {
                // This stays 0 unless the GenericWireless branch runs.
                int address = 0;
                if (this.IsNFMICrosDevice())
                {
                    return this.PairedNFMIInstrumentAddress;
                }
                else if (this.HasAny(AudiologyFeature.Simple, AudiologyFeature.EmergingAccessoryIds))
                {
                    return this.PairAddress;
                }
                else if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.GenericWireless))
                {
                    uint middleByte = Convert.ToUInt32(this.GetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_M));
                    uint topByte = Convert.ToUInt32(this.GetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_H));
                    uint hbHighByte = Convert.ToUInt32(this.GetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_HB));
                    // The three firmware bytes are packed with the HB byte on top and the M byte
                    // at the bottom. For example, HB=0x12, H=0x34 and M=0x56 give 0x123456, which
                    // is returned as "123456".
                    uint value = hbHighByte << 16 | topByte << 8 | middleByte;
                    address = Convert.ToInt32(value);
                }

                // The "X" format adds no padding. A zero address comes back as "0", which is also
                // what any device outside the three branches above returns.
                return address.ToString("X", CultureInfo.InvariantCulture);
            }

            set
            {
                // The setter has no NFMI Cros branch, but the getter reads the NFMI address first
                // for those devices. So a value set here can differ from the value read back on
                // such a device.
                if (this.HasAny(AudiologyFeature.Simple, AudiologyFeature.EmergingAccessoryIds))
                {
                    this.PairAddress = value;
                }
                else if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.GenericWireless))
                {
                    // We write the middle byte to the less significant (LSB)
                    uint addressM = Convert.ToUInt32(value, 16) & 0xFF;
                    // The setter reverses the getter. Parsing "123456" as hex gives M=0x56, H=0x34
                    // and HB=0x12. Bits above 24 are dropped. A non-hex string makes
                    // Convert.ToUInt32 throw a FormatException before anything is written.
                    uint addressH = (Convert.ToUInt32(value, 16) & 0xFF00) >> 8;
                    uint addressHB = (Convert.ToUInt32(value, 16) & 0xFF0000) >> 16;

                    // All three NVM bytes are written before the optional RAM copies, so the
                    // stored address is complete even when no RAM copy is needed.
                    this.SetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_M, 0, addressM, false);
                    this.SetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_H, 0, addressH, false);
                    this.SetParamValue(MemoryTypeID.M0_NVM0, ParamIdentifier.WIRELESS_PAIR_ADDRESS_HB, 0, addressHB, false);

                    if (CommonAdjustmentFunctions.NeedToWriteRemoteControlAddressToM2RAMLocations(((HiaFirmwareConfiguration)this.FirmwareConfig).FirmwareConfig))
                    {
                        if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(this))
                        {
                            // We write the middle byte to the less significant (LSB)
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS, 0, addressM, false);
                            // Florence or later firmware keeps the three bytes in separate
                            // parameter IDs on channel 0. Older firmware, below, keeps them in one
                            // parameter ID on channels 0 to 2.
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS_M, 0, addressH, false);
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS_H, 0, addressHB, false);
                        }
                        else
                        {
                            // We write the middle byte to the less significant (LSB)
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS, 0, addressM, false);
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS, 1, addressH, false);
                            this.SetParamValue(MemoryTypeID.M1_SIMPLESET, ParamIdentifier.CLOSED_MSG_REMOTE_ADDRESS, 2, addressHB, false);
                        }
                    }

                    // The change event is raised only for the GenericWireless branch. A write
                    // through PairAddress does not raise it here.
                    this.FireParameterDataChanged();
                }
            }
        }

        /// <summary>
        /// Gets the instrument address.
        /// </summary>
        public override string InstrumentAddress
        {
            get
            {
                string address = string.Empty;
                // Without AccAddressBlockOptions the address is always empty. Otherwise
                // M0NVMCONFIG is tried only when M0_NVM0 gives an empty string.
                if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.AccAddressBlockOptions))
                {
                    address = this.GetInstrumentAddress(MemoryTypeID.M0_NVM0);
                    if (string.IsNullOrEmpty(address))
                    {
                        address = this.GetInstrumentAddress(MemoryTypeID.M0NVMCONFIG);
                    }
                }

                return address;
            }
        }

        /// <summary>
        /// Gets the instrument address.
        /// </summary>
        /// <param name="memoryBlock">The memory block.</param>
        /// <returns>String address.</returns>
        protected virtual string GetInstrumentAddress(MemoryTypeID memoryBlock)
        {
            // A missing block gives an empty string rather than an error. Here the three bytes
            // come from channels 0 to 2 of one parameter, packed the same way as the pair address.
            if (m_engineeringInstrument.FirmwareData.MemoryBlockExists(memoryBlock))
            {
                uint middleByte = Convert.ToUInt32(this.GetParamValue(memoryBlock, ParamIdentifier.WIRELESS_HOST_ADDRESS, 0));
                uint topByte = Convert.ToUInt32(this.GetParamValue(memoryBlock, ParamIdentifier.WIRELESS_HOST_ADDRESS, 1));
                uint hbHighByte = Convert.ToUInt32(this.GetParamValue(memoryBlock, ParamIdentifier.WIRELESS_HOST_ADDRESS, 2));
                uint value = hbHighByte << 16 | topByte << 8 | middleByte;
                int address = Convert.ToInt32(value);

                return address.ToString("X", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the setter function for remote control paring.
        /// </summary>
        protected virtual Action<HIAWirelessAddress> HowToSetRAMForRemoteControlChange
        {
            get
            {
                if (CommonAdjustmentFunctions.NeedToWriteRemoteControlAddressToM2RAMLocations(((HiaFirmwareConfiguration)this.FirmwareConfig).FirmwareConfig))
                {
                    // When there is no separate REMOTE_ADDRESS_M definition, the firmware is
                    // treated as using one channel-indexed REMOTE_ADDRESS_L parameter. Otherwise
                    // it uses three separate parameter IDs on channel 0. Both layouts write
                    // M1_TWONTYPROG and M2_WRTMMAS.
                    var param = this.GetParamDefinition(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_M, 0);
                    if (param == null)
                    {
                        return addy =>
                        {
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_L, 0, addy.Low, false);
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_L, 1, addy.Mid, false);
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_L, 2, addy.High, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_L, 0, addy.Low, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_L, 1, addy.Mid, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_L, 2, addy.High, false);
                        };
                    }
                    else
                    {
                        return addy =>
                        {
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_L, 0, addy.Low, false);
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_M, 0, addy.Mid, false);
                            this.SetParamValue(MemoryTypeID.M1_TWONTYPROG, ParamIdentifier.REMOTE_ADDRESS_H, 0, addy.High, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_L, 0, addy.Low, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_M, 0, addy.Mid, false);
                            this.SetParamValue(MemoryTypeID.M2_WRTMMAS, ParamIdentifier.REMOTE_ADDRESS_H, 0, addy.High, false);
                        };
                    }
                }

                // A no-op delegate is returned instead of null, so callers can always invoke the
                // result.
                return addy => { /* No remote control setting for this firmware. Do nothing. */ };
            }
        }

        /// <summary>
        /// This method may be called from a BestFit hygiene to remove adjustments the client does want to have come in from targeting.
        /// </summary>
        /// <param name="qualificationFittingProviders">List of qualifiation fitting providers.</param>
        public override void UnQualifyAdjustments(BestFitQualificationProviders qualificationFittingProviders)
        {
            string directional = "Directional";
            string advancedHearingInDifficultListeningSituation = "AdvancedHearingInDifficultListeningSituation";
            string automaticStreamingAdjustment = "AutomaticStreaming";
            string automaticStreamingAdvancedSettings = "AutomaticStreamingAdvancedSettings";
            string fireFightersCommunication = "FireFightersCommunication";
            string okayVoiceBalance = "OkayVoiceBalance";
            string voiceBalance = "VoiceBalance";
            string dfSoundPeak = "DFSoundPeak";

            ////Building a new list if all the compound adjustments to prevent a collection being modified exceptionthat is thrown when removing adjustments inside compound adjustment Foreach loop.
            var allCompoundAdjustments = (from memory in this.GetAllMemories().OfType<IMemory>()
                                            from adjustment in memory.Adjustments.OfType<IAdjustmentCompound>()
                                            select adjustment)
                                            .ToList();

            // Directional matching is a case-insensitive substring test. The other groups below
            // need a case-insensitive exact name match.
            var directionalAdjustments = allCompoundAdjustments
                                        .Where(adj => adj.Name.IndexOf(directional, StringComparison.OrdinalIgnoreCase) >= 0
                                            || adj.Name.IndexOf(advancedHearingInDifficultListeningSituation, StringComparison.OrdinalIgnoreCase) >= 0)
                                        .ToList();

            foreach (var adjustment in directionalAdjustments)
            {
                foreach (var paramIdentifier in qualificationFittingProviders.FilteredQualificationProviders[BestFitAdjustmentType.Directional])
                {
                    adjustment.RemoveAdjustment(paramIdentifier);
                }
            }

            var automaticStreamingAdjustments = allCompoundAdjustments
                                               .Where(adj => adj.Name.Equals(automaticStreamingAdjustment, StringComparison.OrdinalIgnoreCase) ||
                                                     adj.Name.Equals(automaticStreamingAdvancedSettings, StringComparison.OrdinalIgnoreCase) ||
                                                     adj.Name.Equals(fireFightersCommunication, StringComparison.OrdinalIgnoreCase) ||
                                                     adj.Name.Equals(okayVoiceBalance, StringComparison.OrdinalIgnoreCase))
                                               .ToList();

            foreach (var adjustment in automaticStreamingAdjustments)
            {
                foreach (var paramIdentifier in qualificationFittingProviders.FilteredQualificationProviders[BestFitAdjustmentType.AutomaticStreaming])
                {
                    adjustment.RemoveAdjustment(paramIdentifier);
                }
            }

            var voiceBalanceAdjustments = allCompoundAdjustments
                                         .Where(adj => adj.Name.Equals(voiceBalance, StringComparison.OrdinalIgnoreCase))
                                         .ToList();

            foreach (var adjustment in voiceBalanceAdjustments)
            {
                foreach (var paramIdentifier in qualificationFittingProviders.FilteredQualificationProviders[BestFitAdjustmentType.VoiceBalance])
                {
                    adjustment.RemoveAdjustment(paramIdentifier);
                }
            }

            // This query is deferred and runs again as the loop below enumerates it. Each match is
            // cast to IAdjustmentCompound, and the name test for DFSoundPeak is case-sensitive.
            var dfSoundPeakAdjustments = from memory in this.GetAllMemories().OfType<IMemory>()
                                         from name in qualificationFittingProviders.FilteredQualificationProviders[BestFitAdjustmentType.DFSoundPeakLevel]
                                         where memory.Adjustments.ContainsKey(name) &&
                                               memory.Adjustments.ContainsKey(name) &&
                                               memory.Adjustments[name].Name.Contains(dfSoundPeak)
                                         select memory.Adjustments[name];

            foreach (var adjustment in dfSoundPeakAdjustments)
            {
                foreach (var paramIdentifier in qualificationFittingProviders.FilteredQualificationProviders[BestFitAdjustmentType.DFSoundPeakLevel])
                {
                    ((IAdjustmentCompound)adjustment).RemoveAdjustment(paramIdentifier);
                }
            }
        }
    }
}
