/*
 * Declares the members every office-system item shares: instance ID, a settable parent link, its
 * specific type, description, creation and modification dates, and a NeedsFetch flag alongside a
 * Fetch method.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemBaseItem : IOfficeSystemCommon
  {
    int InstanceID { get; }

    IOfficeSystemBaseItem Parent { get; set; }

    OfficeSystemType SpecificType { get; }

    string Description { get; set; }

    DateTime CreateDate { get; }

    DateTime LastModifiedDate { get; }

    bool NeedsFetch { get; }

    void Fetch();
  }
}
