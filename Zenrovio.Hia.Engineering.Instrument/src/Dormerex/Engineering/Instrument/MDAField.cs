using System;

namespace Zenrovio.Hia.Engineering.Instrument
{

	/// <summary>
	/// MDAField allows a consumer to extract and/or package data within 
	/// a Model Description Area.  
	/// Multiple MDAFields can exist for any MDA.  
	/// </summary>
	
	public class MDAField
	{
		public String Name;
		public Int32  StartByte;
		public Int32  BitOffset;
		public Int32  BitLength;
		/// <summary>
		/// Mask is never set by the constructor, so it stays 0 unless a caller assigns it.
		/// </summary>
		public Int32  Mask;
		

        public Int32 ReverseMask
		{
            // XOR with all ones flips every bit. A Mask of 0x0000FF00 gives 0xFFFF00FF, which is
            // negative when read as an Int32.
            get { return ((Int32)(Mask ^ 0xFFFFFFFF)); }
        }

		/// <summary>
		/// No range checks are made here. The values are trusted until PackInt or UnpackInt index
		/// into the bit array.
		/// </summary>
		public MDAField(String name, Int32 startByte, Int32 bitOffset, Int32 bitLength)
		{
			Name = name;
			StartByte = startByte;
			BitOffset = bitOffset;
			BitLength = bitLength;
		}
		
	}
}
