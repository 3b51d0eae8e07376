/*
 * Generic comparer that orders AudiologyDisplayParameter items by name nesting depth and then by
 * name, in the direction fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class AudiologyDisplayParameterComparer<T> : Comparer<T>
    {
        private ListSortDirection _direction;

        public AudiologyDisplayParameterComparer(ListSortDirection direction)
        {
            this._direction = direction;
        }

        #region Comparer Members

        public override int Compare(T x, T y)
        {
            AudiologyDisplayParameter xAdp = null;
            AudiologyDisplayParameter yAdp = null;

            // Descending order comes from swapping the two arguments, which reverses both the
            // depth test and the name comparison.
            if (_direction == ListSortDirection.Ascending)
            {
                xAdp = x as AudiologyDisplayParameter;
                yAdp = y as AudiologyDisplayParameter;
            }
            else
            {
                xAdp = y as AudiologyDisplayParameter;
                yAdp = x as AudiologyDisplayParameter;
            }

            // If either item is null or not an AudiologyDisplayParameter, the pair counts as
            // equal.
            if (xAdp != null && yAdp != null)
            {
                int xParamNameLength = xAdp.Name.Split('[').Length;
                int yParamNameLength = yAdp.Name.Split('[').Length;

                // On equal depth this defers to CompareTo, which repeats the depth test before
                // comparing the names.
                if (xParamNameLength == yParamNameLength)
                    return xAdp.CompareTo(yAdp);
                else if (xParamNameLength < yParamNameLength)
                    return -1;
                return 1;
            }
            return 0;
        }

        #endregion
    }
}
