namespace Zenrovio.Hia.Audiology.Instrument
{
  using System;
  using System.Xml;
  using System.Globalization;
  using Zenrovio.Framework.Serialization;

  /// <summary>
  /// Class SelfLearningBase.
  /// </summary>
  public class SelfLearningBase : ISelfLearning, IGpbSerializable, IDisposable
  {
    /// <summary>
    /// The audiology instrument
    /// </summary>
    private IAudiologyInstrument m_AudiologyInstrument;
    /// <summary>
    /// The m_self learned vc
    /// </summary>
    private double m_selfLearnedVC;
    /// <summary>
    /// The m_self learning applied
    /// </summary>
    private bool m_selfLearningApplied;
    /// <summary>
    /// The m_self learning unlearned
    /// </summary>
    private bool m_selfLearningUnlearned;
    /// <summary>
    /// The m_data invalid
    /// </summary>
    private bool m_dataInvalid;
    /// <summary>
    /// The m_response modified
    /// </summary>
    private bool m_responseModified;
    /// <summary>
    /// The m_suppress firing response modified event
    /// </summary>
    private bool m_suppressFiringResponseModifiedEvent;
    /// <summary>
    /// The m_data was read from aid
    /// </summary>
    private bool m_dataWasReadFromAid;
    /// <summary>
    /// The m_m_ learnedVCfor ui
    /// </summary>
    private double m_LearnedVCforUI;

    /// <summary>
    /// The true string
    /// </summary>
    private const string TRUE_STRING = "1";
    /// <summary>
    /// The false string
    /// </summary>
    private const string FALSE_STRING = "0";
    /// <summary>
    /// Field for the self learning data.
    /// </summary>
    private const int SelfLearningField = 1;

    /// <summary>
    /// Occurs when [self learning changed].
    /// </summary>
    public event EventHandler SelfLearningChanged;

    /// <summary>
    /// The sef-learned volume control in dB
    /// </summary>
    public double SelfLearnedVC
    {
      // Setting also refreshes the UI value and raises SelfLearningChanged.
      get { return m_selfLearnedVC; }
      set
      {
        m_selfLearnedVC = value;
        LearnedVCforUI = value;
        FireSelfLearningChanged();
      }
    }

    /// <summary>
    /// Gets or sets the learned volume control for the UI, rounded to 2 dB steps.
    /// </summary>
    /// <value>The learned volume control for the UI.</value>
    public double LearnedVCforUI
    {
      get { return m_LearnedVCforUI; }
      // Rounds to the nearest even dB, e.g. 3.2 gives 4 and -2.6 gives -2; Math.Round uses
      // banker's rounding, so 1.0/2 = 0.5 gives 0.
      set { m_LearnedVCforUI = (int)Math.Round(value / 2.0) * 2; }
    }

