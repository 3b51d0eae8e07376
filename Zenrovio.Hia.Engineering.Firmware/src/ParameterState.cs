/*
 * Records one parameter's name, numeric id, enum identifier, channel, value and ParamState. The
 * name and identifier constructors funnel into CommonConstruction, which resolves the name through
 * ParamIdentifierStrings. The state defaults to Pending when none is given. The copy constructor
 * also resets the state to Pending, so a copied list starts over.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class ParameterState
    {
        private ParamIdentifier m_ParamIdentifier;
        private int m_ParamId;
        private string m_ParamName;
        private int m_ChannelIndex;
        private double m_Value;
        private ParamState m_State;

        /// <summary>
        /// Constructor for the parameter state object
        /// </summary>
        /// <param name="paramName">Name of the parameter</param>
        /// <param name="channelIndex">Channel index for this parameter</param>
        /// <param name="value">Value of the parameter</param>
        public ParameterState(string paramName, int channelIndex, double value)
            : this(paramName, channelIndex, value, ParamState.Pending)
        {
        }

        public ParameterState(string paramName, int channelIndex, double value, ParamState state)
        {
            CommonConstruction(paramName, channelIndex, value, state);
        }

        public ParameterState(ParamIdentifier paramIdentifier, int channelIndex, double value, ParamState state)
        {
            m_ParamName = ParamDefinition.GetParameterTypeName(paramIdentifier);
            CommonConstruction(m_ParamName, channelIndex, value, state);
        }

        public ParameterState(ParamIdentifier paramIdentifier, int channelIndex, double value)
        {
            m_ParamName = ParamDefinition.GetParameterTypeName(paramIdentifier);
            CommonConstruction(m_ParamName, channelIndex, value, ParamState.Pending);
        }

        public ParameterState(ParameterState state)
        {
            m_ParamIdentifier = state.ParamIdentifier;
            m_ParamName = state.ParameterName;
            m_ChannelIndex = state.ChannelIndex;
            m_Value = state.Value;
            m_State = ParamState.Pending;
        }

        /// <summary>
        /// A null name returns early and leaves every field at its default. A numeric id that is
        /// not a defined ParamIdentifier member, such as a free value, still sets m_ParamId, but
        /// the enum field becomes -1.
        /// </summary>
        protected void CommonConstruction(string paramName, int channel, double value, ParamState state)
        {
            if(paramName == null)
            {
                return;
            }
            m_ParamName = paramName;
            m_ParamId = (int)ParamIdentifierStrings.Instance.StringToEnumMap[paramName];
            if(Enum.IsDefined(typeof(ParamIdentifier), m_ParamId))
            {
                m_ParamIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[paramName];
            }
            else
            {
                m_ParamIdentifier = (ParamIdentifier)(-1);
            }
            m_ChannelIndex = channel;
            m_Value = value;
            m_State = state;
        }
        #region Properties
        public ParamIdentifier ParamIdentifier
        {
            set
            {
                // The enum field always changes. The name and numeric id follow only when the
                // translator knows the value, so an unknown value leaves them describing the
                // previous parameter.
                m_ParamIdentifier = value;
                if (ParamIdentifierStrings.Instance.EnumToStringMap.Contains(value))
                {
                    m_ParamName = ParamDefinition.GetParameterTypeName(value);
                    m_ParamId = (int)value;
                }
            }
            get
            {
                return m_ParamIdentifier;
            }
        }

        public int ParameterId
        {
            get
            {
                return this.m_ParamId;
            }
            set
            {
                // The numeric id is always stored. The name and enum identifier are updated only
                // for values the translator knows.
                this.m_ParamId = value;
                if (ParamIdentifierStrings.Instance.EnumToStringMap.Contains(value))
                {
                    this.m_ParamName = (string)ParamIdentifierStrings.Instance.EnumToStringMap[value];
                    this.m_ParamIdentifier = (ParamIdentifier)value;
                }
            }
        }

        public string ParameterName
        {
            set
            {
                // Changes only the name. The numeric id and enum identifier are not re-derived
                // from it.
                this.m_ParamName = value;
            }
            get
            {
                return m_ParamName;
            }
        }
        public int ChannelIndex
        {
            set
            {
                m_ChannelIndex = value;
            }
            get
            {
                return m_ChannelIndex;
            }
        }
        public double Value
        {
            set
            {
                m_Value = value;
            }
            get
            {
                return m_Value;
            }
        }
        public ParamState State
        {
            set
            {
                m_State = value;
            }
            get
            {
                return m_State;
            }
        }
        #endregion
    }
}
