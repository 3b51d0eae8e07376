/*
 * Builds and exposes a fixed-size byte image of SSI control data. Each property reads or writes
 * one field of that image, and multi-byte integers are split into separate bytes whose positions
 * come from a Tatra4SsiConstants instance. InitBlockTransfer fills the command, memory-spec,
 * length, address and buffer-address fields for a transfer against one memory block. For the
 * write-to-target command it also copies that block's data into the image, starting at the
 * general-purpose buffer offset. Image returns the same array the properties write to, so a caller
 * holding it sees every later property write.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
  public class Tatra4SSIControl : ITatraSSIControl
  {
    #region Private Fields

    /// <summary>
    /// Backing store for every property. Its length is fixed by the constructor and must cover the
    /// highest offset the constants use, plus the data area when writing; otherwise indexing
    /// throws.
    /// </summary>
    private byte[] SSIControlImage;
    /// <summary>
    /// Supplies the byte offset of each field within the image.
    /// </summary>
    private SsiConstants _ssiConstants = new Tatra4SsiConstants ( );

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Allocates a zeroed image of the given length. No field holds a meaningful value until a
    /// property or InitBlockTransfer writes it.
    /// </summary>
    public Tatra4SSIControl ( int length )
    {
      this.SSIControlImage = new byte[length];
      Array.Clear ( this.SSIControlImage, 0, this.SSIControlImage.Length );
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// byteOffset and byteLength are in bytes. The length is stored unchanged, while the offset
    /// becomes a word address through truncating integer division by the block's bytes per word.
    /// </summary>
    public void InitBlockTransfer ( IMemoryBlockData targetBlock, SlaveCommands command, int byteOffset, int byteLength )
    {
      this.SlaveCommand = (int)command;
      this.TargetMemorySpec = GetMemorySpecCode ( targetBlock.MemoryBlockSpecification.MemoryGroup );
      var bytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
      this.TransferLength = byteLength;
      // Example: base 0x1000 with 16-bit words (2 bytes per word) and byteOffset 10 gives target
      // address 0x1005.
      this.TargetAddress = (int)targetBlock.MemoryBlockSpecification.BaseInstrumentAddress + byteOffset / bytesPerWord;
      this.SSIBufferAddress = 0;
      if ( command == SlaveCommands.SSI_ExecWriteBufferToTarget )
      {
        // Move entire memory image up to the end of the 94-byte buffer. This makes all data to write contiguous with the SSI control data.
        if ( targetBlock.GetDataRange ( byteOffset, ref this.SSIControlImage, this._ssiConstants.SSIGeneralPurposeBuffer, byteLength ) == 0 )
        {
          // Reached only when GetDataRange returned 0. When the copied data ends before the image
          // does, the trailing bytes are zeroed so data left by an earlier transfer does not
          // follow the new data.
          if ( this.SSIControlImage.Length - _ssiConstants.SSIGeneralPurposeBuffer > byteLength )
          {
            Array.Clear ( this.SSIControlImage, _ssiConstants.SSIGeneralPurposeBuffer + byteLength, this.SSIControlImage.Length - byteLength - this._ssiConstants.SSIGeneralPurposeBuffer );
          }
        }
      }
    }

    #endregion Public Methods

    #region Public Properties

    /// <summary>
    /// The getter returns the stored byte (0 to 255); the setter keeps only the low 8 bits of the
    /// value.
    /// </summary>
    public int SlaveCommand
    {
      get
      {
        return this.SSIControlImage[this._ssiConstants.SlaveCommand];
      }
      set
      {
        this.SSIControlImage[this._ssiConstants.SlaveCommand] = (byte)( value & 0xFF );
      }
    }

    public byte[] Image
    {
      get
      {
        return this.SSIControlImage;
      }
    }

    public int TargetMemorySpec
    {
      get
      {
        return this.SSIControlImage[this._ssiConstants.TargetMemorySpec];
      }
      set
      {
        this.SSIControlImage[this._ssiConstants.TargetMemorySpec] = (byte)( value & 0xFF );
      }
    }

    /// <summary>
    /// A 24-bit value assembled low byte first. The setter keeps only the low 24 bits, so 300 is
    /// stored as low 44, mid 1 and high 0.
    /// </summary>
    public int TransferLength
    {
      get
      {
        return this.SSIControlImage[this._ssiConstants.TransferLengthLow] + this.SSIControlImage[this._ssiConstants.TransferLengthMid] * 256 + this.SSIControlImage[this._ssiConstants.TransferLengthHigh] * 256 * 256;
      }
      set
      {
        this.SSIControlImage[this._ssiConstants.TransferLengthLow] = (byte)( value & 0xFF );
        this.SSIControlImage[this._ssiConstants.TransferLengthMid] = (byte)( ( value >> 8 ) & 0xFF );
        this.SSIControlImage[this._ssiConstants.TransferLengthHigh] = (byte)( ( value >> 16 ) & 0xFF );
      }
    }

    /// <summary>
    /// Uses the same 24-bit split as TransferLength; bits above bit 23 are dropped.
    /// </summary>
    public int TargetAddress
    {
      get
      {
        return this.SSIControlImage[this._ssiConstants.TargetAddressHigh] * 256 * 256 + this.SSIControlImage[this._ssiConstants.TargetAddressMid] * 256 + this.SSIControlImage[this._ssiConstants.TargetAddressLow];
      }
      set
      {
        this.SSIControlImage[this._ssiConstants.TargetAddressHigh] = (byte)( ( value >> 16 ) & 0xFF );
        this.SSIControlImage[this._ssiConstants.TargetAddressMid] = (byte)( ( value >> 8 ) & 0xFF );
        this.SSIControlImage[this._ssiConstants.TargetAddressLow] = (byte)( value & 0xFF );
      }
    }

    /// <summary>
    /// A 16-bit field that InitBlockTransfer always sets to 0.
    /// </summary>
    public int SSIBufferAddress
    {
      get
      {
        return this.SSIControlImage[this._ssiConstants.SSIBufferAddressHigh] * 256 + this.SSIControlImage[this._ssiConstants.SSIBufferAddressLow];
      }
      set
      {
        this.SSIControlImage[this._ssiConstants.SSIBufferAddressHigh] = (byte)( ( value >> 8 ) & 0xFF );
        this.SSIControlImage[this._ssiConstants.SSIBufferAddressLow] = (byte)( value & 0xFF );
      }
    }

    /// <summary>
    /// Read-only: the high status byte times 256, plus the low byte.
    /// </summary>
    public int SSIStatus
    {
      get
      {
        return ( this.SSIControlImage[this._ssiConstants.StatusWordHigh] * 256 ) + this.SSIControlImage[this._ssiConstants.StatusWordLow];
      }
    }

    #endregion Public Properties

    #region Protected Methods

    /// <summary>
    /// Maps six memory groups to codes 0 to 5. Any other group throws
    /// MemoryGroupIDInvalidException, so InitBlockTransfer stops with only the slave command byte
    /// already written.
    /// </summary>
    protected int GetMemorySpecCode ( MemoryGroupID memGroup )
    {
      int rc = 0xFFFF;

      switch ( memGroup )
      {
        case MemoryGroupID.InstrumentMemoryTables:
          rc = 0;
          break;

        case MemoryGroupID.SourceProgramMemory:
          rc = 1;
          break;

        case MemoryGroupID.CompiledCodeMemory:
          rc = 2;
          break;

        case MemoryGroupID.CoefficientMemory:
          rc = 3;
          break;

        case MemoryGroupID.PatternMemory:
          rc = 4;
          break;

        case MemoryGroupID.PatternSequencePatternPlayList:
          rc = 5;
          break;

        default:
          throw new MemoryGroupIDInvalidException ( "Tatra4SSIControl.GetMemorySpecCode() : Invalid Memory Group for Tatra.\n" );
      }
      return rc;
    }

    #endregion Protected Methods
  }
}
