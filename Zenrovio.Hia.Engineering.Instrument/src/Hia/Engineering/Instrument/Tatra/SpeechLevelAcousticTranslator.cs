using log4net;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Describes P2 level estimation and total gain adjustment
    /// </summary>
    public class TatraWidebandSpeechLevelAcousticTranslator : TatraSpeechLevelAcousticTranslator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TatraWidebandSpeechLevelAcousticTranslator"/> class.
        /// </summary>
        /// <param name="acousticParameterTranslator">The acoustic parameter translator.</param>
        /// <param name="model">The model.</param>
        /// <param name="firmwareDefinition">The firmware definition.</param>
        public TatraWidebandSpeechLevelAcousticTranslator(TatraAcousticParameterTranslator acousticParameterTranslator, IModel model, Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition) : base(acousticParameterTranslator, model, firmwareDefinition)
        {
        }

        /// <summary>
        /// he total OCL threshold upper limit.   This describes the highest 
        /// input level that we can adjust the noisy SPL OCL threshold to on final fitting
        /// </summary>
        protected override double TotalOclThresholdUpperLimit
        {
            // Wideband override of the base limit: this level is pinned at 0 rather than taken
            // from the base class.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Maximum SPL slope.
        /// </summary>
        protected override double CompressionSlopeLowerLimit
        {
            get
            {
                // Fixed at -0.99 so the slope stays just above -1 and never reaches it.
                return -0.99;
            }
        }

        /// <summary>
        /// Ctes the ratio upper limit.
        /// </summary>
        protected override double CompressionRatioUpperLimit
        {
            get
            {
                // Wideband cap on compression ratio; the base class may allow a different value.
                return 2;
            }
        }

        /// <summary>
        /// Gets the P2 envelope offset.
        /// </summary>
        /// <value>The envelope offset2.</value>
        protected override double EnvelopeOffset2
        {
            get
            {
                // The P2 envelope gets no offset on this device generation.
                return 0;
            }
        }

        /// <summary>
        /// Does the post fitting gain adjustments need the memory speech level from a different band to 
        /// keep speech levels smooth across bands?
        /// </summary>
        protected override bool KeepMemorySpeechLevelAcrossBands
        {
            get
            {
                // Each band keeps its own memory speech level; post-fitting gain adjustment does
                // not borrow one from a neighbouring band.
                return false;
            }
        }
    }


    /// <summary>
    /// Describes Tesla speech level estimation and total gain adjustment
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Engineering.Instrument.Tatra.TatraWidebandSpeechLevelAcousticTranslator" />
    public class TeslaSpeechLevelAcousticTranslator : TatraWidebandSpeechLevelAcousticTranslator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeslaSpeechLevelAcousticTranslator"/> class.
        /// </summary>
        /// <param name="acousticParameterTranslator">The acoustic parameter translator.</param>
        /// <param name="model">The model.</param>
        /// <param name="firmwareDefinition">The firmware definition.</param>
        public TeslaSpeechLevelAcousticTranslator(TatraAcousticParameterTranslator acousticParameterTranslator, IModel model, Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition) : base(acousticParameterTranslator, model, firmwareDefinition)
        {
        }

        /// <summary>
        /// Gets the maximum modeled frequency, which on Tesla is 10kHz
        /// </summary>
        /// <returns></returns>
        protected override int GetMaxModeledFrequency()
        {
            // Only this value differs from the wideband parent; every other limit is inherited
            // unchanged.
            return 10000;
        }
    }
}
