/*
 * Declares a non-generic, list-like collection of base items with an indexer, add, insert, remove
 * and search members. Add returns an int. It also exposes an IsDirty flag and a DirtyChanged event
 * for the collection.
 */
using System.Collections;

namespace Zenrovio.Inspire.OfficeSystem
{
  public interface IOfficeSystemItems : IOfficeSystemCommon, IEnumerable
  {
    event DirtyChangedEventHandler DirtyChanged;

    IOfficeSystemBaseItem this[int index] { get; set; }

    bool IsDirty { get; }

    int Count { get; }

    int Add(IOfficeSystemBaseItem item);

    void AddRange(IOfficeSystemBaseItem[] items);

    void Insert(int index, IOfficeSystemBaseItem item);

    void Remove(IOfficeSystemBaseItem item);

    void RemoveAt(int index);

    int IndexOf(IOfficeSystemBaseItem item);

    bool Contains(IOfficeSystemBaseItem item);

    void Clear();
  }
}
