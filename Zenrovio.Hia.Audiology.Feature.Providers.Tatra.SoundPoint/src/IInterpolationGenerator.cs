/*
 * Declares a component that trains parameter presets into a matrix serializer, maps memory indices
 * to firmware memory types, and updates subjective-space register parameters and audiology models
 * in the current memory.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;

public interface IInterpolationGenerator
{
	int ParameterIdentifierCount { get; }

	void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory();

	void TrainPresets(IParameterValueMatrixSerializer parameterMatrix);

	IList<RegisterMemoryParameterMap> HardCodedParameterIdentifiers { get; }

	MemoryTypeID GetFirmwareMemory(int memoryIndex);

	MemoryTypeID RegisterMemoryTypeID { get; }

	void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();
}
