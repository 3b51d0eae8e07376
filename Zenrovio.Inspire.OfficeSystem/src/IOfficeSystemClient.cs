using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Names, gender and email are read-only here; only BirthDate and Description can be set through
  /// this contract.
  /// </summary>
  public interface IOfficeSystemClient : IOfficeSystemBaseItem, IOfficeSystemCommon
  {
    string LastName { get; }

    string FirstName { get; }

    DateTime BirthDate { get; set; }

    /// <summary>
    /// Gender is a raw short code with no enum, so its values are defined by the host.
    /// </summary>
    short Gender { get; }

    string Email { get; }

    /// <summary>
    /// Items linked to this client, such as fittings, orders and selections.
    /// </summary>
    IOfficeSystemItems AssociatedItems { get; }

    /// <summary>
    /// contains the list of 3D shapes/Shape objects that contains the ThreeShape data that was
    /// returned by calling the RetrieveItemData of a ThreeShape OSI.
    /// </summary>
    List<OfficeSystemThreeShape> ThreeShapeItems { get; }

    /// <summary>
    /// Gets the client's audiogram. This would be the audiogram of their Client File... NOT the Client Audiogram Workspace (i.e. AudiogramForm)
    /// </summary>
    IOfficeSystemAudiogram Audiogram { get; }

    /// <summary>
    /// Occurs when the client's audiogram  is updated.
    /// </summary>
    event EventHandler ClientAudiogramChanged;

  }
}
