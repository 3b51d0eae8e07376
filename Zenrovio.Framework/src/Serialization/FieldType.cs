namespace Zenrovio.Framework.Serialization
{
    /// <summary>
    /// This enumeration lists the field types supported by the Google Protocol
    /// Buffer serialization implementaion.
    /// 
    /// This enumeration contains more values than the specification 
    /// in order to have 1-1 mapping with the FieldWireTypes and the FieldData types 
    /// at the public level.  
    /// </summary>
    enum FieldType
    {
        /// <summary>
        /// A variant data type (value = 0).
        /// </summary>
        Double,

        /// <summary>
        /// A variant data type (value = 1).
        /// </summary>
        Float,

        /// <summary>
        /// A variant data type (value = 2).
        /// </summary>
        Int64,

        /// <summary>
        /// A variant data type (value = 3).
        /// </summary>
        UInt64, 
        
        /// <summary>
        /// A variant data type (value = 4).
        /// </summary>
        Int32,

        /// <summary>
        /// A fixed data type (value = 5).
        /// </summary>
        Fixed64,
        
        /// <summary>
        /// A fixed data type (value = 6).
        /// </summary>
        Fixed32,
        
        /// <summary>
        /// A variant data type (value = 7).
        /// </summary>
        Bool,

        /// <summary>
        /// A length denominated data type (value = 8).
        /// </summary>
        String,
        
        /// <summary>
        /// A length denominated data type (value = 9).
        /// </summary>
        Message,

        /// <summary>
        /// A length denominated data type (value = 10).
        /// </summary>
        Bytes,
        
        /// <summary>
        /// A variant data type (value = 11).
        /// </summary>
        UInt32,
        
        /// <summary>
        /// A fixed data type (value = 12).
        /// </summary>
        SFixed32,

        /// <summary>
        /// A fixed data type (value = 13).
        /// </summary>
        SFixed64,
        
        /// <summary>
        /// A variant data type (value = 14).
        /// </summary>
        SInt32,
        
        /// <summary>
        /// A variant data type (value = 15).
        /// </summary>
        SInt64,

        /// <summary>
        /// A fixed data type (enum) (value = 16).
        /// </summary>
        Enum
    }
}
