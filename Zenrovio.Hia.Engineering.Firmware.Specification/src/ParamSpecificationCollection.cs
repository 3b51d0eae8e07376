/*
 * Holds the parameter definitions of one parameter set, keyed by parameter identifier together
 * with channel. An instance is either created empty and filled through Add, or read from an XML
 * ParameterCollection element. Reading goes in this order: find the element, take its name, read
 * the ParamSetType integer, build each ParamDefinition child through
 * ParameterSpecification.BuildParamDefinitionFromXML with this collection as owner, then consume
 * the end tag. ParamChannelKey supplies the value equality and hashing the dictionary needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    public class ParamSpecificationCollection : IParameterCollection
    {
        private readonly ParamSetType _paramSetType;
        private readonly Dictionary<ParamChannelKey, IParamDefinition> _paramCollection;
        private readonly string _name;
         private readonly IParameterSpecifications _paramSpecifications;


        internal ParamSpecificationCollection(ParamSetType paramSetType, String name, IParameterSpecifications parameterSpecifications)
        {
            _paramSetType = paramSetType;
            _name = name;
            _paramSpecifications = parameterSpecifications;
            _paramCollection = new Dictionary<ParamChannelKey, IParamDefinition>();
        }

        private ParamSpecificationCollection(XmlTextReader xmlReader, IParameterSpecifications parameterSpecifications)
        {
            _paramCollection = new Dictionary<ParamChannelKey, IParamDefinition>();

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "ParameterCollection");

            // If the element has no attributes, _name stays null.
            if (xmlReader.Name == "ParameterCollection" && xmlReader.HasAttributes)
            {
                var name = xmlReader.GetAttribute("name");

                // If there is no name attribute, the next node is tried. The name stays null
                // unless that node is a ParamSetType element carrying a Name attribute.
                if (name == null)
                {
                    // Try to get the name as ParamSetType
                    // i.e. Name=""
                    xmlReader.Read();
                    if (xmlReader.Name == "ParamSetType" && xmlReader.HasAttributes)
                    {
                        name = xmlReader.GetAttribute("Name");
                    }
                }

                _name = name;
            }

            var paramSetTypeText = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, ParameterCollection.Properties.ParamSetType.ToString());
            // XmlConvert.ToInt32 throws FormatException on non-integer text. The enum cast accepts
            // any integer, even one with no named member.
            _paramSetType = (ParamSetType)XmlConvert.ToInt32(paramSetTypeText);

            // IsStartElement skips whitespace before testing, and each builder call must move the
            // reader past its own ParamDefinition or this loop would not end.
            while (xmlReader.IsStartElement("ParamDefinition"))
            {
                var paramDef = ParameterSpecification.BuildParamDefinitionFromXML(xmlReader, this);
                Add(paramDef.ParameterIdentifier, paramDef.Channel, paramDef);
            }

            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlReader.ReadEndElement();
            }

            // This is assigned only after the loop, so ParamSpecifications is still null while the
            // definitions above are being built with this collection.
            _paramSpecifications = parameterSpecifications;
        }

        /// <summary>
        /// The first definition for a given identifier and channel wins. Later duplicates are
        /// dropped without any error.
        /// </summary>
        internal void Add(ParamIdentifier paramId, uint channel, IParamDefinition paramDef)
        {
            var key = new ParamChannelKey(paramId, channel);
            if (!_paramCollection.ContainsKey(key))
            {
                _paramCollection.Add(key, paramDef);
            }
        }

        internal static IParameterCollection BuildParameterCollectionFromXML(XmlTextReader xmlReader, IParameterSpecifications parameterSpecifications)
        {
            return new ParamSpecificationCollection(xmlReader, parameterSpecifications);
        }

        #region IParameterCollection
        public ParamSetType ParamSetType
        {
            get { return _paramSetType; }
        }

        public IParameterSpecifications ParamSpecifications
        {
            get { return _paramSpecifications; }
        }

        /// <summary>
        /// Returns null when no definition matches. A negative channel is cast to a large uint, for
        /// example -1 becomes 4294967295.
        /// </summary>
        public IParamDefinition FindParameter(ParamIdentifier paramId, int channel)
        {
            IParamDefinition pdef = null;
            _paramCollection.TryGetValue(new ParamChannelKey(paramId, (uint)channel), out pdef);
            return pdef;
        }

        public List<IParamDefinition> ParameterDefinitionList
        {
            get
            {
                // Builds a new list on each call, in dictionary enumeration order, so changing the
                // list does not change the collection.
                return _paramCollection.Values.ToList();
            }
        }
        #endregion
    }

    /// <summary>
    /// A value key: two instances are equal when both the parameter identifier and the channel
    /// match.
    /// </summary>
    internal class ParamChannelKey
    {
        private readonly ParamIdentifier _paramId;
        private readonly uint _channel;

        internal ParamChannelKey(ParamIdentifier paramId, uint channel)
        {
            _paramId = paramId;
            _channel = channel;
        }

        public override bool Equals(object obj)
        {
            if (obj is ParamChannelKey)
            {
                var other = (ParamChannelKey)obj;
                return (_channel == other._channel) && (_paramId == other._paramId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Example: identifier 3 and channel 5 give 5 | 3072 = 3077. Channels of 1024 or more
            // overlap the identifier bits, which only adds hash collisions, because Equals still
            // compares both fields.
            return (int)(_channel) | (((int)_paramId) << 10);
        }
    }
}