    /// <summary>
    /// Gets the mock learnedv cfor ui.
    /// </summary>
    /// <value>The mock learnedv cfor ui.</value>
    public double MockLearnedVCforUI
    {
      get
      {
        // Fixed per-memory values; any index outside 0 to 3, including the default -1, gives 0.
        switch (MemoryIndex)
        {
          case 0:
            return 2.0;
          case 1:
            return -2.0;
          case 2:
            return 4.0;
          case 3:
            return 2.0;
        }
        return 0.0;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [data was read from aid].
    /// </summary>
    /// <value><c>true</c> if [data was read from aid]; otherwise, <c>false</c>.</value>
    public bool DataWasReadFromAid
    {
      get { return m_dataWasReadFromAid; }
      set { m_dataWasReadFromAid = value; }
    }

    /// <summary>
    /// Used when restoring the stored state of the instrument.
    /// Is set to indicate that the instrument has
    /// been Self Learned.
    /// </summary>
    public bool SelfLearningApplied
    {
      get { return m_selfLearningApplied; }
      set
      {
        m_selfLearningApplied = value;
        FireSelfLearningChanged();
      }
    }

    /// <summary>
    /// Used when restoring the stored state of the instrument.
    /// Is set to indicate that the instrument has been Self
    /// Learned and then the Self learning was removed.
    /// </summary>
    public bool SelfLearningUnlearned
    {
      get { return m_selfLearningUnlearned; }
      set { m_selfLearningUnlearned = value; }
    }

    /// <summary>
    /// Used when restoring the stored state of the instrument.
    /// Is set to indicate that feedback was found and Self
    /// Learning was not done.
    /// </summary>
    public bool DataInvalid
    {
      get { return m_dataInvalid; }
      set { m_dataInvalid = value; }
    }

    /// <summary>
    /// Used when restoring the stored state of the instrument.
    /// Is set to indicate that the response was modified after
    /// being Self Learned.
    /// </summary>
    public bool ResponseModified
    {
      get { return m_responseModified; }
      set { m_responseModified = value; }
    }

    /// <summary>
    /// Used when restoring the stored state of the instrument.
    /// Is set to indicate that no event should be fired when
    /// the response is modified.  Needed to suppress these events
    /// during a restoral of the previous state of the aid.
    /// </summary>
    public bool SuppressResponseModifiedEvent
    {
      get { return m_suppressFiringResponseModifiedEvent; }
      set { m_suppressFiringResponseModifiedEvent = value; }
    }

    /// <summary>
    /// The memory index value for the memory that for which the self-learning was performed
    /// (0, 1, 2, or 3)
    /// </summary>
    public int MemoryIndex
    {
      get { return m_MemoryIndex; }
    }

    /// <summary>
    /// The memory index value for the memory that for which the self-learning was performed
    /// (0, 1, 2, or 3).
    /// </summary>
    private int m_MemoryIndex = -1;

    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="SelfLearningBase" /> from the specified <see cref="IAudiologyInstrument" />
    /// and memory index.
    /// </summary>
    /// <param name="ai">instrument</param>
    /// <param name="memoryIndex">Memory index value for the memory that
    /// for which the self-learning was performed (0, 1, 2, or 3)</param>
    public SelfLearningBase(IAudiologyInstrument ai, int memoryIndex)
    {
      if (ai == null)
      {
        throw new ArgumentException("Trying to initialize self learning without specifying the associated instrument.");
      }

      m_MemoryIndex = memoryIndex;
      m_AudiologyInstrument = ai;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SelfLearningBase" /> class.
    /// </summary>
    public SelfLearningBase()
    {
    }
    #endregion constructor

    #region method
    /// <summary>
    /// Remove the applied self-learning from an instrument
    /// </summary>
    public void RemoveAppliedLearning()
    {
      // Suppressed for the whole adjustment so restoring positions is not reported as a response
      // change.
      this.SuppressResponseModifiedEvent = true;

      IMemory iMemory = this.m_AudiologyInstrument.GetMemory(this.m_MemoryIndex);

      // Grouped into one change transaction so all channel moves are applied together.
      using (iMemory.ParentInstrument.BeginAdjustmentChangeTransaction())
      {
        for (int tempProgramIndex = 0;
          tempProgramIndex < iMemory.Channels.Count;
          tempProgramIndex++)
        {
          IAdjustment tempAdjustment = iMemory.Channels[tempProgramIndex].Adjustments["GLoud"];
          IAdjustment tempAverageAdjustment = iMemory.Channels[tempProgramIndex].Adjustments["GAverage"];
          IAdjustment tempSoftAdjustment = iMemory.Channels[tempProgramIndex].Adjustments["GSoft"];

          int glPosition = tempAdjustment.Position;
          // GAverage may be absent; -1 is only a placeholder and is never written when it is.
          int gaPosition = tempAverageAdjustment != null ? tempAverageAdjustment.Position : -1;
          int gsPosition = tempSoftAdjustment.Position;
          // Positions move in 2 dB steps, e.g. 6 dB learned moves each gain up 3 positions.
          int learnedVCSteps = (int)Math.Round(this.SelfLearnedVC / 2);

          int glPositionAfterRemove = glPosition + learnedVCSteps;
          int gaPositionAfterRemove = gaPosition + learnedVCSteps;
          int gsPositionAfterRemove = gsPosition + learnedVCSteps;

          // The three gains are written repeatedly in different orders, so the final positions
          // hold whichever order the adjustments' mutual limits allow.
          tempAdjustment.Position = glPositionAfterRemove;

          if (tempAverageAdjustment != null)
          {
            tempAverageAdjustment.Position = gaPositionAfterRemove;
          }

          tempSoftAdjustment.Position = gsPositionAfterRemove;

          if (tempAverageAdjustment != null)
          {
            tempAdjustment.Position = glPositionAfterRemove;
            tempAverageAdjustment.Position = gaPositionAfterRemove;
            tempSoftAdjustment.Position = gsPositionAfterRemove;
          }

          tempSoftAdjustment.Position = gsPositionAfterRemove;

          if (tempAverageAdjustment != null)
          {
            tempAverageAdjustment.Position = gaPositionAfterRemove;
          }

          tempAdjustment.Position = glPositionAfterRemove;

          if (tempAverageAdjustment != null)
          {
            tempSoftAdjustment.Position = gsPositionAfterRemove;
            tempAverageAdjustment.Position = gaPositionAfterRemove;
            tempAdjustment.Position = glPositionAfterRemove;
          }

          // Checks only loud and soft; average is not verified.
          System.Diagnostics.Debug.Assert(tempAdjustment.Position == glPositionAfterRemove && tempSoftAdjustment.Position == gsPositionAfterRemove);
        }
      }
      
      this.SelfLearningUnlearned = true;
      this.SuppressResponseModifiedEvent = false;
    }

    /// <summary>
    /// Small utility function to serialize as a string the 
    /// private information for this class.  Since these must
    /// be public and standard gettable types or primitives for
    /// the xml serialization, we need to do this bit of work.
    /// </summary>
    /// <returns>A string of conversions</returns>
    public string SerializeStateData()
    {
      XmlDocument doc = new XmlDocument();
      // Element name is built from the 1-based memory number, e.g. index 0 gives
      // SectionMemory1SelfLearning; the reader must use the same name.
      XmlElement root = doc.CreateElement("SectionMemory" + (this.MemoryIndex + 1).ToString(CultureInfo.InvariantCulture) + "SelfLearning");
      string[] data = new string[]
        {
          m_MemoryIndex.ToString(CultureInfo.InvariantCulture),
          m_selfLearnedVC.ToString(CultureInfo.InvariantCulture),
          m_dataInvalid ? SelfLearningBase.TRUE_STRING : SelfLearningBase.FALSE_STRING,
          m_responseModified ? SelfLearningBase.TRUE_STRING : SelfLearningBase.FALSE_STRING,
          m_selfLearningApplied ? SelfLearningBase.TRUE_STRING : SelfLearningBase.FALSE_STRING,
          m_selfLearningUnlearned ? SelfLearningBase.TRUE_STRING : SelfLearningBase.FALSE_STRING
        };

      // Pipe-separated in fixed order: index, VC, invalid, modified, applied, unlearned; the
      // reader depends on this order.
      root.InnerXml = string.Join("|", data);
      return root.OuterXml;
    }

    /// <summary>
    /// Deconstruct the string produced by the routine above.
    /// Needed to provide backwards compatibility with the state data saved before
    /// the Object Model change to interfaces
    /// to save and restore the non-standard types.
    /// </summary>
    /// <param name="serializedState"> the xml encoded string representing the
    /// state data</param>
    public void DeserializeStateData(string serializedState)
    {
      // An empty string leaves state unchanged and fires no event.
      if (serializedState.Length > 0)
      {
        this.SuppressResponseModifiedEvent = true;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(serializedState);
        XmlNodeList sectionNodes = doc.GetElementsByTagName("SectionMemory" + (m_MemoryIndex + 1).ToString(CultureInfo.InvariantCulture) + "SelfLearning");

        // Unless exactly one matching element exists, nothing is restored, but the change event
        // still fires.
        if (sectionNodes.Count == 1)
        {
          XmlElement root = (XmlElement)sectionNodes[0];
          string payload = root.InnerXml;
          string[] parts = payload.Split('|');
          // Index is read back from the payload, overriding the one used to find the element.
          m_MemoryIndex = Convert.ToInt32(parts[0], CultureInfo.InvariantCulture);
          // Set through the property so the UI value is recomputed.
          this.SelfLearnedVC = Convert.ToDouble(parts[1], CultureInfo.InvariantCulture);
          this.m_dataInvalid = parts[2] == SelfLearningBase.TRUE_STRING;
          this.m_responseModified = parts[3] == SelfLearningBase.TRUE_STRING;
          this.m_selfLearningApplied = parts[4] == SelfLearningBase.TRUE_STRING;
          this.m_selfLearningUnlearned = parts[5] == SelfLearningBase.TRUE_STRING;
        }

        FireSelfLearningChanged();
        this.SuppressResponseModifiedEvent = false;
      }
    }

    /// <summary>
    /// Deconstructs the state data.
    /// </summary>
    /// <param name="storedStateData">The stored state data.</param>
    public void DeserializeStateData(ISelfLearning storedStateData)
    {
      // A null source leaves all state unchanged.
      if (storedStateData == null)
      {
        return;
      }

      this.SuppressResponseModifiedEvent = true;

      this.m_MemoryIndex = storedStateData.MemoryIndex;
      this.SelfLearnedVC = storedStateData.SelfLearnedVC;
      this.m_dataInvalid = storedStateData.DataInvalid;
      this.m_responseModified = storedStateData.ResponseModified;
      this.m_selfLearningApplied = storedStateData.SelfLearningApplied;
      this.m_selfLearningUnlearned = storedStateData.SelfLearningUnlearned;

      FireSelfLearningChanged();
      this.SuppressResponseModifiedEvent = false;
    }
    #endregion method

    /// <summary>
    /// Computes the size in bytes of this instance of <see cref="SelfLearningBase" />
    /// when serialized using Google Protocol Binary Serialization.
    /// </summary>
    /// <returns>
    /// The size in bytes required to serialize this instance of <see cref="SelfLearningBase" />.
    /// </returns>
    /// <seealso cref="Serialize(CodedOutputStream)"/>
    public int ComputeSize()
    {
      int size = 0;
      // One tag for field 1, then untagged values; the sum must match what Serialize writes.
      size += CodedOutputStream.ComputeInt32Size(SelfLearningBase.SelfLearningField, m_MemoryIndex);

      size += CodedOutputStream.ComputeDoubleSizeWithoutTag(this.m_selfLearnedVC);
      size += CodedOutputStream.ComputeBoolSizeWithoutTag(this.m_dataInvalid);
      size += CodedOutputStream.ComputeBoolSizeWithoutTag(this.m_responseModified);
      size += CodedOutputStream.ComputeBoolSizeWithoutTag(this.m_selfLearningApplied);
      size += CodedOutputStream.ComputeBoolSizeWithoutTag(this.m_selfLearningUnlearned);
      
      return size;
    }

    /// <summary>
    /// Serializes this instance of <see cref="SelfLearningBase" /> to the specified
    /// <see cref="CodedOutputStream" />.
    /// </summary>
    /// <param name="stream"><see cref="CodedOutputStream" /> to write data to.</param>
    /// <seealso cref="DeserializeField"/>
    /// <seealso cref="BeginDeserialize(CodedInputStream)"/>
    /// <seealso cref="EndDeserialize"/>
    /// <seealso cref="ComputeSize"/>
    public void Serialize(CodedOutputStream stream)
    {
      // Everything after the tagged index is untagged, so DeserializeField must read the same six
      // values in the same order.
      stream.WriteInt32(SelfLearningBase.SelfLearningField, m_MemoryIndex);

      stream.WriteDoubleWithoutTag(this.m_selfLearnedVC);
      stream.WriteBoolWithoutTag(m_dataInvalid);
      stream.WriteBoolWithoutTag(m_responseModified);
      stream.WriteBoolWithoutTag(m_selfLearningApplied);
      stream.WriteBoolWithoutTag(m_selfLearningUnlearned);      
    }

    /// <summary>
    /// Deserializes a field.
    /// </summary>
    /// <param name="fieldNumber">The field number.</param>
    /// <param name="stream">The stream.</param>
    public void DeserializeField(int fieldNumber, CodedInputStream stream)
    {
      if (fieldNumber == SelfLearningBase.SelfLearningField)
      {
        m_MemoryIndex = stream.ReadInt32();

        this.m_selfLearnedVC = stream.ReadDouble();
        this.m_dataInvalid = stream.ReadBool();
        this.m_responseModified = stream.ReadBool();
        this.m_selfLearningApplied = stream.ReadBool();
        this.m_selfLearningUnlearned = stream.ReadBool();

      }
      else
      {
        // Any field other than 1 is treated as corrupt data and throws.
        throw new Exception(string.Format(
          CultureInfo.InvariantCulture,
          "An unknown Field value of {0} was encountered during deserialization of" +
          " type {1}",
          fieldNumber,
          GetType()));
      }
    }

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
    /// Ends the deserialize.
    /// </summary>
    public void EndDeserialize()
    {
    }

    /// <summary>
    /// Fires the self learning changed.
    /// </summary>
    private void FireSelfLearningChanged()
    {
      // Event fires synchronously on the caller's thread.
      if (SelfLearningChanged != null)
      {
        SelfLearningChanged(this, EventArgs.Empty);
      }
    }

    #region IDisposable Members
    /// <summary>
    /// Releases resources held by this instance.
    /// </summary>
    public void Dispose()
    {
    }
    #endregion
  }
}
