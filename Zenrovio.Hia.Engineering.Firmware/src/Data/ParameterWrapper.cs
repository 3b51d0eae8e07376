using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// One parameter element (memory, parameter, channel) of a set of parameter values, read and
    /// written through those values.
    /// </summary>
    public class ParameterWrapper
    {
        private readonly IParameterValues _parameterValues;
        private readonly IParamDefinition _paramDefinition;

        private ParameterWrapper(IParameterValues parameterValues, MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            _parameterValues = parameterValues;
            _paramDefinition = parameterValues.FirmwareData.GetParamDefinition(memType, paramId, channel);
            MemType = memType;
            ParamId = paramId;
            Channel = channel;
        }

        /// <summary>
        /// Returns null when the firmware data has no such parameter element, so callers test the
        /// result.
        /// </summary>
        public static ParameterWrapper Create(IParameterValues parameterValues, MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            if (!parameterValues.FirmwareData.ParamExists(memType, paramId, channel))
            {
                return null;
            }
            return new ParameterWrapper(parameterValues, memType, paramId, channel);
        }

        public MemoryTypeID MemType { get; private set; }

        public ParamIdentifier ParamId { get; private set; }

        public int Channel { get; private set; }

        /// <summary>
        /// The current value; setting it writes through the parameter values.
        /// </summary>
        public double Value
        {
            get { return _parameterValues.GetParamValue(MemType, ParamId, Channel); }
            set { _parameterValues.SetParamValue(MemType, ParamId, Channel, value); }
        }

        /// <summary>
        /// The default value of the parameter's definition.
        /// </summary>
        public double Default
        {
            get { return _paramDefinition.Default; }
        }

        /// <summary>
        /// The largest value the parameter's definition allows.
        /// </summary>
        public double MaxValue
        {
            get { return _paramDefinition.MaxValue; }
        }
    }
}
