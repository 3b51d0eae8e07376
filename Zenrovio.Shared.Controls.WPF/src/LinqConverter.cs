using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;


/* WARNING:
 * This file uses methods intended to be directly invoked as part of the MVVM pattern
 * These methods should conform to the following conventions:
 * 1) Do not modify the external program state (ex.: cause a side effect in model DataObject, parent ViewModel or the Window)
 * 2) Operations should be repeatable (Given a particular value, return the same result every time)(deterministic)
 * 3) Should not assume any particular context: overall independent
 * 
 * 
 */
namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Applies one chosen LINQ operation to a bound list. The predicate for the item-level
    /// operations comes from Converter, applied to each item.
    /// </summary>
    public class LinqConverter : IValueConverter
    {
        #region dependency properties
        /// <summary>
        /// This registration sits beside a plain auto-property, so values set through the property
        /// system do not reach the Converter property read in Convert.
        /// </summary>
        public static DependencyProperty ConverterProperty =
            DependencyProperty.Register(
            "Converter",
            typeof(IValueConverter),
            typeof(LinqConverter));
        #endregion

        #region Attributes
        public IValueConverter Converter
        { 
            get; 
            set; 
        }

        public LinqOperation Operation
        { 
            get; 
            set; 
        }

        public enum LinqOperation  
        {
            Where,
            Any,
            Count,
            All,
            FirstOrDefault,
            Skip,
            Take,
        }
        #endregion

        #region Public Methods
        /* This converter is designed to abstract over the concept of
         * LINQ operations in a way that is callable in MVVM context
         */
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var original = value as IEnumerable<object>;

            if (original == null)
                return DependencyProperty.UnsetValue;

            // With no Converter, every item passes: Where keeps all, Count counts all, and All is
            // true.
            Func<object, bool> valueToBool = (x) => { return true; };

            if (this.Converter != null)
            {
                valueToBool = (x) =>
                {
                    // Any result that is not a bool counts as false, so the item is left out.
                    bool? b = this.Converter.Convert(x, targetType, parameter, culture) as bool?;

                    return b ?? false;
                };                
            }

            switch (this.Operation)
            {
                case LinqOperation.Where:
                    // Where tries to rebuild the source collection type, so bindings keep the same
                    // kind of list.
                    IEnumerable<object> objects = original.Where(valueToBool);

                    return GetGenericEnumerable(value, objects);
                    
                case LinqOperation.Any:
                    return original.Any(valueToBool);
                case LinqOperation.Count:
                    return original.Count(valueToBool);
                case LinqOperation.All:
                    return original.All(valueToBool);
                case LinqOperation.FirstOrDefault:
                    return original.FirstOrDefault(valueToBool);
                case LinqOperation.Skip:
                    // For Skip and Take, parameter is the count and not the predicate. A missing
                    // or unparsable parameter gives 0, so Skip returns everything and Take returns
                    // nothing.
                    int? skipVal = GetParameterAsInt(parameter, culture);
                    int toSkip = skipVal ?? 0;
                    // ToArray takes a snapshot, so later changes to the source are not seen.
                    return original.Skip(toSkip).ToArray();
                case LinqOperation.Take:
                    int? takeVal = GetParameterAsInt(parameter, culture);
                    int totake = takeVal ?? 0;
                    return original.Take(totake).ToArray();

                    
            }

            // Reached only for an Operation value outside the enum.
            return DependencyProperty.UnsetValue;
        }

        private static object GetGenericEnumerable(object originalValue, IEnumerable<object> targetValues)
        {
            var valuesType = originalValue.GetType();

            // An array is rebuilt as an array of the same element type.
            if (valuesType.IsArray)
            {
                var items = targetValues.ToArray();
                var rebuiltArray = Array.CreateInstance(valuesType.GetElementType(), items.Length);
                Array.Copy(items, rebuiltArray, items.Length);
                return rebuiltArray;
            }

            // A non-generic subclass of a generic list uses its generic base, only one level up.
            // Anything deeper gives UnsetValue.
            if (!valuesType.IsGenericType)
            {
                if (valuesType.BaseType.IsGenericType)
                {
                    valuesType = valuesType.BaseType;
                }
                else
                {
                    return DependencyProperty.UnsetValue;
                }
            }

            var typeArgs = valuesType.GetGenericArguments();

            // Needs a generic type with a parameterless constructor that implements IList;
            // anything else gives UnsetValue.
            // Example: List<Foo> becomes a new List<Foo> holding the filtered items.
            var listType = valuesType.GetGenericTypeDefinition().MakeGenericType(typeArgs);
            if (!typeof(System.Collections.IList).IsAssignableFrom(listType) ||
                listType.IsAbstract ||
                listType.GetConstructor(Type.EmptyTypes) == null)
            {
                return DependencyProperty.UnsetValue;
            }

            System.Collections.IList rebuiltList = (System.Collections.IList)Activator.CreateInstance(
                listType);

            foreach (var t in targetValues)
                rebuiltList.Add(t);

            return rebuiltList;
        }

        private static int? GetParameterAsInt(object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter is int)
            {
                return (int)parameter;
            }

            var strParam = parameter as string;

            int parsedParameter;
            // Parsing uses NumberStyles.Any with the binding culture, so "1,000" parses in an
            // en-US culture. An int parameter skips parsing.
            if (!String.IsNullOrWhiteSpace(strParam) &&
                int.TryParse(strParam, System.Globalization.NumberStyles.Any, culture, out parsedParameter))
            {
                return parsedParameter;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
