/*
 * Adds a Steps list of integers to the dual progress bar it inherits from, and announces each
 * change as a bubbling routed event. When the property is set, the static change callback hands
 * the old and new lists to a virtual instance method, and that method raises StepsChanged with
 * both values.
 */
using System.Collections.Generic;
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Tells template authors that the template may hold an element named PART_SelectionRange that
    /// derives from FrameworkElement.
    /// </summary>
    [TemplatePart(Name = "PART_SelectionRange", Type = typeof(FrameworkElement))]
    public class StimulusControlDualProgressBar : DigitalVolumeControlDualProgressBar
    {
        #region Dependency Properties

        #region Steps

        /// <summary>
        /// Two-way binding is the default, so a binding on Steps writes back to its source without
        /// Mode=TwoWay. The change callback runs only when a different list object is assigned, so
        /// adding to the current list in place raises no event.
        /// </summary>
        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register("Steps", typeof (List<int>), typeof (StimulusControlDualProgressBar),
                new FrameworkPropertyMetadata(new List<int>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnStepsChanged));

        /// <summary>
        /// Set the value for from and to digital volume, as one object of type List[int, int]
        /// </summary>
        public List<int> Steps
        {
            get { return (List<int>) GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }

        private static void OnStepsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StimulusControlDualProgressBar) d).OnStepsChanged((List<int>) e.OldValue, (List<int>) e.NewValue);
        }

        /// <summary>
        /// Overrides that skip the base call stop StepsChanged from being raised.
        /// </summary>
        protected virtual void OnStepsChanged(List<int> oldValue, List<int> newValue)
        {
            var newEventArgs = new RoutedPropertyChangedEventArgs<List<int>>(oldValue, newValue);
            newEventArgs.RoutedEvent = StimulusControlDualProgressBar.StepsChangedEvent;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Occurs when the Steps property changes.
        /// </summary>
        public event RoutedEventHandler StepsChanged
        {
            add { AddHandler(StepsChangedEvent, value); }
            remove { RemoveHandler(StepsChangedEvent, value); }
        }

        /// <summary>
        /// Handlers receive RoutedPropertyChangedEventArgs&lt;List&lt;int&gt;&gt;, so they can cast
        /// the args to read OldValue and NewValue.
        /// </summary>
        public static readonly RoutedEvent StepsChangedEvent = EventManager.RegisterRoutedEvent("StepsChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<List<int>>), typeof(StimulusControlDualProgressBar));

        #endregion

        #endregion

        #region Constructors

        #endregion

    }
}
