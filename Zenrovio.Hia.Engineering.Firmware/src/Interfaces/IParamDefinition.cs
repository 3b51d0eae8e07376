using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Provide descriptive information about a specific parameter.
    /// </summary>
    public interface IParamDefinition
    {
        /// <summary>
        /// Bitmask that defines the meaningful 32-bit segement within the memory block.
        /// Used only in Sigma DSP versions; equals 0xFFFFFFFF otherwise.
        /// </summary>
        uint BitMask { get; }
        /// <summary>
        /// Address of the block that contains the parameter space.
        /// </summary>
        uint BlockAddress { get; }
        /// <summary>
        /// Offset from block start address to the start of this parameter's 32-bit storage area.
        /// </summary>
        uint BlockOffset { get; }
        /// <summary>
        /// The effective ear-channel that the parameter is designed to manage.
        /// </summary>
        uint Channel { get; }
        /// <summary>
        /// Default value for this parameter when the DSP firmware initializes, and prior to factory programming.
        /// </summary>
        double Default { get; }
        /// <summary>
        /// Description for this DSP parameter.
        /// The five arguments are Name, Address in hex, BlockOffset in hex, Default, MinValue, MaxValue.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Used in legacy Sigma DSP products, gives the bit-counts to shift right in order to fit the translated value in 32 bits.
        /// Value of zero in ADI256.
        /// </summary>
        uint LeftBitShiftCount { get; }
        /// <summary>
        /// Maximum value that this parameter may take on.
        /// </summary>
        double MaxValue { get; }
        /// <summary>
        /// Minimum value that this parameter may take on.
        /// </summary>
        double MinValue { get; }
        /// <summary>
        /// When false the hearing aid will modify this parameter value without express changes from this image.  Careful!
        /// </summary>
        bool ReadOnly { get; }
        /// <summary>
        /// The identifier of this specific parameter definition object.
        /// </summary>
        ParamIdentifier ParameterIdentifier { get; }
        /// <summary>
        /// The reserved name for this parameter, which is its description; is identical the Description property.
        /// </summary>
        string ParameterName { get; }
        /// <summary>
        /// A multiplier value by which to round up or down to the nearest factorial step into the 32-bit value provided.
        /// Step-size from the last step is always 1.0 of course.  The next step is equal to value_prior_to_rounding/StepSize.
        /// </summary>
        double ScaleFactor { get; }
        /// <summary>
        /// Provides collection of dependent parameters, meaning parameters that affect each other or are represented twice in memory.
        /// </summary>
        List<int> Dependents { get; }
        /// <summary>
        /// Tells whether the DSP value of this parameter is interpreted as signed.
        /// </summary>
        bool SignedValue { get; }

        /// <summary>
        /// Id used to identifying the translator.
        /// </summary>
        TranslatorTypeID TranslatorIdentifier { get; }

        /// <summary>
        /// Type of translator used to convert to... and from... DSP format representation for this parameter.
        /// </summary>
        string TranslatorType { get; }

        /// <summary>Properties of translator, e.g. lookups</summary>
        IDictionary<string, object> TranslatorProperties { get; }

        /// <summary>
        /// This is a pointer to upper-level parameter collection object.
        /// </summary>
        IParameterSpecifications ParamSpecifications { get; }

        /// <summary>
        /// Combined address of the parameter's 32-bit storage, formed from BlockAddress and
        /// BlockOffset.
        /// </summary>
        uint BlockAddressPlusOffset { get; }
    }
}
