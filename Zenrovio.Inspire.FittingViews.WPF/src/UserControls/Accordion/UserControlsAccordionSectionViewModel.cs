/*
 * Holds the section view models for the user controls accordion, plus two WPF converters used by
 * its views. Each section keeps the type it was created with, and its Is flags let the view choose
 * what to show. Selecting the additional configuration section refreshes that section's view model
 * before the base selection logic runs. One converter builds a wrapped text block with chosen
 * phrases in bold; the other shows an element only when its height is above 50.
 */
using System;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion
{
    public class UserControlsAccordionSectionViewModel : AccordionSectionViewModel
    {
        #region Constructors

        /// <summary>
        /// IsExpanded copies isSelected, so the section created as selected also starts expanded.
        /// </summary>
        public UserControlsAccordionSectionViewModel(string label,
                                                     string automationId,
                                                     UserControlAccordionSectionType type,
                                                     UserControlsViewModel viewModel,
                                                     bool isSelected)
            : base(true, automationId)
        {
            Label = label;
            SectionType = type;
            ViewModel = viewModel;
            IsSelected = isSelected;
            IsExpanded = isSelected;
        }

        #endregion


        #region Properties

        public UserControlAccordionSectionType SectionType { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// SectionType is assigned only in the constructor, so these flags are fixed for each
        /// instance and at most one of them is true.
        /// </summary>
        public bool IsVCReserveGainStepSize { get { return SectionType == UserControlAccordionSectionType.VCReserveGainStepSize; } }

        public bool IsTinnitusReserveOutputStepSize { get { return SectionType == UserControlAccordionSectionType.TinnitusReserveOutputStepSize; } }

        public bool IsAdditionalConfigurationOptions { get { return SectionType == UserControlAccordionSectionType.AdditionalConfigurationOptions; } }

        public bool IsBooleanAdjustments { get { return SectionType == UserControlAccordionSectionType.BooleanAdjustments; } }

        public bool IsLegacyUserControlSettings { get { return SectionType == UserControlAccordionSectionType.LegacyUserControlSettings; } }

        public bool IsManagePhoneCalls { get { return SectionType == UserControlAccordionSectionType.ManagePhoneCalls; } }

        public UserControlsViewModel ViewModel { get; private set; }

        #endregion

        #region AccordionSectionViewModel implementation

        public override void Deselect()
        {
            base.Deselect();
        }

        /// <summary>
        /// Only the additional configuration section refreshes anything on selection. ViewModel and
        /// its AdditionalConfigurationViewModel must be non-null at that point.
        /// </summary>
        protected override bool OnSelected()
        {
            if (IsAdditionalConfigurationOptions)
            {
                ViewModel.AdditionalConfigurationViewModel.RefreshForAccordionSelected();
            }

            return base.OnSelected();
        }
        #endregion
    }

    // This class is used to select the correct display when converting the special string
    public class CreateSpecialBoldedTextBlockConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects values in this order: the full sentence, then three phrases to bold. Any null
        /// gives an empty TextBlock. Any exception, such as fewer than four values or a non-string
        /// value, is caught and also gives an empty TextBlock.
        /// </summary>
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                string overallString = (string)values[0];
                string firstBold = (string)values[1];
                string middleBold = (string)values[2];
                string lastBold = (string)values[3];

                if (overallString == null ||
                    firstBold == null ||
                    middleBold == null ||
                    lastBold == null)
                {
                    return new System.Windows.Controls.TextBlock();
                }
                
                System.Windows.Controls.TextBlock textBlock =
                                new System.Windows.Controls.TextBlock
                                {
                                    TextWrapping = TextWrapping.Wrap,
                                    Margin = new Thickness(21, 11, 11, 11)
                                };
                
                // Add the "#" before and after each string in case there are bold and nonbold sections right next to each other
                // this just makes it easier to split it.
                overallString = overallString.Replace(firstBold, "#" + firstBold + "#");
                // Replace marks every occurrence. Example: "Tap Left or Right now" with "Left",
                // "Right" and "now" becomes "Tap #Left# or #Right# #now#". An empty phrase makes
                // Replace throw, which ends in the empty TextBlock.
                overallString = overallString.Replace(middleBold, "#" + middleBold + "#");
                overallString = overallString.Replace(lastBold, "#" + lastBold + "#");

                // Splitting the example gives "Tap ", "Left", " or ", "Right", " ", "now" and "".
                // Pieces equal to a phrase become bold runs, and the rest, including empty pieces,
                // become normal runs.
                string[] names = overallString.Split('#');
                foreach (var piece in names)
                {
                    if (piece == firstBold || piece == middleBold || piece == lastBold)
                    {
                        // Bold text
                        textBlock.Inlines.Add(new Run
                        {
                            Text = piece,
                            FontWeight = FontWeights.Bold
                        });
                    }
                    else
                    {
                        // Normal text
                        textBlock.Inlines.Add(new Run
                        {
                            Text = piece,
                            FontWeight = FontWeights.Normal
                        });

                    }
                }        

                return textBlock;
            }
            catch
            {
                return new System.Windows.Controls.TextBlock();
            }
        }

        /// <summary>
        /// Only one-way conversion is supported; ConvertBack throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    // This class is used to display or hide an element depending on its height
    public class HeightToVisibilityConverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double, and any other type throws here. Example: 50 gives
            // Hidden and 50.1 gives Visible. Hidden keeps the element's layout space.
            double heightOfPopup = (double)value;
            return (heightOfPopup > 50) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
