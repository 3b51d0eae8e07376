using System;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /// <summary>
    /// Parameter translator of the first Roxo firmware. It adds the sine generator translators to
    /// the common ones: on this firmware the level and the frequency are plain direct values, and
    /// later Roxo translators override them to keep the oscillator words in step.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = false)]
    public class Roxo100ParameterTranslator : ParamTranslator, IParameterTranslator
    {
        public Roxo100ParameterTranslator() : base()
        { }

        #region IParameterTranslator Members

        /// <summary>
        /// Sends the sine generator translator types to their own methods; every other type goes
        /// to the common translator.
        /// </summary>
        public override bool DSPToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            paramValue = 0;

            if (paramDef == null)
                throw new NullReferenceException("Roxo100ParameterTranslator.DSPToParam: Null parameter definition: ");

            if (memBlock == null)
                throw new NullReferenceException("Roxo100ParameterTranslator.DSPToParam: Null MemoryBlockDefinition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());

            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.PM_SINE_GENERATOR_LEVEL:
                    return SineGeneratorLevelDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.PM_SINE_GENERATOR_FREQUENCY:
                    return SineGeneratorFrequencyDspToParam(paramDef, memBlock, out paramValue);
            }
            return base.DSPToParam(paramDef, memBlock, out paramValue);
        }

        /// <summary>
        /// Mirror of DSPToParam for writes.
        /// </summary>
        public override bool ParamToDSP(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {
            if (paramDef == null)
                throw new NullReferenceException("Roxo100ParameterTranslator.ParamToDSP: Null parameter definition.");

            if (memBlock == null)
                throw new NullReferenceException("Roxo100ParameterTranslator.ParamToDSP: Null Memory Block Definition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());

            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.PM_SINE_GENERATOR_LEVEL:
                    return SineGeneratorLevelParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.PM_SINE_GENERATOR_FREQUENCY:
                    return SineGeneratorFrequencyParamToDsp(paramDef, memBlock, paramValue);
            }
            return base.ParamToDSP(paramDef, memBlock, paramValue);
        }

        #endregion

        #region Sine generator

        /// <summary>
        /// Translation of sine generator level from DSP to INT: the stored value itself.
        /// </summary>
        protected virtual bool SineGeneratorLevelDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            return DirectDspToParam(param, memBlock, out value);
        }

        /// <summary>
        /// Translation of sine generator level from INT to DSP: the value itself.
        /// </summary>
        protected virtual bool SineGeneratorLevelParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            return DirectParamToDsp(param, memBlock, value);
        }

        /// <summary>
        /// Translation of sine generator frequency from DSP to INT: the stored value itself.
        /// </summary>
        protected virtual bool SineGeneratorFrequencyDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
        {
            return DirectDspToParam(param, memBlock, out value);
        }

        /// <summary>
        /// Translation of sine generator frequency from INT to DSP: the value itself.
        /// </summary>
        protected virtual bool SineGeneratorFrequencyParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
        {
            return DirectParamToDsp(param, memBlock, value);
        }

        #endregion

        /// <summary>
        /// Direct read into a value the caller has already set; the Roxo translators read this way.
        /// </summary>
        protected bool DirectDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, ref double value)
        {
            return DirectDspToParam(param, memBlock, out value);
        }
    }
}
