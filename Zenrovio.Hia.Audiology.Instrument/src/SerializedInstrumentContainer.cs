namespace Zenrovio.Hia.Audiology.Instrument
{
  using Defn = Zenrovio.Hia.Audiology.Definition;
  using Zenrovio.Framework.Serialization;

  /// <summary>
  /// Serializes an instrument along with the required information about
  /// the instrument to reconstruct it.
  /// </summary>
  public class SerializedInstrumentContainer : IGpbSerializable
  {
    /// <summary>
    /// Field for Product Family Id.
    /// </summary>
    private const int ProductFamilyIdField = 1;
    /// <summary>
    /// Field for serialized Instrument data.
    /// </summary>
    private const int InstrumentDataField = 2;

    /// <summary>
    /// Initializes a new instance of the <see cref="SerializedInstrumentContainer" /> class.
    /// </summary>
    public SerializedInstrumentContainer()
    {
    }

    /// <summary>
    /// Gets or sets the product family id.
    /// </summary>
    /// <value>The product family id.</value>
    public int ProductFamilyId { get; set; }

    /// <summary>
    /// Gets or sets the instrument data.
    /// </summary>
    /// <value>The instrument data.</value>
    public byte[] InstrumentData { get; set; }

    #region Serialization

    /// <summary>
    /// Begins the deserialize.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <seealso cref="EndDeserialize"/>
    public void BeginDeserialize(CodedInputStream stream)
    {
      stream.BeginDeserialize(this.DeserializeField);
    }

    /// <summary>
    /// Computes the size.
    /// </summary>
    /// <returns>The size of the object.</returns>
    public int ComputeSize()
    {
      int size = 0;
      // Literal 1 and 2 equal ProductFamilyIdField and InstrumentDataField; keep them in step.
      size += CodedOutputStream.ComputeInt32Size(1, this.ProductFamilyId);
      // The family id travels with the data so the reader can pick the right instrument type
      // before decoding it.
      size += CodedOutputStream.ComputeBytesSize(2, this.InstrumentData);

      return size;
    }

    /// <summary>
    /// Deserializes the field.
    /// </summary>
    /// <param name="fieldNumber">The field number.</param>
    /// <param name="stream">The stream.</param>
    public void DeserializeField(int fieldNumber, CodedInputStream stream)
    {
      // Unknown field numbers fall through without reading.
      switch (fieldNumber)
      {
        case SerializedInstrumentContainer.ProductFamilyIdField:
          this.ProductFamilyId = stream.ReadInt32();
          break;
        case SerializedInstrumentContainer.InstrumentDataField:
          this.InstrumentData = stream.ReadBytes();
          break;
      }
    }

    /// <summary>
    /// Ends the deserialize.
    /// </summary>
    public void EndDeserialize()
    {
    }

    /// <summary>
    /// Serializes the object to the supplied stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public virtual void Serialize(CodedOutputStream stream)
    {
      // Writes the family id first, then the raw instrument bytes.
      stream.WriteInt32(SerializedInstrumentContainer.ProductFamilyIdField, this.ProductFamilyId);
      stream.WriteBytes(SerializedInstrumentContainer.InstrumentDataField, this.InstrumentData);
    }
    #endregion
  }
}
