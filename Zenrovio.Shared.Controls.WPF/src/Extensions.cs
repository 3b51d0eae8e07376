/*
 * Collects general helpers for the controls: list conversion that copies only when needed, a
 * one-shot delayed action built on a DispatcherTimer, duplicate-free adding, an eager ForEach, and
 * a lazy depth-first walk over element trees. FindChildren recurses through GetChildObjects, which
 * picks the logical tree for framework and content elements and the visual tree for every other
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zenrovio.Shared.Controls.WPF
{
	public static class Extensions
	{
		/// <summary>
		/// Returns the same instance when the source already implements IList&lt;T&gt;, so writes
		/// through the result change the source; any other sequence is copied into a new
		/// List&lt;T&gt;.
		/// </summary>
		public static IList<T> AsList<T>(this IEnumerable<T> enumerable)
		{
			return enumerable as IList<T> ?? enumerable.ToList();
		}

		/// <summary>
		/// Same rule as AsList, but only an actual List&lt;T&gt; passes through; arrays and other
		/// IList&lt;T&gt; types are copied.
		/// </summary>
		public static List<T> AsConcreteList<T>(this IEnumerable<T> enumerable)
		{
			return enumerable as List<T> ?? enumerable.ToList();
		}

		/// <summary>
		/// The timer stops itself on its first tick, so action runs once, about ts after the call;
		/// calling Stop on the returned timer before then cancels it.
		/// </summary>
		public static DispatcherTimer DelayInvoke(
			this Dispatcher dispatcher,
			TimeSpan ts,
			Action action,
			DispatcherPriority priority = DispatcherPriority.Normal)
		{
			DispatcherTimer delayTimer = new DispatcherTimer(priority);

			delayTimer.Interval = ts;

			delayTimer.Tick +=
				(s, e) =>
				{
					delayTimer.Stop();

					action();
				};

			delayTimer.Start();

			return delayTimer;
		}

        /// <summary>
        /// Adds to the collection, if the item doesn't exist.
        /// </summary>
        public static void AddIfNotPresent<T>(this ICollection<T> collection, T item)
        {
            // Linear scan where null matches only null and other items match through
            // Equals(object) on the stored element, so the element type's own equality decides
            // what counts as a duplicate.
            foreach ( T existing in collection )
            {
                if (existing == null)
                {
                    if (item == null)
                        return;
                }
                else if (item != null && existing.Equals((object) item))
                    return;
            }

            collection.Add(item);
        }

        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action(item);
            }
        }

        public static IEnumerable<T> FindChildren<T>(this DependencyObject source) where T : DependencyObject
        {
            if (source != null)
            {
                var children = GetChildObjects(source);
                foreach (DependencyObject child in children)
                {
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursing after the yield gives pre-order depth-first results, and the
                    // search goes on below children that are not T.
                    foreach (T descendant in FindChildren<T>(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent)
        {
            if (parent == null)
            {
                yield break;
            }

            // Framework and content elements use the logical tree, which can hold
            // non-DependencyObject children such as plain strings; those are skipped.
            if (parent is ContentElement || parent is FrameworkElement)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(parent))
                {
                    if (child is DependencyObject depObj)
                    {
                        yield return depObj;
                    }
                }
            }
            else
            {
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }
    }
}
