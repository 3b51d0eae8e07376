/*
 * Adds two lookups to a plain item list: each scans in list order and returns the first item
 * carrying its flag, or null when none does, so a second flagged item is never returned.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology
{
    public class AcousticPlumbingItems: List<AcousticPlumbingItem>
    {
        public AcousticPlumbingItem ManufacturingDefault
        {
            get
            {
                foreach (
                    AcousticPlumbingItem item in this)
                {
                    if (item.IsMfgDefault)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Independent of ManufacturingDefault; one item may be returned by both.
        /// </summary>
        public AcousticPlumbingItem FittingDefault
        {
            get
            {
                foreach (
                    AcousticPlumbingItem item in this)
                {
                    if (item.IsFittingDefault)
                    {
                        return item;
                    }
                }
                return null;
            }
        }
    }
}
