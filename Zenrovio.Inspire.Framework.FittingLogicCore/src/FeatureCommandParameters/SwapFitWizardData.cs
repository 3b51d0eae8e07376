/*
 * Holds the state a swap-fit flow gathers for each side: the session and fitting instruments,
 * whether each side's devices are identical, the side being swapped, and one SettingsData per ear
 * with the receiver matrix and acoustic plumbing to write. The constructor creates both
 * SettingsData objects, so Left and Right start non-null, and SwapFitProxy picks one of them for
 * each side it writes.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters
{
	public class SwapFitWizardData
	{
		public SwapFitWizardData()
		{
			Left = new SettingsData();
			Right = new SettingsData();
		}

		public bool AreAllDevicesInTheFittingSwapFitting { get; set; }

		public bool AreRightDevicesIdentical { get; set; }

		public bool AreLeftDevicesIdentical { get; set; }

		public IAudiologyInstrument RightSessionInstrument { get; set; }

		public IAudiologyInstrument LeftSessionInstrument { get; set; }

		public IAudiologyInstrument RightFittingInstrument { get; set; }

		public IAudiologyInstrument LeftFittingInstrument { get; set; }

		public Side SwapFitSide { get; set; }

		public SettingsData Left { get; set; }

		public SettingsData Right { get; set; }

		public bool AreAllSidesIdentical()
		{
			// A side counts as identical when either of its instruments is null or its identical
			// flag is set. For example, with no right fitting instrument and
			// AreLeftDevicesIdentical true, the result is true whatever AreRightDevicesIdentical
			// holds.
			return (this.RightSessionInstrument == null || this.RightFittingInstrument == null || this.AreRightDevicesIdentical) && (this.LeftSessionInstrument == null || this.LeftFittingInstrument == null || this.AreLeftDevicesIdentical);
		}
	}

	public class SettingsData
	{
		public SettingsData()
		{
			RicReceiverType = RICReceiverTypeEnum.None;
		}
		public Matrix ReceiverMatrix { get; set; }

		public ModelingVent Vent { get; set; }

		public Connector Connector { get; set; }

		public string TubeSize { get; set; }

		public RICReceiverTypeEnum RicReceiverType { get; set; }

		public EarbudType Earbud { get; set; }

		public EarpieceType Earpiece { get; set; }

		public int AcousticPlumbingItemId { get; set; }
	}
}
