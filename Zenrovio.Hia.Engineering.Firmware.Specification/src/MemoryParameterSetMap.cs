using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using System;
using System.Xml;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// This class defines a parameter set map
    /// </summary>
    public class MemoryParameterSetMap: IParamMap
    {
        /// <summary>
        /// Both fields are readonly, so a map never changes after construction; the parameterless
        /// constructor leaves them at the enum default of zero.
        /// </summary>
        readonly MemoryTypeID _memoryType;
        readonly ParamSetType _paramSetType;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryParameterSetMap"/> class.
        /// </summary>
        internal MemoryParameterSetMap ()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryParameterSetMap"/> class.
        /// </summary>
        /// <param name="memType">Type of the memory.</param>
        /// <param name="paramSetType">Type of the parameter set.</param>
        internal MemoryParameterSetMap(MemoryTypeID memType, ParamSetType paramSetType)
        {
            // No validation here either, so callers decide which pairings are allowed.
            _memoryType = memType;
            _paramSetType = paramSetType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryParameterSetMap"/> class.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        MemoryParameterSetMap(XmlTextReader xmlReader)
        {
            // XmlConvert.ToInt32 throws ArgumentNullException when the attribute is absent and
            // FormatException or OverflowException when the text is not a 32-bit integer, so a map
            // element missing either attribute fails the whole read.
            var memoryID = XmlConvert.ToInt32(xmlReader["MemoryTypeID"]);
            // The cast does not check that the number is a defined MemoryTypeID member; any
            // integer is kept as it stands.
            _memoryType = (MemoryTypeID)memoryID;
            var paramSetTypeID = XmlConvert.ToInt32(xmlReader["ParamSetType"]);
            _paramSetType = (ParamSetType)paramSetTypeID;
        }

        /// <summary>
        /// Builds the memory parameter set map from XML.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <returns></returns>
        internal static MemoryParameterSetMap BuildMemoryParameterSetMapFromXml(XmlTextReader xmlReader)
        {
            return new MemoryParameterSetMap(xmlReader);
        }

        /// <summary>
        /// Gets the type of the memory.
        /// </summary>
        /// <value>The type of the memory.</value>
        public MemoryTypeID MemoryType
        {
            get { return _memoryType; }
        }

        /// <summary>
        /// Gets the type of the parameter set.
        /// </summary>
        /// <value>The type of the parameter set.</value>
        public ParamSetType ParamSetType
        {
            get { return _paramSetType; }
        }

    }
}
