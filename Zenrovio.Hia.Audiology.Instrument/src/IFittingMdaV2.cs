using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Adds patient, display, remote and accessory fields to V1.
    /// </summary>
    public interface IFittingMdaV2 : IFittingMdaV1, IFittingMda, Zenrovio.Hia.IManufacturerDataArea
    {
		string PatientName { get; set; }
		/// <summary>
		/// Together with PushButtonMixed, this sets up the display pairing for Display-C.
		/// </summary>
		int DisplayPair { get; set; }

		/// <summary>
		/// For supportin Display-C. Display-C can cause the push button to 
		/// provide either VC or Tinnitus level control. This field indicates 
		/// the mode.
		/// </summary>
		int PushButtonMixed { get; set; }

		/// <summary>
		/// True if the active push button media control is configured to control VC.
        /// Cleared if the active media control is configured for TLVC.
		/// </summary>
		bool FunctionsLikeDigitalRotaryVC { get; set; }
		/// <summary>
		/// The wireless remote's type and style are stored as separate fields.
		/// </summary>
		WirelessRemoteType WirelessRemoteType { get; set; }
		WirelessRemoteStyle WirelessRemoteStyle { get; set; }

		/// <summary>
		/// The level at which auto acclimatization starts.
		/// </summary>
		AutoAcclimatizationStartLevel AutoAcclimatizationStartLevel { get; set; }

		/// <summary>
		/// Records that the first target match was applied to memory 6.
		/// </summary>
		bool FirstTargetMatchAppliedToMem6 { get; set; }

		/// <summary>
		/// Indicates whether the memory is enabled. It only applies to hearing
		/// aid models that run two memories simultaneously.
		/// </summary>
		bool RemoteMicEnabled { get; set; }
		/// <summary>
		/// Selects the Mandarin parameter set.
		/// </summary>
		bool MandarinParameters { get; set; }

        /// <summary>
        /// This property indicates whether the Accessory memory is visible 
        /// in Inspire. It must be hidden if the aid does not support it!
        /// </summary>
        bool MiniMobileEnabled { get; set; }

    }
}
