/*
 * Maps each FilterOperator value to the one or two characters the tech toolbox uses as filter
 * symbols, with compound comparisons written as two chars, e.g. GreaterThanOrEqualTo gives '>'
 * then '='.
 */
using System;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public static class FilterOperatorConverter
    {
        /// <summary>
        /// Each call returns a new array, so a caller can change the result without affecting later
        /// calls.
        /// </summary>
        public static char[] Convert(FilterOperator filterOperator)
        {
            //switch statement to convert custom operator into array of 1 or 2 chars for use as filter options for tech toolbox
            switch (filterOperator)
            {
                case FilterOperator.EqualTo:
                    return new char[1] { '=' };
                case FilterOperator.GreaterThan:
                    return new char[1] { '>' };
                case FilterOperator.GreaterThanOrEqualTo:
                    return new char[2] { '>', '=' };
                case FilterOperator.LessThan:
                    return new char[1] { '<' };
                case FilterOperator.LessThanOrEqualTo:
                    return new char[2] { '<', '=' };
                case FilterOperator.Contains:
                    return new char[1] { '%' };
                case FilterOperator.StartsWith:
                    return new char[1] { '^' };
                // Any value not listed, including an integer cast to FilterOperator, yields a
                // single space instead of throwing.
                default:
                    return new char[1] { ' ' };
            }
        }

    }
}
