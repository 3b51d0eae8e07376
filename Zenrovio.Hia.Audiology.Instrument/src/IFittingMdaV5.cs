using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Adds per-memory music adaptation and one E2E flag per user control function.
    /// </summary>
    public interface IFittingMdaV5 : IFittingMdaV2, IFittingMdaV1, IFittingMda, Zenrovio.Hia.IManufacturerDataArea
    {
		/// <summary>
		/// Values are stored per memory; the index has to be a valid memory index.
		/// </summary>
		int GetMusicAdaptationLevel(int memoryIndex);
		void SetMusicAdaptationLevel(int memoryIndex, int value);

		/// <summary>
		/// This is is a flag that enables E2E for the associated user control function.
		/// </summary>
		bool E2EMemoryEnabled { get; set; }

		/// <summary>
		/// This is is a flag that enables E2E for the associated user control function.
		/// </summary>
		bool E2EVolumeControlEnabled { get; set; }

		/// <summary>
		/// This is is a flag that enables E2E for the associated user control function.
		/// </summary>
		bool E2EMuteEnabled { get; set; }

		/// <summary>
		/// This is is a flag that enables E2E for the associated user control function.
		/// </summary>
		bool E2ETinnitusEnabled { get; set; }
    }
}
