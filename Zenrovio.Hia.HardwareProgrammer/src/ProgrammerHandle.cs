/*
 * Holds a programmer's type plus a case-insensitive set of string properties, and gives it value
 * equality, two text forms and a tagged binary encoding. ToString produces the "Type=X,key=value"
 * text that ProgrammerHandleFactory.Create(string) and ProgrammerHandleParser read back, while
 * ShortIDString keeps only the serial number and firmware version. Serialize and ComputeSize walk
 * the same fields in the same order, so a change to one must be made in the other. Deserialization
 * goes through the private constructor, which leaves the dictionary null until DeserializeField
 * first runs.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Data;

using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{    
    /// <summary>
    /// Handle to ProgrammerPro to store and transfer the state of the programmer.
    /// The state(s) of programmer are stored in the dictionary properties.
    /// </summary>
    public class ProgrammerHandle : IGpbSerializable
    {
        #region Members
        private ProgrammerType             m_ProgrammerType;
        /// <summary>
        /// StringDictionary translates keys to lower case, so lookups ignore case and enumerated
        /// keys come back lower-cased; ShortIDString relies on this by comparing against
        /// "serialnumber" and "firmwareversion".
        /// </summary>
        protected StringDictionary         m_Properties;
        #endregion Members

        //-------------------------------------------
        // Serialization
        //-------------------------------------------
        #region Serialization fields
        private const int VersionField      = 1;
        /// <summary>
        /// Written as field 1 and checked on read; DeserializeField rejects a stream carrying any
        /// other value with a VersionNotFoundException.
        /// </summary>
        private const int CurrentVersion    = 1;
        private const int ProgrammerTypeField = 2;
        /// <summary>
        /// Each property is written as this tag with the key, followed by the value with no tag of
        /// its own, so the reader must take two strings per occurrence of this field.
        /// </summary>
        private const int PropertiesField = 3;
        #endregion Serialization fields

        #region Construction/Destruction

        /// <summary>
        /// Construct the ProgrammerPro handle
        /// </summary>
		public ProgrammerHandle(ProgrammerType programmerType)
		{
            m_ProgrammerType = programmerType;
            m_Properties = new StringDictionary();
		}      
		/// <summary>
		/// Deserialization Constructor
		/// </summary>
		private ProgrammerHandle()
		{
		}

        #endregion Construction/Destruction

        #region Properties
        /// <summary>
        /// Handle properties
        /// </summary>
        public StringDictionary Properties
        {
            get
            {
                return m_Properties;
            }
        }

        public ProgrammerType ProgrammerType { get { return m_ProgrammerType; } }

        #endregion Properties

        #region Public Methods

        public override string ToString()
        {
            StringBuilder sHandle = new StringBuilder();
            // Produces text such as "Type=HIPRO,comport=COM3", with keys lower-cased by the
            // dictionary; keys and values are written without escaping, and the parsers split this
            // text on ',' and '='.
            string sValue = string.Format(CultureInfo.InvariantCulture, "Type={0}", m_ProgrammerType.ToString());
            sHandle.Append(sValue);

            foreach (string sKey in m_Properties.Keys)
            {
                sValue = string.Format(CultureInfo.InvariantCulture, ",{0}={1}", sKey, m_Properties[sKey] ?? String.Empty);
                sHandle.Append(sValue);
            }

            return sHandle.ToString();
        }

        public string ShortIDString()
        {
            StringBuilder sHandle = new StringBuilder();
            string sValue = string.Format(CultureInfo.InvariantCulture, "Programmer={0}", m_ProgrammerType.ToString());
            sHandle.Append(sValue);

            foreach (string sKey in m_Properties.Keys)
            {
                // The key literals are lower case because the dictionary's enumerated keys always
                // are; for type HIPRO with only serialnumber=123 this yields "Programmer=HIPRO,
                // 123".
                if (sKey == "serialnumber" || sKey == "firmwareversion")
                {
                    sValue = string.Format(CultureInfo.InvariantCulture, ", {0}", m_Properties[sKey] ?? String.Empty);
                    sHandle.Append(sValue);
                }
            }

            return sHandle.ToString();
        }


        public override int GetHashCode()
        {
            // Uses only the type, which equal handles always share, so the hash agrees with Equals
            // while ignoring the properties.
            int result = (int)this.ProgrammerType;
            return result;
        }

        public static bool operator==(ProgrammerHandle obj1, ProgrammerHandle obj2)
        {
            // check for both null (cast to object to prevent stack overflow)
            if ((object)obj1 == null)
            {
                // Two nulls compare equal and a null left side equals only null; otherwise Equals
                // decides, which returns false for a null right side.
                return (object)obj2 == null;
            }

            return obj1.Equals(obj2);
        }

        public static bool operator !=(ProgrammerHandle obj1, ProgrammerHandle obj2)
        {
            return ! (obj1 == obj2);
        }

        /// <summary>
        /// Compare myself
        /// </summary>
        /// <param name="programmerHandle">The object to compare against.</param>
        /// <returns>true if equal.</returns>
        public override bool Equals(object programmerHandle)
        {
            bool programmerHandlesAreEqual = false;

            // Are handles of same type?  Quick no.
            if (object.Equals(programmerHandle, null))
            {
                programmerHandlesAreEqual = false;
            }
            else if (base.Equals(programmerHandle))
            {
                // base.Equals here is object reference equality, so the same instance is equal
                // without looking at its properties.
                programmerHandlesAreEqual = true;
            }
            else
            {
                ProgrammerHandle programmerHandle2 = (ProgrammerHandle)programmerHandle;
                if (this.ProgrammerType != programmerHandle2.ProgrammerType)
                {
                    programmerHandlesAreEqual = false;
                }
                else
                {
                    // Same type, do dictionaries match?  Different number of properties?  Quick no.
                    if (this.Properties.Count != programmerHandle2.Properties.Count)
                    {
                        programmerHandlesAreEqual = false;
                    }
                    else
                    {
                        // We're pretty sure they match now, unless the actual values don't match...
                        programmerHandlesAreEqual = true;

                        // Check to see if the properties and their values are the same
                        foreach (System.Collections.DictionaryEntry entry in this.Properties)
                        {
                            // If the other one doesn't match my entry, completely fail
                            if (programmerHandle2.Properties[(string)entry.Key] != (string)entry.Value)
                            {
                                // The other dictionary's indexer ignores case and gives null for a
                                // missing key; with the counts already equal, a mismatch on any
                                // key or value ends the loop with false.
                                programmerHandlesAreEqual = false;
                                break;
                            }
                        }
                    }
                }
            }

            return programmerHandlesAreEqual;
        }

        #endregion Public Methods

        #region IGpbSerializabale
        #region Serialization Methods

        /// <summary>
        /// Returns the serialized size
        /// </summary>
        /// <returns></returns>
        public int ComputeSize()
        {
            int size = 0;
            // Must mirror Serialize field by field; a null property value is counted as an empty
            // string, just as it is written.
            size += CodedOutputStream.ComputeInt32Size(VersionField, CurrentVersion);
            size += CodedOutputStream.ComputeInt32Size(ProgrammerTypeField, (int)m_ProgrammerType);
            foreach (string key in m_Properties.Keys)
            {
                size += CodedOutputStream.ComputeStringSize(PropertiesField, key);
                size += CodedOutputStream.ComputeStringSizeWithoutTag(m_Properties[key] ?? String.Empty);
            }
            return size;
        }

        public void BeginDeserialize(CodedInputStream stream)
        {
            stream.BeginDeserialize(new DeserializeFieldHandler(DeserializeField));
        }

        /// <summary>
        /// Handles deserialization of the fields from the message
        /// </summary>
        /// <param name="fieldNumber"></param>
        /// <param name="stream"></param>
        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            // The deserialization constructor leaves the dictionary null, so the first field read
            // creates it.
            if (m_Properties == null) m_Properties = new StringDictionary();
            switch (fieldNumber)
            {
                // version
                case VersionField:
                    {
                        int version = stream.ReadInt32();
                        if (version != CurrentVersion)
                        {
                            throw new VersionNotFoundException("ProgrammerHandle.DeserializeField: Version Mismatch");
                        }
                    }
                    break;
                // programmer type
                case ProgrammerTypeField:
                    // The integer is cast without a range check; if the stream has no type field,
                    // the enum keeps its default value of zero.
                    m_ProgrammerType = (ProgrammerType)stream.ReadInt32();
                    break;
                // dictionary
                case PropertiesField:
                    string key = stream.ReadString();
                    string value = stream.ReadString();
                    // Add throws if the same key, compared without case, arrives twice; field
                    // numbers not listed in the switch are ignored.
                    m_Properties.Add(key, value);
                    break;

            }
        }

        public void EndDeserialize()
        {
        }

        /// <summary>
        /// Serialize the necessary fields to the stream
        /// </summary>
        /// <param name="stream"></param>
        public void Serialize(CodedOutputStream stream)
        {
            stream.WriteInt32(VersionField, CurrentVersion);
            stream.WriteInt32(ProgrammerTypeField, (int)m_ProgrammerType);
            foreach (string key in m_Properties.Keys)
            {
                stream.WriteString(PropertiesField, key);
                // A null value is written as an empty string, so it comes back as "" after a round
                // trip.
                stream.WriteStringwithoutTag(m_Properties[key] ?? String.Empty);
            }
        }
        #endregion Serialization Methods      
        #endregion
    }
}
