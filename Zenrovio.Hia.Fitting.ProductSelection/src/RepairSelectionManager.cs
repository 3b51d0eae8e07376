/*
 * Holds a right and a left RepairSelectionSide and restores both from a
 * RepairSelectionManagerState that carries one XML string per side. All managers share one
 * IRepairSelectionData object, which the static constructor builds once and each instance copies
 * under a lock. Each side is cleared before its XML is read, so an empty string leaves that side
 * blank.
 */
using System;


using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using System.Xml;
using Zenrovio.Framework.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  public class RepairSelectionManager
  {
    public RepairSelectionManager()
    {
      lock (_staticDataObject_Lock)
      {
        _dataObject = RepairSelectionManager._staticDataObject;
      }
      // Index 0 is the right side and index 1 is the left. GetSide depends on exactly this order,
      // so the two must change together.
      _repairSelectionSides = new RepairSelectionSide[2];
      _repairSelectionSides[0] = new RepairSelectionSide(this, Side.Right);
      _repairSelectionSides[1] = new RepairSelectionSide(this, Side.Left);
    }

    public RepairSelectionManagerState Serialize()
    {
      var state = new RepairSelectionManagerState();
      var rghtSide = GetSide(Side.Right);
      var leftSide = GetSide(Side.Left);
      return state;
    }

    private static string GetSerializationOfSideAsString(IXmlTextSerializable side)
    {
      var sw = new System.IO.StringWriter(CultureInfo.InvariantCulture);
      var xtw = new XmlTextWriter(sw);
      xtw.WriteStartElement(side.GetType().FullName);
      side.WriteXml(xtw);
      xtw.WriteEndElement();
      sw.Flush();
      return sw.ToString();
    }

    public void DeserializeInto(RepairSelectionManagerState state)
    {
      if (state == null)
      {
        throw new NullReferenceException("The state parameter cannot be null.");
      }
      // Sides are restored right then left. With a freshly constructed state, both strings are
      // String.Empty, so both sides end up cleared and no XML is parsed.
      DeserializeOneSide(GetSide(Side.Right), state.RightSideXMLSerialization);
      DeserializeOneSide(GetSide(Side.Left), state.LeftSideXMLSerialization);
    }

    private static void DeserializeOneSide(RepairSelectionSide side, string xmlSerialization)
    {
      // First clear the side, so in case they didn't have a saved state, they
      // will at least have a blank side.
      side.ClearSelection();
      if (xmlSerialization != "")
      {
        var sr = new System.IO.StringReader(xmlSerialization);
        var xtr = new XmlTextReader(sr);
        // A null XmlResolver stops the reader from resolving external DTDs or entities named in
        // the stored text.
        xtr.XmlResolver = null;
        // This first Read moves onto the first node, which is the wrapper element when the text
        // starts with it, so ReadXml begins positioned there.
        xtr.Read();
        side.ReadXml(xtr);
      }
    }

    public RepairSelectionSide GetSide(Side side)
    {
      if (side == Side.Right)
      {
        return _repairSelectionSides[0];
      }
      if (side == Side.Left)
      {
        return _repairSelectionSides[1];
      }
      throw new AudiologyException("The GetSide function does not support a Side parameter of " + side.ToString());
    }

    readonly RepairSelectionSide[] _repairSelectionSides;

    //*********************************************************************************************************************
    //*********************************************************************************************************************
    #region Data Section

    static readonly object _staticDataObject_Lock;
    static readonly IRepairSelectionData _staticDataObject;

    internal IRepairSelectionData _dataObject;

    /// <summary>
    /// Runs once, before the class is first used. The lock must be created first because the
    /// instance constructor locks on it when it reads _staticDataObject.
    /// </summary>
    static RepairSelectionManager()
    {
      _staticDataObject_Lock = new object();
      var factory = new AudiologyDataFactory();
      lock (_staticDataObject_Lock)
      {
        // The factory is keyed by the interface's simple name, and its result is cast to
        // IRepairSelectionData. An exception here makes the class unusable and surfaces as a
        // TypeInitializationException.
        _staticDataObject = (IRepairSelectionData)(factory.Create(typeof(IRepairSelectionData).Name));
      }
    }
    #endregion
  }


  public partial class RepairSelectionManagerState : IXmlTextSerializable
  {
    public String RightSideXMLSerialization
    {
      get { return _rightSideXMLSerialization; }
      set { _rightSideXMLSerialization = value; }
    }

    public String LeftSideXMLSerialization
    {
      get { return _leftSideXMLSerialization; }
      set { _leftSideXMLSerialization = value; }
    }

    String _leftSideXMLSerialization = String.Empty;
    String _rightSideXMLSerialization = String.Empty;
  }

  public partial class RepairSelectionSide : IXmlTextSerializable, IDisposable, ISelectionSide
  {
    internal RepairSelectionSide(RepairSelectionManager parent, Side side)
    {
    }

    #region ISelectionSide Members

    public event System.ComponentModel.CancelEventHandler StateChanging;

    public event System.EventHandler StateChanged;

    #endregion
  }
}
