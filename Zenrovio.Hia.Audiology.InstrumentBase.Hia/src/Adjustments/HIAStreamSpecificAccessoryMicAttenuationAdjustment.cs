/*
 * Variant of the global streaming accessory-mic attenuation adjustment that targets the
 * stream-specific attenuation parameter. On a position change, it writes the same taper value into
 * every streaming memory block it lists, so all streaming programs share one setting.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIAStreamSpecificAccessoryMicAttenuationAdjustment : HIAGlobalStreamingAccessoryMicAttenuationAdjustment
	{
		public HIAStreamSpecificAccessoryMicAttenuationAdjustment() : base()
		{
		}

		protected override ParamIdentifier MicAttenuationParameter
		{
			get { return ParamIdentifier.StreamAccessoryInputAttenuationSelection; }
		}

		protected override MemoryTypeID MemoryBlock
		{
			get { return MemoryTypeID.AsStreamSettings1; }
		}

        /// <summary>
        /// Looks up the taper value once. It then writes it to each block in
        /// StreamSettingsMemoryBlocks and finally updates the performance string for e.NewPosition.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
		{
            double newValue = Taper[e.NewPosition];

			foreach (var memoryType in StreamSettingsMemoryBlocks)
			{
				ParentHIAInstrument.SetParamValue(memoryType, MicAttenuationParameter, newValue);                
			}

            CalculateAndSetPerformanceString(e.NewPosition);
		}

		/// <summary>
		/// Builds a new list on each access, so changing a returned list does not affect later
		/// calls. It holds 15 blocks: four AsStreamSettings blocks, six left Bluetooth streaming
		/// blocks and five right Bluetooth streaming blocks.
		/// </summary>
		public List<MemoryTypeID> StreamSettingsMemoryBlocks
		{
			get
			{
				return new List<MemoryTypeID>() 
				{ 
					MemoryTypeID.AsStreamSettings1,
					MemoryTypeID.AsStreamSettings2,  
					MemoryTypeID.AsStreamSettings3,  
					MemoryTypeID.AsStreamSettings4,  
					MemoryTypeID.BtStreamingLeftAuto,  
					MemoryTypeID.BtStreamingLeftEis,  
					MemoryTypeID.BtStreamingLeftMusic,  
					MemoryTypeID.BtStreamingLeftSpeechNz,  
					MemoryTypeID.BtStreamingLeftWind,  
					MemoryTypeID.BtStreamingLeftWob,  
					MemoryTypeID.BtStreamingRightAuto,  
					MemoryTypeID.BtStreamingRightEis,  
					MemoryTypeID.BtStreamingRightMusic,  
					MemoryTypeID.BtStreamingRightSpeechNz,  
					MemoryTypeID.BtStreamingRightWob,  
				};
			}
		}
	}
}
