using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Provides interface to AcousticTranslator class which handles translations between acoustic and digital 
    /// domains for acoustically modeled parameters.
    /// </summary>
    public interface IAcousticParameterTranslator
    {
        /// <summary>
        /// Return whether a parameter value is acoustic type
        /// </summary>
        bool IsAcoustic(ParamIdentifier parameter);

        /// <summary>
        /// Converts an acoustic gain value to a digital gain value. As needed, digital values are
        /// corrected by a model and returned.
        /// </summary>
        /// <param name="memoryTypeId"></param>
        /// <param name="paramID">The parameter ID of the value to be converted.</param>
        /// <param name="channel">The zero based channel on which the conversion should happen  (As of 15Jan10, 
        /// this only matters for TotalGain)</param>
        /// <param name="acousticValue">The value to convert to digital.</param>
        /// <returns>The converted value.</returns>
        double ConvertAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic paramID,
            double acousticValue, int channel);

        /// <summary>
        /// Updates the internal value of the parameter specified by paramID stored in the specified memory to the specified value.
        /// 
        /// paramID and channel (the index of the channel on which the value to be set is) will be checked against
        /// paramID and channel AcousticParameterTranslator used to convert the value (if there is a valid one) and
        /// the digital value will be sent to the appropriate model object's ParameterHasChanged() calls.
        /// 
        /// Changes to the model underlying AcousticParameterTranslator are also expected to be internally handled:
        /// The model's ParameterHasChanged() method should be called inside this member, sending along with those calls
        /// any required paramID's.
        /// </summary>
        /// <param name="memoryTypeId"></param>
        /// <param name="paramID">The value the value to convert.</param>
        /// <param name="digitalValue">The digital value to convert to acoustic.</param>
        /// <param name="channel">The zero based channel on which the conversion should happen..</param>
        /// <returns>The converted acoustic value.</returns>
        double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic paramID,
            double digitalValue, int channel);
        /// <summary>
        /// Returns the digital level for a phrase. PhraseId is interpreted by the implementation.
        /// </summary>
        double GetPhraseDigitalLevel(int PhraseId);
        /// <summary>
        /// Converts a tone level at one frequency in Hz. The flags select whether the digital
        /// result is limited, whether extended receiver calibration is used, and whether earhook
        /// offsets are included.
        /// </summary>
        double ConvertToneLevelFromAcousticToDigital(double AcousticLevel, int Frequency, bool LimitDigitalValue,
            bool UseExtendedReceiverCalibration, bool IncludeEarhookOffsets);

        /// <summary>
        /// Changing the shell code can change the acoustic-to-digital mapping, so set it before
        /// converting values.
        /// </summary>
        void SetShellCode(ShellCode shellCode);

        /// <summary>
        /// Determines whether the parameter passed in can be properly serialized to PFS.
        /// </summary>
        /// <param name="parameterIdentifier">Parameter to serialize if possible.</param>
        /// <returns>True if it can be serialized to PFS. False otherwise.</returns>
        bool CanSerializeAsAcoustic(ParamIdentifier parameterIdentifier);

        /// <summary>
        /// Returns the current acoustic value of a parameter on the zero-based channel given.
        /// </summary>
        double GetValue(ParamIdentifierAcoustic param, int channelIndex);
        /// <summary>
        /// Returns the largest acoustic value currently allowed for a parameter on that channel.
        /// Use it to limit values before conversion.
        /// </summary>
        double GetMaxValue(ParamIdentifierAcoustic param, int channelIndex);
    }
}
