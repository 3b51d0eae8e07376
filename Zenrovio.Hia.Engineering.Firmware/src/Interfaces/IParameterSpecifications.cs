using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Contains a <see cref="IParameterCollection"/> for each of the <see cref="ParamSetType"/>'s.
    /// </summary>
    public interface IParameterSpecifications
    {
        /// <summary>
        /// Get the parameter for the given set, id and channel.
        /// </summary>
        /// <param name="paramSetType">The parameter set to search the parameter id and channel in.</param>
        /// <param name="paramId">The parameter id to search for.</param>
        /// <param name="channel">The specific channel of the parameter id to find.</param>
        /// <returns>The parameter definition</returns>
        IParamDefinition GetParamDefinition(ParamSetType paramSetType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Gets the parameter collection for the specified <see cref="ParamSetType"/>
        /// </summary>
        /// <param name="paramSetType">The parameter set to retrieve</param>
        /// <returns>The collection of parameters found in the parameter set</returns>
        IParameterCollection GetParameterCollection(ParamSetType paramSetType);
    }
}
