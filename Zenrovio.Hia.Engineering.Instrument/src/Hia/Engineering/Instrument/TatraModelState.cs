/*
 * Stores Tatra model parameters as strings under fixed keys in the base ModelState dictionary,
 * with one internal setter per key. The setters do no parsing or validation and keep whatever text
 * the caller passes. Calling a setter again replaces the earlier value for that key. A key that
 * was never set reads back as empty through the indexer, and ToString prints every stored pair
 * under the state's name.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// Implements a Tatra ModelState
	/// </summary>
	public sealed class TatraModelState : ModelState
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">ModelState Name</param>
		public TatraModelState(string name)
			: base(name)
		{

		}

		#region Internal Update Methods
		/// <summary>
		/// SetHybridInputTransfer
		/// </summary>
		/// <param name="values">HybridInputTransfer Values</param>
		internal void SetHybridInputTransfer(string values)
		{
			// Each key is the method name without its Set prefix. The stored key, not the method
			// name, is what ToString prints and what indexer lookups must use.
			this["HybridInputTransfer"] = values;
		}

		/// <summary>
		/// Input and output transfer are kept under separate keys, so setting one leaves the other
		/// unchanged.
		/// </summary>
		internal void SetHybridOutputTransfer(string values)
		{
			this["HybridOutputTransfer"] = values;			
		}
		
		/// <summary>
		/// SetResponseShapingVector
		/// </summary>
		/// <param name="values">ResponseShaping Values</param>
		internal void SetResponseShapingVector(string values)
		{
			// The key here is ResponseShaping, not ResponseShapingVector, so a lookup by the
			// method's name would return an empty string.
			this["ResponseShaping"] = values;
		}

		internal void SetAcousticDamperShaping(string values)
		{
			this["AcousticDamperShaping"] = values;
		}

		internal void SetPartialLowFrequencyRollOff(string values)
		{
			this["PartialLowFrequencyRollOff"] = values;
		}

		internal void SetFullLowFrequencyRollOff(string values)
		{
			this["FullLowFrequencyRollOff"] = values;
		}

		internal void SetOCLThresholdOffset(string values)
		{
			this["OCLThresholdOffset"] = values;
		}

		/// <summary>
		/// Each of the three finer response shaping filters keeps its real and imaginary parts
		/// under separate keys, six entries in all besides the band select key.
		/// </summary>
		internal void SetFinerResponseShapingFilter1Real(string values)
		{
			this["FinerResponseShapingFilter1Real"] = values;
		}

		internal void SetFinerResponseShapingFilter2Real(string values)
		{
			this["FinerResponseShapingFilter2Real"] = values;
		}

		internal void SetFinerResponseShapingFilter3Real(string values)
		{
			this["FinerResponseShapingFilter3Real"] = values;
		}

		internal void SetFinerResponseShapingFilter1Imaginary(string values)
		{
			this["FinerResponseShapingFilter1Imaginary"] = values;			
		}

		internal void SetFinerResponseShapingFilter2Imaginary(string values)
		{
			this["FinerResponseShapingFilter2Imaginary"] = values;						
		}

		internal void SetFinerResponseShapingFilter3Imaginary(string values)
		{
			this["FinerResponseShapingFilter3Imaginary"] = values;									
		}

		internal void SetFinerResponseShapingBandSelect(string values)
		{
			this["FinerResponseShapingBandSelect"] = values;	
		}

		internal void SetDirectionalFullOnGain(string values)
		{
			this["DirectionalFullOnGain"] = values;								
		}

		internal void SetManualResponseShaping(string values)
		{
			this["ManualResponseShaping"] = values;										
		}

		internal void SetMicrophoneFrequencyResponseCalibrationActual(string values)
		{
			this["MicrophoneFrequencyResponseCalibrationActual"] = values;													
		}

		internal void SetOutputCalibrationActual(string values)
		{
			this["OutputCalibrationActual"] = values;															
		}

		internal void SetThresholdAtExpansiondBFS(string values)
		{
			this["ThresholdAtExpansiondBFS"] = values;																
		}

		/// <summary>
		/// Threshold, slope and gain values for expansion and compression are independent keys, and
		/// nothing here checks that they agree with one another.
		/// </summary>
		internal void SetThresholdAtCompressiondBFS(string values)
		{
			this["ThresholdAtCompressiondBFS"] = values;								
		}

		internal void SetUsedSlopeOfExpansion(string values)
		{
			this["UsedSlopeOfExpansion"] = values;																			
		}

		internal void SetGainAtExpansionThreshold(string values)
		{
			this["GainAtExpansionThreshold"] = values;																						
		}

		internal void SetSlopeOfCompression(string values)
		{
			this["SlopeOfCompression"] = values;																									
		}

		internal void SetGainAtCompressionThreshold(string values)
		{
			this["GainAtCompressionThreshold"] = values;																											
		}

		internal void SetSliderShapingVector(string values)
		{
			this["SliderShapingVector"] = values;																																
		}

		internal void SetOCLThreshold(string values)
		{
			this["OCLThreshold"] = values;																																		
		}

		internal void SetVolumeControlPosition(string values)
		{
			this["VolumeControlPosition"] = values;																																				
		}

		/// <summary>
		/// The enable flags are stored as whatever text the caller passes; nothing restricts them
		/// to a boolean form.
		/// </summary>
		internal void SetStaticDirectionalModeEnable(string values)
		{
			this["StaticDirectionalModeEnable"] = values;																																					
		}

		internal void SetDynamicDirectionalModeEnable(string values)
		{
			this["DynamicDirectionalModeEnable"] = values;
		}

		internal void SetLowFrequencyRollOffEnable(string values)
		{
			this["LowFrequencyRollOffEnable"] = values;
		}

		internal void SetFullLowFrequencyRollOffEnable(string values)
		{
			this["FullLowFrequencyRollOffEnable"] = values;
		}

		internal void SetMicrophoneSensitivity(string values)
		{
			this["MicrophoneSensitivity"] = values;
		}

		internal void SetReceiverSensitivity(string values)
		{
			this["ReceiverSensitivity"] = values;
		}

		internal void SetSystemSaturation(string values)
		{
			// A null argument is stored as null, and the indexer then returns null rather than an
			// empty string, because the key exists.
			this["SystemSaturation"] = values;
		}

		internal void SetAcousticPlumbingItemGain(string values)
		{
			// These setters only wrap the public base indexer, so other keys can still be written
			// through it directly.
			this["AcousticPlumbingItemGain"] = values;
		}
		#endregion
	}
}
