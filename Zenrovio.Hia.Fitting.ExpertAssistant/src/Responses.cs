using System;
using System.Collections;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Collection of responses to display to the user
    /// </summary>
    [Serializable()]
    public class Responses : CollectionBase
    {
        /// <summary>
        /// Gets an item from the collection at a given index
        /// </summary>
        /// <param name="index">The index to return</param>
        /// <returns></returns>
        public Response this[int index]
        {
            // A slot holding something other than a Response comes back as null rather than
            // throwing.
            get { return InnerList[index] as Response; }
        }
        
        /// <summary>
        /// Adds a response to the collection
        /// </summary>
        /// <param name="response">The response to add</param>
        public void Add(Response response)
        {
            // Goes through InnerList, so CollectionBase's OnInsert and OnRemove hooks do not run.
            InnerList.Add(response);
        }

        /// <summary>
        /// Removes the response from the collection
        /// </summary>
        /// <param name="response">The response to remove</param>
        public void Remove(Response response)
        {
            // Removes the first item equal by text, which may be another instance with a different
            // ID.
            InnerList.Remove(response);
        }

        /// <summary>
        /// Sorts the items in the collection
        /// </summary>
        public void Sort()
        {
            // ArrayList.Sort is not stable, so responses with the same sort order may swap places.
            InnerList.Sort(new SortOrderComparer());
        }

        /// <summary>
        /// Returns if a response exists in the collection
        /// </summary>
        /// <param name="response">The response to find</param>
        /// <returns>True if found in the collection</returns>
        public bool Contains(Response response)
        {
            // Matches by text, not by ID or reference.
            return InnerList.Contains(response);
        }

        /// <summary>
        /// Makes a deep copy of the collection
        /// </summary>
        /// <returns></returns>
        public Responses Clone()
        {
            var responses = new Responses();
            foreach (object entry in InnerList)
            {
                var response = entry as Response;
                if (response == null)
                {
                    // Null slots are kept so the copy matches the source in count and order.
                    responses.Add(null);
                    continue;
                }

                // SortOrder is only settable through the constructor, so it is passed here; Text
                // and Enabled follow separately.
                var copy = new Response(response.ID, response.SortOrder);
                copy.Text = response.Text;
                copy.Enabled = response.Enabled;
                responses.Add(copy);
            }

            return responses;
        }

        /// <summary>
        /// Orders responses by their sort order
        /// </summary>
        private class SortOrderComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                var left = x as Response;
                var right = y as Response;
                if (left == null)
                {
                    // Null entries sort ahead of every response; two nulls compare equal.
                    return right == null ? 0 : -1;
                }
                if (right == null)
                {
                    return 1;
                }
                // Lower sort order comes first, for example 1 before 5.
                return left.SortOrder.CompareTo(right.SortOrder);
            }
        }
    }
}
