/*
 * An observable list of ProductGroup objects that can hand itself out as a non-generic IList and
 * tests membership by Text alone, so any group with equal Text counts as a match; item must be a
 * ProductGroup or the cast throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class ProductGroups : ObservableCollection<ProductGroup>, IUnitTest
    {
        public IList GetList()
        {
            return this;
        }

        public bool ContainsMatch(object item)
        {
            List<ProductGroup> PGList = new List<ProductGroup>(this);
            ProductGroup FindMe = PGList.Find(delegate(ProductGroup currentItem) { return currentItem.Text == ((ProductGroup)item).Text; });
            if (FindMe != null) return true;
            return false;
            
        }
    }
}
