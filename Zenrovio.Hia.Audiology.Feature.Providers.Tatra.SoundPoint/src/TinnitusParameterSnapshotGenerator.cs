/*
 * Produces per-target tinnitus states in a cloned instrument. Init serializes an instrument's undo
 * state. GenerateResponseInClonedInstrument offsets the tinnitus level of each band keyed in the
 * target's SoftTargetGainOffsets. Reset deserializes the saved state back into the clone, so Init
 * must have run and UnInit must not have run yet.
 */
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;
using System.Diagnostics;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

internal class TinnitusParameterSnapshotGenerator : IParameterSnapshotGenerator
{
	/// <summary>
	/// Reset reads this buffer, so Init must come before it.
	/// </summary>
	private byte[] _instrumentSerialization;

	private ISoundPointProvider SoundPointProvider { get; set; }

	private ISoundPointCurrentFittingVariableProvider FittingVariableProvider { get; set; }

	private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

	public bool HandlesDualCompression => true;

	public TinnitusParameterSnapshotGenerator(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
	{
		SoundPointProvider = soundPointProvider;
		TinnitusProvider = providerFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>();
		FittingVariableProvider = SoundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();
	}

	public void Init(HIAInstrument hiaInstrument)
	{
		_instrumentSerialization = hiaInstrument.SerializeForUndo();
	}

	public void GenerateResponseInClonedInstrument(HIAInstrument clonedInstrument, SoundPointGainTargetData presetContext)
	{
		Stopwatch.StartNew();
		// All band offsets are applied inside one adjustment change transaction, which is disposed
		// even when an offset throws.
		using (clonedInstrument.BeginAdjustmentChangeTransaction())
		{
			foreach (int key in presetContext.SoftTargetGainOffsets.Keys)
			{
				try
				{
					// Each key is a band center frequency, as the error message reports, and its
					// offset is applied at the current memory index.
					TinnitusProvider.OffsetTinnitusLevelForSpecificBandInInstrument(key, presetContext.SoftTargetGainOffsets[key], FittingVariableProvider.CurrentMemoryIndex, clonedInstrument);
				}
				catch (Exception inner)
				{
					// The failing band's key goes into the message, and the original exception
					// stays as the inner exception.
					throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unable to set adjustments at center frequency {0}", key), inner);
				}
			}
		}
	}

	public void Reset(HIAInstrument clonedInstrument)
	{
		clonedInstrument.DeserializeIntoForUndo(_instrumentSerialization);
	}

	public void UnInit()
	{
		_instrumentSerialization = null;
	}
}
