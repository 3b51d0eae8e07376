/*
 * Mirrors each FrameworkElement placed in this observable list into a GraphPanel of the owning
 * GraphControl. The collection's own CollectionChanged handler does the mirroring. An added
 * element goes to the panel whose scrollable, clippable and z-order values match the element's
 * GraphControl attached values, and that panel is created and registered with the control on first
 * need. A removed element is taken out of whichever panel holds it, and items that are not
 * FrameworkElements stay in the list but never reach a panel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// This Collection class derives from Observable Collection to allow us to get notified of changes to the Collection
    /// </summary>
    public class GraphContentCollection : ObservableCollection<object>
    {
        /// <summary>
        /// Panels created by this collection, in creation order; entries are only ever added, so a
        /// panel stays listed even after it is emptied.
        /// </summary>
        private List<GraphPanel> _panels = new List<GraphPanel>();
        private GraphControl _graphControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public GraphContentCollection(GraphControl gctrl)
        {
            _graphControl = gctrl;
            CollectionChanged += OnPanelUIElementCollectionChanged;
        }
        #region event handlers

        /// <summary>
        /// Clear raises Reset with no OldItems, so on Reset any panel child no longer in the
        /// collection is removed from its panel.
        /// </summary>
        void OnPanelUIElementCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A move only changes the position in the collection; the element stays in its panel
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (GraphPanel panel in _panels)
                {
                    // Walks backwards so RemoveAt does not shift the indexes of children still to
                    // be checked; after Clear nothing is contained, so every child of every panel
                    // goes.
                    for (int i = panel.Children.Count - 1; i >= 0; i--)
                    {
                        if (!Contains(panel.Children[i]))
                        {
                            panel.Children.RemoveAt(i);
                        }
                    }
                }
            }
            // Add the added items to panels
            if ((e.NewItems != null) && e.NewItems.Count > 0)
            {
                // New items are placed before old ones are taken out, so on a Replace the new
                // element is already in its panel when the old one leaves.
                foreach (object newItem in e.NewItems)
                {
                    if (newItem is FrameworkElement)
                    {
                        FrameworkElement addedUIElem = (FrameworkElement)newItem;
                        // The panel is chosen from the element's attached values at the moment it
                        // is added; changing them later does not move it, and removal below finds
                        // it by containment rather than by those values.
                        GraphPanel appropriatePanel = GetOrCreateAppropriateGraphPanel(addedUIElem);
                        appropriatePanel.Children.Add(addedUIElem);
                    }
                }
            }
            // Remove the removed items from panels
            if (e.OldItems != null && (e.OldItems.Count > 0))
            {
                foreach (object oldItem in e.OldItems)
                {
                    if (oldItem is FrameworkElement)
                    {
                        FrameworkElement removedUIElem = (FrameworkElement)oldItem;
                        GraphPanel isItInPanel = FindGraphPanelThatContainsElement(removedUIElem);
                        if (isItInPanel != null)
                        {
                            isItInPanel.Children.Remove(removedUIElem);
                        }
                    }
                }
            }
        }

        private GraphPanel GetOrCreateAppropriateGraphPanel(FrameworkElement elem)
        {
            bool isScrollable = GraphControl.GetIsScrollableContent(elem);
            bool isClippable = GraphControl.GetIsClippableContent(elem);
            int panelZOrder = GraphControl.GetPanelZOrder(elem);

            // A panel is only created when no match exists, so each combination of the three
            // values has at most one panel, e.g. two elements that are both scrollable, clippable
            // and at z-order 1 share one panel.
            GraphPanel graphPanel = GetMatchingPanel(isScrollable, isClippable, panelZOrder);
            if (graphPanel == null)
            {
                graphPanel = new GraphPanel(_graphControl, isScrollable,
                      isClippable, panelZOrder);

                _panels.Add(graphPanel);
                _graphControl.AddNewPanel(graphPanel);
            }
            return graphPanel;
        }

        private GraphPanel GetMatchingPanel(bool isScrollable, bool isClippable, int panelZOrder)
        {
            foreach (GraphPanel panel in _panels)
            {
                if (panel.IsScrollable == isScrollable && panel.IsClippable == isClippable
                    && panel.PanelZOrder == panelZOrder)
                {
                    return panel;
                }
            }
            return null;
        }

        private GraphPanel FindGraphPanelThatContainsElement(FrameworkElement elem)
        {
            // Linear scan in creation order that counts only direct children, so an element nested
            // inside another panel child is not found and yields null.
            foreach (GraphPanel panel in _panels)
            {
                if (panel.Children.Contains(elem))
                {
                    return panel;
                }
            }
            return null;
        }

        internal bool IsFirstLevelDescendentOfPanel(FrameworkElement elem)
        {
            return FindGraphPanelThatContainsElement(elem) != null;
        }
        #endregion
    }
}
