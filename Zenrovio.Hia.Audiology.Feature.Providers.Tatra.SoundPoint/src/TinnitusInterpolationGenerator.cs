/*
 * Trains tinnitus sound-point presets. For each gain target, it applies that target's offsets to a
 * clone of the instrument, reads the resulting register parameters into the matrix and records the
 * distances to every target, then resets the clone. After the loop, the snapshot generator is
 * released and the matrix is trained once. Both update methods forward to base overloads with the
 * subclass's RegisterMemoryTypeID.
 */
using System.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

public abstract class TinnitusInterpolationGenerator : InterpolationGenerator, IInterpolationGenerator
{
	public abstract MemoryTypeID RegisterMemoryTypeID { get; }

	private ISoundPointGainTargetProvider GainTargetProvider { get; set; }

	private IParameterSnapshotGenerator ParameterSnapshotGenerator { get; set; }

	protected TinnitusInterpolationGenerator(HIAInstrument hiaInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
		: base(hiaInstrument, soundPointProvider, providerFactory)
	{
		GainTargetProvider = soundPointProvider.GetProvider<ISoundPointGainTargetProvider>();
		ParameterSnapshotGenerator = new TinnitusParameterSnapshotGenerator(soundPointProvider, providerFactory);
	}

	public override void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory()
	{
		UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory(RegisterMemoryTypeID);
	}

	public override void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory()
	{
		UpdateSubjectiveSpaceRegisterParametersInCurrentMemory(RegisterMemoryTypeID);
	}

	public void TrainPresets(IParameterValueMatrixSerializer matrix)
	{
		Stopwatch stopwatch = Stopwatch.StartNew();
		// Offsets are applied only to this clone, not to _hiaInstrument.
		HIAInstrument clonedInstrument = (HIAInstrument)_hiaInstrument.Clone();
		stopwatch.Stop();
		// Init captures the original instrument rather than the clone, before any target offsets
		// exist.
		ParameterSnapshotGenerator.Init(_hiaInstrument);
		TrainPresets(matrix, ParameterSnapshotGenerator, clonedInstrument);
	}

	/// <summary>
	/// Row targetIndex of P holds the parameters captured at that target, and weight
	/// (targetIndex, otherTargetIndex) is the distance from target otherTargetIndex to target
	/// targetIndex. With three targets this fills three P rows and a
	/// 3x3 weight table before Train runs once.
	/// </summary>
	private void TrainPresets(IParameterValueMatrixSerializer matrix, IParameterSnapshotGenerator generator, HIAInstrument clonedInstrument)
	{
		int targetIndex = 0;
		foreach (SoundPointGainTargetData gainTarget in GainTargetProvider.GainTargets)
		{
			generator.GenerateResponseInClonedInstrument(clonedInstrument, gainTarget);
			gainTarget.CaptureInstrumentStates_Debug(clonedInstrument, FittingVariableProvider.CurrentMemoryIndex);
			// Parameters are read from the clone at the firmware memory mapped from the current
			// memory index, for the hard-coded parameter list and SoundPointProvider.MaxChannels
			// channels.
			matrix.AddToParameterValueInterpolationTable(clonedInstrument, GetFirmwareMemory(FittingVariableProvider.CurrentMemoryIndex), HardCodedParameterIdentifiers, SoundPointProvider.MaxChannels);
			matrix.StoreParametersIntoP(targetIndex);
			int otherTargetIndex = 0;
			foreach (SoundPointGainTargetData otherGainTarget in GainTargetProvider.GainTargets)
			{
				matrix.StoreWeights(targetIndex, otherTargetIndex, otherGainTarget.DistanceFrom(gainTarget.RelativePoint));
				otherTargetIndex++;
			}
			targetIndex++;
			// Restoring the clone keeps offsets from piling up; without it, the second target's
			// parameters would include the first target's offsets as well as its own.
			generator.Reset(clonedInstrument);
		}
		// This drops the captured serialization before training, so the generator needs Init again
		// before it is reused.
		generator.UnInit();
		matrix.Train();
	}
}
