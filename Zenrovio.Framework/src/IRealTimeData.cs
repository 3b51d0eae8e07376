namespace Zenrovio.Framework
{
	/// <summary>
	/// This interface is a general interface that is implemented by devices that support Real Time Data, and
	/// representing hardware that have not been enumerated in this interface.
	/// </summary>
	public interface IRealTimeData
	{
		/// <summary>
		/// The frequency response of theinput signal, usually 64 bands from 50 Hz to 9 kHz.  
		/// </summary>
		double[] BandLevels
		{
			// The array length depends on the device and is not fixed by this interface.
			get;
		}

		/// <summary>
		/// This is the result of the input level from " to 95 (in SPL).
		/// </summary>
		double InputLevelInDbSpl
		{
			get;
		}

		/// <summary>
		/// A true/false declaration indicating whether the expansion is operational on 
		/// the specific channel.
		/// </summary>
		bool[] IsExpansionActive
		{
			// Has one element for each channel, like the other per-channel arrays.
			get;
		}

		/// <summary>
		/// The amount of expansion being added for a specific channel.
		/// </summary>
		double[] ExpansionGainPerChannel
		{
			get;
		}

		/// <summary>
		/// The amount of wieghting that the directional system is using as a component 
		/// of the overall gain of the hearing aid.  A value of 0 indicates 
		/// omni directional, where a value closer to the maximum indicates that the hearing aid 
		/// is using a more directional approach.
		/// </summary>
		double DirectionalityWeighting
		{
			get;
		}

		/// <summary>
		/// This tag returns true when the environmnet detection system thinks that
		/// the person wearing the hearing aid is speaking.
		/// </summary>
		bool IsOwnSpeechDetected
		{
			get;
		}

		/// <summary>
		/// This tag returns true when the environmnet detection system thinks that
		/// the person wearing the hearing aid has been exposed to wind noise.
		/// </summary>
		bool IsWindNoiseDetected
		{
			get;
		}

		/// <summary>
		/// This tag returns true when the environmnet detection system thinks that
		/// the person wearing the hearing aid has been exposed to machine noise.
		/// </summary>
		bool IsMachineNoiseDetected
		{
			get;
		}

		/// <summary>
		/// This tag returns true when the environmnet detection system thinks that
		/// the person wearing the hearing aid has exposed to an uncategorized noise.
		/// </summary>
		bool IsOtherNoiseDetected
		{
			get;
		}

		/// <summary>
		/// This array returns the number of dB per channel that is currently be 
		/// added that is due to the feedback system algorithm running on the 
		/// device.
		/// </summary>
		double[] AdaptationGainPerChannel
		{
			get;
		}

		/// <summary>
		/// This array returns the number of dB per channel that are being added
		/// when the current volume and program are applied to the input signal.
		/// </summary>
		double[] GainPerChannel
		{
			get;
		}
	}

	/// <summary>
	/// This interface is the second version of the IRealTimeData interface.  It
	/// is used when products are developed subsequent to Verona which have 
	/// more functions available to be queried vi Real Time Data.
	/// </summary>
	public interface IRealTimeData_v2 : IRealTimeData
	{
		/// <summary>
		/// This array returns the number of dB per channel that are
		/// being presented at the current input signal.
		/// </summary>
		double[] EstimatedInputLevel
		{
			get;
		}
	}

	/// <summary>
	/// This interface is the third version of the IRealTimeData interface.  It
	/// is used when products are developed subsequent to Verona which have 
	/// more functions available to be queried vi Real Time Data.
	/// </summary>
	public interface IRealTimeData_v3: IRealTimeData_v2
	{
		/// <summary>
		/// A value that returns true if the hearing aid has detected speech 
		/// in the presence of noise based on the amount of noise that is in the 
		/// signal.
		/// </summary>
		bool IsSpeechInNoiseDetected
		{
			get;
		}
		
		/// <summary>
		/// A flag that returns true when speech has been detected in the presence
		/// of noise.
		/// </summary>
		bool IsSpeechDetected
		{
			get;
		}
	
		/// <summary>
		/// A flag that returns true when only noise is present (and does not show
		/// speech.
		/// </summary>
		bool IsNoiseOnlyDetected
		{
			get;
		}
	}

	/// <summary>
	/// This interface is the fourth version of the IRealTimeData interface.  It
	/// is used when products are developed subsequent to Tatra which have 
	/// more functions available to be queried vi Real Time Data.
	/// </summary>
	public interface ITatraRealTimeData: IRealTimeData_v3
	{
		/// <summary>
		/// A true/false indication that at least one channel is considered
		/// to be in quet listening (no voice or noise).
		/// </summary>
		bool IsQuietDetected
		{
			get;
		}
	}

	/// <summary>
	/// This interface is the fifth version of the IRealTimeData interface.  It
	/// is used when products are developed subsequent to Tatra which have 
	/// more functions available to be queried vi Real Time Data.
	/// </summary>
	public interface ITatraRealTimeData_v2: ITatraRealTimeData
	{
		/// <summary>
		/// The result of whoop detection.
		/// </summary>
		bool[] FBC_DetectorStatus
		{
			get; 
		}

		/// <summary>
		/// Has one element for each channel, in the same order as FBC_DetectorStatus.
		/// </summary>
		bool[] FBC_FalseAlarmDetectorStatus
		{
			get;
		}

		/// <summary>
		/// Attenuation values, one for each channel, in the same order as FBC_DetectorStatus.
		/// </summary>
		double[] FBC_WhoopManagementGainAttenuation
		{
			get;
		}

		/// <summary>
		/// The length and units depend on the implementing device.
		/// </summary>
		double[] SignalToNoiseRatio
		{
			get;
		}

		/// <summary>
		/// The length and units depend on the implementing device.
		/// </summary>
		double[] VoiceActivityDetectorResuts
		{
			get;
		}
	}

	/// <summary>
	/// This interface extends the real time data with music detection.
	/// </summary>
	public interface ITeslaRealTimeData: ITatraRealTimeData
	{
		/// <summary>
		/// Extends ITatraRealTimeData, not ITatraRealTimeData_v2, so the FBC and signal-to-noise
		/// members are not part of it.
		/// </summary>
		bool IsMusicDetected
		{
			get;
		}
	}

	/// <summary>
	/// Flags that select which real time data fields are of interest.
	/// </summary>
	[System.Flags]
	public enum RealTimeDataFlags
	{
		/// <summary>
		/// Each member takes one bit, so members can be combined with bitwise OR and tested with
		/// HasFlag.
		/// </summary>
		BandLevels				= 0x0001,//	000000000001

		InputLevelInDbSpl		= 0x0002,//	000000000010

		ExpansionPerChannel		= 0x0004,//	000000000100

		DirectionalityWeighting	= 0x0008,//	000000001000

		/// <summary>
		/// A single bit covers all of the Is...Detected flags.
		/// </summary>
		EnvironmentDetection	= 0x0010,//	000000010000

		AdaptationGainPerChannel= 0x0020,//	000000100000

		GainPerChannel			= 0x0040,//	000001000000

		/// <summary>
		/// Value 0x0003.
		/// </summary>
		FittingRTDFields		= (BandLevels | InputLevelInDbSpl),

		/// <summary>
		/// Value 0x007E, which is every field except BandLevels.
		/// </summary>
		DemoRoomFields			= (ExpansionPerChannel | DirectionalityWeighting | 
									EnvironmentDetection | AdaptationGainPerChannel | 
									GainPerChannel | InputLevelInDbSpl),

		/// <summary>
		/// Value 0x007F, which is every single-field flag defined above.
		/// </summary>
		All						= (BandLevels | InputLevelInDbSpl | ExpansionPerChannel |
									EnvironmentDetection | AdaptationGainPerChannel | 
									GainPerChannel | DirectionalityWeighting),
		// Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
		None					= 0x0000,
		AudioLevels = 0x0080,
		DriverMic = 0x0100,
		EnvironmentClassification = 0x0200,
		FeatureFlags = 0x0400,
		MusicAa = 0x0800,
		OutputWaveform = 0x1000,
		Response = 0x2000
	};
}
