using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Provides legend services to a GraphControl.
    /// </summary>
    public static class LegendHelper
    {
        /// <summary>
        /// LegendSortOrder property. Used to get or set the legend sort order.
        /// </summary>
        public static readonly DependencyProperty LegendSortOrderProperty =
                    DependencyProperty.RegisterAttached("LegendSortOrder", typeof(Int32), typeof(LegendHelper),
                        new UIPropertyMetadata(LegendSortOrderPropertyChanged));

        /// <summary>
        /// ReportLegendVisibility property. Used to indicate whether the legend item should be shown in reports.
        /// </summary>
        public static readonly DependencyProperty ReportLegendVisibilityProperty =
                    DependencyProperty.RegisterAttached("ReportLegendVisibility", typeof(Visibility), typeof(LegendHelper),
                        new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// IsFrequencyTranslationLegendItem property. Used to indicate legend item is frequency translation item.
        /// </summary>
        public static readonly DependencyProperty IsFrequencyTranslationLegendItemProperty =
                    DependencyProperty.RegisterAttached("IsFrequencyTranslationLegendItem", typeof(bool), typeof(LegendHelper),
                        new PropertyMetadata(false));

        /// <summary>
        /// LegendText property.  Used to indicate whether a given DependencyObjec should have legend
        /// functionality applied.
        /// </summary>
        public static readonly DependencyProperty LegendTextProperty =
                    DependencyProperty.RegisterAttached("LegendText", typeof(String), typeof(LegendHelper),
                        new UIPropertyMetadata(LegendTextPropertyChanged));

        /// <summary>
        /// Used to maintain revised loaded state and textual information for loading
        /// of elements that have the LegendText property already set.
        /// </summary>
        public class PostLoadActivator
        {
            /// <summary>
            /// Associated DependencyObject.
            /// </summary>
            public DependencyObject Object
            {
                // Kept so ClearUnloadedGraphLegendObjects can detach the handler, and so
                // UpdateUnloadedObjects can activate the entry.
                get;
                set;
            }

            /// <summary>
            /// Associated legend text.
            /// </summary>
            public String Text
            {
                get;
                set;
            }

            /// <summary>
            /// Used as a Loaded event handler.  Removes the handler from the Loaded event
            /// and uses the textual information to set the corresponding legend element in the parent
            /// GraphControl.
            /// </summary>
            /// <param name="o">FrameworkElement.</param>
            /// <param name="args">Ignored.</param>
            public void OnLoaded(object o, EventArgs args)
            {
                // The sender must be a FrameworkElement. UpdateUnloadedObjects passes the stored
                // Object, and it satisfies this because it was cast before being stored.
                FrameworkElement element = (FrameworkElement)o;
                // Removing the handler and the list entry first makes activation one-shot, whether
                // it comes from Loaded or from UpdateUnloadedObjects.
                element.Loaded -= OnLoaded;
                _unloadedObjects.Remove(this);

                // The current property value is read again, not the stored Text, so a change made
                // while the element was unloaded is the one applied.
                UpdateLegendText(element, GetLegendText(element));
            }
        }

        /// <summary>
        /// List of elements that are unloaded and have legend property set.
        /// </summary>
        private static List<PostLoadActivator> _unloadedObjects = new List<PostLoadActivator>();

        /// <summary>
        /// NonTextLabelTemplate property.  Used to indicate whether a given DependencyObject should have legend
        /// functionality applied with a provided custom DataTemplate.
        /// </summary>
        public static readonly DependencyProperty NonTextLabelTemplateProperty =
                    DependencyProperty.RegisterAttached("NonTextLabelTemplate", typeof(DataTemplate), typeof(LegendHelper),
                        new UIPropertyMetadata(NonTextLabelTemplatePropertyChanged));

        /// <summary>
        /// LegendItems property.  Used to pass legend items into GraphControl.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty =
                    DependencyProperty.RegisterAttached("LegendItems", typeof(ObservableCollection<LegendItemWrapper>), typeof(LegendHelper),
                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets the DependencyProperty indicating LogendSortOrder.
        /// </summary>
        /// <param name="obj">Object to get property from.</param>
        /// <returns>LegendSortOrder.</returns>
        public static int GetLegendSortOrder(DependencyObject obj)
        {
            return (int)obj.GetValue(LegendSortOrderProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating the legend sort order
        /// of the object.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Sort order.</param>
        public static void SetLegendSortOrder(DependencyObject obj, int value)
        {
            obj.SetValue(LegendSortOrderProperty, value);
        }

        /// <summary>
        /// Callback used to update the legend when LegendSortOrder
        /// has changed.
        /// </summary>
        /// <param name="d">Changed DependencyObject.</param>
        /// <param name="e">Event args.</param>
        private static void LegendSortOrderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An element not yet under a GraphControl is ignored here. The new order is still read
            // later, when UpdateLegendText creates the wrapper.
            var container = WPFUtilities.FindVisualAncestorByType<GraphControl>(d);

            if (container != null)
            {
                var legendItems = GetLegendItems(container);

                // A wrapper is matched to its element by reference, not by Equals, which compares
                // only legend text.
                var item = legendItems?.FirstOrDefault(w => d == w.ActualItem);

                if (item != null)
                {
                    item.SortOrder = (int)e.NewValue;

                    // The new order takes effect only through the re-sort, because the wrapper's
                    // SortOrder raises no change notification.
                    SortCollection(container, legendItems);
                }
            }
        }

        /// <summary>
        /// Helps with sorting of ObservableCollections
        /// which do not provide sorting.
        /// </summary>
        /// <param name="parentLegendContainer">Parent object.</param>
        /// <param name="legendItems">Collection of legend items.</param>
        private static void SortCollection(GraphControl parentLegendContainer, ObservableCollection<LegendItemWrapper> legendItems)
        {
            // trigger refresh
            SetLegendItems(
                parentLegendContainer,
                new ObservableCollection<LegendItemWrapper>(from w in legendItems orderby (w.SortOrder) select w));
        }

        /// <summary>
        /// Gets the DependencyProperty indicating whether or not the legend item of a DependencyObject
        /// is shown in reports.
        /// </summary>
        /// <param name="obj">Object from property will be retreived from.</param>
        /// <returns>Visibility of the legend item in reports.</returns>
        public static Visibility GetReportLegendVisibility(DependencyObject obj)
        {
            return (Visibility)obj.GetValue(ReportLegendVisibilityProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating whether or not the legend item of a DependencyObject
        /// is shown in reports.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Visibility of the legend item in reports.</param>
        public static void SetReportLegendVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(ReportLegendVisibilityProperty, value);
        }

        /// <summary>
        /// Gets the DependencyProperty indicating whether or not a DependencyObject participates
        /// in the legend as Frequency Translation item.
        /// </summary>
        /// <param name="obj">Object from property will be retrieved from.</param>
        /// <returns>True if object participates in legend as Frequency Translation item.</returns>
        public static bool GetIsFrequencyTranslationLegendItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFrequencyTranslationLegendItemProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating that the object
        /// is frequency translation item.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">True if Frequency Translation item, false otherwise.</param>
        public static void SetIsFrequencyTranslationLegendItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFrequencyTranslationLegendItemProperty, value);
        }

        /// <summary>
        /// Gets the DependencyProperty indicating whether or not a DependencyObject participates
        /// in the legend.  A non-empty text means yes.
        /// </summary>
        /// <param name="obj">Object from property will be retreived from.</param>
        /// <returns>Legend text of the DependencyObject.  A non-empty text means it participates in the legend.</returns>
        public static String GetLegendText(DependencyObject obj)
        {
            return (String)obj.GetValue(LegendTextProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating whether or not a DependencyObject participates
        /// in the legend.  A non-empty text means yes.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Text, a non-empty text means yes.</param>
        public static void SetLegendText(DependencyObject obj, String value)
        {
            obj.SetValue(LegendTextProperty, value);
        }

        /// <summary>
        /// Callback used for adding and removing DependencyObjects from the LegendViewer collection.
        /// </summary>
        /// <param name="d">Changed DependencyObject.</param>
        /// <param name="e">Event args.</param>
        private static void LegendTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the text to null or setting it to empty reaches UpdateLegendText, which
            // removes the wrapper.
            if (e.NewValue != null || e.OldValue != null)
            {
                var newText = e.NewValue as String;

                UpdateLegendText(d, newText);
            }
        }

        /// <summary>
        /// Updates the parent graph container with new text
        /// information.
        /// </summary>
        /// <param name="d">Object whos text property is changing.</param>
        /// <param name="newText">New text.</param>
        private static void UpdateLegendText(DependencyObject d, String newText)
        {
            var container = WPFUtilities.FindVisualAncestorByType<GraphControl>(d);
            if (container != null)
            {
                var legendItems = GetLegendItems(container);

                // This assumes the container's LegendItems was set beforehand. A null collection
                // throws here, unlike in the other callbacks, which check for null.
                var existing = legendItems.FirstOrDefault(w => d == w.ActualItem);

                if (String.IsNullOrEmpty(newText) == false)
                {
                    if (existing == null)
                    {
                        // Sort order and template are read from the element once, at creation.
                        // Later changes arrive through their own callbacks.
                        var wrapper = new LegendItemWrapper()
                        {
                            ActualItem = d,
                            LegendText = newText,
                            SortOrder = GetLegendSortOrder(d),
                            NonTextLabelTemplate = GetNonTextLabelTemplate(d),
                        };

                        if (d is ContentControl)
                        {
                            // The content is captured once; a later change of Content does not
                            // update the wrapper.
                            wrapper.ActualItemDataContext = (d as ContentControl).Content;
                        }

                        legendItems.Add(wrapper);
                        // A new wrapper is placed by sort order by replacing the whole collection.
                        // Anything holding the old collection instance stops seeing changes.
                        SortCollection(container, legendItems);
                    }
                    else
                    {
                        // A text change keeps the wrapper's place, since the order depends only on
                        // SortOrder.
                        existing.LegendText = newText;
                    }
                }
                else
                {
                    if (existing != null)
                    {
                        // Removal needs no re-sort because the remaining order is unchanged.
                        legendItems.Remove(existing);
                    }
                }
            }
            else
            {
                // Have to handle this case for when the text is set before the parent element is actually
                // in the tree.  This is usually not an issue, but there are times when the two events
                // may happen out of order.
                FrameworkElement felement = (FrameworkElement)d;
                // This path casts without checking, so a non-FrameworkElement without a
                // GraphControl ancestor throws. An element that is loaded but has no GraphControl
                // ancestor is dropped silently.
                if (felement.IsLoaded == false)
                {
                    var postLoader = new PostLoadActivator()
                    {
                        Object = d,
                        Text = newText,
                    };

                    // Each text change on an unloaded element adds another entry and handler. Each
                    // entry is removed when its handler runs.
                    _unloadedObjects.Add(postLoader);

                    felement.Loaded += postLoader.OnLoaded;
                }
            }
        }

        /// <summary>
        /// Unregisters from loaded events for any objects that have been loaded and
        /// clears the list.
        /// </summary>
        public static void ClearUnloadedGraphLegendObjects()
        {
            // Handlers are detached before clearing, so a later Loaded event cannot run a
            // discarded activator.
            foreach (var postLoader in _unloadedObjects)
            {
                ((FrameworkElement)postLoader.Object).Loaded -= postLoader.OnLoaded;
            }

            _unloadedObjects.Clear();
        }

        /// <summary>
        /// Calls OnLoaded for any objects that have not been loaded.
        /// </summary>
        public static void UpdateUnloadedObjects()
        {
            // The list is copied because OnLoaded removes entries while it is being iterated.
            foreach (var postLoader in _unloadedObjects.ToArray())
            {
                postLoader.OnLoaded(postLoader.Object, null);
            }
        }

        /// <summary>
        /// Gets the DependencyProperty indicating whether or not a DependencyObject has a custom DataTemplate
        /// assigned for a non-text label.
        /// </summary>
        /// <param name="obj">Object from property will be retreived from.</param>
        /// <returns>Legend text template or null.</returns>
        public static DataTemplate GetNonTextLabelTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(NonTextLabelTemplateProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating whether or not a DependencyObject has a custom
        /// DataTemplate assigned for a non-text label.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">DataTemplate for non-text lable, or null.</param>
        public static void SetNonTextLabelTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(NonTextLabelTemplateProperty, value);
        }

        /// <summary>
        /// Callback used for updating non-text label template.
        /// </summary>
        /// <param name="d">Changed DependencyObject.</param>
        /// <param name="e">Event args.</param>
        private static void NonTextLabelTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only an existing wrapper is updated; if none exists yet, the template is read when
            // UpdateLegendText creates it.
            var container = WPFUtilities.FindVisualAncestorByType<GraphControl>(d);
            if (container != null)
            {
                var legendItems = GetLegendItems(container);
                if (legendItems != null)
                {
                    var item = legendItems.FirstOrDefault(w => d == w.ActualItem);
                    if (item != null)
                    {
                        // The wrapper raises no change notification for the template, so a legend
                        // already shown may not pick up the new value.
                        item.NonTextLabelTemplate = (DataTemplate)e.NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the DependencyProperty indicating LegendItems.
        /// </summary>
        /// <param name="obj">Object to get property from.</param>
        /// <returns>LegendItems.</returns>
        public static ObservableCollection<LegendItemWrapper> GetLegendItems(DependencyObject obj)
        {
            // Returns null until a collection is assigned. Callers here differ in whether they
            // check for null.
            return (ObservableCollection<LegendItemWrapper>)obj.GetValue(LegendItemsProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating LegendItems.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Items.</param>
        public static void SetLegendItems(DependencyObject obj, ObservableCollection<LegendItemWrapper> value)
        {
            obj.SetValue(LegendItemsProperty, value);
        }
    }
}
