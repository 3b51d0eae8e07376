/*
 * Declares an interpolation table: parameters are read from an instrument and stored as row Q of
 * P, pairwise distance weights are stored, Train runs once, and DoInterpolation then evaluates a
 * point (x, y).
 */
using MathNet.Numerics.LinearAlgebra;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

public interface IParameterValueMatrixSerializer
{
	void AddToParameterValueInterpolationTable(HIAInstrument hiaInstrument, MemoryTypeID memoryTypeID, IEnumerable<RegisterMemoryParameterMap> parameterMaps, int numberOfChannels);

	void StoreParametersIntoP(int Q);

	void StoreWeights(int currentQ, int otherQ, double distance);

	void Train();

	void DoInterpolation(double x, double y);

	void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();

	void Initialize();
}
