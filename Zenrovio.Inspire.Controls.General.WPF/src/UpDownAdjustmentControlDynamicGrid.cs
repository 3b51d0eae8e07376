/*
 * Lays out a three-column grid whose column widths and named child parts follow two sides: the
 * side that is supported and the side currently being adjusted. OnInitialized creates the columns
 * and performs a first layout. After that, every change to CurrentSide or SupportedSide calls
 * RefreshGrid. RefreshGrid first checks that the supported side includes the current one. It then
 * resizes the columns and sets the visibility of the elements named PART_Right, PART_Left and
 * PART_Binaural, which it looks up by name each time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class UpDownAdjustmentControlDynamicGrid : Grid
    {
        public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register(
            "CurrentSide"
            , typeof(Side)
            , typeof(UpDownAdjustmentControlDynamicGrid)
            , new FrameworkPropertyMetadata(
                Side.Binaural,
                new PropertyChangedCallback(OnCurrentSideChanged)));

        /// <summary>
        /// Sets and retrieves the current side which is being managed and under modification
        /// </summary>
        [System.ComponentModel.Category("UpDownAdjustmentControlDynamicGrid")]
        public Side CurrentSide
        {
            get { return (Side)GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }

        /// <summary>
        /// This static callback forwards to the instance's virtual handler, so a derived grid can
        /// override how it reacts to a side change.
        /// </summary>
        private static void OnCurrentSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownAdjustmentControlDynamicGrid)d).OnCurrentSideChanged(e);
        }

        /// <summary>
        /// Override for CurrentSide Property Changed
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
        {
            // A derived override that does not call the base skips RefreshGrid, so the columns and
            // part visibility keep the layout of the previous side.
            RefreshGrid();
        }

        /// <summary>
        /// SupportedSide defaults to None while CurrentSide defaults to Binaural. None is not a
        /// case in RefreshGrid's switch, so the initial 1:2:1 layout from OnInitialized stays until
        /// SupportedSide is set to Right, Left or Binaural.
        /// </summary>
        public static readonly DependencyProperty SupportedSideProperty = DependencyProperty.Register(
            "SupportedSide"
            , typeof(Side)
            , typeof(UpDownAdjustmentControlDynamicGrid)
            , new FrameworkPropertyMetadata(
                Side.None,
                new PropertyChangedCallback(OnSupportedSideChanged)));

        /// <summary>
        /// Sets and retrieves the side which is supported
        /// </summary>
        public Side SupportedSide
        {
            get { return (Side)GetValue(SupportedSideProperty); }
            set { SetValue(SupportedSideProperty, value); }
        }
        private static void OnSupportedSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownAdjustmentControlDynamicGrid)d).OnSupportedSideChanged(e);
        }

        /// <summary>
        /// Override for SupportedSide Property Changed
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSupportedSideChanged(DependencyPropertyChangedEventArgs e)
        {
            // RefreshGrid reads both properties afresh, so it does not matter which of the two
            // changed.
            RefreshGrid();
        }

        /// <summary>
        /// The columns must exist before RefreshGrid indexes ColumnDefinitions 0 to 2. Side values
        /// set earlier hit RefreshGrid's empty-column guard and are applied here instead. The star
        /// widths 0.25, 0.5 and 0.25 give a 1:2:1 split; for example, a 400-pixel grid gets columns
        /// of 100, 200 and 100 pixels.
        /// </summary>
        protected override void OnInitialized(EventArgs e) 
        {
            // Create the left, middle and right columns
            ColumnDefinition left = new ColumnDefinition();
            left.Width = new GridLength(.25, GridUnitType.Star);
            ColumnDefinition middle = new ColumnDefinition();
            middle.Width = new GridLength(.50, GridUnitType.Star);
            ColumnDefinition right = new ColumnDefinition();
            right.Width = new GridLength(.25, GridUnitType.Star);

            // Add the left, middle and right columns
            ColumnDefinitions.Add(left);
            ColumnDefinitions.Add(middle);
            ColumnDefinitions.Add(right);

            RefreshGrid();

            base.OnInitialized(e);
        }

        private void RefreshGrid()
        {
            // This guard covers property callbacks that run before OnInitialized has added the
            // three columns; without it the indexing below would fail on an empty collection.
            if (ColumnDefinitions.Count <= 0)
            {
                return;
            }

            // When the check fails, the method returns without touching widths or visibility, so
            // the previous layout stays in place.
            if (!new SideHelper(SupportedSide).IsSideIncluded(CurrentSide))
            {
                return; // Supported Side must include current side
            }

            switch (SupportedSide)
            {
                // Only the right side is available here. Column 0 keeps a star width and the other
                // two columns are zero, so column 0 fills the whole grid (0.25 star out of a 0.25
                // star total). The right part is shown only when Right is also the current side;
                // otherwise all three parts collapse.
                case Side.Right:
                    ColumnDefinitions[0].Width = new GridLength(.25, GridUnitType.Star);
                    ColumnDefinitions[1].Width = new GridLength(0);
                    ColumnDefinitions[2].Width = new GridLength(0);

                    switch (CurrentSide)
                    {
                        case Side.Right:
                            FindSidePart(Side.Right).Visibility = Visibility.Visible;
                            FindSidePart(Side.Left).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                        case Side.Left:
                        case Side.Binaural:
                            FindSidePart(Side.Right).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Left).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                    }
                    break;
                // This case mirrors the Right case, using column 2 for the left side with columns
                // 0 and 1 at zero width. The left part is shown only when Left is current.
                case Side.Left:
                    ColumnDefinitions[0].Width = new GridLength(0);
                    ColumnDefinitions[1].Width = new GridLength(0);
                    ColumnDefinitions[2].Width = new GridLength(.25, GridUnitType.Star);

                    switch (CurrentSide)
                    {
                        case Side.Left:
                            FindSidePart(Side.Right).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Left).Visibility = Visibility.Visible;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                        case Side.Right:
                        case Side.Binaural:
                            FindSidePart(Side.Right).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Left).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                    }
                    break;
                // With both sides supported, the current side picks the layout. Right or Left
                // gives the same single-column layout as the one-sided cases. Binaural restores
                // the 1:2:1 split and shows all three parts. A CurrentSide other than these three
                // matches no case and changes nothing.
                case Side.Binaural:
                    switch (CurrentSide)
                    {
                        case Side.Right:
                            ColumnDefinitions[0].Width = new GridLength(.25, GridUnitType.Star);
                            ColumnDefinitions[1].Width = new GridLength(0);
                            ColumnDefinitions[2].Width = new GridLength(0);

                            FindSidePart(Side.Right).Visibility = Visibility.Visible;
                            FindSidePart(Side.Left).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                        case Side.Left:
                            ColumnDefinitions[0].Width = new GridLength(0);
                            ColumnDefinitions[1].Width = new GridLength(0);
                            ColumnDefinitions[2].Width = new GridLength(.25, GridUnitType.Star);

                            FindSidePart(Side.Right).Visibility = Visibility.Collapsed;
                            FindSidePart(Side.Left).Visibility = Visibility.Visible;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Collapsed;
                            break;
                        case Side.Binaural:
                            ColumnDefinitions[0].Width = new GridLength(.25, GridUnitType.Star);
                            ColumnDefinitions[1].Width = new GridLength(.5, GridUnitType.Star);
                            ColumnDefinitions[2].Width = new GridLength(.25, GridUnitType.Star);

                            FindSidePart(Side.Right).Visibility = Visibility.Visible;
                            FindSidePart(Side.Left).Visibility = Visibility.Visible;
                            FindSidePart(Side.Binaural).Visibility = Visibility.Visible;
                            break;
                    }
                    break;
            }

        }

        /// <summary>
        /// Looks the part up by name in the grid's name scope on every call rather than caching it.
        /// Only Right, Left and Binaural are accepted, and any other side throws. The cast requires
        /// each named element to be a FrameworkElement.
        /// </summary>
        private FrameworkElement FindSidePart(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return (FrameworkElement)FindName("PART_Right");
                case Side.Left:
                    return (FrameworkElement)FindName("PART_Left");
                case Side.Binaural:
                    return (FrameworkElement)FindName("PART_Binaural");
                default:
                    throw new Exception("Invalid side fed to FindSidePart");
            }
        }

    }
}
