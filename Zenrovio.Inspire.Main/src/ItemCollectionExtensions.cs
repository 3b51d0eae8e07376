/*
 * Adds an AddRange extension to the WPF ItemCollection that appends each item of a sequence, in
 * order.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main
{
  public static class ItemCollectionExtensions
  {
    public static void AddRange<T>(this ItemCollection collection, IEnumerable<T> itemsToAdd)
    {
      foreach (T item in itemsToAdd)
        collection.Add(item);
    }
  }
}
