/*
 * Declares the shared base for converting parameter values between acoustic and digital form. The
 * conversions and value lookups are left to derived classes. The base holds the firmware data,
 * model and shell code that derived classes work from. These arrive through the three setters,
 * which only store the reference, so callers set them before any conversion that needs them.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using System;

    public abstract class AcousticParameterTranslatorBase : IAcousticParameterTranslator, IAcousticParameterTranslatorInitialization
    {
        protected IFirmwareData m_FirmwareDefinition;
        protected IModel m_Model;
        protected ShellCode m_ShellCode;

        protected AcousticParameterTranslatorBase()
        {
        }

        public abstract double ConvertAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic paramID, double acousticValue, int channel);

        public abstract double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic paramID, double digitalValue, int channel);

        public abstract double GetPhraseDigitalLevel(int PhraseId);

        public abstract double ConvertToneLevelFromAcousticToDigital(double AcousticLevel, int Frequency, bool LimitDigitalValue, bool UseExtendedReceiverCalibration, bool IncludeEarhookOffsets);

        public abstract double GetValue(ParamIdentifierAcoustic param, int channelIndex);

        public abstract double GetMaxValue(ParamIdentifierAcoustic param, int channelIndex);

        public virtual bool IsAcoustic(ParamIdentifier parameterId)
        {
            // The cast keeps the numeric value, so any ParamIdentifier whose number is also a
            // named member of ParamIdentifierAcoustic counts as acoustic.
            return Enum.IsDefined(typeof(ParamIdentifierAcoustic), (ParamIdentifierAcoustic) parameterId);
        }

        public void SetShellCode(ShellCode shellCode)
        {
            this.m_ShellCode = shellCode;
        }

        public virtual bool CanSerializeAsAcoustic(ParamIdentifier parameterIdentifier)
        {
            // Three identifiers are excluded even when IsAcoustic accepts them; they appear only
            // as cast numbers, so compare by value when changing this list.
            return this.IsAcoustic(parameterIdentifier)
                && parameterIdentifier != (ParamIdentifier) 106
                && parameterIdentifier != (ParamIdentifier) 172
                && parameterIdentifier != (ParamIdentifier) 117;
        }

        public void SetModel(IModel model)
        {
            this.m_Model = model;
        }

        public void SetFirmwareData(IFirmwareData firmwareDefinition)
        {
            this.m_FirmwareDefinition = firmwareDefinition;
        }
    }
}
