/*
 * Maps an experience-level index to a relative image path of the form Images\ExpLev_graph{0}.png
 * for XAML bindings. The bool converter parameter picks the enumeration that interprets the index.
 * True means ExperienceLevelGeneration2 with four numbered levels, and false means
 * ExperienceManagerLevel with three. In both cases Task and any unlisted value use "T", and
 * conversion runs one way only.
 */
using System;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;
using System.Windows;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    public class IndexToImageNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                const string imageString = @"Images\ExpLev_graph{0}.png";
                string imageWord = "";
                // Unboxing throws unless value is a boxed int, and the cast of parameter throws
                // unless it is a boxed bool; the catch below turns either into a null result.
                var index = (int)value;

                // Example: parameter true and the Comfort index give "2", so the result is
                // Images\ExpLev_graph2.png.
                if ((bool)parameter)
                {
                    switch ((ExperienceLevelGeneration2)index)
                    {
                        case ExperienceLevelGeneration2.Beginner:
                            imageWord = "1";
                            break;
                        case ExperienceLevelGeneration2.Comfort:
                            imageWord = "2";
                            break;
                        case ExperienceLevelGeneration2.Balanced:
                            imageWord = "3";
                            break;
                        case ExperienceLevelGeneration2.Experienced:
                            imageWord = "4";
                            break;
                        case ExperienceLevelGeneration2.Task:
                        default:
                            imageWord = "T";
                            break;
                    }
                }
                else
                {
                    // The same digit names a different level in each enum: "2" here is Balanced,
                    // while in the Gen2 branch it is Comfort.
                    switch ((ExperienceManagerLevel)index)
                    {
                        case ExperienceManagerLevel.Pleasantness:
                            imageWord = "1";
                            break;
                        case ExperienceManagerLevel.Balanced:
                            imageWord = "2";
                            break;
                        case ExperienceManagerLevel.Quality:
                            imageWord = "3";
                            break;
                        case ExperienceManagerLevel.Task:
                        default:
                            imageWord = "T";
                            break;
                    }
                }
                // Invariant culture keeps the formatting independent of the culture argument the
                // binding passes in.
                return string.Format(CultureInfo.InvariantCulture, imageString, imageWord);
            }
            catch
            {
                // Any failure yields null instead of an exception, leaving the bound target
                // without an image path.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; a write-back from the target throws.
            throw new NotSupportedException();
        }
    }
}
