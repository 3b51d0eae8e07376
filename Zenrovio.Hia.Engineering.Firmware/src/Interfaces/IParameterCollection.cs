using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Holds the parameter definitions for one parameter set type.
    /// </summary>
    public interface IParameterCollection
    {
        /// <summary>
        /// The parameter set type this collection belongs to.
        /// </summary>
        ParamSetType ParamSetType { get; }

        /// <summary>
        /// Points back to the owning specifications object.
        /// </summary>
        IParameterSpecifications ParamSpecifications { get; }

        /// <summary>
        /// Finds a parameter within this collection.
        /// </summary>
        /// <param name="paramId">The parameter identification numer to find</param>
        /// <param name="channel">The channel of the parameter</param>
        /// <returns>The parameter definition found.</returns>
        IParamDefinition FindParameter(ParamIdentifier paramId, int channel);

        /// <summary>
        /// Get the list of parameter definitions directly.  This is mostly useful
        /// for serializing the data to various document types.
        /// </summary>
        List<IParamDefinition> ParameterDefinitionList { get; }
    }
}
