#region Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

#endregion

namespace Zenrovio.Inspire.Controls.General.WPF {
    /// <summary>
    /// Arranges every child centred and inset on all sides by the sum of the nesting widths for its
    /// NestingLevel, so deeper items appear inside shallower ones.
    /// </summary>
    public class NestedItemPanel : Panel {

        #region Methods

        protected override Size MeasureOverride(Size availableSize) {
            Size panelSize = availableSize;
            
            // if the available size is infinity, then this is being included inside of a 
            // grid or scroll viewer. It has not yet been constrained. Set them to smallest possible - zero
            if (double.IsPositiveInfinity(panelSize.Height))
                panelSize.Height = 0;
            if (double.IsPositiveInfinity(panelSize.Width))
                panelSize.Width = 0;

            foreach (UIElement element in Children) {
                //find how much space the child element needs to shrink from the available size
                double widthToShrink = GetNestedSizeToShrink(GetNestingLevel(element));

                //The subitem gets the available space, reduced by the nesting amount on
                //every side.
                Size shrinkedSize = ShrinkSize(availableSize, widthToShrink);

                element.Measure(shrinkedSize);

                //Calculate the minimum size this nested child will need by taking the
                //size the child wants and restoring the size to shrink
                Size desiredNestedSize = ShrinkSize(element.DesiredSize, -widthToShrink);

                //Increase the panel's height and width as needed to accomodate this child.
                panelSize.Height = Math.Max(panelSize.Height, desiredNestedSize.Height);
                panelSize.Width = Math.Max(panelSize.Width, desiredNestedSize.Width);
            }

            return panelSize;
        }

        /// <summary>
        /// A method to determine how much of the available space the panel should
        /// use up to accomodate nested elements.
        /// </summary>
        /// <param name="nestingLevel">The nesting level of the element that is being measured.</param>
        /// <returns>The amount of space to leave surrounding each nested element.</returns>
        private double GetNestedSizeToShrink(int nestingLevel) {
            double result = 0;
            for (int nestTimes = 0; nestTimes < nestingLevel; nestTimes++) {
                if (NestingLevelWidths.Count > nestTimes) {
                    result += NestingLevelWidths[nestTimes];
                } else {
                    //do nothing. Assume zero.
                }
            }

            return result;
        }

        protected override Size ArrangeOverride(Size finalSize) {
            foreach (UIElement element in Children) {


                //Again, the subitem gets the available space, reduced by the nesting amount on
                //every side.
                Size shrinkedSize = finalSize;
                double widthToShrink = GetNestedSizeToShrink(GetNestingLevel(element));
                shrinkedSize = ShrinkSize(shrinkedSize, widthToShrink);

                double emptySpaceWidth = finalSize.Width - shrinkedSize.Width;
                double emptySpaceHeight = finalSize.Height - shrinkedSize.Height;

                // Positions the nested item based on the finalSize of this panel. The item will be
                // centered vertically because it assumes the panel's height is based
                // on the item with the most nesting.
                Rect childRect = new Rect(emptySpaceWidth / 2, emptySpaceHeight / 2, shrinkedSize.Width, shrinkedSize.Height);
                element.Arrange(childRect);
            }

            return finalSize;
        }

        /// <summary>
        /// Shrinks an inputted size by the input amount on all sides.
        /// </summary>
        /// <param name="size">The size to shrink.</param>
        /// <param name="toShrink">The width to shrink size.</param>
        /// <returns>The shrunken size.</returns>
        private static Size ShrinkSize(Size size, double toShrink) {
            // Clamped at zero so that a large inset never produces a negative Size, which would
            // throw.
            return new Size(
                Math.Max(0, size.Width - 2 * toShrink),
                Math.Max(0, size.Height - 2 * toShrink));
        }

        #endregion

        #region Variables

        /// <summary>
        /// The listing of every Nesting Width
        /// </summary>
        public static readonly DependencyProperty NestingLevelWidthsProperty =
            DependencyProperty.Register("NestingLevelWidths"
                                        , typeof(DoubleCollection)
                                        , typeof(NestedItemPanel)
                                        , new UIPropertyMetadata(new DoubleCollection()));

        /// <summary>
        /// The listing of every Nesting Width
        /// </summary>
        public DoubleCollection NestingLevelWidths {
            get { return (DoubleCollection)GetValue(NestingLevelWidthsProperty); }
            set { SetValue(NestingLevelWidthsProperty, value); }
        }

        /// <summary>
        /// The attached property for the nesting level of item in a NestedItemPane
        /// </summary>
        public static readonly DependencyProperty NestingLevelProperty =
            DependencyProperty.RegisterAttached("NestingLevel",
                                                typeof(int),
                                                typeof(NestedItemPanel),
                                                new UIPropertyMetadata(0));


        #region Nesting Level

        /// <summary>
        /// Gets the nesting level attached property.
        /// </summary>
        /// <param name="obj">The Data Object.</param>
        /// <returns>The NestingLevel Value</returns>
        public static int GetNestingLevel(DependencyObject obj) {
            return (int)obj.GetValue(NestingLevelProperty);
        }

        /// <summary>
        /// Sets the nesting level attached property.
        /// </summary>
        /// <param name="obj">The Data Object.</param>
        /// <param name="value">The Value To Set.</param>
        public static void SetNestingLevel(DependencyObject obj, int value) {
            obj.SetValue(NestingLevelProperty, value);
        }
        #endregion
        #endregion
    }
}
