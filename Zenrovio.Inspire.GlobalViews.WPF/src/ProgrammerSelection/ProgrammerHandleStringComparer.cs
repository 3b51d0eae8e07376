using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// This class implmenets IEqualityComparer interface to 
    /// check how two different programmer handles point to
    /// the same programmer
    /// </summary>
    public class ProgrammerHandleStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            bool result = false;

            // An empty string never equals anything, not even another empty string.
            if (x != String.Empty && y != String.Empty)
            {
                // Two handles are equal when either contains the other, so this is not transitive:
                // "AB" equals "A" and "B", but "A" and "B" differ.
                bool xPartyOfy = y.Contains(x);
                bool yPartyOfx = x.Contains(y);
                if (xPartyOfy || yPartyOfx)
                {
                    result = true;
                }
            }
            return result;
        }

        public int GetHashCode(string obj)
        {
            // A constant hash sends every string to one bucket, so hashed lookups fall back to
            // calling Equals on each item.
            return 0;
        }
    }
}
