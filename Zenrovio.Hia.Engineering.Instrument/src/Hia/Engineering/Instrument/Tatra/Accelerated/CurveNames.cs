namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
	public static class CurveNames
	{
		/// <summary>
		/// These are readonly fields, not constants, so other assemblies read the text at run time
		/// instead of copying it in.
		/// </summary>
		public static readonly string MicSensitivity = "Mic Sensitivity";
		public static readonly string HybridInputTransferFunction = "Hybrid input transfer function";
		public static readonly string HybridOutputTransferFunction = "Hybrid output transfer function";
		public static readonly string ReceiverSensitivity = "Rec Sensitivity";
		public static readonly string SystemSaturation = "System Saturation";
		public static readonly string SystemSaturationPlus = "System Saturation Plus";
		
		//Intermediate curve names for calculation purposes.
		public static readonly string AcousticPlumbingItem = "Acoustic Plumbing Item";

		//These are the new set of consistent unit/level/curve names used in all Tatra/Accelerated family instruments.
		public static readonly string MicInputLevel = "Microphone Input Level";
		public static readonly string ElectricalInputLevel = "Electrical Input Level";
		public static readonly string FirmwareOutputLevel = "Firmware Output Level";
		public static readonly string DetectionLevel = "Detection Level";
		public static readonly string ReceiverInputLevel = "Receiver Input Level";
		public static readonly string PlumbingOutputLevel = "Plumbing Output Level";

		public static readonly string HearClear2 = "Hear Clear 2";

		//These are the new set of intermediate curve names used in all Tesla family instruments.
		public static readonly string PreAmpGain = "Pre Amp Gain";
		public static readonly string DecimationFilterGain = "Decimation Filter Gain";
	}
}
