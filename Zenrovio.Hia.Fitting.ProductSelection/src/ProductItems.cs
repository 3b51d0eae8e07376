/*
 * Keeps a single selection across a list of group items and checks whether an item with the same
 * text is already in the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public class ProductItems : ObservableCollection<IGroupItem>, IUnitTest
    {
        public void OnProductSelected(ProductItem item)
        {
            // The current selection is skipped, and setting the others to false does not call
            // their selection callbacks, so no further callbacks are triggered.
            foreach (IGroupItem selectedItem in (from i in this where i.IsSelected == true && i != item select i))
            {
                selectedItem.IsSelected = false;
            }
        }

        public bool ContainsMatch(object item)
        {
            // The argument must be an IGroupItem or the cast throws. Texts are compared with
            // string ==, which is case-sensitive, and the search stops at the first match.
            IGroupItem foundItem = new List<IGroupItem>(this).Find(delegate(IGroupItem currentItem)
                                                                     {
                                                                         return (currentItem).Text ==
                                                                                ((IGroupItem) item).Text;
                                                                     });
            if (foundItem != null) return true;
            else return false;
        }

        public IList GetList()
        {
            // Returns this collection itself, not a copy, so changes made through the IList update
            // it and raise its change events.
            return this;
        }
    }
}
