/*
 * Builds a nested grid table from four flat, ordered sequences and keeps it in step with property
 * changes on their items. Assigning Gogs, Groups, Columns or Rows rebuilds everything: gogs take
 * consecutive groups, groups take consecutive columns, and each row's cells are dealt out in that
 * same order, so the sequences must agree in order and counts. The outer grid holds one star
 * column per gog, each gog grid holds a grid per group, and each group grid holds a grid per
 * column plus one group-cells grid that replaces them while the group is collapsed.
 * PropertyChanged on gogs, groups and rows drives animated width, visibility and row-height
 * changes through lookup maps filled during the build. A separate path places the increment and
 * decrement controls and a middle rectangle around the bounding box of the selected cells, and
 * reruns on resize, on selection change and after each layout animation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    /// <summary>
    /// Interaction logic for FineTuningTableControl.xaml
    /// </summary>
    public partial class FineTuningTableControl : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first because the default styles below are looked up in
        /// this.Resources, which the XAML fills.
        /// </summary>
        public FineTuningTableControl()
        {
            this.InitializeComponent();

            // These are set as local values, so a style the host assigns after construction
            // replaces the default. Headers and cells take whatever style is current when the
            // table is built.
            this.GogHeaderStyle = (Style)this.Resources["_defaultGogHeaderStyle"];
            this.ColumnHeaderStyle = (Style)this.Resources["_defaultColumnHeaderStyle"];
            this.GroupHeaderStyle = (Style)this.Resources["_defaultGroupHeaderStyle"];
            this.RowHeaderStyle = (Style)this.Resources["_defaultRowHeaderStyle"];
            this.CellStyle = (Style)this.Resources["_defaultCellStyle"];
            this.GroupCellStyle = (Style)this.Resources["_defaultGroupCellStyle"];
        }

        /// <summary>
        /// Called on every render-size change and repositions the up-down controls right away,
        /// unlike selection changes, which go through the deferred path.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            //  This is here because the ActualWidth and ActualHeight values can change without any dependency property changing
            CalculateOutermostSelectedElementEdges();

            base.OnRenderSizeChanged(sizeInfo);
        }

        // Gogs, Groups, Columns
        // Rows [includes GroupCells] [includes Cells]
        
        #region Dependency Properties
        public double RowHeaderWidth
        {
            get { return (double)GetValue(RowHeaderWidthProperty); }
            set { SetValue(RowHeaderWidthProperty, value); }
        }
        /// <summary>
        /// Default 80. It has no change callback, and the layout code in this file does not read
        /// it.
        /// </summary>
        public static readonly DependencyProperty RowHeaderWidthProperty =
            DependencyProperty.Register("RowHeaderWidth", typeof(double), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((double)80));


        // Backing store for the ColumnHeaderHeight dependency property.
        public double ColumnHeaderHeight
        {
            get { return (double)GetValue(ColumnHeaderHeightProperty); }
            set { SetValue(ColumnHeaderHeightProperty, value); }
        }
        /// <summary>
        /// Default 25 pixels. In this file it is read only when CreateGridsForGogsAndGroups sizes
        /// the header row of each group grid, so a later change shows up only after the next
        /// rebuild.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderHeightProperty =
            DependencyProperty.Register("ColumnHeaderHeight", typeof(double), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((double)25));


        // Backing store for the GogHeaderHeight dependency property.
        public double GogHeaderHeight
        {
            get { return (double)GetValue(GogHeaderHeightProperty); }
            set { SetValue(GogHeaderHeightProperty, value); }
        }
        /// <summary>
        /// Default 25 pixels. It sizes the header row of every gog grid and also the empty top row
        /// of the outer border grid, so the border begins just below the gog headers.
        /// </summary>
        public static readonly DependencyProperty GogHeaderHeightProperty =
            DependencyProperty.Register("GogHeaderHeight", typeof(double), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((double)25));

        // Backing store for the CellStyle dependency property.
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }
        /// <summary>
        /// Applied to the ContentControl that CreateCells makes for each row cell. There is no
        /// change callback, so cells already built keep their old style until the next rebuild.
        /// </summary>
        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.Register("CellStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the GroupCellStyle dependency property.
        public Style GroupCellStyle
        {
            get { return (Style)GetValue(GroupCellStyleProperty); }
            set { SetValue(GroupCellStyleProperty, value); }
        }
        /// <summary>
        /// Applied to the per-group cells that are shown while a group is collapsed, at build time
        /// only.
        /// </summary>
        public static readonly DependencyProperty GroupCellStyleProperty =
            DependencyProperty.Register("GroupCellStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the ColumnHeaderStyle dependency property.
        public Style ColumnHeaderStyle
        {
            get { return (Style)GetValue(ColumnHeaderStyleProperty); }
            set { SetValue(ColumnHeaderStyleProperty, value); }
        }
        /// <summary>
        /// Applied to each column header at build time; those headers are visible only while their
        /// group is expanded.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderStyleProperty =
            DependencyProperty.Register("ColumnHeaderStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the GogHeaderStyle dependency property.
        public Style GogHeaderStyle
        {
            get { return (Style)GetValue(GogHeaderStyleProperty); }
            set { SetValue(GogHeaderStyleProperty, value); }
        }
        /// <summary>
        /// Applied to the header spanning each gog's grid, at build time.
        /// </summary>
        public static readonly DependencyProperty GogHeaderStyleProperty =
            DependencyProperty.Register("GogHeaderStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the GroupHeaderStyle dependency property.
        public Style GroupHeaderStyle
        {
            get { return (Style)GetValue(GroupHeaderStyleProperty); }
            set { SetValue(GroupHeaderStyleProperty, value); }
        }
        /// <summary>
        /// Applied to each group header at build time; a group header is visible only while its
        /// group is collapsed.
        /// </summary>
        public static readonly DependencyProperty GroupHeaderStyleProperty =
            DependencyProperty.Register("GroupHeaderStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the RowHeaderStyle dependency property.
        public Style RowHeaderStyle
        {
            get { return (Style)GetValue(RowHeaderStyleProperty); }
            set { SetValue(RowHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty RowHeaderStyleProperty =
            DependencyProperty.Register("RowHeaderStyle", typeof(Style), typeof(FineTuningTableControl));


        // Backing store for the BorderCornerRadius dependency property.
        public CornerRadius BorderCornerRadius
        {
            get { return (CornerRadius)GetValue(BorderCornerRadiusProperty); }
            set { SetValue(BorderCornerRadiusProperty, value); }
        }
        /// <summary>
        /// CornerRadius takes top-left, top-right, bottom-right and bottom-left, so the default
        /// rounds only the two left corners. CreateOuterBorder reads it once per rebuild.
        /// </summary>
        public static readonly DependencyProperty BorderCornerRadiusProperty =
            DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata(new CornerRadius(4, 0, 0, 4)));


        // Backing store for the Rows dependency property.
        public IEnumerable<IRow> Rows
        {
            get { return (IEnumerable<IRow>)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }
        /// <summary>
        /// Each assignment to Rows, Columns, Groups or Gogs triggers a full rebuild. Adding to or
        /// removing from the same collection instance does not count as a change of value and
        /// triggers nothing.
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(IEnumerable<IRow>), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((o, e) => ((FineTuningTableControl)o).UpdateRowsAndColumns()));


        // Backing store for the Columns dependency property.
        public IEnumerable<IColumn> Columns
        {
            get { return (IEnumerable<IColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }
        /// <summary>
        /// Same rebuild callback as Rows; the columns are split among groups in order by each
        /// group's ColumnCount.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(IEnumerable<IColumn>), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((o, e ) => ((FineTuningTableControl)o).UpdateRowsAndColumns()));


        // Backing store for the Groups dependency property.
        public IEnumerable<IColumnGroup> Groups
        {
            get { return (IEnumerable<IColumnGroup>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }
        /// <summary>
        /// Same rebuild callback as Rows; the groups are split among gogs in order by each gog's
        /// GroupCount.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty =
            DependencyProperty.Register("Groups", typeof(IEnumerable<IColumnGroup>), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((o, e ) => ((FineTuningTableControl)o).UpdateRowsAndColumns()));


        // Backing store for the Gogs dependency property.
        public IEnumerable<IGog> Gogs
        {
            get { return (IEnumerable<IGog>)GetValue(GogsProperty); }
            set { SetValue(GogsProperty, value); }
        }
        /// <summary>
        /// Same rebuild callback as Rows; each gog becomes one star column of the outer grid.
        /// </summary>
        public static readonly DependencyProperty GogsProperty =
            DependencyProperty.Register("Gogs", typeof(IEnumerable<IGog>), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((o, e ) => ((FineTuningTableControl)o).UpdateRowsAndColumns()));

        // Backing store for the SelectedCellsForUpDownButton dependency property.
        public IEnumerable<object> SelectedCellsForUpDownButton
        {
            get { return (IEnumerable<object>)GetValue(SelectedCellsForUpDownButtonProperty); }
            set { SetValue(SelectedCellsForUpDownButtonProperty, value); }
        }
        /// <summary>
        /// The callback defers the reposition to the dispatcher, because newly selected cells may
        /// not yet have their final size and position. Only a new collection value triggers it.
        /// </summary>
        public static readonly DependencyProperty SelectedCellsForUpDownButtonProperty =
            DependencyProperty.Register("SelectedCellsForUpDownButton", typeof(IEnumerable<object>), typeof(FineTuningTableControl),
            new FrameworkPropertyMetadata((o, e) => ((FineTuningTableControl)o).CalculateOutermostSelectedElementEdgesOnDelay()));


        // Backing store for the IncrementCommand dependency property.
        public PreviewableCommand IncrementCommand
        {
            get { return (PreviewableCommand)GetValue(IncrementCommandProperty); }
            set { SetValue(IncrementCommandProperty, value); }
        }
        public static readonly DependencyProperty IncrementCommandProperty =
            DependencyProperty.Register("IncrementCommand", typeof(PreviewableCommand), typeof(FineTuningTableControl));


        // Backing store for the DecrementCommand dependency property.
        public PreviewableCommand DecrementCommand
        {
            get { return (PreviewableCommand)GetValue(DecrementCommandProperty); }
            set { SetValue(DecrementCommandProperty, value); }
        }
        public static readonly DependencyProperty DecrementCommandProperty =
            DependencyProperty.Register("DecrementCommand", typeof(PreviewableCommand), typeof(FineTuningTableControl));


        // Backing store for the AdjustmentSide dependency property.
        public Side AdjustmentSide
        {
            get { return (Side)GetValue(AdjustmentSideProperty); }
            set { SetValue(AdjustmentSideProperty, value); }
        }
        public static readonly DependencyProperty AdjustmentSideProperty =
            DependencyProperty.Register("AdjustmentSide", typeof(Side), typeof(FineTuningTableControl));


        // Backing store for the AdjustmentSequence
        public IAdjustmentSequence AdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(AdjustmentSequenceProperty); }
            set { SetValue(AdjustmentSequenceProperty, value); }
        }
        public static readonly DependencyProperty AdjustmentSequenceProperty =
            DependencyProperty.Register("AdjustmentSequence", typeof(IAdjustmentSequence), typeof(FineTuningTableControl));


        #endregion

        #region Layout code

        /// <summary>
        /// The maps below are filled by UpdateRowsAndColumns and set to null by ResetUI. They are
        /// keyed by the items themselves, so two gogs, groups, columns or rows that compare equal
        /// make Dictionary.Add throw during the build.
        /// </summary>
        private Dictionary<IGog, Grid> _gogToGridMap;
        private Dictionary<IGog, List<IColumnGroup>> _gogToGroupMap;
        private Dictionary<IGog, ColumnDefinition> _gogToColumnDefinitionMap;
        private Dictionary<IColumnGroup, Grid> _groupToGridMap;
        private Dictionary<IColumnGroup, Grid> _groupToGroupCellsGridMap;
        private Dictionary<IColumnGroup, FrameworkElement> _groupToHeaderElementMap;
        private Dictionary<IColumnGroup, List<IColumn>> _groupToColsMap;
        /// <summary>
        /// Cached Collapsed state per group. CalcColumnGroupWidths and the build steps read this
        /// cache rather than group.Collapsed, so the handler must update it before recalculating.
        /// </summary>
        private Dictionary<IColumnGroup, bool> _groupToCollapsedMap;
        private Dictionary<IColumnGroup, ColumnDefinition> _groupToColumnDefinitionMap;
        private Dictionary<IColumn, Grid> _colToGridMap;
        private Dictionary<IColumn, FrameworkElement> _colToHeaderElementMap;
        /// <summary>
        /// Last Hidden value seen per row, so OnRowHiddenChanged animates only when the state
        /// really flips.
        /// </summary>
        private Dictionary<IRow, bool> _rowToHiddenMap;
        /// <summary>
        /// Every RowDefinition created for a row, one per group-cells grid and per column grid that
        /// got an item, so hiding or showing a row resizes it in all grids together.
        /// </summary>
        private Dictionary<IRow, List<RowDefinition>> _rowToRowDefinitionsMap;

        /// <summary>
        /// The increment control's top is placed this many pixels above the top edge of the
        /// selection, so it sits just outside the selected cells.
        /// </summary>
        public const double _updownButtonHeight = 26d;
        public const double _updownButtonThinHeight = 6d;
        /// <summary>
        /// Added to the increment control's top and subtracted from the decrement control's top. A
        /// positive value would pull both controls over the selection by that many pixels; at 0
        /// they sit flush against its edges.
        /// </summary>
        private const double UpDownVerticalIndentationMargin = 0d;

        /// <summary>
        /// Remove existing UI
        /// </summary>
        private void ResetUI()
        {
            // Handlers are detached before the maps are dropped. Otherwise an old gog, group or
            // row would keep calling into this control and look itself up in maps that no longer
            // hold it. Each map's keys are exactly the items that were subscribed while it was
            // filled.
            if (_gogToGridMap != null)
                foreach (IGog gog in _gogToGridMap.Keys)
                    gog.PropertyChanged -= OnGogCollapsedChanged;
            if (_groupToCollapsedMap != null)
                foreach (IColumnGroup group in _groupToCollapsedMap.Keys)
                    group.PropertyChanged -= OnColumnGroupCollapsedChanged;
            if (_rowToHiddenMap != null)
                foreach (IRow row in _rowToHiddenMap.Keys)
                    row.PropertyChanged -= OnRowHiddenChanged;

            // Removes every generated element, including the outer border overlay; all nested
            // grids and cells go with their parents.
            _colHeadersAndBodyGrid.Children.Clear();
            _colHeadersAndBodyGrid.ColumnDefinitions.Clear();
            _colHeadersAndBodyGrid.RowDefinitions.Clear();

            // Null maps mean no table is built. They stay null if UpdateRowsAndColumns returns
            // early because a source is missing.
            _gogToGridMap = null;
            _gogToGroupMap = null;
            _gogToColumnDefinitionMap = null;
            _groupToGridMap = null;
            _groupToGroupCellsGridMap = null;
            _groupToHeaderElementMap = null;
            _groupToColsMap = null;
            _groupToCollapsedMap = null;
            _groupToColumnDefinitionMap = null;
            _colToGridMap = null;
            _colToHeaderElementMap = null;
            _rowToHiddenMap = null;
            _rowToRowDefinitionsMap = null;
        }


        /// <summary>
        /// Update all UI for the table
        /// </summary>
        private void UpdateRowsAndColumns()
        {
            // Every change to Rows, Columns, Groups or Gogs rebuilds the whole table from nothing.
            // The PropertyChanged handlers on the old gogs, groups and rows are detached first.
            this.ResetUI();

            // Because each of the four setters rebuilds on its own, the table stays empty until
            // the last of them is non-null.
            if (this.Gogs == null || this.Groups == null || this.Columns == null || this.Rows == null)
                return;

            _gogToGridMap = new Dictionary<IGog, Grid>();
            _gogToGroupMap = new Dictionary<IGog, List<IColumnGroup>>();
            _gogToColumnDefinitionMap = new Dictionary<IGog, ColumnDefinition>();
            _groupToGridMap = new Dictionary<IColumnGroup, Grid>();
            _groupToGroupCellsGridMap = new Dictionary<IColumnGroup, Grid>();
            _groupToHeaderElementMap = new Dictionary<IColumnGroup, FrameworkElement>();
            _groupToColsMap = new Dictionary<IColumnGroup, List<IColumn>>();
            _groupToCollapsedMap = new Dictionary<IColumnGroup, bool>();
            _groupToColumnDefinitionMap = new Dictionary<IColumnGroup, ColumnDefinition>();
            _colToGridMap = new Dictionary<IColumn, Grid>();
            _colToHeaderElementMap = new Dictionary<IColumn, FrameworkElement>();
            _rowToHiddenMap = new Dictionary<IRow, bool>();
            _rowToRowDefinitionsMap = new Dictionary<IRow, List<RowDefinition>>();

            // The order matters: the first two calls fill _groupToColsMap and _gogToGroupMap,
            // which the grid builders read. CreateGridsForGogsAndGroups fills the grid maps that
            // the column, group-cells and header steps look up. CreateCells needs the column and
            // group-cells grids.
            this.AddColumnsToColumnGroups();
            this.AddGroupsToGogs();
            this.CreateGridsForGogsAndGroups();
            this.CreateGridsForColumns();
            this.CreateGroupCellsGrids();
            this.CreateHeaders();
            this.CreateCells();
            this.CreateOuterBorder();

            // Group widths are computed across the whole table but applied as star widths inside
            // each gog's grid, so they only weigh against groups of the same gog.
            Dictionary<IColumnGroup, double> columnGroupWidthMap = CalcColumnGroupWidths();
            foreach (IColumnGroup colGroup in columnGroupWidthMap.Keys)
            {
                _groupToColumnDefinitionMap[colGroup].Width = new GridLength(columnGroupWidthMap[colGroup], GridUnitType.Star);
            }
            // Star widths share the outer grid in proportion to each gog's column count. MinWidth
            // 54 keeps a collapsed gog, weight 3, from shrinking below 54 pixels.
            Dictionary<IGog, double> gogWidthMap = CalcGogWidths();
            foreach (IGog gog in gogWidthMap.Keys)
            {
                _gogToColumnDefinitionMap[gog].Width = new GridLength(gogWidthMap[gog], GridUnitType.Star);
                _gogToColumnDefinitionMap[gog].MinWidth = 54;
            }
        }

        /// <summary>
        /// Helper for layout
        /// </summary>
        private void AddColumnsToColumnGroups()
        {
            // One enumerator is shared across all groups, so columns are handed out in order. With
            // groups of ColumnCount 2 and 3 and columns c1..c5, the first group gets c1,c2 and the
            // second c3,c4,c5.
            IEnumerator<Zenrovio.Inspire.FittingViews.WPF.IColumn> cols = this.Columns.GetEnumerator();
            foreach (IColumnGroup group in this.Groups)
            {
                List<IColumn> groupCols = new List<IColumn>();

                // If the columns run out, the remaining groups get short or empty lists. Columns
                // left after the last group are never placed.
                for (int i = 0; i < group.ColumnCount; i++)
                {
                    if (cols.MoveNext())
                    {
                        IColumn col = cols.Current;
                        groupCols.Add(col);
                    }
                }

                // Every group gets an entry, even an empty list, so later lookups by group do not
                // fail here.
                _groupToColsMap.Add(group, groupCols);
            }

            cols.Dispose();
        }

        /// <summary>
        /// Helper for layout
        /// </summary>
        private void AddGroupsToGogs()
        {
            // Groups are handed out to gogs in order by GroupCount, just as columns are to groups.
            // A group claimed by no gog gets no grid, and the later steps that look up every group
            // in _groupToGridMap would throw for it.
            IEnumerator<IColumnGroup> groups = this.Groups.GetEnumerator();
            foreach (IGog gog in this.Gogs)
            {
                List<IColumnGroup> gogGroups = new List<IColumnGroup>();

                for (int i = 0; i < gog.GroupCount; i++)
                {
                    if (groups.MoveNext())
                    {
                        IColumnGroup group = groups.Current;
                        gogGroups.Add(group);
                    }
                }

                _gogToGroupMap.Add(gog, gogGroups);
            }

            groups.Dispose();
        }

        /// <summary>
        /// Helper for layout
        /// </summary>
        private void CreateOuterBorder()
        {
            // Overlay grid whose second row carries the rounded outer border. The first row
            // matches the gog header height, so the border frames only the body and column header
            // area.
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(this.GogHeaderHeight, GridUnitType.Pixel) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // ZIndex 2 draws the border above the cells and headers in the same grid.
            Panel.SetZIndex(grid, 2);
            // Grid limits a span to the columns that exist, so 100 covers every gog column as long
            // as there are no more than 100 gogs.
            Grid.SetColumnSpan(grid, 100);


            Border outerBorder = new Border()
            {
                CornerRadius = BorderCornerRadius,
                BorderBrush = new SolidColorBrush(Colors.LightGray),
                BorderThickness = new Thickness(1),
                SnapsToDevicePixels = true,
            };
            Grid.SetRow(outerBorder, 1);
            grid.Children.Add(outerBorder);

            _colHeadersAndBodyGrid.Children.Add(grid);
        }

        /// <summary>
        /// Helper for layout
        /// </summary>
        private void CreateGridsForGogsAndGroups()
        {
            int count = 0;
            foreach (IGog gog in this.Gogs)
            {
                // Initial 1* width; UpdateRowsAndColumns replaces it with the value from
                // CalcGogWidths after the build.
                ColumnDefinition gogColDef = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                _colHeadersAndBodyGrid.ColumnDefinitions.Add(gogColDef);

                Grid gogGrid = new Grid(); // The headers grid for it, plus a grid for each group, holding cells for that group
                _colHeadersAndBodyGrid.Children.Add(gogGrid);
                Grid.SetColumn(gogGrid, count);

                // Every gog after the first gets a one-pixel left edge line in its body row, which
                // separates it from the gog to its left.
                if (count > 0)
                {
                    Border gogDivider = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.LightGray),
                        BorderThickness = new Thickness(1, 0, 0, 0),
                        SnapsToDevicePixels = true,
                    };
                    Grid.SetRow(gogDivider, 1);
                    Grid.SetRowSpan(gogDivider, 2);
                    Panel.SetZIndex(gogDivider, 2);
                    gogGrid.Children.Add(gogDivider);
                }

                _gogToGridMap.Add(gog, gogGrid);
                _gogToColumnDefinitionMap.Add(gog, gogColDef);
                // Detached again in ResetUI through the keys of _gogToGridMap.
                gog.PropertyChanged += OnGogCollapsedChanged;


                // Row 0 holds the gog header; row 1 holds the group grids.
                gogGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(this.GogHeaderHeight, GridUnitType.Pixel) });
                gogGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });


                int gCount = 0;
                foreach (IColumnGroup group in _gogToGroupMap[gog])
                {
                    // Placeholder 1* width; CalcColumnGroupWidths sets the real value after the
                    // build.
                    ColumnDefinition gColDef = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                    gogGrid.ColumnDefinitions.Add(gColDef);

                    Grid groupGrid = new Grid(); // Contains the headers for the cols in the group, plus a grid for each col.
                    gogGrid.Children.Add(groupGrid);
                    Grid.SetColumn(groupGrid, gCount);
                    Grid.SetRow(groupGrid, 1);

                    _groupToGridMap.Add(group, groupGrid);
                    _groupToColumnDefinitionMap.Add(group, gColDef);
                    // Snapshot of the collapsed state. The build steps use it to choose between
                    // the column grids and the group-cells grid.
                    _groupToCollapsedMap.Add(group, group.Collapsed);
                    group.PropertyChanged += OnColumnGroupCollapsedChanged;

                    // Row 0 of a group grid holds either the column headers or the group header;
                    // row 1 holds the cell grids.
                    groupGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(this.ColumnHeaderHeight, GridUnitType.Pixel) });
                    groupGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    // One equal star column per column of the group; the column grids and headers
                    // are placed by index into these.
                    foreach (IColumn col in _groupToColsMap[group]) // Defines a grid per column too
                    {
                        groupGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    }
                    gCount++;
                }
                count++;
            }
        }


        /// <summary>
        /// Helper
        /// </summary>
        private void CreateGridsForColumns()
        {
            foreach (IColumnGroup group in this.Groups)
            {
                Grid groupGrid = _groupToGridMap[group];
                List<IColumn> cols = _groupToColsMap[group];
                int count = 0;
                foreach (IColumn col in cols)
                {
                    // A column grid is visible only while its group is expanded, the exact
                    // opposite of the group-cells grid, so only one of them shows in the body row.
                    Grid colGrid = new Grid() {
                        Visibility = _groupToCollapsedMap[group] ? Visibility.Collapsed : Visibility.Visible,
                    };
                    Grid.SetColumn(colGrid, count);
                    Grid.SetRow(colGrid, 1);
                    groupGrid.Children.Add(colGrid);

                    _colToGridMap.Add(col, colGrid);
                    
                    count++;
                }
            }
        }


        /// <summary>
        /// Helper
        /// </summary>
        private void CreateGroupCellsGrids()
        {
            foreach (IColumnGroup group in this.Groups)
            {
                Grid groupGrid = _groupToGridMap[group];
                List<IColumn> cols = _groupToColsMap[group];
                Grid groupCellsGrid = new Grid()
                {
                    Visibility = _groupToCollapsedMap[group] ? Visibility.Visible : Visibility.Collapsed,
                };
                // Spans every column of the group. Grid rejects a span below 1, so every group
                // must receive at least one column.
                Grid.SetColumnSpan(groupCellsGrid, cols.Count);
                Grid.SetRow(groupCellsGrid, 1);
                groupGrid.Children.Add(groupCellsGrid);

                _groupToGroupCellsGridMap.Add(group, groupCellsGrid);
            }
        }


        /// <summary>
        /// Helper
        /// </summary>
        private void CreateHeaders()
        {
            foreach (IGog gog in this.Gogs)
            {
                Grid gogGrid = _gogToGridMap[gog];

                // One header per gog in row 0. It spans 1000 columns, which Grid limits to all of
                // the gog's group columns.
                ContentControl gogHeader = new ContentControl()
                {
                    Content = gog,
                    Style = GogHeaderStyle,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Visibility = Visibility.Visible,
                };
                Grid.SetRow(gogHeader, 0);
                Grid.SetColumnSpan(gogHeader, 1000);
                gogGrid.Children.Add(gogHeader);

                foreach (IColumnGroup group in _gogToGroupMap[gog])
                {
                    Grid groupGrid = _groupToGridMap[group];

                    // Group header and column headers share row 0 with opposite visibility:
                    // collapsed groups show their single header, expanded groups show one header
                    // per column.
                    ContentControl groupHeader = new ContentControl()
                    {
                        Content = group,
                        Style = GroupHeaderStyle,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Visibility = _groupToCollapsedMap[group] ? Visibility.Visible : Visibility.Collapsed,
                    };
                    Grid.SetRow(groupHeader, 0);
                    // The span uses the group's ColumnCount rather than the number of columns it
                    // actually received.
                    Grid.SetColumnSpan(groupHeader, group.ColumnCount);

                    groupGrid.Children.Add(groupHeader);

                    _groupToHeaderElementMap.Add(group, groupHeader);

                    List<IColumn> cols = _groupToColsMap[group];
                    int count = 0;
                    foreach (IColumn col in cols)
                    {
                        ContentControl header = new ContentControl()
                        {
                            Content = col,
                            Style = ColumnHeaderStyle,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            Visibility = _groupToCollapsedMap[group] ? Visibility.Collapsed : Visibility.Visible,
                        };
                        Grid.SetRow(header, 0);
                        Grid.SetColumn(header, count);

                        groupGrid.Children.Add(header);
                        // Kept so OnColumnGroupCollapsedChanged can toggle each column header
                        // together with its column grid.
                        _colToHeaderElementMap.Add(col, header);
                        
                        count++;
                    }
                }
            }
        }


        /// <summary>
        /// Helper
        /// </summary>
        private void CreateCells()
        {
            // The row's position in Rows becomes its Grid.Row in every group-cells and column
            // grid, so the grids stay aligned only if every row supplies one group cell per group
            // and one cell per column.
            int count = 0;
            foreach (IRow row in this.Rows)
            {
                // Both sequences are consumed in table order: GroupCells once per group, and Cells
                // once per column across all groups in turn.
                System.Collections.IEnumerator rowEnum = row.Cells.GetEnumerator();
                System.Collections.IEnumerator groupEnum = row.GroupCells.GetEnumerator();

                List<RowDefinition> defs = new List<RowDefinition>();

                // Example: with groups of 3 and 2 columns, a row uses group cell 1, then cells
                // 1-3, then group cell 2, then cells 4-5, and records 7 RowDefinitions.
                foreach (IColumnGroup group in this.Groups) {

                    // Group cells
                    if (groupEnum.MoveNext())
                    {
                        object dc = groupEnum.Current;
                        Grid groupCellsGrid = _groupToGroupCellsGridMap[group];

                        // A hidden row keeps its definition at 0* height, so it can be shown again
                        // by changing the height without rebuilding.
                        RowDefinition colDef = new RowDefinition()
                        {
                            Height = new GridLength(row.Hidden ? 0 : 1, GridUnitType.Star)
                        };
                        defs.Add(colDef);
                        groupCellsGrid.RowDefinitions.Add(colDef);

                        ContentControl cellCC = new ContentControl()
                        {
                            Content = dc,
                            Style = GroupCellStyle,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                        };
                        Grid.SetRow(cellCC, count);
                        groupCellsGrid.Children.Add(cellCC);


                        // A one-pixel top border on each cell draws the line between rows. ZIndex
                        // 2 keeps it above the cell content.
                        Border cellBorder = new Border()
                        {
                            BorderBrush = new SolidColorBrush(Colors.LightGray),
                            BorderThickness = new Thickness(0, 1, 0, 0),
                            SnapsToDevicePixels = true,
                        };
                        Grid.SetRow(cellBorder, count);
                        Panel.SetZIndex(cellBorder, 2);

                        groupCellsGrid.Children.Add(cellBorder);
                    }

                    // Col cells
                    foreach (IColumn col in _groupToColsMap[group])
                    {
                        // Cells
                        if (rowEnum.MoveNext())
                        {
                            object dc = rowEnum.Current;
                            // Every cell of this row in this column goes into the same column
                            // grid, one grid row per table row.
                            Grid colGrid = _colToGridMap[col];

                            RowDefinition colDef = new RowDefinition()
                            {
                                Height = new GridLength(row.Hidden ? 0 : 1, GridUnitType.Star)
                            };
                            defs.Add(colDef);
                            colGrid.RowDefinitions.Add(colDef);

                            ContentControl cellCC = new ContentControl()
                            {
                                Content = dc,
                                Style = CellStyle,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                VerticalAlignment = VerticalAlignment.Stretch,
                            };
                            Grid.SetRow(cellCC, count);
                            colGrid.Children.Add(cellCC);


                            Border cellBorder = new Border()
                            {
                                BorderBrush = new SolidColorBrush(Colors.LightGray),
                                BorderThickness = new Thickness(0, 1, 0, 0),
                                SnapsToDevicePixels = true,
                            };
                            Grid.SetRow(cellBorder, count);
                            Panel.SetZIndex(cellBorder, 2);

                            colGrid.Children.Add(cellBorder);
                        }
                    }
                }
                // Snapshot and subscription for animating later Hidden changes. ResetUI detaches
                // them through the keys of _rowToHiddenMap.
                _rowToHiddenMap.Add(row, row.Hidden);
                _rowToRowDefinitionsMap.Add(row, defs);
                row.PropertyChanged += OnRowHiddenChanged;

                count++;
            }
        }

        /// <summary>
        /// Updates the UpDown button to the correct position around the highlighted cell(s)
        /// </summary>
        private void CalculateOutermostSelectedElementEdges()
        {
            // The up-down control and its parts come from the XAML and its template and may not
            // exist yet, for example on a size change before loading, in which case nothing is
            // placed.
            if ((_upDownControl == null) || (_upDownControl.IncrementControl == null) || (_upDownControl.DecrementControl == null))
            {
                return;
            }

            IEnumerable<Object> selectedDataContext = SelectedCellsForUpDownButton;


            // NaN means no visible selected cell has been found yet; the first match sets all four
            // coordinates.
            Point ptLeftMostInnerEdge = new Point(Double.NaN, Double.NaN);
            Point ptRightMostInnerEdge = new Point(Double.NaN, Double.NaN);

            if (selectedDataContext != null)
            {
                foreach (Object dataContext in selectedDataContext)
                {
                    FrameworkElement element = GetCellElementFromDC(dataContext);
                    // Selected items with no visible cell, such as cells in a collapsed group, do
                    // not widen the box.
                    if (element != null && element.Visibility == Visibility.Visible)
                    {
                        // Corners are transformed into _outerGrid coordinates, so cells from
                        // different gogs and groups share one coordinate space for the min/max
                        // box.
                        GeneralTransform xform = element.TransformToAncestor(_outerGrid);
                        Point ptTopLeftInLoc = xform.Transform(new Point(0, 0));
                        Point ptBottomRightInLoc = xform.Transform(new Point(element.ActualWidth, element.ActualHeight));

                        if(Double.IsNaN(ptLeftMostInnerEdge.X) || ptTopLeftInLoc.X < ptLeftMostInnerEdge.X)
                        {
                            ptLeftMostInnerEdge.X = ptTopLeftInLoc.X;
                        }

                        if(Double.IsNaN(ptLeftMostInnerEdge.Y) || ptTopLeftInLoc.Y < ptLeftMostInnerEdge.Y)
                        {
                            ptLeftMostInnerEdge.Y = ptTopLeftInLoc.Y;
                        }

                        if(Double.IsNaN(ptRightMostInnerEdge.X) || ptBottomRightInLoc.X > ptRightMostInnerEdge.X)
                        {
                            ptRightMostInnerEdge.X = ptBottomRightInLoc.X;
                        }

                        if(Double.IsNaN(ptRightMostInnerEdge.Y) || ptBottomRightInLoc.Y > ptRightMostInnerEdge.Y)
                        {
                            ptRightMostInnerEdge.Y = ptBottomRightInLoc.Y;
                        }
                    }
                }
            }


            // Example: cells at (100,50)-(140,80) and (140,50)-(180,80) give a box from (100,50)
            // to (180,80). Increment top is 24, decrement top is 80, width is 79, and the middle
            // rectangle is 80 by 30.
            if(!Double.IsNaN(ptLeftMostInnerEdge.X))
            {
                // One pixel is taken off the width, and the result is floored at 0 for a selection
                // narrower than one pixel.
                double width = Math.Max(0, ptRightMostInnerEdge.X - ptLeftMostInnerEdge.X - 1);

                FrameworkElement incrementElement = _upDownControl.IncrementControl;
                incrementElement.Visibility = Visibility.Visible;
                incrementElement.Width = width;
                Canvas.SetLeft(incrementElement, ptLeftMostInnerEdge.X);
                // The increment control is placed above the box and the decrement control at its
                // bottom edge, both starting at the left edge.
                Canvas.SetTop(incrementElement, (ptLeftMostInnerEdge.Y - _updownButtonHeight) + UpDownVerticalIndentationMargin);

                FrameworkElement decrementElement = _upDownControl.DecrementControl;
                decrementElement.Visibility = Visibility.Visible;
                decrementElement.Width = width;
                Canvas.SetLeft(decrementElement, ptLeftMostInnerEdge.X);
                Canvas.SetTop(decrementElement, ptRightMostInnerEdge.Y - UpDownVerticalIndentationMargin);

                // Narrow selections use their full width; from 50 pixels upward the value is fixed
                // at 36. A width of 40 gives 40, and 120 gives 36.
                if (width < 50)
                {
                    this.UpDownButtonWidth = width;
                }
                else
                {
                    this.UpDownButtonWidth = 36;
                }

                // The middle rectangle covers the selection box exactly; its mouse-down handler
                // passes clicks through to the cell underneath.
                var middleRect = _upDownControl.GetChildElement("PART_MiddleRectangle");
                Canvas.SetLeft(middleRect, ptLeftMostInnerEdge.X);
                Canvas.SetTop(middleRect, ptLeftMostInnerEdge.Y);
                middleRect.Width = ptRightMostInnerEdge.X - ptLeftMostInnerEdge.X;
                middleRect.Height = ptRightMostInnerEdge.Y - ptLeftMostInnerEdge.Y;
                middleRect.Visibility = Visibility.Visible;
            }
            else
            {
                // No visible selected cell: all three parts are collapsed.
                _upDownControl.IncrementControl.Visibility = Visibility.Collapsed;
                _upDownControl.DecrementControl.Visibility = Visibility.Collapsed;
                _upDownControl.GetChildElement("PART_MiddleRectangle").Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Calls CalculateOutermostSelectedElementEdges after the view updates.
        /// </summary>
        private void CalculateOutermostSelectedElementEdgesOnDelay()
        {
            // Loaded priority is lower than Render, so the queued call runs after pending layout
            // and rendering, when the cells have their new sizes and positions.
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                this.CalculateOutermostSelectedElementEdges();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Helper
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        private FrameworkElement GetSelectableObjectElementAtCoordinates(Point pt)
        {
            // Searches each group's group-cells grid first, then its column grids, and returns the
            // first match. A point exactly on the edge shared by two cells goes to the one found
            // first.
            if(this.Groups != null)
            {
                foreach (IColumnGroup columnGroup in this.Groups)
                {
                    foreach (object child in _groupToGroupCellsGridMap[columnGroup].Children)
                    {
                        ContentControl contentControl = child as ContentControl;
                        // Only the ContentControl cells are tested; the Border row dividers in the
                        // same grids are skipped.
                        if ((contentControl != null) && (contentControl.IsVisible))
                        {
                            GeneralTransform xform = contentControl.TransformToAncestor(this);
                            Point ptTopLeftInLoc = xform.Transform(new Point(0, 0));
                            Point ptBottomRightInLoc = xform.Transform(new Point(contentControl.ActualWidth, contentControl.ActualHeight));

                            // Bounds are in this control's coordinates, the same space as the
                            // mouse point from e.GetPosition(this), and the edges count as inside.
                            if (pt.X >= ptTopLeftInLoc.X && pt.X <= ptBottomRightInLoc.X &&
                                pt.Y >= ptTopLeftInLoc.Y && pt.Y <= ptBottomRightInLoc.Y)
                            {
                                // The hit cell counts only if it contains a FrameworkElement that
                                // LassoTracker marks as selectable; otherwise the search moves on
                                // to the next cell.
                                DependencyObject it = WPFUtilities.FindVisualDescendant(contentControl, depObj => LassoTracker.GetSelectableObject(depObj) != null && depObj is FrameworkElement);
                                if (null != it)
                                    return (it as FrameworkElement);
                            }
                        }
                    }
                    foreach (IColumn column in _groupToColsMap[columnGroup])
                    {
                        foreach (UIElement child in _colToGridMap[column].Children)
                        {
                            ContentControl contentControl = child as ContentControl;
                            if ((contentControl != null) && (contentControl.IsVisible))
                            {
                                GeneralTransform xform = contentControl.TransformToAncestor(this);
                                Point ptTopLeftInLoc = xform.Transform(new Point(0, 0));
                                Point ptBottomRightInLoc = xform.Transform(new Point(contentControl.ActualWidth, contentControl.ActualHeight));

                                if (pt.X >= ptTopLeftInLoc.X && pt.X <= ptBottomRightInLoc.X &&
                                    pt.Y >= ptTopLeftInLoc.Y && pt.Y <= ptBottomRightInLoc.Y)
                                {
                                    DependencyObject it = WPFUtilities.FindVisualDescendant(contentControl, depObj => LassoTracker.GetSelectableObject(depObj) != null && depObj is FrameworkElement);
                                    if (null != it)
                                        return (it as FrameworkElement);
                                }
                            }
                        }
                    }
                }
            }
            

            return null;
        }



        public double UpDownButtonWidth
        {
            get { return (double)GetValue(UpDownButtonWidthProperty); }
            set { SetValue(UpDownButtonWidthProperty, value); }
        }
        /// <summary>
        /// Set by CalculateOutermostSelectedElementEdges. It keeps the default 0 until the first
        /// selection has been positioned.
        /// </summary>
        public static readonly DependencyProperty UpDownButtonWidthProperty =
            DependencyProperty.Register("UpDownButtonWidth", typeof(double), typeof(FineTuningTableControl));



        /// <summary>
        /// Helper
        /// </summary>
        /// <param name="dc"></param>
        /// <returns>Null if the element cannot be found</returns>
        private FrameworkElement GetCellElementFromDC(object dc)
        {
            // Content and dc are both typed object, so == compares references. The same instance
            // that was placed in the cell must be passed, and a boxed value never matches.
            if(this.Groups != null)
            {
                foreach (IColumnGroup group in this.Groups)
                {
                    foreach (object child in _groupToGroupCellsGridMap[group].Children)
                    {
                        if (child is ContentControl)
                        {
                            ContentControl cc = (ContentControl)child;
                            if (cc.Content == dc && cc.IsVisible)
                            {
                                return cc;
                            }
                        }
                    }

                    foreach (IColumn col in _groupToColsMap[group])
                    {
                        foreach (UIElement child in _colToGridMap[col].Children)
                        {
                            if (child is ContentControl)
                            {
                                ContentControl cc = (ContentControl)child;
                                if (cc.Content == dc && cc.IsVisible)
                                {
                                    return cc;
                                }
                            }
                        }
                    }
                }
            }
            

            return null;
        }


        /// <summary>
        /// Helper, calculates the best column widths to use for the given number of columns
        /// </summary>
        /// <returns></returns>
        private Dictionary<IColumnGroup, double> CalcColumnGroupWidths()
        {
            // Star weights per group. Expanded groups keep shares proportional to their columns,
            // and each collapsed group gets the same weight, capped in two ways. When any group is
            // collapsed, all the weights together add up to the total column count.
            double numberOfColumnGroups = this.Groups.Count();
            double numberOfCols = _groupToColsMap.Sum((kv) => kv.Value.Count);
            double groupColSpanAssumingOnlyExpandedGroups = numberOfCols / numberOfColumnGroups; 
            double numberOfCollapsedGroups = _groupToCollapsedMap.Sum((kv) => kv.Value ? 1 : 0);


            // Counts split by the cached state: columns and groups that are collapsed versus
            // expanded.
            double collapsedCols = _groupToColsMap.Sum((kv) => _groupToCollapsedMap[kv.Key] ? kv.Value.Count : 0);
            double expandedGroupCount = _groupToCollapsedMap.Sum((kv) => kv.Value ? 0 : 1);
            double expandedCols = _groupToColsMap.Sum((kv) => _groupToCollapsedMap[kv.Key] ? 0 : kv.Value.Count);

            // Average columns per collapsed group, the starting weight for each collapsed group.
            // With no collapsed groups this is 0/0, which gives NaN, but then no group uses it.
            double maxGroupLengthForSingleGroup = collapsedCols / numberOfCollapsedGroups;

            Dictionary<IColumnGroup, double> groupWidths = new Dictionary<IColumnGroup, double>();
            
            foreach (IColumnGroup colGroup in this.Groups)
            {
                if (!_groupToCollapsedMap[colGroup])
                {
                    // Expanded groups hold their fraction of all expanded columns for now; -1
                    // marks a collapsed group. Both are resolved in the final loop.
                    groupWidths.Add(colGroup, _groupToColsMap[colGroup].Count / expandedCols);
                }
                else
                {
                    groupWidths.Add(colGroup, -1);
                }
            }


            Dictionary<IColumnGroup, double> result = new Dictionary<IColumnGroup, double>();

            // Total weight handed to expanded groups; it starts as one unit per expanded column.
            double logicalTotalWidth = expandedCols;

            // First cap: a collapsed group may not be weighted more than the average columns per
            // group overall. The excess across all collapsed groups is given to the expanded
            // groups.
            if(maxGroupLengthForSingleGroup > groupColSpanAssumingOnlyExpandedGroups)
            {
                double sizeNeeded = (maxGroupLengthForSingleGroup - groupColSpanAssumingOnlyExpandedGroups) * numberOfCollapsedGroups;
                logicalTotalWidth += sizeNeeded;
                maxGroupLengthForSingleGroup = groupColSpanAssumingOnlyExpandedGroups;
            }

            // Second cap: a collapsed group is held to 2.5 times the width of one expanded column,
            // but only while some group is expanded.
            const double maxGroupLengthScale = 2.5;
            if(expandedGroupCount > 0 && maxGroupLengthForSingleGroup > maxGroupLengthScale)
            {
                // g is the width per expanded column if every collapsed group took 2.5 columns,
                // because expandedCols*g + 2.5*g*numberOfCollapsedGroups equals the total column
                // count.
                double g = numberOfCols / (expandedCols + maxGroupLengthScale * numberOfCollapsedGroups);

                // Applied only if it widens expanded columns beyond their current share. Example:
                // 8 expanded columns and one collapsed group of 4 give g = 12/10.5 ≈ 1.143 > 1, so
                // the collapsed group gets about 2.857 and the expanded group about 9.143, which
                // sums to 12.
                if(g > logicalTotalWidth / expandedCols)
                {
                    double scaledMaxGroupLengthForSingleGroup = g * maxGroupLengthScale;

                    double sizeNeeded = (maxGroupLengthForSingleGroup - scaledMaxGroupLengthForSingleGroup) * numberOfCollapsedGroups;
                    logicalTotalWidth += sizeNeeded;
                    maxGroupLengthForSingleGroup = scaledMaxGroupLengthForSingleGroup;
                }
            }

            // Collapsed groups take the capped weight; expanded groups scale their fraction by the
            // adjusted total.
            foreach (var kv in groupWidths)
            {
                if (kv.Value == -1)
                {
                    result.Add(kv.Key, maxGroupLengthForSingleGroup);
                }
                else
                {
                    result.Add(kv.Key, kv.Value * logicalTotalWidth);
                }
            }
            return result;
        }


        /// <summary>
        /// Helper, calculates the best gog widths to use. Calculation based on the number of groups in each gog.
        /// </summary>
        /// <returns></returns>
        private Dictionary<IGog, double> CalcGogWidths()
        {
            Dictionary<IGog, double> result = new Dictionary<IGog, double>();

            foreach (IGog gog in this.Gogs)
            {
                // A collapsed gog gets weight 3; an expanded one gets the number of columns in its
                // groups, for example 7 for groups of 3 and 4 columns. In this file, a gog's
                // Collapsed flag changes only this width share.
                if (gog.Collapsed)
                {
                    result.Add(gog, 3);
                }
                else
                {
                    List<IColumnGroup> groups = _gogToGroupMap[gog];
                    int count = 0;
                    foreach (IColumnGroup group in groups)
                    {
                        List<IColumn> cols = _groupToColsMap[group];
                        count += cols.Count;
                    }
                    result.Add(gog, count);
                }
            }

            return result;
        }



        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnRowHiddenChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other property changes on the row are ignored.
            if (args.PropertyName != "Hidden")
                return;

            if (sender is IRow)
            {
                IRow row = (IRow)sender;
                bool hidden = row.Hidden;

                // Compared with the cached state, so repeated notifications with the same value
                // start no animation.
                if (_rowToHiddenMap[row] != hidden)
                {
                    foreach (RowDefinition rowDef in _rowToRowDefinitionsMap[row])
                    {
                        // Each RowDefinition gets its own animation instance, and each completion
                        // repositions the up-down controls because the cells have moved.
                        ObjectAnimationUsingKeyFrames anim = hidden ? TableControlAnimations.GetHideRowAnimation() : TableControlAnimations.GetShowRowAnimation();
                        anim.Completed += OnAnimateComplete;
                        rowDef.BeginAnimation(RowDefinition.HeightProperty, anim);
                        // The base Height is also set to the final 0* or 1*, so the value stored
                        // on the definition reflects the new state regardless of the animation.
                        rowDef.Height = new GridLength(hidden ? 0 : 1, GridUnitType.Star);
                    }
                    _rowToHiddenMap[row] = hidden;
                }
            }
        }

        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnGogCollapsedChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Collapsed")
                return;

            if (sender is IGog)
            {
                // Any gog's change recalculates and animates every gog, since star widths only
                // mean something relative to each other.
                Dictionary<IGog, double> gogWidths = CalcGogWidths();
                foreach (IGog gog in gogWidths.Keys)
                {
                    ColumnDefinition colDef = _gogToColumnDefinitionMap[gog];
                    // While an earlier width animation is running, this reads its current animated
                    // value, so a new animation starts from where the old one is.
                    double startingWidth = colDef.Width.Value;
                    double endingWidth = gogWidths[gog];
                    colDef.Width = new GridLength(endingWidth, GridUnitType.Star);

                    ObjectAnimationUsingKeyFrames anim = TableControlAnimations.GetColumnWidthChangeAnimation(startingWidth, endingWidth);
                    anim.Completed += OnAnimateComplete;
                    colDef.BeginAnimation(ColumnDefinition.WidthProperty, anim);
                }
            }
        }


        
        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnColumnGroupCollapsedChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Collapsed")
                return;

            if (sender is IColumnGroup)
            {
                IColumnGroup colGroup = (IColumnGroup)sender;
                // The cache must change first: both the visibility choices below and
                // CalcColumnGroupWidths read _groupToCollapsedMap.
                _groupToCollapsedMap[colGroup] = colGroup.Collapsed;

                Grid colGroupCellsGrid = _groupToGroupCellsGridMap[colGroup];
                // Collapsed shows the group-cells grid and the group header; expanded shows the
                // column grids and their headers. Both sides are set every time, so they stay
                // mutually exclusive.
                colGroupCellsGrid.Visibility = colGroup.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                _groupToHeaderElementMap[colGroup].Visibility = colGroupCellsGrid.Visibility;

                // The fade uses the collapsed flag for the group-cells grid and its inverse for
                // the column grids, so one side fades in as the other fades out.
                colGroupCellsGrid.BeginAnimation(Grid.OpacityProperty, TableControlAnimations.GetOpacityAnimation(colGroup.Collapsed));

                foreach (IColumn col in _groupToColsMap[colGroup])
                {
                    Grid colGrid = _colToGridMap[col];
                    colGrid.Visibility = colGroup.Collapsed ? Visibility.Collapsed : Visibility.Visible;
                    _colToHeaderElementMap[col].Visibility = colGrid.Visibility;

                    colGrid.BeginAnimation(Grid.OpacityProperty, TableControlAnimations.GetOpacityAnimation(!colGroup.Collapsed));
                }

                // Collapsing one group changes the shared caps in CalcColumnGroupWidths, so every
                // group's width is recalculated and animated.
                Dictionary<IColumnGroup, double> groupWidths = CalcColumnGroupWidths();
                foreach (IColumnGroup group in groupWidths.Keys)
                {
                    ColumnDefinition colDef = _groupToColumnDefinitionMap[group];
                    double startingWidth = colDef.Width.Value;
                    double endingWidth = groupWidths[group];
                    colDef.Width = new GridLength(endingWidth, GridUnitType.Star);

                    ObjectAnimationUsingKeyFrames anim = TableControlAnimations.GetColumnWidthChangeAnimation(startingWidth, endingWidth);
                    anim.Completed += OnAnimateComplete;
                    colDef.BeginAnimation(ColumnDefinition.WidthProperty, anim);
                }
            }
        }


        /// <summary>
        /// Call this whenever a layout animation completes, to update things.
        /// Specifically the upDown button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAnimateComplete(object sender, EventArgs e)
        {
            // Layout animations move cells, so the overlay is placed again once the new positions
            // are settled.
            CalculateOutermostSelectedElementEdgesOnDelay();
        }

        #endregion

        #region Event Handling Code

        private void _upDownControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover is forwarded to the enclosing FineTuningTablesView if one is found up the
            // visual tree; otherwise it is ignored.
            FineTuningTablesView parentView = WPFUtilities.FindVisualAncestorByType<FineTuningTablesView>(sender as FrameworkElement);
            if (parentView != null)
            {
                parentView.OnUpDownControl_MouseEnter();
            }
        }

        private void _upDownControl_MouseLeave(object sender, MouseEventArgs e)
        {
            FineTuningTablesView parentView = WPFUtilities.FindVisualAncestorByType<FineTuningTablesView>(sender as FrameworkElement);
            if (parentView != null)
            {
                parentView.OnUpDownControl_MouseLeave();
            }
        }

        private void PART_MiddleRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The middle rectangle lies over the selected cells, so the click is hit-tested
            // against this table's own cells and forwarded to the lasso tracker as a mouse-down on
            // the selectable element beneath.
            Point ptMouse = e.GetPosition(this);
            FrameworkElement elementUnderMouse = GetSelectableObjectElementAtCoordinates(ptMouse);
            LassoTracker.TrackingInfo ti = LassoTracker.GetParentTrackingInfo(elementUnderMouse);
            if (ti != null)
            {
                ti.OnMouseDown(elementUnderMouse, ptMouse);
            }
        }

        private void UpDown_Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops mouse-downs on the up-down canvas from bubbling
            // further up to ancestor handlers.
            e.Handled = true;
        }

        #endregion
    }
}
