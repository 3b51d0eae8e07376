using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// various useful extensions to the <see cref="IEnumerable{T}" /> class.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Executes the <paramref name="action"/> for every member of <paramref name="collection"/>
        /// </summary>
        /// <typeparam name="T">the type of object to apply the <paramref name="action"/> to</typeparam>
        /// <param name="collection">the list of objects to work with</param>
        /// <param name="action">the operation to peform on each member of the <paramref name="collection"/></param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action) 
        {
            // Runs at once and walks the sequence exactly once. If the action throws, the
            // remaining items are skipped. An empty sequence never calls the action.
            foreach ( var item in collection)
	        {
		        action(item);
	        }
        }
    }
}
