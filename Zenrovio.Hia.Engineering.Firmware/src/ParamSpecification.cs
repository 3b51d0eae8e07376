using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Identifies a parameter by number, name and channel. Setting either the name or the number
    /// also updates the other one from the shared maps.
    /// </summary>
    public struct ParamSpecification
    {
        private int m_ParameterID;
        private string m_parameterIdString;
        private uint m_Channel;

        /// <summary>
        /// Constructor for a ParamSpecification.
        /// </summary>
        /// <param name="paramID">ParamIdentifier for the parameter</param>
        public ParamSpecification(ParamIdentifier paramID)
        {
            m_ParameterID = (int)paramID;
            m_parameterIdString = ParamDefinition.GetParameterTypeName(paramID);
            m_Channel = 0;
        }

        /// <summary>
        /// Constructor for a ParamSpecification.
        /// </summary>
        public ParamSpecification(ParamIdentifier paramID, uint channel)
        {
            m_ParameterID = (int)paramID;
            m_parameterIdString = ParamDefinition.GetParameterTypeName(paramID);
            m_Channel = channel;
        }

        /// <summary>
        /// Constructor for a ParamSpecification.
        /// </summary>
        public ParamSpecification(string paramID)
        {
            // An unknown name throws here or fails the cast, depending on how the map handles a
            // missing key.
            m_ParameterID = (int)ParamIdentifierStrings.Instance.StringToEnumMap[paramID];
            m_parameterIdString = paramID;
            m_Channel = 0;
        }

        public ParamSpecification(string paramID, uint channel)
        {
            m_parameterIdString = paramID;
            m_ParameterID = (int)ParamIdentifierStrings.Instance.StringToEnumMap[paramID];
            m_Channel = channel;
        }

        public int ParamIdentifier
        {
            get
            {
                return m_ParameterID;
            }
            set
            {
                m_ParameterID = value;
                m_parameterIdString = ParamDefinition.GetParameterTypeName((ParamIdentifier)value);
            }
        }

        public string ParamIdString
        {
            get
            {
                return m_parameterIdString;
            }
            set
            {
                m_parameterIdString = value;
                m_ParameterID = (int)ParamIdentifierStrings.Instance.StringToEnumMap[value];
            }
        }


        public uint Channel
        {
            get
            {
                return m_Channel;
            }
            set
            {
                m_Channel = value;
            }
        }

        /// <summary>
        /// Generate a semi-unique hash code for this particular parameter specification.
        /// </summary>
        /// <returns>Hash code for this object</returns>
        public override int GetHashCode()
        {
            // For example, id 2 on channel 1 gives 8193 before the name hash is mixed in. Channels
            // of 4096 or more overlap the next id; this only affects the hash, since Equals checks
            // every field.
            int hash = m_ParameterID * 4096 + ((int)m_Channel);
            hash = hash ^ this.ParamIdString.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Determine equality for two ParamSpecification objects.
        /// </summary>
        /// <param name="obj">Another parameter specification (on the right side of the equality operator).</param>
        /// <returns>Returns true if parameter specifications are equal.</returns>
        public override bool Equals(object obj)
        {
            // All three fields must match. A spec built from a name only equals one built from the
            // number if the maps agree on both.
            if (obj is ParamSpecification)
            {
                if (((ParamSpecification)obj).ParamIdentifier == this.ParamIdentifier)
                {
                    if (((ParamSpecification)obj).ParamIdString == this.ParamIdString)
                    {
                        if (((ParamSpecification)obj).Channel == this.Channel)
                            return true;
                    }
                }
            }
            return false;
        }
    }

}
