using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Basically, all info of an item comes from this interface
  /// </summary>
  public interface IOfficeSystemItem : IOfficeSystemBaseItem
  {
    /// <summary>
    /// Raised when IsDirty changes; Save and SetDirty(false) clear it.
    /// </summary>
    event DirtyChangedEventHandler DirtyChanged;

    /// <summary>
    /// The token identifies this item across save and reload.
    /// </summary>
    IOfficeSystemToken Token { get; }

    /// <summary>
    /// Item's Description such as Earmold - Soft1
    /// Currently, we really only use Description (<info>.<description>) 
    /// But there are so many things to do that we left others behind for future use.
    /// </summary>
    string CustomDescription { get; set; }

    /// <summary>
    /// A date used as a group key, so items saved in one action share the same value.
    /// </summary>
    DateTime ActionGroup { get; set; }

    /// <summary>
    /// Combines the description parts using the root's DescriptionSeparator.
    /// </summary>
    string FullDescription { get; }

    /// <summary>
    /// IsNew stays true until the first Save; SetToNew returns the item to that state.
    /// </summary>
    bool IsNew { get; }

    bool IsDirty { get; }

    /// <summary>
    /// Delete marks the item deleted; the root's SaveDeletedItems stores the deleted items.
    /// </summary>
    bool IsDeleted { get; }

    bool IsUpdatable { get; }

    /// <summary>
    /// Return the last 3 digits of created user GUID for custom logic. This was implemented for order
    /// grid. User would like to show the order user's initials.
    /// </summary>
    string UserInitials { get; }

    void Save();

    void SetToNew();

    void Delete();

    void SetDirty();

    void SetDirty(bool dirty);
  }
}
