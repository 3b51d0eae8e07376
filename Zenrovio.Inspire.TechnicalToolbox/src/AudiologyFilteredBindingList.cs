/*
 * Binding list of display parameters whose sort orders items with
 * AudiologyDisplayParameterComparer in the requested direction, whatever property is passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class AudiologyFilteredBindingList<T> : FilteredBindingList<T> where T : AudiologyDisplayParameter
    {
        #region Constructors

        public AudiologyFilteredBindingList()
            : base()
        {
        }

        #endregion

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // get the List, which holds the data source
            List<T> itemsAsList = this.Items as List<T>;

            // if the DataSource is a List, sort it
            if (itemsAsList != null)
            {
                // Sorting happens only when the backing collection is a List<T>; otherwise the
                // call does nothing. The Reset event makes bound views reload every row.
                itemsAsList.Sort(new AudiologyDisplayParameterComparer<T>(direction));
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }
    }
}
