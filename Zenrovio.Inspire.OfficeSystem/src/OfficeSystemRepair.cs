/*
 * A sided-selection item that holds one repair payload as an IXmlTextSerializable. Construction
 * registers the item with the shared OfficeSystemRoot and then resets it. Create(info) reuses an
 * item already registered under the same token ID. Changes to Repair or to the sibling mark the
 * item dirty only when DirtyCheck reports a difference. The payload round-trips through XML as a
 * "Repair" element.
 */
using System.Xml;
using System.ComponentModel;

using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
  internal class OfficeSystemRepair : OfficeSystemSidedSelection, IOfficeSystemRepair
  {
    private IXmlTextSerializable _repair;

    #region Xml Constants

    private const string REPAIR = "Repair";

    #endregion

    public OfficeSystemRepair() : this(new OfficeSystemInfo(OfficeSystemType.Repair))
    {
    }

    public OfficeSystemRepair(OfficeSystemInfo info) : base(info)
    {

      // Registration happens before Initialize, so the item can be found under its token ID as
      // soon as the constructor has run.
      OfficeSystemRoot.Instance.RegisterItem(this);
      Initialize();
    }

    protected override void Initialize()
    {
      // The reset runs inside an event transaction. The finally block makes sure the transaction
      // is closed even if base.Initialize throws.
      BeginEventTransaction();
      try
      {
        base.Initialize();
        _repair = null;
      }
      finally
      {
        EndEventTransaction(false);
      }
    }

    public static OfficeSystemRepair Create()
    {
      return new OfficeSystemRepair();
    }

    public static OfficeSystemRepair Create(OfficeSystemInfo info)
    {
      OfficeSystemRoot root = OfficeSystemRoot.Instance;
      // The cast throws InvalidCastException if the item registered under this ID is not an
      // OfficeSystemRepair. Info.Token must be non-null.
      OfficeSystemRepair repair = (OfficeSystemRepair)root.FindExistingItem(info.Token.TokenID);

      if (repair == null) 
      {
        repair = new OfficeSystemRepair(info);
      }

      return repair;
    }


    #region IOfficeSystemRepair

    [
    ReadOnly(true),
    Category("Data"),
    Description("An audiology repair object.")
    ]
    public IXmlTextSerializable Repair
    {
      get { return _repair; }
      set
      {
        // The comparison has to run before the assignment, while the old value is still available.
        // The new value is stored either way, but SetDirty runs only when they differ.
        bool changed = DirtyCheck(_repair, value);
        _repair = value;

        if (changed)
        {
          SetDirty(true);
        }
      }
    }

    protected override void SetSibling(IOfficeSystemSidedSelection value)
    {
      // This cast throws if the current sibling is an item of some other type.
      OfficeSystemRepair current = (OfficeSystemRepair)Info.Sibling;
      bool isDirty = DirtyCheck(Info.Sibling, value);

      if (!isDirty) 
      {
        return;
      }

      // A value that is not an OfficeSystemItem stores null as the sibling. Both sides are linked,
      // the old sibling is unlinked when it still points here, and the items are marked dirty.
      Info.Sibling = value as OfficeSystemItem;

      if (current != null && current != value && current.Info.Sibling == this)
      {
        current.Info.Sibling = null;
        current.SetDirty(true);
      }

      OfficeSystemRepair sibling = value as OfficeSystemRepair;
      if (sibling != null)
      {
        sibling.Info.Sibling = this;
        sibling.SetDirty(true);
      }

      SetDirty(true);
    }

    #endregion

    #region BaseXmlSerializable

    /// <summary>
    /// Base content is written first. A null payload writes no "Repair" element, so reading back
    /// leaves _repair at the null that Initialize set.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      base.WriteXml(writer);

      if (_repair != null)
      {
        writer.WriteStartElement(REPAIR);
        XmlTextSerializer.Serialize(_repair, writer);
        writer.WriteEndElement();
      }
    }

    public override bool ReadXmlElement(XmlReader reader)
    {
      if (reader.Name == REPAIR)
      {
        // Moves past the "Repair" start tag so the deserializer begins on the element's content.
        reader.Read();
        _repair = XmlTextSerializer.Deserialize(reader);
        return true;
      }

      return base.ReadXmlElement (reader);
    }

    #endregion
  }
}
