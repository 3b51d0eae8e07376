using System;
using System.Collections;
using System.Reflection;


namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Assumes a MDA has four bytes for checksum
    /// then a version byte
    /// then the memory values
    /// </summary>
    public abstract class EngineeringInstrumentIdentityBase : IEngineeringInstrumentIdentity
    {
        private const Int32 BITS_PER_BYTE = 8;
        private const Int32 VERSION_START_BYTE = 4;
        private const Int32 VERSION_BIT_OFFSET = 0;
        private const Int32 VERSION_BIT_LENGTH = 6;

        protected Hashtable m_fields = null;
		private BitArray m_bitArray = null;
		
		/// <summary>
		/// This requires the assembly be setup with the lowest 6 bits of byte 4
		/// representing the MDA version number. If the version read is below 1,
		/// the version 1 identity is loaded.
		/// </summary>
		public static IEngineeringInstrumentIdentity CreateIdentityFromBuffer(byte [] memoryBuffer)
		{
			Int32 version = 0;
			BitArray bitArray = new BitArray(memoryBuffer);
			// Bit 32 is the first bit of byte 4. BitArray numbers bits from the least significant
			// bit of byte 0, so this is the low bit of byte 4.
			Int32 iOffset = 4 * 8 ; //version starts at beginning of byte 4.
			
			// Reads 6 bits, least significant first. If byte 4 is 0x45, the low six bits are
			// 000101, which gives version 5.
			for (Int32 index = 0; index < 6; index++)
			{
				if (bitArray[iOffset + index])
				{
					version += (Int32)Math.Pow(2, index);
				}
			}
			
			// A version of 0 is treated as 1. So buffers with no version field still load the V1
			// identity.
			if (1 > version)
			{
				version = 1;
			}
			
			// The type name is built from the version number. A version with no matching class
			// throws below instead of falling back to another version.
			String strClassName = "Zenrovio.Hia.Engineering.Instrument.EngineeringInstrumentIdentityV" 
													+ version.ToString();
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			if (null == executingAssembly)
			{
				throw new EngineeringException("CreateIdentityFromBuffer: could not find the executing Assembly");
			}
			// Only the executing assembly is searched. An identity class defined in another
			// assembly will not be found.
			Type t = executingAssembly.GetType(strClassName);
			if (null == t)
			{
				throw new EngineeringException(String.Format("Identity classname {0} could not be found", strClassName));
			}
			
			object [] constructorArgs = {memoryBuffer};
			// The derived type needs a public constructor that takes a single byte[]. Otherwise
			// Activator throws MissingMethodException.
			Object oIdentity = Activator.CreateInstance(t, constructorArgs) ;
			if (oIdentity == null)
			{
				throw new EngineeringException(String.Format("Identity classname {0} could not be created", strClassName));
			}
			
			return (IEngineeringInstrumentIdentity)oIdentity;
		}
		
			
		/// <summary>
		/// Stays -1 until a derived class sets it.
		/// </summary>
		protected Int32 m_identityVersion = -1;
		
		public EngineeringInstrumentIdentityBase()
		{
		
			// Init is not called here. Derived classes must call it so the Version field gets
			// registered.
			m_fields = new Hashtable();
		}

		/// <summary>
		/// This only supports serialization of its children
		/// </summary>
		public virtual String SerializeState()
		{
			throw new NotSupportedException("This only supports serialization of its children");
		}

		/// <summary>
		/// This only supports serialization of its children
		/// </summary>
		public virtual void DeserializeState(String strXML)
		{
			throw new NotSupportedException("This only supports serialization of its children");
		}
			
			
		public Int32 IdentityVersion 
		{
			get { return m_identityVersion; }
			set { m_identityVersion = value; }
		}
		
		/// <summary>
		/// This is a zero lookup overall indexer
		/// note: the indexer uses String as a key
		/// this interface does not support arbitrary byte values
		/// just bitfield values contained in the identity
		/// </summary>
		public MDAField this[String fieldName]
		{
			get
			{
				// An unknown name gives null. Hashtable does not throw on a missing key.
				MDAField mdaField = (MDAField)m_fields[fieldName];
				if (mdaField != null)
				{
					return mdaField;
				}
				
				return null;
			}
		}
		
		public byte[] Memory
		{
			get
			{
				// The count divides evenly, because Memory is always built from whole bytes.
				Byte[] bytes = new Byte[m_bitArray.Count/8];
				m_bitArray.CopyTo(bytes,0);
				return bytes;
			}
			// m_bitArray is null until Memory is set. Every pack and unpack call before that
			// throws.
			set { m_bitArray = new BitArray(value); }
		}
		

		public Int32 HybridIdA
		{
			get { return UnpackInt("HybridIdA"); }
			set { PackInt("HybridIdA", value); }
		}
		
		public Int32 HybridIdB
		{
			get { return UnpackInt("HybridIdB"); }
			set { PackInt("HybridIdB", value); }
		}

		public Int32 HybridIdC
		{
			get { return UnpackInt("HybridIdC"); }
			set { PackInt("HybridIdC", value); }
		}

		protected virtual void Init()
		{
			// This describes the same bits that CreateIdentityFromBuffer reads directly: byte 4,
			// offset 0, length 6.
			m_fields.Add("Version", new MDAField("Version", VERSION_START_BYTE, 
				VERSION_BIT_OFFSET, VERSION_BIT_LENGTH ) );
		}
				
		/// <summary>
		/// The field must already be registered. An unknown name makes fieldInfo null, and the next
		/// line throws.
		/// </summary>
		protected Int32 UnpackInt(String fieldName)
        {
            Int32 retval = 0;
            MDAField fieldInfo = (MDAField)m_fields[fieldName];
            Int32 index = fieldInfo.StartByte * BITS_PER_BYTE + fieldInfo.BitOffset;

            // Bits are read least significant first. A field of length 4 whose bits are 1,0,1,1
            // returns 1 + 4 + 8 = 13.
            for (Int32 counter = 0; counter < fieldInfo.BitLength; counter++)
            {
                //if bit is set, add the value of the bit as an exponent of 2
                if (m_bitArray[index + counter])
                {
                    retval += (Int32)Math.Pow(2, counter);
                }
            }
            return retval;
        }

        /// <summary>
        /// Writes the low BitLength bits of data. Higher bits are dropped with no error, so writing
        /// 20 into a 4-bit field stores 4.
        /// </summary>
        protected void PackInt(String fieldName, Int32 data)
        {
            MDAField field = (MDAField) m_fields[fieldName] ;
            Int32 iStart = field.StartByte * BITS_PER_BYTE + field.BitOffset ;
            Int32 iEnd = iStart + field.BitLength - 1 ;
            
            Int32 iSetBit = 1;
            for (Int32 nBitNumber = iStart; nBitNumber <= iEnd; nBitNumber++)
            {
                // iSetBit doubles on every pass. Past 31 bits it overflows, so fields should stay
                // under 32 bits.
                m_bitArray[nBitNumber] = Convert.ToBoolean(iSetBit & data) ;
                iSetBit *= 2 ;
            }
            
        }
	}
}
