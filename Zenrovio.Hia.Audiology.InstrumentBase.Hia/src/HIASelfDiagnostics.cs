using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework.Serialization;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// A class to handle all access to the various self diagnostic fields and session storage.
    /// </summary>
    public class HIASelfDiagnostics : ISelfDiagnostics, IGpbSerializable
    {
		#region Protected Member Variables

        /// <summary>
        /// Hard pointer to the Hia Instrument class for this instrument.
        /// </summary>
        protected HIAInstrument m_instr;

        /// <summary>
        /// Pointer on our parent to save typecasting.
        /// </summary>
        protected EngineeringInstrument m_ParentEngineeringInstrument;

        /// <summary>
        /// Variable to show that we are working with Session data or real aid data.
        /// </summary>
        protected bool m_useSessionData;

        /// <summary>
        /// Variable used to show we need to read the data from the aid.
        /// </summary>
        protected bool m_needToReadFromAid;

        /// <summary>
        /// Variable used to track if the baseline has been attempted.
        /// </summary>
        private bool m_BaselineAttempted;

        /// <summary>
        /// Variable used to show if the baseline has been captured.
        /// </summary>
        private bool m_BaselineCaptured;

        /// <summary>
        /// Variable used to track if we are just reading all the session data or getting it from the aid.
        /// </summary>
        private bool m_runningBaselineTask;

        /// <summary>
        /// Variable to record the failure reason for the baseline capture.
        /// </summary>
        private int m_BaselineFailureReason;

        /// <summary>
        /// Variable used to track the state of the diagnostics run.
        /// </summary>
        protected DiagnosticsCompletedState m_DiagnosticsCompletedState;

        /// <summary>
        /// Variable used to show if the diagnostics run passed.
        /// </summary>
        protected bool m_DiagnosticsPassed;

        /// <summary>
        /// Variable used to track the circuit percent good done by the diagnostics.
        /// </summary>
        protected int m_CircuitPercentGood;

        /// <summary>
        /// Variable used to track the receiver percent good done by the diagnostics.
        /// </summary>
        protected int m_ReceiverPercentGood;

        /// <summary>
        /// Variable used to track the OmniMic percent good done by the diagnostics.
        /// </summary>
        protected int m_OmniMicPercentGood;

        /// <summary>
        /// Variable used to track the DirMic percent good done by the diagnostics.
        /// </summary>
        protected int m_DirMicPercentGood;

        /// <summary>
        /// Variable used to track the number of diagnostics runs done by the user.
        /// </summary>
        protected int m_NumberOfUserRuns;

        /// <summary>
        /// Variable used to show that the data was read from a live aid.
        /// </summary>
        protected bool m_DataReadFromLiveAid;

        /// <summary>
        /// Variable used to track the health of the heart rate sensor.
        /// </summary>
        protected bool m_HeartRateSensorIsGood;
		
		// ParamIdentifiers for the self diagnostics
		private ParamIdentifier selfDiagBaseLineDoneStatus;
		private ParamIdentifier selfDiagBaselineFailReason;
		private ParamIdentifier selfDiagBaseLineVerifiedStatus;
		/// <summary>
		/// The self diag overall check sum invalid.
		/// </summary>
		protected ParamIdentifier selfDiagOverallCheckSumInvalid;
		/// <summary>
		/// The self diag run done status.
		/// </summary>
		protected ParamIdentifier selfDiagRunDoneStatus;
		/// <summary>
		/// The self diag number runs user.
		/// </summary>
		protected ParamIdentifier selfDiagNumRunsUser;
		/// <summary>
		/// The self diag run passed status.
		/// </summary>
		protected ParamIdentifier selfDiagRunPassedStatus;
		/// <summary>
		/// The self diag EEPROM passed status.
		/// </summary>
		protected ParamIdentifier selfDiagEEPROMPassedStatus;
		/// <summary>
		/// The self diag receiver percentage good.
		/// </summary>
		protected ParamIdentifier selfDiagReceiverPercentGood;
		/// <summary>
		/// The self diag omni mic percent good.
		/// </summary>
		protected ParamIdentifier selfDiagOmniMicPercentGood;
		/// <summary>
		/// The self diag directional microphone percent good.
		/// </summary>
		protected ParamIdentifier selfDiagDirMicPercentGood;
		/// <summary>
		/// The self diag heart rate attempted. Only available in ChC/FP and newer.
		/// </summary>
		protected ParamIdentifier selfDiagHeartRateAttempted;
		/// <summary>
		/// The self diag heart rate success. Only available in ChC/FP and newer.
		/// </summary>
		protected ParamIdentifier selfDiagHeartRateSuccess;
		/// <summary>
		/// The self diag memory block.
		/// </summary>
		protected MemoryTypeID selfDiagMemoryBlock;

		#endregion

		// Serialization field identifiers
		private const int BaselineAttemptedField = 1;
		/// <summary>
		/// These numbers are the wire field tags of the binary form and double as positions in the
		/// text form. Changing any of them makes previously stored data unreadable.
		/// </summary>
		private const int BaselineCapturedField = 2;
		private const int BaselineFailureReasonField = 3;
		private const int DiagnosticsCompletedStateField = 4;
		private const int DiagnosticsPassedField = 5;
		private const int CircuitPercentGoodField = 6;
		private const int ReceiverPercentGoodField = 7;
		private const int OmniMicPercentGoodField = 8;
		private const int DirMicPercentGoodField = 9;
		private const int NumberOfUserRunsField = 10;
		private const int DataReadFromLiveAidField = 11;
		private const int HeartRateSensorIsGoodField = 12;

        /// <summary>
        /// Class contructor.
        /// </summary>
        public HIASelfDiagnostics(HIAInstrument Inst)
        {
            // The instrument must also be an EngineeringInstrument; otherwise the cast on the next
            // line throws InvalidCastException.
            m_instr = Inst;
            m_ParentEngineeringInstrument = (EngineeringInstrument)m_instr;
            // A new object starts in session mode with everything reported healthy: baseline done,
            // run passed and every part at 100 percent. The device is not touched until session
            // mode is turned off.
            m_useSessionData = true;
            m_needToReadFromAid = false;

            m_runningBaselineTask = false;
            m_BaselineAttempted = true;
            m_BaselineCaptured = true;
            m_BaselineFailureReason = 0;
            m_DiagnosticsCompletedState = DiagnosticsCompletedState.Unknown;
            m_DiagnosticsPassed = true;
            m_CircuitPercentGood = 100;
            m_ReceiverPercentGood = 100;
            m_OmniMicPercentGood = 100;
            m_DirMicPercentGood = 100;
            m_NumberOfUserRuns = 0;
            m_DataReadFromLiveAid = false;

            // Any instrument outside the HIA family takes the ChC parameter set and its own memory
            // block. Only that set defines the heart-rate parameters.
            if (m_instr.Has(AudiologyFeature.HIAFamily))
            {
				// HIA base instrument or AGX
                // Set up the HIA self diagnostics parameters
                selfDiagBaseLineDoneStatus = ParamIdentifier.SelfDiagBaseLineFlag;
                selfDiagBaselineFailReason = ParamIdentifier.SelfDiagBaselineFailReason;
                selfDiagBaseLineVerifiedStatus = ParamIdentifier.SelfDiagBaselineVerified; 
                selfDiagOverallCheckSumInvalid = ParamIdentifier.SelfDiagOverallCheckSumInvalid;
                selfDiagRunDoneStatus = ParamIdentifier.SelfDiagRunDoneFlag;
                selfDiagNumRunsUser = ParamIdentifier.SelfDiagNumRunsUser;
                selfDiagRunPassedStatus = ParamIdentifier.SelfDiagRunPassedFlag;
                selfDiagEEPROMPassedStatus = ParamIdentifier.SelfDiagEEPROMPassedFlag;
                selfDiagReceiverPercentGood = ParamIdentifier.SelfDiagReceiverPercentGood;
                selfDiagOmniMicPercentGood = ParamIdentifier.SelfDiagOmniMicPercentGood;
                selfDiagDirMicPercentGood = ParamIdentifier.SelfDiagDirMicPercentGood;
                selfDiagMemoryBlock = MemoryTypeID.Instrument;
            }
            else
            {
                // ChC/FP so set up the ChC self diagnostics parameters
                m_HeartRateSensorIsGood = true;
                selfDiagBaseLineDoneStatus = ParamIdentifier.CHCSelfDiagBaseLineFlag;
                selfDiagBaselineFailReason = ParamIdentifier.CHCSelfDiagBaselineFailReason;
                selfDiagBaseLineVerifiedStatus = ParamIdentifier.CHCSelfDiagBaselineVerified;
                // The checksum parameter is shared with HIA, but ReadDataFromAid only checks it
                // for the HIA family.
                selfDiagOverallCheckSumInvalid = ParamIdentifier.SelfDiagOverallCheckSumInvalid;
                selfDiagRunDoneStatus = ParamIdentifier.CHCSelfDiagRunDoneFlag;
                selfDiagNumRunsUser = ParamIdentifier.CHCSelfDiagNumRunsUser;
                selfDiagRunPassedStatus = ParamIdentifier.CHCSelfDiagRunPassedFlag;
                selfDiagEEPROMPassedStatus = ParamIdentifier.CHCSelfDiagEEPROMPassedFlag;
                selfDiagReceiverPercentGood = ParamIdentifier.CHCSelfDiagReceiverPercentGood ;
                selfDiagOmniMicPercentGood = ParamIdentifier.CHCSelfDiagOmniMicPercentGood ;
                selfDiagDirMicPercentGood = ParamIdentifier.CHCSelfDiagDirMicPercentGood ;
                selfDiagHeartRateAttempted = ParamIdentifier.CHCSelfDiagHeartRateAttempted ;
                selfDiagHeartRateSuccess = ParamIdentifier.CHCSelfDiagHeartRateSuccess;
                selfDiagMemoryBlock = MemoryTypeID.CHCSelfDiagnostics;
            }
        }

		#region ISelfDiagnostics Members

		/// <summary>
		/// Flags if baseline data has been attempted.
		/// </summary>
		/// <value><c>true</c> if [baseline attempted]; otherwise, <c>false</c>.</value>
        public virtual bool BaselineAttempted
        {
            get
            {
                if (!m_useSessionData)  // If we are getting the data from the hardware,
                {
                    if (m_needToReadFromAid) // If we have not yet read it.
                    {
                        ReadDataFromAid();
                    }
                    else // read the data from the aid for this particular item
                    {
                        // This path re-reads just this one parameter on every get after the full
                        // read has been done.
                        m_BaselineAttempted = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaseLineDoneStatus) == 0) ? false : true);
                    }
                }
                return m_BaselineAttempted;
            }
        }

		/// <summary>
		/// Flags if a heart rate sensor is good.
		/// </summary>
		/// <value><c>true</c> if [heart rate sensor is good]; otherwise, <c>false</c>.</value>
        public bool HeartRateSensorIsGood
        {
            get
			{
				// If this instrument does not have a heart rate sensor, return false since it is not available.
				if (!m_instr.HasAny(AudiologyFeature.Amber, AudiologyFeature.Coral))
				{
					// Applies in session mode too: any stored value is ignored unless the
					// instrument has Amber or Coral.
					return false;
				}

				// We have a ChC/FP instrument so check the heart rate sensor
				if (!m_useSessionData) // If we are getting the data from the hardware,
				{
					if (m_needToReadFromAid) // If we have not yet read it.
					{
						ReadDataFromAid();
					}
					else // read the data from the aid for this particular item
					{
						// Reads the success flag alone, without checking the attempted flag as
						// ReadDataFromAid does.
						m_HeartRateSensorIsGood = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagHeartRateSuccess) == 0) ? false : true);
					}
				}
				return m_HeartRateSensorIsGood;
			}
        }

		/// <summary>
		/// Flags if a baseline check has been captured.
		/// </summary>
		/// <value><c>true</c> if [baseline captured]; otherwise, <c>false</c>.</value>
        public virtual bool BaselineCaptured
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                    else
                    {
                        m_BaselineCaptured = false;
                        // Uses the cached m_BaselineAttempted, not a fresh read. If the device
                        // state changed since the last full read or BaselineAttempted get, the two
                        // flags can disagree.
                        if (m_BaselineAttempted && m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaseLineVerifiedStatus) != 0)
                        {
                            m_BaselineCaptured = true;
                        }
                    }
                }
                return m_BaselineCaptured;
            }
        }

		/// <summary>
		/// The error code returned from attempting the baseline check.
		/// </summary>
		/// <value>The baseline failure reason.</value>
        public virtual int BaselineFailureReason
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                    else
                    {
                        m_BaselineFailureReason = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaselineFailReason);
                    }
                }
                return m_BaselineFailureReason;
            }
        }

		/// <summary>
		/// Flags if the diagnostics check was done to completion.
		/// </summary>
		/// <value>The state of the diagnostics completed.</value>
        public DiagnosticsCompletedState DiagnosticsCompletedState
        {
            get { return m_DiagnosticsCompletedState; }
            set { m_DiagnosticsCompletedState = value; }
        }

		/// <summary>
		/// Flags if the diagnostics test passed.
		/// </summary>
		/// <value><c>true</c> if [diagnostics passed]; otherwise, <c>false</c>.</value>
        public bool DiagnosticsPassed
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                // After the first full read there is no per-item re-read. This returns the cached
                // value until ReadDataFromAid runs again.
                return m_DiagnosticsPassed;
            }
        }

		/// <summary>
		/// This flag reflects the percentage of the circuit which is still functioning normally.
		/// </summary>
		/// <value>The circuit percent good.</value>
        public int CircuitPercentGood
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                return m_CircuitPercentGood;
            }
        }

		/// <summary>
		/// This flag reflects the percentage of the receiver which is still functioning normally.
		/// </summary>
		/// <value>The receiver percent good.</value>
        public int ReceiverPercentGood
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                return m_ReceiverPercentGood;
            }
        }

		/// <summary>
		/// This flag reflects the percentage of the omni-directional microphone which is still functioning normally.
		/// </summary>
		/// <value>The omni mic percent good.</value>
        public int OmniMicPercentGood
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                return m_OmniMicPercentGood;
            }
        }

		/// <summary>
		/// This flag reflects the percentage of the directional microphone which is still functioning normally.
		/// </summary>
		/// <value>The dir mic percent good.</value>
        public int DirMicPercentGood
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                return m_DirMicPercentGood;
            }
        }

		/// <summary>
		/// The number of diagnostics runs done by the user.
		/// </summary>
		/// <value>The number of user runs.</value>
        public int NumberOfUserRuns
        {
            get
            {
                if (!m_useSessionData)
                {
                    if (m_needToReadFromAid)
                    {
                        ReadDataFromAid();
                    }
                }
                return m_NumberOfUserRuns;
            }
        }

        /// <summary>
        /// Flag to indicate if the data from live aid for this object.
        /// </summary>
        /// <value><c>true</c> if [data read from live aid]; otherwise, <c>false</c>.</value>
        public bool DataReadFromLiveAid
        {
            get { return m_DataReadFromLiveAid; }
        }

        /// <summary>
        /// This property is used to get or set the Use Session flag.
        /// If set to true, the individual properties for the self diagnostics object will be read from the
        /// session for the calibrated instrument. If false, the individual properties will be read from the
        /// hardware, either directly with one or more hardware accesses, or as a set when the UseAidDataFlag
        /// property is set to true.
        /// </summary>
        public bool UseSessionFlag
        {
            get
            {
                return m_useSessionData;
            }
            set
            {
                m_useSessionData = value;
            }
        }

        /// <summary>
        /// This property is used to get or set the Use Aid Data flag.
        /// If set to true, the individual properties for the self diagnostics object will be read from the
        /// instrument. If false, the individual properties will be read from the
        /// session. This read is only done for those properties which are accessed after the Use Aid Data
        /// flag is set to true.
        /// </summary>
        public bool UseAidDataFlag
        {
            get
            {
                return m_needToReadFromAid;
            }
            set
            {
                // While a baseline task runs on an instrument without Amber or Coral, the
                // requested value is discarded. The BaselineAttempted get below triggers a full
                // read only if one is already pending, or a single re-read when in hardware mode;
                // in session mode it does nothing.
                if (m_runningBaselineTask && !m_instr.HasAny(AudiologyFeature.Amber, AudiologyFeature.Coral))
                {
                    bool temp = BaselineAttempted; // Cheat to make it read the data from the aid.
                }
                else
                {
                    m_needToReadFromAid = value;
                }
            }
        }

		/// <summary>
		/// Flags the usage of parameters for diags sessions and baselining operations.  
		/// Mainly needed to support CIX 'business rule' which means we cannot allow sessions to report on diags completing after the baselining operation is done and setting the SelfDiags Diagstate is still True (baseline results trashed).
		/// Without this, this flag is set and the BaselineCaptured flag is ignored try re-reading the current aid.  
		/// There is also a reset for the running task mode on the Completed member when diags state switches to 3.
		/// </summary>
		/// <value><c>true</c> if [running baseline task flag]; otherwise, <c>false</c>.</value>
        public virtual bool RunningBaselineTaskFlag
        {
            get
            {
                return m_runningBaselineTask;
            }
            set
            {
                // Both true and false demote Completed to CompletedButBaselineRunning, so clearing
                // the flag does not restore Completed.
                m_runningBaselineTask = value;
                if (m_DiagnosticsCompletedState == DiagnosticsCompletedState.Completed)
                {
                    m_DiagnosticsCompletedState = DiagnosticsCompletedState.CompletedButBaselineRunning;
                }
            }
        }

		/// <summary>
		/// Each of the data values is read from the aid, saving any changes to them into the session.
		/// </summary>
        [Obfuscation(Exclude = true)]
        public virtual void ReadDataFromAid()
        {
			// Firmware can quit logging right before reset ,which could cause an overall checksum invalid.
            if (m_instr.Has(AudiologyFeature.HIAFamily) && m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagOverallCheckSumInvalid) != 0)
            {
				// If overall checksum is invalid, clear the internal variables since the firmware block was cleared.
                m_needToReadFromAid = false;
                // After this, getters stop going to the device until UseSessionFlag is set to
                // false again.
                m_useSessionData = true;

                m_BaselineAttempted = false;
                m_BaselineCaptured = false;
                m_DiagnosticsCompletedState = DiagnosticsCompletedState.Unknown;
                m_DiagnosticsPassed = false;
                m_HeartRateSensorIsGood = false;
            }

            // These reads always run, including after the checksum branch above, so the values
            // cleared there are replaced by whatever the block now holds. m_useSessionData stays
            // true from that branch, so later getters return these cached values without going
            // back to the device.
            m_BaselineAttempted = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaseLineDoneStatus) == 0) ? false : true);
            
            m_BaselineCaptured = false;
            // Verified only counts when the baseline-done flag is also set. A verified flag left
            // set with no baseline-done flag still yields false.
            if (m_BaselineAttempted && m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaseLineVerifiedStatus) != 0)
            {
                m_BaselineCaptured = true;
            }

            m_BaselineFailureReason = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagBaselineFailReason);
            // The device only ever yields NotCompleted or Completed here. Unknown comes only from
            // the constructor, the checksum branch or deserialized data, and
            // CompletedButBaselineRunning only from RunningBaselineTaskFlag.
            m_DiagnosticsCompletedState = (m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagRunDoneStatus) == 0) ? DiagnosticsCompletedState.None : DiagnosticsCompletedState.Completed;
			
			// Read this ChC data if available
            if (m_instr.Has(AudiologyFeature.Amber))
            {
                // Defaults to false so an Amber instrument with no attempt recorded reports the
                // sensor as not good. Non-Amber instruments keep their previous value.
                m_HeartRateSensorIsGood = false;
				bool heartRateSensorAttempted = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagHeartRateAttempted) == 0) ? false : true);
				if (heartRateSensorAttempted)
                {
                    m_HeartRateSensorIsGood = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagHeartRateSuccess) == 0) ? false : true);
                }
            }

			m_NumberOfUserRuns = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagNumRunsUser);
            // Results default to failed and 0 percent. They are replaced only when a baseline was
            // captured and a run completed, so a run without a baseline never reports percentages.
            m_DiagnosticsPassed = false;
            m_CircuitPercentGood = 0;
            m_ReceiverPercentGood = 0;
            m_OmniMicPercentGood = 0;
            m_DirMicPercentGood = 0;
            if (m_BaselineCaptured && m_DiagnosticsCompletedState == DiagnosticsCompletedState.Completed)
            {
                m_DiagnosticsPassed = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagRunPassedStatus) == 0) ? false : true);
                // The EEPROM check is pass/fail, so the circuit percentage is always exactly 0 or
                // 100. The other three percentages are taken as raw values from the device.
                m_CircuitPercentGood = ((m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagEEPROMPassedStatus) == 0) ? 0 : 100);
                m_ReceiverPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagReceiverPercentGood);
                m_OmniMicPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagOmniMicPercentGood);
                m_DirMicPercentGood = (int)m_ParentEngineeringInstrument.GetParamValue(selfDiagMemoryBlock, selfDiagDirMicPercentGood);
            }
            // Clearing this makes later getters take their single-parameter paths, or return
            // cached values, instead of repeating the full read.
            m_needToReadFromAid = false;
            m_DataReadFromLiveAid = true;
        }

        /// <summary>
        /// Refreshes the self diagnostic data. The base implementation does nothing.
        /// </summary>
        public virtual void RefreshSelfDiagnosticData()
        {
        }
		
        /// <summary>
        /// Function to serialize this object's data for the session.
        /// </summary>
        public virtual string Serialize()
        {
            List<String> dataList = new List<String>(20);
            // Version tag. DeserializeInto treats "1" specially and every other tag as this
            // layout.
            dataList.Add("2");
            // Each value goes through its property getter, so in hardware mode serializing can
            // trigger device reads.
            dataList.Add(BaselineAttempted.ToString(CultureInfo.InvariantCulture));
            dataList.Add(BaselineCaptured.ToString(CultureInfo.InvariantCulture));
            dataList.Add(BaselineFailureReason.ToString(CultureInfo.InvariantCulture));
            dataList.Add(((int)DiagnosticsCompletedState).ToString(CultureInfo.InvariantCulture));
            dataList.Add(DiagnosticsPassed.ToString(CultureInfo.InvariantCulture));
            dataList.Add(CircuitPercentGood.ToString(CultureInfo.InvariantCulture));
            dataList.Add(ReceiverPercentGood.ToString(CultureInfo.InvariantCulture));
            dataList.Add(OmniMicPercentGood.ToString(CultureInfo.InvariantCulture));
            dataList.Add(DirMicPercentGood.ToString(CultureInfo.InvariantCulture));
            dataList.Add(NumberOfUserRuns.ToString(CultureInfo.InvariantCulture));
            dataList.Add(DataReadFromLiveAid.ToString(CultureInfo.InvariantCulture));

            // ChC Only: HR sensor available by default
            if (m_instr.Has(AudiologyFeature.Amber))
            {
                // The positions in this list are the same indexes DeserializeInto uses, with the
                // version at 0. NumberOfUserRuns is at 10, DataReadFromLiveAid at 11 and this
                // value at 12, matching the binary field constants. Reordering the list breaks
                // loading of stored text.
                dataList.Add(HeartRateSensorIsGood.ToString(CultureInfo.InvariantCulture));
            }
            
            string fieldValue = null;
            foreach (string field in dataList)
            {
                // Every field, including the last, is followed by a comma. Split therefore yields
                // one extra empty element: 12 values give 13 elements, or 14 with the heart-rate
                // value. If the list were empty, null would be returned.
                fieldValue = fieldValue + field + ",";
            }
            return fieldValue;
        }

		/// <summary>
		/// This function is to clean up the deserialization process. It will read the passed sting for the values
		/// associated with this object and save those values in this object so all of the security and version
		/// checks are done before this object is changed. The new version is safe from errors so deserialization
		/// will not cause problems for correct devices.
		/// </summary>
		public virtual void DeserializeInto(string serializedData)
		{
			// A null argument throws here. Short input throws IndexOutOfRangeException, and values
			// other than True/False or integers throw FormatException, possibly after some fields
			// have already been assigned.
			string[] fields = serializedData.Split(',');

			// Get the version number
			string version = fields[0];

			// Start from position one to use the version number to decide what predominance to use.
			if (version == "1")
			{
				m_BaselineAttempted = Convert.ToBoolean(fields[1], CultureInfo.InvariantCulture);
				m_BaselineCaptured = Convert.ToBoolean(fields[2], CultureInfo.InvariantCulture);
				m_BaselineFailureReason = Convert.ToInt32(fields[3], CultureInfo.InvariantCulture);
                // In version 1, position 4 holds a boolean and not the enum number: true maps to
                // Completed, false to Unknown.
                m_DiagnosticsCompletedState = Convert.ToBoolean(fields[4], CultureInfo.InvariantCulture) ? DiagnosticsCompletedState.Completed : DiagnosticsCompletedState.Unknown;
                m_DiagnosticsPassed = Convert.ToBoolean(fields[5], CultureInfo.InvariantCulture);
				m_CircuitPercentGood = Convert.ToInt32(fields[6], CultureInfo.InvariantCulture);
				m_ReceiverPercentGood = Convert.ToInt32(fields[7], CultureInfo.InvariantCulture);
				m_OmniMicPercentGood = Convert.ToInt32(fields[8], CultureInfo.InvariantCulture);
				m_DirMicPercentGood = Convert.ToInt32(fields[9], CultureInfo.InvariantCulture);
				m_NumberOfUserRuns = Convert.ToInt32(fields[NumberOfUserRunsField], CultureInfo.InvariantCulture);
                // Uses the field constants as array indexes. A length of at least 12 guarantees
                // that index 11 exists, so older version 1 strings without the live-aid value load
                // it as false.
                if (fields.Length >= HeartRateSensorIsGoodField && !string.IsNullOrEmpty(fields[DataReadFromLiveAidField]))
                {
                    m_DataReadFromLiveAid = Convert.ToBoolean(fields[DataReadFromLiveAidField], CultureInfo.InvariantCulture);
                }
                else
                {
                    m_DataReadFromLiveAid = false;
                }

				// Note that we set this so subsequent attempts to access this data does not turn around and try
				// to read it back from the device, since it was just loaded from an external source.
                m_useSessionData = true;
			}
			else
			{
				m_BaselineAttempted = Convert.ToBoolean(fields[1], CultureInfo.InvariantCulture);
				m_BaselineCaptured = Convert.ToBoolean(fields[2], CultureInfo.InvariantCulture);
				m_BaselineFailureReason = Convert.ToInt32(fields[3], CultureInfo.InvariantCulture);
				// The integer is cast without a range check, so an unknown number gives an
				// undefined enum value.
				m_DiagnosticsCompletedState = (DiagnosticsCompletedState)Convert.ToInt32(fields[4], CultureInfo.InvariantCulture);
				m_DiagnosticsPassed = Convert.ToBoolean(fields[5], CultureInfo.InvariantCulture);
				m_CircuitPercentGood = Convert.ToInt32(fields[6], CultureInfo.InvariantCulture);
				m_ReceiverPercentGood = Convert.ToInt32(fields[7], CultureInfo.InvariantCulture);
				m_OmniMicPercentGood = Convert.ToInt32(fields[8], CultureInfo.InvariantCulture);
				m_DirMicPercentGood = Convert.ToInt32(fields[9], CultureInfo.InvariantCulture);
				m_NumberOfUserRuns = Convert.ToInt32(fields[NumberOfUserRunsField], CultureInfo.InvariantCulture);
				m_DataReadFromLiveAid = Convert.ToBoolean(fields[DataReadFromLiveAidField], CultureInfo.InvariantCulture);

				// ChC Only: HR sensor available by default
				if (m_instr.Has(AudiologyFeature.Amber))
				{
					// Read only for Amber instruments, matching Serialize. Other instruments keep
					// the heart-rate value they already hold.
					m_HeartRateSensorIsGood = Convert.ToBoolean(fields[HeartRateSensorIsGoodField], CultureInfo.InvariantCulture);
				}

				m_useSessionData = true;
			}
        }
        
        #endregion
        
        /// <summary>
        /// This call is used prior to a collection of deserialization calls. Any preparation needed to allow for fine grain assignment of the values to be deserialized should be done here.
        /// It is not good practice to let this call or the interface to the serializable object become dependent on deserialization of only selected values versus deserialization of any or all serialized values. 
        /// This enforces the serialization framework to be integrated into the version aware process so that the assignment of a target object with the deserialized target object is done through a versioned framework layer, 
        /// and not easily outside the publicized interface, which is the responsibility of the derived classes / objects that are non direct assignment (such as values, references, call backs, etc.) 
        /// </summary>
        /// <param name="stream">The stream.</param>
        public virtual void BeginDeserialize(CodedInputStream stream)
        {
            // The stream calls DeserializeField once for each field it finds. Fields absent from
            // the stream keep their current values.
            stream.BeginDeserialize(DeserializeField);
        }

        /// <summary>
        /// Computes the number of bytes required to encode this instance.
        /// Implementors of this call are responsible for setting an appropriate size in this instance's so that future call to Serialize succeed.
        /// </summary>
        /// <returns>the calculated size</returns>
        public virtual int ComputeSize()
        {
            int computedSize = 0;

            // Must add exactly the fields that Serialize(CodedOutputStream) writes, under the same
            // conditions, or the precomputed size will not match the bytes written.
            computedSize += CodedOutputStream.ComputeBoolSize(BaselineAttemptedField, BaselineAttempted);
            computedSize += CodedOutputStream.ComputeBoolSize(BaselineCapturedField, BaselineCaptured);
            computedSize += CodedOutputStream.ComputeInt32Size(BaselineFailureReasonField, BaselineFailureReason);
            computedSize += CodedOutputStream.ComputeInt32Size(DiagnosticsCompletedStateField, (int)DiagnosticsCompletedState);
            computedSize += CodedOutputStream.ComputeBoolSize(DiagnosticsPassedField, DiagnosticsPassed);
            computedSize += CodedOutputStream.ComputeInt32Size(CircuitPercentGoodField, CircuitPercentGood);
            computedSize += CodedOutputStream.ComputeInt32Size(ReceiverPercentGoodField, ReceiverPercentGood);
            computedSize += CodedOutputStream.ComputeInt32Size(OmniMicPercentGoodField, OmniMicPercentGood);
            computedSize += CodedOutputStream.ComputeInt32Size(DirMicPercentGoodField, DirMicPercentGood);
            computedSize += CodedOutputStream.ComputeInt32Size(NumberOfUserRunsField, NumberOfUserRuns);
            computedSize += CodedOutputStream.ComputeBoolSize(DataReadFromLiveAidField, DataReadFromLiveAid);
            // ChC Only: HR sensor available by default
            if (m_instr.Has(AudiologyFeature.Amber))
            {
                // Same Amber condition as in Serialize, so the size and the written bytes stay in
                // step.
                computedSize += CodedOutputStream.ComputeBoolSize(HeartRateSensorIsGoodField, HeartRateSensorIsGood);
            }

            return computedSize;
            
        }

        /// <summary>
        /// Called when a single field is about to be deserialized. The callback reads the field value that this class exposes.
        /// </summary>
        /// <param name="fieldNumber"></param>
        /// <param name="stream"></param>
        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            switch (fieldNumber)
            {
                // Unknown field numbers fall through the switch without being read.
                case BaselineAttemptedField:
                    m_BaselineAttempted = stream.ReadBool();
                    break;

                case BaselineCapturedField:
                    m_BaselineCaptured = stream.ReadBool();
                    break;

                case BaselineFailureReasonField:
                    m_BaselineFailureReason = stream.ReadInt32();
                    break;

                case DiagnosticsCompletedStateField:
                    m_DiagnosticsCompletedState = (DiagnosticsCompletedState)stream.ReadInt32();
                    break;

                case DiagnosticsPassedField:
                    m_DiagnosticsPassed = stream.ReadBool();
                    break;

                case CircuitPercentGoodField:
                    m_CircuitPercentGood = stream.ReadInt32();
                    break;

                case ReceiverPercentGoodField:
                    m_ReceiverPercentGood = stream.ReadInt32();
                    break;

                case OmniMicPercentGoodField:
                    m_OmniMicPercentGood = stream.ReadInt32();
                    break;

                case DirMicPercentGoodField:
                    m_DirMicPercentGood = stream.ReadInt32();
                    break;

                case NumberOfUserRunsField:
                    m_NumberOfUserRuns = stream.ReadInt32();
                    break;

                case DataReadFromLiveAidField:
                    m_DataReadFromLiveAid = stream.ReadBool();
                    break;

                case HeartRateSensorIsGoodField:
                    // Accepted for any instrument, even though only Amber instruments write this
                    // field.
                    m_HeartRateSensorIsGood = stream.ReadBool();
                    break;
            }
        }

        /// <summary>
        /// This call is used after all deserializing has completed regardless of any assignment of the values to targets.
        /// </summary>
        public void EndDeserialize()
        {
            // Marks the object as holding stored values, so the getters stop reading from the
            // device.
            m_useSessionData = true;
        }

        /// <summary>
        /// Serializes the object into it's data contract using the output stream.
        /// </summary>
        public virtual void Serialize(CodedOutputStream stream)
        {
            // Field order and the Amber condition must stay aligned with ComputeSize.
            stream.WriteBool(BaselineAttemptedField, BaselineAttempted);
            stream.WriteBool(BaselineCapturedField, BaselineCaptured);
            stream.WriteInt32(BaselineFailureReasonField, BaselineFailureReason);
            stream.WriteInt32(DiagnosticsCompletedStateField, (int)DiagnosticsCompletedState);
            stream.WriteBool(DiagnosticsPassedField, DiagnosticsPassed);
            stream.WriteInt32(CircuitPercentGoodField, CircuitPercentGood);
            stream.WriteInt32(ReceiverPercentGoodField, ReceiverPercentGood);
            stream.WriteInt32(OmniMicPercentGoodField, OmniMicPercentGood);
            stream.WriteInt32(DirMicPercentGoodField, DirMicPercentGood);
            stream.WriteInt32(NumberOfUserRunsField, NumberOfUserRuns);
            stream.WriteBool(DataReadFromLiveAidField, DataReadFromLiveAid);
            // ChC Only: HR sensor available by default
            if (m_instr.Has(AudiologyFeature.Amber))
            {
                stream.WriteBool(HeartRateSensorIsGoodField, HeartRateSensorIsGood);
            }
        }
    }
}
