/*
 * Maps a dynamic volume control position onto the instrument's digital VC gain and keeps the
 * per-channel max VC dB table of each enabled memory in step with it. OnParentSet must run first,
 * because it loads this adjustment's taper and derives the offset and default cap that every write
 * below uses. A position change writes the gain parameters and then rebuilds the table, either as
 * a flat default cap or as a per-band cap limited by each band's position. While memories are
 * synchronized, moving a memory into or out of the Listening environment rewrites that memory's
 * table.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIADynamicVolumeControl : HIAInstrumentAdjustmentBase, IMemorySyncronizeAdjustment
	{
		/// <summary>
		/// Last index of the digital VC taper; it is added to taper dB values as an offset when
		/// DIGITAL_VC_GAIN is written, and subtracted again when the parameter is read back.
		/// </summary>
		private int _defaultVCMaxIndex;
		/// <summary>
		/// Taper value at that last index; it is the table entry written when no extra output is
		/// requested, and the base that per-band extras are added to.
		/// </summary>
		private int _defaultVCMaxValue;

		/// <summary>
		/// Each step of a band adjustment's position allows this many extra dB in the table, so
		/// band position 3 allows up to 6 dB.
		/// </summary>
		private const int DB_PER_BAND_ADJUSTMENT_POSITION = 2;
		
		/// <summary>
		/// Keeps the memories' events from being subscribed twice, and lets DesynchronizeMemories
		/// skip unsubscribing when nothing was hooked.
		/// </summary>
		private bool _memoryChangeEventHandlerInitialized;

		#region | Public |

		public HIADynamicVolumeControl()
		{
			m_name = "DynamicVolumeControl";
			m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_DYNAMIC_VOLUMNE_CONTROL);
			m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DSI_HELP_TOOLTIP_DYNAMIC_VOLUMNE_CONTROL);
			m_undoTextType = UndoTextType.Reference1;
		}
		
		#endregion | Public | 

		#region | Protected |

		protected override void OnParentSet()
		{
			// Both tapers come from the parent instrument, so the offset and default cap stay zero
			// until a parent is assigned.
			m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
			Taper defaultVCMaxTaper = CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(m_parentInstrument);
			// For a taper of 31 entries this is 30, and 30 is then also the dB offset used on the
			// gain parameter.
			_defaultVCMaxIndex      = defaultVCMaxTaper.Count - 1;
			_defaultVCMaxValue      = (int)defaultVCMaxTaper[_defaultVCMaxIndex];
		}

		protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
		}

		protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			ChangeThingsThatAffectMyself(e);
			// External changes also push the new gain on to the gain adjustment and the volume
			// indicators, while internal changes stop after updating this adjustment.
			ChangeThingsThatAffectOtherAdjustments(e);
		}

		protected override void OnSyncPositionWithParameters(bool trusted)
		{
			HIAInstrument instrument = (HIAInstrument) ParentInstrument;

			// The stored gain is the taper dB plus _defaultVCMaxIndex, as written by
			// ChangeThingsThatAffectMyself.
			double txMaxVC = instrument.GetParamValue(MemoryTypeID.txMain, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.DIGITAL_VC_GAIN);
			double newValue = this.Value;
			
			int oldPosition = this.Position;
			// Removes the offset and snaps to the nearest taper position; with an offset of 30, a
			// stored 34 maps to the position nearest 4 dB.
			int newPosition = this.Taper.FindNearestPositionForValue(txMaxVC - _defaultVCMaxIndex);

			if (oldPosition == newPosition)
			{
				// The position is unchanged, but when the parameters are not trusted and the
				// current Value differs from the stored gain minus the offset, the internal set
				// path runs again so the parameters are rewritten from the taper.
				if (!trusted && newValue != (txMaxVC - _defaultVCMaxIndex))
				{
					OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
				}
			}
			else
			{
				if (trusted)
				{
					// Trusted parameters only move the position and refresh the display string; no
					// parameters are written.
					SetPositionInternallyWithoutParameterChanges(newPosition);
					CalculateAndSetPerformanceString(newPosition);
				}
				else
				{
					// Untrusted parameters go through the regular internal position change
					// instead.
					base.SetPositionInternally(newPosition);
				}
			}
		}

		public override AdjustmentType AdjustmentType => AdjustmentType.Advanced;

		#endregion | Protected | 

		#region | Private |

		private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// Set the output max per the user request (but it gets reduced if the individual band adjustments aren't high
			// enough to require that much output).
			//
			HIAInstrument instrument = (HIAInstrument) ParentInstrument; 
			double requestedDB = Taper[e.NewPosition];
			// With an offset of 30 and a taper value of 4 dB, this gives 34.
			double requestedMaxVCDBAcousticSPL = _defaultVCMaxIndex + requestedDB;

			instrument.SetParamValue(MemoryTypeID.txMain, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.DIGITAL_VC_GAIN, requestedMaxVCDBAcousticSPL);
			
			// On firmware at or above ThreeOneZero the DVCC utility gain is written too, 20 below
			// the VC gain, so 34 gives 14.
			if (ParentInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.Firmware.ThreeOneZero))
			{
				instrument.SetParamValue(MemoryTypeID.txMain, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.DVCC_UTILITY_GAIN, requestedMaxVCDBAcousticSPL - 20);				
			}

			// The table is rebuilt after the gain write, and the performance string is set last
			// from the new position.
			RefreshMaxVCDBTable();

			CalculateAndSetPerformanceString(e.NewPosition);
		}

		private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
		{
			// On the same firmware levels, the gain adjustment is set internally to its own
			// current position, so its internal change runs again after the VC gain has moved.
			if (ParentInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.Firmware.ThreeOneZero))
			{
				((HIAAdjustmentBase) this.ParentInstrument.VolumeControlManager.GainAdjustment).SetPositionInternally(((IPositionAdjustment) this.ParentInstrument.VolumeControlManager.GainAdjustment).Position);
			}
			CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
		}

		#endregion | Private |

		#region IMemorySyncronizeAdjustment Implementation

		/// <summary>
		/// Refresh the Max VCDB Table
		/// CalculateAndSetMaxVCDBTable sets the MaxVCDB Table to the Set Value
		/// If the Value is Zero it will be Calculated in the ResetMaxVCDBTable
		/// </summary>
		private void RefreshMaxVCDBTable()
		{
			// Zero or negative values take the flat default-cap path.
			if (Value > 0)
			{
				CalculateAndSetMaxVCDBTable();
			}
			else
			{
				ResetMaxVCDBTable();
			}
		}

		/// <summary>
		/// By default we set the MaxVCDB Table to
		/// the default output for the enabled memories.
		/// </summary>
		protected virtual void ResetMaxVCDBTable()
		{
			// The memories are copied into a list before iterating; disabled memories keep
			// whatever table they already had.
			System.Collections.Generic.IList<IMemory> memories = System.Linq.Enumerable.ToList(m_parentInstrument.GetAllMemories());
			for (int i = 0; i < memories.Count; ++i)
			{
				if (memories[i].Enabled)
				{
					ResetMaxVCDBTableForOneMemory(memories[i]);
				}
			}
		}

		/// <summary>
		/// Resets the Max VCDB Table for the given 
		/// Memory
		/// </summary>
		/// <param name="memory"></param>
		private void ResetMaxVCDBTableForOneMemory(IMemory memory)
		{
			HIAInstrument instrument = (HIAInstrument)ParentInstrument;
			MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

			foreach (IChannel channel in memory.Channels)
			{
				HIAChannel hiaChannel = (HIAChannel)channel;
				foreach (HIAChannelFrequency hiaCf in hiaChannel.DSPChannels)
				{
					// Every DSP sub-channel of each channel gets the same default cap, indexed by
					// the sub-channel's own ChannelIndex.
					instrument.SetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.MAX_VC_DB_ACOUSTIC_SPL_TABLE, hiaCf.ChannelIndex, _defaultVCMaxValue);
				}
			}
		}

		/// <summary>
		/// Sets the MaxVCDB Table per the value set 
		/// in the Dynamic Volume Control
		/// </summary>
		protected virtual void CalculateAndSetMaxVCDBTable()
		{
			System.Collections.Generic.IList<IMemory> memories = System.Linq.Enumerable.ToList(this.m_parentInstrument.GetAllMemories());
			for (int i = 0; i < memories.Count; ++i)
			{
				if (memories[i].Enabled)
				{
					CalculateAndSetMaxVCDBTableForOneMemory(memories[i]);
				}
			}
		}
		
		/// <summary>
		/// Sets the Max VC DB table of every channel of the given memory
		/// from the band adjustments and the value of this adjustment.
		/// </summary>
		private void CalculateAndSetMaxVCDBTableForOneMemory(IMemory memory)
		{
			
			foreach (IChannel channel in memory.Channels)
			{
				CalculateAndSetMaxVCDBTableForOneChannel(channel);
			}
		}

		public void CalculateAndSetMaxVCDBTableForOneChannel(IChannel channel)
		{
			HIAInstrument instrument = (HIAInstrument)ParentInstrument;
			IMemory memory = channel.ParentMemory;
			HIAChannel hiaChannel = (HIAChannel)channel;
			MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

			// The band is looked up by the channel's ChannelIndex within its parent memory's
			// Bands.
			int position =
				((IPositionAdjustment)memory.Bands[channel.ChannelIndex].Adjustment).Position *
				DB_PER_BAND_ADJUSTMENT_POSITION;
			// The extra output is the smaller of this adjustment's Value and the band allowance:
			// with band position 3 (6 dB), a Value of 4 adds 4, and a Value of 10 adds 6.
			double DVCDesiredSetting = _defaultVCMaxValue + System.Math.Min(Value, position);

			foreach (HIAChannelFrequency hiaCf in hiaChannel.DSPChannels)
			{
				instrument.SetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.MAX_VC_DB_ACOUSTIC_SPL_TABLE, hiaCf.ChannelIndex, DVCDesiredSetting);
			}
		}

		/// <summary>
		/// Method that should centralize 
		/// the calculation and setting of the 
		/// performance string for the maximum
		/// volume control adjustments
		/// </summary>
		/// <param name="position"></param>
		protected void CalculateAndSetPerformanceString(int position)
		{
			// The string list is built from the taper on first use and then reused, so position
			// must be a valid index into it.
			if (!m_performanceListFilled)
			{
				m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
				m_performanceListFilled = true;
			}
			SetPerformanceString(m_performanceStringList[position]);
		}

		public void ProcessMemoriesSynchronized()
		{
			// Subscription happens only on the first call; later calls just refresh the table.
			if (!_memoryChangeEventHandlerInitialized)
			{
				// hook to memory change environments
				System.Collections.Generic.IList<IMemory> memories = System.Linq.Enumerable.ToList(m_parentInstrument.GetAllMemories());
				for (int i = 0; i < memories.Count; ++i)
				{
					memories[i].MemoryEnvironmentChanged += MemoryEnvironmentChangedEventHandler;
				}
				_memoryChangeEventHandlerInitialized = true;
			}

			RefreshMaxVCDBTable();
		}

		public void DesynchronizeMemories()
		{
			// Unsubscribes from the memories returned now, then clears the flag so that a later
			// ProcessMemoriesSynchronized hooks them again.
			if (_memoryChangeEventHandlerInitialized)
			{
				// unhook from memory change environments
				System.Collections.Generic.IList<IMemory> memories = System.Linq.Enumerable.ToList(m_parentInstrument.GetAllMemories());
				for (int i = 0; i < memories.Count; ++i)
				{
					memories[i].MemoryEnvironmentChanged -= MemoryEnvironmentChangedEventHandler;
				}
				_memoryChangeEventHandlerInitialized = false;
			}
		}

		/// <summary>
		/// MemoryEvironmentChangedEventHandler to make 
		/// sure the Max VCDB are up to date
		/// </summary>
		/// <param name="memory"></param>
		/// <param name="newEnvironment"></param>
		/// <param name="oldEnvironment"></param>
		private void MemoryEnvironmentChangedEventHandler(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
		{
			bool wasListening = oldEnvironment == MemoryEnvironment.Listening;
			bool isListening = newEnvironment == MemoryEnvironment.Listening;

			// Only transitions into or out of Listening matter; a change between two other
			// environments is ignored.
			if (wasListening != isListening)
			{
				if (isListening)
				{
					// Entering Listening resets this memory to the default cap and leaving it
					// recomputes the cap per band, without checking Value or the memory's Enabled
					// flag.
					this.ResetMaxVCDBTableForOneMemory(memory);
				}
				else
				{
					this.CalculateAndSetMaxVCDBTableForOneMemory(memory);
				}
			}
		}
		#endregion

	}
}
