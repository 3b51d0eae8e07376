/*
 * Turns a directionality option choice into an SMNRDirectionalAnimation whose state matches the
 * selected index, for one-way WPF binding. For a binaural choice it uses the right side's choice
 * when that is enabled, otherwise the left's. A value of the wrong type, or no enabled choice,
 * yields DependencyProperty.UnsetValue, so the binding falls back instead of showing a wrong
 * state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	public class DirectionalityModeOptionToAnimationConverter : IValueConverter
    {
        #region Implementation of IValueConverter

	    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	    {
            // Determine side and selected choice
	        var defaultChoice = value as OptionAdjustmentChoice;
	        if (defaultChoice == null)
	        {
		        return DependencyProperty.UnsetValue;
	        }

	        var side = defaultChoice.Side;
	        // Single-side choices are used as they are. For Binaural, RightChoice wins over
	        // LeftChoice because it is listed first. Any other side value is rejected.
	        switch (side)
	        {
		        case Side.Right:
		        case Side.Left:
			        break;
		        case Side.Binaural:
			        var binChoice = value as BinauralOptionAdjustmentChoice;
			        var choices = new List<OptionAdjustmentChoice>{ binChoice.RightChoice, binChoice.LeftChoice };
			        defaultChoice = choices.FirstOrDefault(x => x.IsEnabled);
					break;
		        default:
					return DependencyProperty.UnsetValue;
			}

	        if (defaultChoice == null)
	        {
		        return DependencyProperty.UnsetValue;
	        }

	        // Create animation and set state based on selected value
	        var animation = new SMNRDirectionalAnimation();
	        // Index 0 is omni, 1 directional, 2 dynamic and 3 automatic adaptive. Any other index
	        // returns the animation with none of these states set.
	        switch (defaultChoice.Index)
	        {
		        case 0:
			        animation.SetOmni(side);
			        break;
		        case 1:
			        animation.SetDirectional(side);
			        break;
		        case 2:
			        animation.SetDynamic(side);
			        break;
		        case 3:
			        animation.SetAutomaticAdaptive(side);
			        break;
	        }

	        return animation; // Place the finished animation into the value slot for binding
	    }

	    /// <summary>
	    /// The conversion is one-way; binding back to the source is not supported.
	    /// </summary>
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	    {
		    throw new NotSupportedException();
	    } 

        #endregion Implementation of IValueConverter
    }
}
