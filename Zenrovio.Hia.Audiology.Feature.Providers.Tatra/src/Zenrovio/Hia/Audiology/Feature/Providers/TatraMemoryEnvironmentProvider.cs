using System;
using System.ComponentModel.Composition;
using System.Globalization;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers
{
    /// <summary>
    /// Exported under the per-instrument provider contract, so MEF builds one instance per
    /// TatraInstrument and passes that instrument to the importing constructor.
    /// </summary>
    [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraMemoryEnvironmentProvider : IMemoryEnvironmentProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraMemoryEnvironmentProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraMemoryEnvironmentProvider(TatraInstrument instrument)
        {
            TatraInstrument = instrument;
        }

        #endregion

        private TatraInstrument TatraInstrument { get; set; }

        #region IMemoryEnvironmentProvider Members

        /// <summary>
        /// Determines whether the memory environment is a telephone type memory index.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns>
        /// True if it is a telephone type, else false.
        /// </returns>
        public bool IsMemoryEnvironmentTelephone(int memoryIndex)
        {
            // Reads the environment stored in the fitting MDA for this memory, so the answer
            // follows the fitting data rather than the live memory object.
            return ((IFittingMdaV1)TatraInstrument.FittingMDA).GetMemoryEnvironment(memoryIndex).IsTelephoneRelatedEnvironment();
        }

        /// <summary>
        /// Determines whether the memory environment is a telephone offset memory.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns>
        ///   <c>true</c> if the memory index is a telephone offset; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMemoryEnvironmentTelephoneOffset(int memoryIndex)
        {
            // Only the TelephoneOffset type matches; other telephone-related environments return
            // false here but true from IsMemoryEnvironmentTelephone.
            return ((IFittingMdaV1)TatraInstrument.FittingMDA).GetMemoryEnvironment(memoryIndex).GetMemoryEnvironmentType() == MemoryEnvironmentType.TelephoneOffsets;
        }

        /// <summary>
        /// Determines whether the memory environment is a ReceiveStreamingOffset memory.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns>
        ///   <c>true</c> if the memory index is a ReceiveStreamingOffset; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMemoryEnvironmentReceiveStreamingOffset(int memoryIndex)
        {
            return ((IFittingMdaV1)TatraInstrument.FittingMDA).GetMemoryEnvironment(memoryIndex).GetMemoryEnvironmentType() == MemoryEnvironmentType.ReceiveStreamingOffsets;
        }


        /// <summary>
        /// Determines whether the memory environment is disabled.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns>
        /// <c>true</c> if [is memory environment Disabled] [the specified memory index]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMemoryEnvironmentDisabled(int memoryIndex)
        {
            // Compares the whole environment value, not its type, so only the exact Disabled entry
            // counts as disabled.
            return ((IFittingMdaV1)TatraInstrument.FittingMDA).GetMemoryEnvironment(memoryIndex) == MemoryEnvironment.Disabled;
        }

        /// <summary>
        /// Determines whether the memory environment is stream boost.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns><c>true</c> if [is memory environment stream boost] [the specified memory index]; otherwise, <c>false</c>.</returns>
        public bool IsMemoryEnvironmentStreamBoost(int memoryIndex)
        {
            // Unlike the other checks, this reads the memory object's auto-streaming flag and not
            // the fitting MDA environment.
            var memory = TatraInstrument.GetMemory(memoryIndex);
            return memory.IsAutoStreamingMemory;
        }

        /// <summary>
        /// Determines whether the memory has a telephone type MemoryEnvironmentID.
        /// </summary>
        /// <param name="memoryEnvironmentID">The memoryEnvironmentID.</param>
        /// <returns>
        /// True if it is a telephone type, else false.
        /// </returns>
        public bool IsMemoryEnvironmentIDTelephone(int memoryEnvironmentID)
        {
            // Enum.Parse on the invariant digit string accepts any integer, including one with no
            // named member, so an undefined ID yields an unnamed enum value instead of an
            // exception.
            var memoryEnvironment = (MemoryEnvironment)Enum.Parse(typeof(MemoryEnvironment), memoryEnvironmentID.ToString(CultureInfo.InvariantCulture));
            return memoryEnvironment.IsTelephoneRelatedEnvironment();
        }

        /// <summary>
        /// Determines whether the memory environment ID is disabled.
        /// </summary>
        /// <param name="memoryEnvironmentID">The memory environment ID.</param>
        /// <returns>
        /// <c>true</c> if [is memory environment ID Disabled] [the specified memory environment ID]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMemoryEnvironmentIDDisabled(int memoryEnvironmentID)
        {
            // Parsed the same way as in IsMemoryEnvironmentIDTelephone, so an ID with no named
            // member simply compares unequal to Disabled.
            var memoryEnvironment = (MemoryEnvironment)Enum.Parse(typeof(MemoryEnvironment), memoryEnvironmentID.ToString(CultureInfo.InvariantCulture));
            return memoryEnvironment == MemoryEnvironment.Disabled;
        }

        /// <summary>
        /// Determines whether the memory environment is star normal.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        public bool IsMemoryEnvironmentStarNormal(int memoryIndex)
        {
            // Whatever index FindStarNormalMemoryIndex returns when no memory qualifies, that
            // value is matched against memoryIndex here as well.
            return TatraInstrument.FindStarNormalMemoryIndex() == memoryIndex;
        }

        /// <summary>
        /// Returns the starnormal memory.
        /// </summary>
        public int StarNormalMemoryIndex()
        {
            return TatraInstrument.FindStarNormalMemoryIndex();
        }


        /// <summary>
        /// Determines whether does memory environment require tinnitus to be enabled with the specified memory index and target match.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="isTargetMatch">Is it a target match.</param>
        /// <returns>
        ///   <c>true</c> if the memory environment requires tinnitus to be enabled; otherwise, <c>false</c>.
        /// </returns>
        public bool DoesMemoryEnvironmentRequireTinnitusToBeEnabled(int memoryIndex, bool isTargetMatch)
        {
            var fittingMda = (IFittingMdaV1)TatraInstrument.FittingMDA;
            // All three must hold: not a target match, no paediatric group, and the fitting MDA
            // environment for the memory is EnvLawson. A target match always returns false.
            return !isTargetMatch &&
                   fittingMda.PediatricGroup == PediatricGroup.None &&
                   fittingMda.GetMemoryEnvironment(memoryIndex) == MemoryEnvironment.Tinnitus;
        }

        #endregion
    }
}
