/*
 * Adds a List-style ForEach to any sequence, running the action eagerly once per item in
 * enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action.Invoke(item);
            }
        }
    }
}
