/*
 * Runs a Storyboard on an element through an attached property. Setting ActiveAnimation stops the
 * storyboard the element held before and starts the new one. This keeps at most one storyboard
 * active per element through this property.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class AnimationHelper
    {
        /// <summary>
        /// Defaults to null, and every change runs ActiveAnimationPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ActiveAnimationProperty =
           DependencyProperty.RegisterAttached("ActiveAnimation", typeof(Storyboard), typeof(AnimationHelper), new UIPropertyMetadata(null, ActiveAnimationPropertyChanged));

        public static Storyboard GetActiveAnimation(DependencyObject obj)
        {
            return (Storyboard)obj.GetValue(ActiveAnimationProperty);
        }

        public static void SetActiveAnimation(DependencyObject obj, Storyboard value)
        {
            obj.SetValue(ActiveAnimationProperty, value);
        }

        /// <summary>
        /// Elements that are not a FrameworkElement are ignored. Setting the property to null only
        /// stops the old storyboard.
        /// </summary>
        private static void ActiveAnimationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement associatedObjectAsElement = d as FrameworkElement;
            if (associatedObjectAsElement != null)
            {
                // The old storyboard is stopped before the new one begins, so the two never run on
                // the element at the same time.
                Storyboard storyboardWhichWasStopped = e.OldValue as Storyboard;
                if (storyboardWhichWasStopped != null)
                {
                    // Stopping by element only works because the storyboard was started as
                    // controllable below.
                    storyboardWhichWasStopped.Stop(associatedObjectAsElement);
                }

                Storyboard storyboardToStart = e.NewValue as Storyboard;
                if (storyboardToStart != null)
                {
                    storyboardToStart.Begin(associatedObjectAsElement, true); // true == isControllable so it can be stopped later on
                }
            }
        }
    }
}
