using System;

using System.Collections.Generic;

using System.Globalization;

using System.Linq;

using System.Xml;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{

#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"

    /// <summary>

    /// Defines a single parameter.

    /// </summary>

    public class ParameterSpecification : IParamDefinition

    {

        #region Private Properties

        private readonly ParamIdentifier _paramIdentifier;

        private readonly string _parameterName;

        private readonly string _description;

        private readonly UInt32 _channel;

        private readonly UInt32 _blockAddress;

        private readonly UInt32 _blockOffset;

        private readonly TranslatorTypeID _translatorIdentifier;

        private readonly string _translatorType;

        private readonly IDictionary<string, object> _translatorProperties;

        private readonly UInt32 _leftBitShiftCount;

        /// <summary>
        /// Unlike the other fields this one is not readonly, yet it is only ever written by the
        /// constructors.
        /// </summary>
        private UInt32 _bitMask;

        private readonly bool _readOnly;

        private readonly IParameterCollection _parentCollection;

        private readonly double _maxValue;

        private readonly double _minValue;

        private readonly double _scaleFactor;

        private readonly bool _signed;

        private readonly List<int> _dependents;

        private readonly double _default;

        private readonly UInt32 _blockAddressPlusOffset;

        private readonly int _bitCount;

        #endregion



        #region Construction

        internal ParameterSpecification()

        { }



        /// <summary>

        /// Initializes a new instance of the <see cref="ParameterSpecification"/> class.

        /// </summary>

        /// <param name="paramIdentifier">The param identifier.</param>

        /// <param name="parameterName">Name of the parameter.</param>

        /// <param name="description">The description.</param>

        /// <param name="channel">The channel.</param>

        /// <param name="blockAddress">The block address.</param>

        /// <param name="blockOffset">The block offset.</param>

        /// <param name="translatorIdentifier">The translator identifier.</param>

        /// <param name="translatorType">Type of the translator.</param>

        /// <param name="translatorProperties">The translator properties.</param>

        /// <param name="leftBitShiftCount">The left bit shift count.</param>

        /// <param name="bitMask">The bit mask.</param>

        /// <param name="readOnly">if set to <c>true</c> [read only].</param>

        /// <param name="parentCollection">The parent collection.</param>

        /// <param name="maxValue">The max value.</param>

        /// <param name="minValue">The min value.</param>

        /// <param name="scaleFactor">The scale factor.</param>

        /// <param name="signed">if set to <c>true</c> [signed].</param>

        /// <param name="dependents">The dependents.</param>

        /// <param name="defaultValue">The default value.</param>

        internal ParameterSpecification(

            ParamIdentifier paramIdentifier,

            string parameterName,

            string description,

            UInt32 channel,

            UInt32 blockAddress,

            UInt32 blockOffset,

            TranslatorTypeID translatorIdentifier,

            string translatorType,

            IDictionary<string, object> translatorProperties,

            UInt32 leftBitShiftCount,

            UInt32 bitMask,

            bool readOnly,

            IParameterCollection parentCollection,

            double maxValue,

            double minValue,

            double scaleFactor,

            bool signed,

            List<int> dependents,

            double defaultValue)

        {

            _paramIdentifier = paramIdentifier;

            _parameterName = parameterName;

            _description = description;

            _channel = channel;

            _blockAddress = blockAddress;

            _blockOffset = blockOffset;

            _translatorIdentifier = translatorIdentifier;

            _translatorType = translatorType;

            _translatorProperties = translatorProperties;

            _leftBitShiftCount = leftBitShiftCount;

            _bitMask = bitMask;

            _readOnly = readOnly;

            _parentCollection = parentCollection;

            _maxValue = maxValue;

            _minValue = minValue;

            _scaleFactor = scaleFactor;

            _signed = signed;

            _dependents = dependents;

            _default = defaultValue;



            // The bit count is the run of consecutive set bits starting at the lowest set bit,
            // e.g. mask 0x0F0 gives 4.
            _bitCount = ParamDefinitionHelper.BitWidth(_bitMask, 32);

            // Unsigned addition wraps silently when the sum passes UInt32.MaxValue.
            _blockAddressPlusOffset = _blockAddress + _blockOffset;

        }



        /// <summary>
        /// The order of the reads below follows the order of the elements in the XML, because each
        /// lookup reads forward from the current position.
        /// </summary>
        private ParameterSpecification(XmlTextReader xmlReader, IParameterCollection parameterCollection)

        {

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "ParamDefinition");

            FirmwareDefinitionFileFromXML.FindStartElement(xmlReader, "ParameterIdentifier");

            string parameterIdentifierAttribute = string.Empty;

            // The name comes from the first attribute of ParameterIdentifier, whatever that
            // attribute is called; with no attribute the name stays null.
            if (xmlReader.Name == "ParameterIdentifier" && xmlReader.HasAttributes)

            {

                parameterIdentifierAttribute = xmlReader.GetAttribute(0);

                _parameterName = parameterIdentifierAttribute;

            }

            string paramIdString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "ParameterIdentifier");

            // The identifier text is parsed as a decimal integer and cast to the enum without a
            // check, so undefined values are kept as they are.
            _paramIdentifier = (ParamIdentifier)XmlConvert.ToInt32(paramIdString);



            string descriptionString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Description");

            _description = descriptionString;



            string channelString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Channel");

            _channel = XmlConvert.ToUInt32(channelString);



            int translatorIdentifier = XmlConvert.ToInt32(FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "TranslatorIdentifier"));

            _translatorIdentifier = (TranslatorTypeID)translatorIdentifier;



            // TranslatorType and TranslatorProperties are optional and are only read when they are
            // the next element; otherwise both stay null.
            if (xmlReader.IsStartElement("TranslatorType"))

            {

                _translatorType = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "TranslatorType");

            }



            if (xmlReader.IsStartElement("TranslatorProperties"))

            {

                var tp = new SerializableDictionary();

                tp.ReadXml(xmlReader);

                _translatorProperties = tp;

            }



            string blockAddressString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BlockAddress");

            // BlockAddress, BlockOffset and BitMask are hex text without a prefix, e.g. "1A" gives
            // 26; any other text throws FormatException.
            _blockAddress = UInt32.Parse(blockAddressString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            string blockOffsetString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BlockOffset");

            _blockOffset = UInt32.Parse(blockOffsetString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            string bitMaskString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "BitMask");

            _bitMask = UInt32.Parse(bitMaskString, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);



            string leftBitShiftCountString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "LeftBitShiftCount");

            _leftBitShiftCount = XmlConvert.ToUInt32(leftBitShiftCountString);



            string readOnlyString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "ReadOnly");

            // Lower-casing first lets "True" or "FALSE" parse, because XmlConvert only accepts
            // lower-case "true", "false", "1" or "0".
            _readOnly = XmlConvert.ToBoolean(readOnlyString.ToLower(CultureInfo.InvariantCulture));



            string maxValueString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "MaxValue");

            _maxValue = XmlConvert.ToDouble(maxValueString);



            string minValueString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "MinValue");

            _minValue = XmlConvert.ToDouble(minValueString);



            string scaleFactorString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "ScaleFactor");

            _scaleFactor = XmlConvert.ToDouble(scaleFactorString);



            string signedString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "SignedValue");

            _signed = XmlConvert.ToBoolean(signedString.ToLower(CultureInfo.InvariantCulture));



            // read optional dependents

            if (xmlReader.IsStartElement("Dependents"))

            {

                _dependents = new List<int>();

                // Steps inside Dependents so that each Dependent child can be read as an element
                // string in turn.
                xmlReader.ReadStartElement();

                while (xmlReader.IsStartElement("Dependent"))

                {

                    int j = XmlConvert.ToInt32(xmlReader.ReadElementString());

                    _dependents.Add(j);

                }



                if (xmlReader.NodeType == XmlNodeType.EndElement)

                {

                    xmlReader.ReadEndElement();

                }

            }



            string defaultString = FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Default");

            _default = XmlConvert.ToDouble(defaultString);



            // Consumes the closing ParamDefinition tag, so the next definition starts at the
            // reader's position.
            xmlReader.ReadEndElement();



            _bitCount = ParamDefinitionHelper.BitWidth(_bitMask, 32);

            _blockAddressPlusOffset = _blockAddress + _blockOffset;

            _parentCollection = parameterCollection;



        }



        internal static IParamDefinition BuildParamDefinitionFromXML(XmlTextReader xmlReader, IParameterCollection parameterCollection)

        {

            return new ParameterSpecification(xmlReader, parameterCollection);

        }

        #endregion



        #region Interface Implementations

        /// <summary>

        /// Determines whether the specified Object is equal to this instance.

        /// </summary>

        /// <param name="def">The <see cref="System.Object"/> to compare with this instance.</param>

        /// <returns>

        ///   <c>true</c> if the specified Object is equal to this instance; otherwise, <c>false</c>.

        /// </returns>

        public override bool Equals(object def)

        {

            // The exact runtime type has to match, so an instance of a derived class never equals
            // a base instance.
            if (def != null && def.GetType() == this.GetType())

            {

                // Doubles are compared with ==, so two NaN values make the instances unequal.
                var otherParmDef = (ParameterSpecification)def;



                // ParameterCollections must be identical

                if (otherParmDef.BitMask == this.BitMask &&

                    otherParmDef.BlockAddress == this.BlockAddress &&

                    otherParmDef.BlockOffset == this.BlockOffset &&

                    otherParmDef.Channel == this.Channel &&

                    otherParmDef.Default == this.Default &&

                    otherParmDef.Description == this.Description &&

                    otherParmDef.LeftBitShiftCount == this.LeftBitShiftCount &&

                    otherParmDef.MaxValue == this.MaxValue &&

                    otherParmDef.MinValue == this.MinValue &&

                    otherParmDef.ParameterIdentifier == this.ParameterIdentifier &&

                    otherParmDef._parentCollection == this._parentCollection &&

                    otherParmDef.ScaleFactor == this.ScaleFactor &&

                    otherParmDef.SignedValue == this.SignedValue &&

                    otherParmDef.TranslatorIdentifier == this.TranslatorIdentifier &&

                    otherParmDef.TranslatorType == this.TranslatorType)

                {

                    // TranslatorProperites lists must contain same keys and values

                    // some comparison done here could be caught in a more general dictionary compare

                    if ((otherParmDef.TranslatorProperties == null && this.TranslatorProperties == null) ||

                         (otherParmDef.TranslatorProperties != null && this.TranslatorProperties != null &&

                          otherParmDef.TranslatorProperties.SequenceEqual(this.TranslatorProperties)))

                    {

                        // Dependents and ParameterName take no part in equality.
                        if (otherParmDef.ReadOnly == this.ReadOnly)

                            return true;

                    }

                }

            }



            return false;

        }



        /// <summary>

        /// Serves as a hash function for a particular type. 

        /// </summary>

        /// <returns>

        /// A hash code for the current <see cref="T:System.Object"/>.

        /// </returns>

        /// <remarks>

        /// There will be only ixChannel parameters per ParameterIdentifier making the hashcode unique.

        /// </remarks>

        public override int GetHashCode()

        {

            // The identifier goes into the upper 16 bits and the channel into the lower ones, e.g.
            // id 3, channel 2 gives 196610. Channels of 65536 or more overlap the identifier bits.
            return (int)((int)ParameterIdentifier * (1 << 16) + (int)Channel);

        }



        /// <summary>

        /// Returns a <see cref="System.String"/> that represents this instance.

        /// </summary>

        /// <returns>

        /// A <see cref="System.String"/> that represents this instance.

        /// </returns>

        public override string ToString()

        {

            // The identifier is padded with zeros to four digits, e.g. 7 becomes "0007", and the
            // fields are separated by tabs.
            return string.Format(CultureInfo.InvariantCulture, "{0:D4} \t{1} \t{2}",

                        (int)ParameterIdentifier, ParameterName, Description);

        }

        #endregion



        #region IParameterDefinition Interface



        public UInt32 BitMask { get { return _bitMask; } }

        public UInt32 BlockAddress { get { return _blockAddress; } }

        public uint BlockOffset { get { return _blockOffset; } }

        public uint Channel { get { return _channel; } }

        /// <summary>

        /// Gets the default.

        /// </summary>

        /// <value>

        /// The default.

        /// </value>

        public double Default { get { return _default; } }

        public string Description { get { return _description; } }

        public uint LeftBitShiftCount { get { return _leftBitShiftCount; } }

        /// <summary>

        /// Gets the max value.

        /// </summary>

        /// <value>

        /// The max value.

        /// </value>

        public double MaxValue { get { return _maxValue; } }

        /// <summary>

        /// Gets the min value.

        /// </summary>

        /// <value>

        /// The min value.

        /// </value>

        public double MinValue { get { return _minValue; } }

        public ParamIdentifier ParameterIdentifier { get { return _paramIdentifier; } }

        public string ParameterName { get { return _parameterName; } }

        public IParameterCollection ParamCollection { get { return _parentCollection; } }

        /// <summary>
        /// Throws when the parent collection is null, as it is after the parameterless constructor.
        /// </summary>
        public IParameterSpecifications ParamSpecifications { get { return _parentCollection.ParamSpecifications; } }

        public bool ReadOnly { get { return _readOnly; } }

        public double ScaleFactor { get { return _scaleFactor; } }

        /// <summary>

        /// Gets the dependents.

        /// </summary>

        /// <value>

        /// The dependents.

        /// </value>

        public List<int> Dependents { get { return _dependents; } }

        /// <summary>

        /// Gets a value indicating whether [signed value].

        /// </summary>

        /// <value>

        ///   <c>true</c> if [signed value]; otherwise, <c>false</c>.

        /// </value>

        public bool SignedValue { get { return _signed; } }

        public TranslatorTypeID TranslatorIdentifier { get { return _translatorIdentifier; } }

        public string TranslatorType { get { return _translatorType; } }

        public IDictionary<string, object> TranslatorProperties { get { return _translatorProperties; } }

        /// <summary>

        /// Gets the block address plus offset.

        /// </summary>

        /// <value>

        /// The block address plus offset.

        /// </value>

        public uint BlockAddressPlusOffset { get { return _blockAddressPlusOffset; } }

        /// <summary>

        /// Gets the number of bits in the <see cref="BitMask"/>.

        /// </summary>

        /// <value>

        /// The bit count.

        /// </value>

        public int BitCount { get { return _bitCount; } }



        #endregion

    }

}
