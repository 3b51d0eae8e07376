namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum SerializationMemoryBlock
    {
        /// <summary>
        /// RealEarMeasurement sits at 1 between Memory1 and Memory2, so from Memory2 onward these
        /// values are one more than MemoryType. For example, MemoryType.Memory2 is 1, but the block
        /// for it here is 2.
        /// </summary>
        Memory1 = 0,
        RealEarMeasurement = 1,
        Memory2 = 2,
        Memory3 = 3,
        Memory4 = 4,
        Memory5 = 5,
        Memory6 = 6,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Model = 7,
        // Named by the field firmware update (Zenrovio.Hia.Audiology.HAFFU).
        SparseParameterBlock = 8,
        FrequencyDependantParameterBlockA = 9,
        FrequencyDependantParameterBlockB = 10,
        VariableResponseBlock = 11
    }
}
