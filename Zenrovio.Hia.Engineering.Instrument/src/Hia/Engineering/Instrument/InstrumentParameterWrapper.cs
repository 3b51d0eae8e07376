/*
 * Wraps a stored digital parameter so that callers can read and write it in acoustic units when
 * the translator marks its id as acoustic. Create looks the parameter up through
 * ParameterWrapper.Create and builds a wrapper only when one is found. Each read of Value fetches
 * the raw digital value and converts it from digital to acoustic, and each write converts it back
 * before storing. The memory type, id and channel come from the underlying wrapper and are passed
 * to every conversion.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using Zenrovio.Hia.Engineering;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Presents a digital parameter in acoustic units when the translator calls it acoustic, and as
    /// the raw value otherwise.
    /// </summary>
    public class InstrumentParameterWrapper
    {
        /// <summary>
        /// Read once from the instrument when the wrapper is built, so both directions of
        /// conversion use the same translator.
        /// </summary>
        private IAcousticParameterTranslator _acousticParameterTranslator;
        private ParameterWrapper _digitalParamWrapper;

        /// <summary>
        /// Private so that Create is the only way to build one, which keeps _digitalParamWrapper
        /// non-null for every member below.
        /// </summary>
        private InstrumentParameterWrapper(EngineeringInstrument engineeringInstrument, ParameterWrapper parameterWrapper)
        {
            this._acousticParameterTranslator = engineeringInstrument.AcousticParameterTranslator;
            this._digitalParamWrapper = parameterWrapper;
        }

        /// <summary>
        /// Returns null when ParameterWrapper.Create finds no parameter for this memory type, id
        /// and channel, so callers must check the result.
        /// </summary>
        public static InstrumentParameterWrapper Create(EngineeringInstrument engineeringInstrument, MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            ParameterWrapper parameterWrapper = ParameterWrapper.Create(engineeringInstrument.ParamValues, memType, paramId, channel);
            if (parameterWrapper != null)
            {
                return new InstrumentParameterWrapper(engineeringInstrument, parameterWrapper);
            }
            return null;
        }

        private double GetAcousticValue()
        {
            double digitalValue = this._digitalParamWrapper.Value;
            // The cast to ParamIdentifierAcoustic below is reached only after IsAcoustic has
            // accepted the id. Any other id returns the raw value unchanged.
            if (this._acousticParameterTranslator.IsAcoustic(this.ParamId))
            {
                return this._acousticParameterTranslator.ConvertDigitalToAcoustic(this.MemType, (ParamIdentifierAcoustic) this.ParamId, digitalValue, this.Channel);
            }
            return digitalValue;
        }

        /// <summary>
        /// Converts to digital before storing. The return value is the digital value actually
        /// written.
        /// </summary>
        private double SetAcousticValue(double parameterValue)
        {
            double digitalValue;
            // Uses the same IsAcoustic test as the getter, so a value that is written and read
            // back goes through matching conversions.
            if (this._acousticParameterTranslator.IsAcoustic(this.ParamId))
            {
                digitalValue = this._acousticParameterTranslator.ConvertAcousticToDigital(this.MemType, (ParamIdentifierAcoustic) this.ParamId, parameterValue, this.Channel);
            }
            else
            {
                digitalValue = parameterValue;
            }
            this._digitalParamWrapper.Value = digitalValue;
            return digitalValue;
        }

        public MemoryTypeID MemType
        {
            get
            {
                return this._digitalParamWrapper.MemType;
            }
        }

        public ParamIdentifier ParamId
        {
            get
            {
                return this._digitalParamWrapper.ParamId;
            }
        }

        public int Channel
        {
            get
            {
                return this._digitalParamWrapper.Channel;
            }
        }

        public double Value
        {
            get
            {
                return this.GetAcousticValue();
            }
            set
            {
                // The digital value returned by SetAcousticValue is discarded here.
                this.SetAcousticValue(value);
            }
        }
    }
}
