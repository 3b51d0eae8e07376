using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// RF Profile data retrieved from a SHARC Programmer device.
    /// </summary>
    public class RFProfileData
    {
        #region Public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public RFProfileData()
        {

        } // Constructor

        #endregion // Public Constructors

        #region Public Properties

        /// <summary>
        /// RF Profile ID
        /// </summary>
        public byte ProfileID
        {
            get
            {
                // Every byte property defaults to zero until it is set; the class does no range
                // checking on any of them.
                return m_ProfileID;
            }
            set
            {
                m_ProfileID = value;
            }
        }

        /// <summary>
        /// Default SAW ID
        /// </summary>
        public byte Default_SAW_ID
        {
            get
            {
                return m_Default_SAW_ID;
            }
            set
            {
                m_Default_SAW_ID = value;
            }
        }

        /// <summary>
        /// SURF Crystal ID
        /// </summary>
        public byte SURF_Crystal_ID
        {
            get
            {
                return m_SURF_Crystal_ID;
            }
            set
            {
                m_SURF_Crystal_ID = value;
            }
        }

        #region CalTableIndex

        /// <summary>
        /// Calibration table index default
        /// </summary>
        public byte CalTableIndexDefault
        {
            get
            {
                return m_CalTableIndexDefault;
            }
            set
            {
                m_CalTableIndexDefault = value;
            }
        }

        /// <summary>
        /// Calibration table index alternate
        /// </summary>
        public byte CalTableIndexAlt
        {
            get
            {
                return m_CalTableIndexAlt;
            }
            set
            {
                m_CalTableIndexAlt = value;
            }
        }

        #endregion
        #region Rx_Tx_Filter

        /// <summary>
        /// Rx/Tx filter default
        /// </summary>
        public byte Rx_Tx_FilterDefault
        {
            get
            {
                return m_Rx_Tx_FilterDefault;
            }
            set
            {
                m_Rx_Tx_FilterDefault = value;
            }
        }

        /// <summary>
        /// Rx/Tx filter alternate
        /// </summary>
        public byte Rx_Tx_FilterAlt
        {
            get
            {
                return m_Rx_Tx_FilterAlt;
            }
            set
            {
                m_Rx_Tx_FilterAlt = value;
            }
        }

        #endregion
        #region SynthSysDivisor

        /// <summary>
        /// Synth system divisor default
        /// </summary>
        public byte SynthSysDivisorDefault
        {
            get
            {
                return m_SynthSysDivisorDefault;
            }
            set
            {
                m_SynthSysDivisorDefault = value;
            }
        }

        /// <summary>
        /// Synth system divisor alternate
        /// </summary>
        public byte SynthSysDivisorAlt
        {
            get
            {
                return m_SynthSysDivisorAlt;
            }
            set
            {
                m_SynthSysDivisorAlt = value;
            }
        }

        #endregion
        #region SynthPllDivisor

        /// <summary>
        /// Synth PLL divisor default
        /// </summary>
        public byte SynthPllDivisorDefault
        {
            get
            {
                return m_SynthPllDivisorDefault;
            }
            set
            {
                m_SynthPllDivisorDefault = value;
            }
        }

        /// <summary>
        /// Synth PLL divisor alternate
        /// </summary>
        public byte SynthPllDivisorAlt
        {
            get
            {
                return m_SynthPllDivisorAlt;
            }
            set
            {
                m_SynthPllDivisorAlt = value;
            }
        }

        #endregion
        #region I2C_Speed

        /// <summary>
        /// I2C speed default
        /// </summary>
        public byte I2C_SpeedDefault
        {
            get
            {
                return m_I2C_SpeedDefault;
            }
            set
            {
                m_I2C_SpeedDefault = value;
            }
        }

        /// <summary>
        /// I2C speed alternate
        /// </summary>
        public byte I2C_SpeedAlt
        {
            get
            {
                return m_I2C_SpeedAlt;
            }
            set
            {
                m_I2C_SpeedAlt = value;
            }
        }

        #endregion
        #region LNA_Trim1

        /// <summary>
        /// LNA trim 1 default
        /// </summary>
        public byte LNA_Trim1Default
        {
            get
            {
                return m_LNA_Trim1Default;
            }
            set
            {
                m_LNA_Trim1Default = value;
            }
        }

        /// <summary>
        /// LNA trim 1 alternate
        /// </summary>
        public byte LNA_Trim1Alt
        {
            get
            {
                return m_LNA_Trim1Alt;
            }
            set
            {
                m_LNA_Trim1Alt = value;
            }
        }
        #endregion

        #region Antenna_Trim

        /// <summary>
        /// Antenna trim default
        /// </summary>
        public byte Antenna_TrimDefault
        {
            get
            {
                return m_Antenna_TrimDefault;
            }
            set
            {
                m_Antenna_TrimDefault = value;
            }
        }

        /// <summary>
        /// Antenna trim alternate
        /// </summary>
        public byte Antenna_TrimAlt
        {
            get
            {
                return m_Antenna_TrimAlt;
            }
            set
            {
                m_Antenna_TrimAlt = value;
            }
        }

        #endregion
        #region DUM_value

        /// <summary>
        /// DUM value default
        /// </summary>
        public byte DUM_ValueDefault
        {
            get
            {
                return m_DUM_ValueDefault;
            }
            set
            {
                m_DUM_ValueDefault = value;
            }
        }

        /// <summary>
        /// DUM value alternate
        /// </summary>
        public byte DUM_ValueAlt
        {
            get
            {
                return m_DUM_ValueAlt;
            }
            set
            {
                m_DUM_ValueAlt = value;
            }
        }

        #endregion
        #region Flags

        /// <summary>
        /// Flags default
        /// </summary>
        public byte FlagsDefault
        {
            get
            {
                return m_FlagsDefault;
            }
            set
            {
                m_FlagsDefault = value;
            }
        }

        /// <summary>
        /// Flags alternate
        /// </summary>
        public byte FlagsAlt
        {
            get
            {
                return m_FlagsAlt;
            }
            set
            {
                m_FlagsAlt = value;
            }
        }

        #endregion

        /// <summary>
        /// HW version
        /// </summary>
        public ushort HW_Major_Rev
        {
            // A ushort, unlike the byte-wide fields around it.
            get
            {
                return m_HW_Major_Rev;
            }
            set
            {
                m_HW_Major_Rev = value;
            }
        }

        /// <summary>
        /// Discovery channels, unused
        /// </summary>
        public ChannelID[] DiscChannels
        {
            get
            {
                // The array is stored and returned by reference and is null until assigned.
                return m_DiscChannels;
            }
            set
            {
                m_DiscChannels = value;
            }
        }

        /// <summary>
        /// Non discovery channels, unused
        /// </summary>
        public ChannelID[] nonDiscChannels
        {
            get
            {
                // Same as DiscChannels: null until assigned, stored and returned by reference.
                return m_nonDiscChannels;
            }
            set
            {
                m_nonDiscChannels = value;
            }
        }
        #endregion // Public Properties

        #region Private Fields

        /// <summary>
        /// RF Profile ID
        /// </summary>
        private byte m_ProfileID;

        /// <summary>
        /// Default SAW ID
        /// </summary>
        private byte m_Default_SAW_ID;

        /// <summary>
        /// SURF Crystal ID
        /// </summary>
        private byte m_SURF_Crystal_ID;

        /// <summary>
        /// Calibration table index default
        /// </summary>
        private byte m_CalTableIndexDefault;

        /// <summary>
        /// Calibration table index alternate
        /// </summary>
        private byte m_CalTableIndexAlt;

        /// <summary>
        /// Rx/Tx filter default
        /// </summary>
        private byte m_Rx_Tx_FilterDefault;

        /// <summary>
        /// Rx/Tx filter alternate
        /// </summary>
        private byte m_Rx_Tx_FilterAlt;

        /// <summary>
        /// Synth system divisor default
        /// </summary>
        private byte m_SynthSysDivisorDefault;

        /// <summary>
        /// Synth system divisor alternate
        /// </summary>
        private byte m_SynthSysDivisorAlt;

        /// <summary>
        /// Synth PLL divisor default
        /// </summary>
        private byte m_SynthPllDivisorDefault;

        /// <summary>
        /// Synth PLL divisor alternate
        /// </summary>
        private byte m_SynthPllDivisorAlt;

        /// <summary>
        /// I2C speed default
        /// </summary>
        private byte m_I2C_SpeedDefault;

        /// <summary>
        /// I2C speed alternate
        /// </summary>
        private byte m_I2C_SpeedAlt;

        /// <summary>
        /// LNA trim 1 default
        /// </summary>
        private byte m_LNA_Trim1Default;

        /// <summary>
        /// LNA trim 1 alternate
        /// </summary>
        private byte m_LNA_Trim1Alt;

        /// <summary>
        /// Antenna trim default
        /// </summary>
        private byte m_Antenna_TrimDefault;

        /// <summary>
        /// Antenna trim alternate
        /// </summary>
        private byte m_Antenna_TrimAlt;

        /// <summary>
        /// DUM value default
        /// </summary>
        private byte m_DUM_ValueDefault;

        /// <summary>
        /// DUM value alternate
        /// </summary>
        private byte m_DUM_ValueAlt;

        /// <summary>
        /// Flags default
        /// </summary>
        private byte m_FlagsDefault;

        /// <summary>
        /// Flags alternate
        /// </summary>
        private byte m_FlagsAlt;

        /// <summary>
        /// HW version
        /// </summary>
        private ushort m_HW_Major_Rev;

        /// <summary>
        /// Discovery channels, unused
        /// </summary>
        private ChannelID[] m_DiscChannels;


        /// <summary>
        /// Non discovery channels, unused
        /// </summary>
        private ChannelID[] m_nonDiscChannels;

        #endregion // Private Fields

    } // Class RFProfileData

} // Namespace
