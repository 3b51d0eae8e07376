namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IMemoryEnvironmentProvider : IAudiologyProvider
    {
        bool IsMemoryEnvironmentTelephone(int memoryIndex);
        bool IsMemoryEnvironmentTelephoneOffset(int memoryIndex);
        bool IsMemoryEnvironmentReceiveStreamingOffset(int memoryIndex);
        bool IsMemoryEnvironmentDisabled(int memoryIndex);
        bool IsMemoryEnvironmentStarNormal(int memoryIndex);
        /// <summary>
        /// Each of these checks takes a memory index, while the ID checks below take an environment
        /// ID, so the two must not be mixed.
        /// </summary>
        bool IsMemoryEnvironmentStreamBoost(int memoryIndex);
        /// <summary>
        /// Some Unity single band stimulus shapes have certain compile dependencies in the matrix
        /// that make a memory inactive when Tinnitus stimuli are turned off and active when they are
        /// enabled.
        /// 
        /// So for memories that are these types we need to enable tinnitus for audiology to be aware of the 
        /// memory and affect it correctly.
        /// 
        /// Note: For these dependencies to work they use both the Stream Boost stream state and the
        /// tinnitus environment id to activate/deactivate the memory.
        /// </summary>
        bool DoesMemoryEnvironmentRequireTinnitusToBeEnabled(int memoryIndex, bool isTargetMatch);

        bool IsMemoryEnvironmentIDTelephone(int memoryEnvironmentID);

        bool IsMemoryEnvironmentIDDisabled(int memoryEnvironmentID);
        /// <summary>
        /// Returns a single memory index rather than a collection.
        /// </summary>
        int StarNormalMemoryIndex();
    }
}
