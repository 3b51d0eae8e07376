namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// A class to hold a cache of translators to limit the number of redundant translator
    /// objects we need to instantiate and manage.
    /// The factory examines the type of translator specified by the firmware definition and returns
    /// a translator of the appropriate type.
    /// </summary>
    /// <remarks>This class is used to create and initialize new translator objects.  Generic translators
    /// will translate a 32-bit integer directly into memory using a fixed-point DSP17.31 format.
    /// Specific translators can be developed to handle odd-ball memory formats, including dB gain
    /// where each step is a dB value but the underlying memory space actually represents a step-size
    /// that is not linearly distributed from 0db to the max value.  A dBGain translator is a specialized translator.
    /// Another variety of translator type is an enum translator where a firmware definition will be
    /// provided with a set of enumerated types that fit within a parameter's space in memory.  This allows
    /// one image to be used in multiple tool applications.
    ///
    /// If you create a new type of translator, you must also extend this factory to be able to
    /// find that translator type and supply an instance of that translator type to a new paramterDefinition object.</remarks>
    public interface IParamTranslatorFactory
    {
        /// <summary>
        /// Make a translator object based on a parameter definition, the target memory type the parameter
        /// will live within, and the overall parameter collection the parameter will live within.
        /// </summary>
        /// <param name="paramDef">Description of the parameter</param>
        /// <param name="memType">The memory block the parameter lives within</param>
        /// <param name="paramValues">The collection of parameters the parameter being translated lives within.
        /// (this was used in the enumerated type implementation to find out the state of other parameters
        /// in order to coerce a translation of a given value into an enumerated value)
        /// </param>
        /// <returns>Returns a fully instantiated translation object.</returns>
        IParamTranslator Get(IParamDefinition paramDef, Memory.MemoryTypeID memType, IParameterValues paramValues);
    }
}
