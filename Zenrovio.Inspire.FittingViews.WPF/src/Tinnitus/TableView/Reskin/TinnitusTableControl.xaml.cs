/*
 * Builds a table of nested WPF Grids from four flat sequences: Gogs, each owning the next
 * GroupCount groups, which each own the next ColumnCount columns, plus Rows whose Cells and
 * GroupCells fill those columns in the same order. Assigning any of the four sequences tears down
 * and rebuilds the whole element tree. The rebuild records in dictionaries which grid, header and
 * row definition belongs to each item, and subscribes to each item's PropertyChanged so that
 * collapsing a gog or group, or hiding a row, is animated in place without a rebuild. Group and
 * gog widths are star proportions derived from column counts and collapsed state. Separately, the
 * bounding box of the selected cells positions increment and decrement controls above and below
 * the selection; it is recalculated after size changes, selection changes and finished width or
 * height animations.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public partial class TinnitusTableControl : UserControl
    {
        /// <summary>
        /// Each gog's Grid, placed in one column of _colHeadersAndBodyGrid. Its keys are also the
        /// gogs whose PropertyChanged is subscribed, which is why ResetUI walks them to
        /// unsubscribe.
        /// </summary>
        private Dictionary<IGog, Grid> _gogToGridMap;
        /// <summary>
        /// Groups consumed by each gog in Groups order, filled by AddGroupsToGogs; a gog gets fewer
        /// than GroupCount groups when Groups runs out.
        /// </summary>
        private Dictionary<IGog, List<IColumnGroup>> _gogToGroupMap;
        /// <summary>
        /// Column definition holding each gog's star width, rewritten by UpdateRowsAndColumns and
        /// OnGogCollapsedChanged from CalcGogWidths.
        /// </summary>
        private Dictionary<IGog, ColumnDefinition> _gogToColumnDefinitionMap;

        /// <summary>
        /// Each group's Grid: row 0 holds headers, row 1 the column grids and the group cells grid.
        /// Its keys are the groups subscribed to PropertyChanged.
        /// </summary>
        private Dictionary<IColumnGroup, Grid> _groupToGridMap;
        /// <summary>
        /// Grid spanning all of a group's columns that holds one group cell per row; it is visible
        /// only while the group is collapsed.
        /// </summary>
        private Dictionary<IColumnGroup, Grid> _groupToGroupCellsGridMap;
        /// <summary>
        /// Header shown in place of the column headers while the group is collapsed.
        /// </summary>
        private Dictionary<IColumnGroup, FrameworkElement> _groupToHeaderElementMap;
        /// <summary>
        /// Columns owned by each group, in Columns order. Walking groups and then this list gives
        /// the same column order as the flat Columns and Cells sequences, which most loops here
        /// rely on.
        /// </summary>
        private Dictionary<IColumnGroup, List<IColumn>> _groupToColsMap;
        /// <summary>
        /// Last collapsed state applied to each group. CalcColumnGroupWidths reads this map rather
        /// than the groups themselves, so it must be updated before widths are recalculated.
        /// </summary>
        private Dictionary<IColumnGroup, bool> _groupToCollapsedMap;
        /// <summary>
        /// Column definition inside the owning gog's grid that carries the group's star width.
        /// </summary>
        private Dictionary<IColumnGroup, ColumnDefinition> _groupToColumnDefinitionMap;

        /// <summary>
        /// Grid for one column's cells, placed in row 1 of its group grid and hidden while the
        /// group is collapsed.
        /// </summary>
        private Dictionary<IColumn, Grid> _colToGridMap;
        /// <summary>
        /// Header for each column, toggled together with the column's grid.
        /// </summary>
        private Dictionary<IColumn, FrameworkElement> _colToHeaderElementMap;

        /// <summary>
        /// Last Hidden value applied to each row, compared in OnRowHiddenChanged so a notification
        /// with an unchanged value starts no animation.
        /// </summary>
        private Dictionary<IRow, bool> _rowToHiddenMap;
        /// <summary>
        /// Every RowDefinition created for a row, one per group cells grid and one per column grid
        /// that received a cell, so hiding the row animates all of them together.
        /// </summary>
        private Dictionary<IRow, List<RowDefinition>> _rowToRowDefinitionsMap;

        /// <summary>
        /// Height reserved above the selection box for the increment control; its top edge is
        /// placed this far above the topmost selected cell.
        /// </summary>
        public const double _updownButtonHeight = 26;
        public const double _updownButtonThinHeight = 6;
        /// <summary>
        /// Offset applied to both controls toward the selection; at 0 the increment control ends
        /// exactly at the box's top edge and the decrement control starts at its bottom edge.
        /// </summary>
        private const double UpDownVerticalIndentationMargin = 0.0;

        /// <summary>
        /// The default styles are loaded by InitializeComponent into this control's resources and
        /// assigned here as local values, so styles set afterwards by markup or code replace them.
        /// </summary>
        public TinnitusTableControl()
        {
            InitializeComponent();
            GogHeaderStyle = (Style)Resources["_defaultGogHeaderStyle"];
            ColumnHeaderStyle = (Style)Resources["_defaultColumnHeaderStyle"];
            GroupHeaderStyle = (Style)Resources["_defaultGroupHeaderStyle"];
            RowHeaderStyle = (Style)Resources["_defaultRowHeaderStyle"];
            CellStyle = (Style)Resources["_defaultCellStyle"];
            GroupCellStyle = (Style)Resources["_defaultGroupCellStyle"];
        }

        /// <summary>
        /// Cell positions change with the control's size, so the up/down controls are repositioned
        /// immediately rather than after a dispatcher delay.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            CalculateOutermostSelectedElementEdges();
            base.OnRenderSizeChanged(sizeInfo);
        }

        #region Dependency Properties

        public double RowHeaderWidth
        {
            get { return (double)GetValue(RowHeaderWidthProperty); }
            set { SetValue(RowHeaderWidthProperty, value); }
        }
        public static readonly DependencyProperty RowHeaderWidthProperty = DependencyProperty.Register("RowHeaderWidth", typeof(double), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((double)80));

        /// <summary>
        /// Pixel height of row 0 in each group grid, where group and column headers sit. It is read
        /// only while the table is built, so a change applies at the next rebuild.
        /// </summary>
        public double ColumnHeaderHeight
        {
            get { return (double)GetValue(ColumnHeaderHeightProperty); }
            set { SetValue(ColumnHeaderHeightProperty, value); }
        }
        public static readonly DependencyProperty ColumnHeaderHeightProperty = DependencyProperty.Register("ColumnHeaderHeight", typeof(double), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((double)25));

        /// <summary>
        /// Pixel height of the gog header row, used both in each gog grid and in the outer border
        /// grid so the outline starts just below the gog headers. Read only during a rebuild.
        /// </summary>
        public double GogHeaderHeight
        {
            get { return (double)GetValue(GogHeaderHeightProperty); }
            set { SetValue(GogHeaderHeightProperty, value); }
        }
        public static readonly DependencyProperty GogHeaderHeightProperty = DependencyProperty.Register("GogHeaderHeight", typeof(double), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((double)25));

        /// <summary>
        /// Style for each column cell's ContentControl; like the other style properties it is read
        /// only when the elements are created, so changing it later affects only a rebuilt table.
        /// </summary>
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }
        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register("CellStyle", typeof(Style), typeof(TinnitusTableControl));

        public Style GroupCellStyle
        {
            get { return (Style)GetValue(GroupCellStyleProperty); }
            set { SetValue(GroupCellStyleProperty, value); }
        }
        public static readonly DependencyProperty GroupCellStyleProperty = DependencyProperty.Register("GroupCellStyle", typeof(Style), typeof(TinnitusTableControl));

        public Style ColumnHeaderStyle
        {
            get { return (Style)GetValue(ColumnHeaderStyleProperty); }
            set { SetValue(ColumnHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty ColumnHeaderStyleProperty = DependencyProperty.Register("ColumnHeaderStyle", typeof(Style), typeof(TinnitusTableControl));

        public Style GogHeaderStyle
        {
            get { return (Style)GetValue(GogHeaderStyleProperty); }
            set { SetValue(GogHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty GogHeaderStyleProperty = DependencyProperty.Register("GogHeaderStyle", typeof(Style), typeof(TinnitusTableControl));

        public Style GroupHeaderStyle
        {
            get { return (Style)GetValue(GroupHeaderStyleProperty); }
            set { SetValue(GroupHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty GroupHeaderStyleProperty = DependencyProperty.Register("GroupHeaderStyle", typeof(Style), typeof(TinnitusTableControl));

        public Style RowHeaderStyle
        {
            get { return (Style)GetValue(RowHeaderStyleProperty); }
            set { SetValue(RowHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty RowHeaderStyleProperty = DependencyProperty.Register("RowHeaderStyle", typeof(Style), typeof(TinnitusTableControl));

        /// <summary>
        /// The default rounds the top-left and bottom-left corners by 4. It is read once when
        /// CreateOuterBorder builds the outline.
        /// </summary>
        public CornerRadius BorderCornerRadius
        {
            get { return (CornerRadius)GetValue(BorderCornerRadiusProperty); }
            set { SetValue(BorderCornerRadiusProperty, value); }
        }
        public static readonly DependencyProperty BorderCornerRadiusProperty = DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(TinnitusTableControl), new FrameworkPropertyMetadata(new CornerRadius(4, 0, 0, 4)));

        public IEnumerable<IRow> Rows
        {
            get { return (IEnumerable<IRow>)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }
        /// <summary>
        /// Each of the four structure properties rebuilds the table when assigned a different
        /// instance; changes inside an existing collection are not observed. Until all four are
        /// non-null, a rebuild only clears the table.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(IEnumerable<IRow>), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((o, e) => ((TinnitusTableControl)o).UpdateRowsAndColumns()));

        public IEnumerable<IColumn> Columns
        {
            get { return (IEnumerable<IColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(IEnumerable<IColumn>), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((o, e) => ((TinnitusTableControl)o).UpdateRowsAndColumns()));

        public IEnumerable<IColumnGroup> Groups
        {
            get { return (IEnumerable<IColumnGroup>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(IEnumerable<IColumnGroup>), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((o, e) => ((TinnitusTableControl)o).UpdateRowsAndColumns()));

        public IEnumerable<IGog> Gogs
        {
            get { return (IEnumerable<IGog>)GetValue(GogsProperty); }
            set { SetValue(GogsProperty, value); }
        }
        public static readonly DependencyProperty GogsProperty = DependencyProperty.Register("Gogs", typeof(IEnumerable<IGog>), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((o, e) => ((TinnitusTableControl)o).UpdateRowsAndColumns()));

        public IEnumerable<object> SelectedCellsForUpDownButton
        {
            get { return (IEnumerable<object>)GetValue(SelectedCellsForUpDownButtonProperty); }
            set { SetValue(SelectedCellsForUpDownButtonProperty, value); }
        }
        /// <summary>
        /// A new selection is measured after a dispatcher delay, because the cells' sizes and
        /// positions may not yet reflect the latest layout.
        /// </summary>
        public static readonly DependencyProperty SelectedCellsForUpDownButtonProperty = DependencyProperty.Register("SelectedCellsForUpDownButton", typeof(IEnumerable<object>), typeof(TinnitusTableControl), new FrameworkPropertyMetadata((o, e) => ((TinnitusTableControl)o).CalculateOutermostSelectedElementEdgesOnDelay()));

        public PreviewableCommand IncrementCommand
        {
            get { return (PreviewableCommand)GetValue(IncrementCommandProperty); }
            set { SetValue(IncrementCommandProperty, value); }
        }

        public PreviewableCommand DecrementCommand
        {
            get { return (PreviewableCommand)GetValue(DecrementCommandProperty); }
            set { SetValue(DecrementCommandProperty, value); }
        }

        public Zenrovio.Hia.Audiology.Side AdjustmentSide
        {
            get { return (Zenrovio.Hia.Audiology.Side)GetValue(AdjustmentSideProperty); }
            set { SetValue(AdjustmentSideProperty, value); }
        }

        public IAdjustmentSequence AdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(AdjustmentSequenceProperty); }
            set { SetValue(AdjustmentSequenceProperty, value); }
        }

        public static readonly DependencyProperty IncrementCommandProperty = DependencyProperty.Register("IncrementCommand", typeof(PreviewableCommand), typeof(TinnitusTableControl));

        public static readonly DependencyProperty DecrementCommandProperty = DependencyProperty.Register("DecrementCommand", typeof(PreviewableCommand), typeof(TinnitusTableControl));

        public static readonly DependencyProperty AdjustmentSideProperty = DependencyProperty.Register("AdjustmentSide", typeof(Zenrovio.Hia.Audiology.Side), typeof(TinnitusTableControl));

        public static readonly DependencyProperty AdjustmentSequenceProperty =
            DependencyProperty.Register("AdjustmentSequence", typeof(IAdjustmentSequence), typeof(TinnitusTableControl));


        #endregion

        #region Private Data Setup Methods

        /// <summary>
        /// Removes every element from the host grid and detaches handlers from the previous gogs,
        /// groups and rows before dropping the maps, so items from an old data set no longer call
        /// into this control. Null maps mean nothing was built yet.
        /// </summary>
        private void ResetUI()
        {
            _colHeadersAndBodyGrid.Children.Clear();
            _colHeadersAndBodyGrid.ColumnDefinitions.Clear();
            _colHeadersAndBodyGrid.RowDefinitions.Clear();

            if (_gogToGridMap != null)
            {
                foreach (IGog gog in _gogToGridMap.Keys)
                {
                    gog.PropertyChanged -= OnGogCollapsedChanged;
                }
            }
            if (_groupToGridMap != null)
            {
                foreach (IColumnGroup group in _groupToGridMap.Keys)
                {
                    group.PropertyChanged -= OnColumnGroupCollapsedChanged;
                }
            }
            if (_rowToHiddenMap != null)
            {
                foreach (IRow row in _rowToHiddenMap.Keys)
                {
                    row.PropertyChanged -= OnRowHiddenChanged;
                }
            }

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
        /// The steps run in dependency order: partitioning fills the maps the creation steps read,
        /// group grids must exist before column grids are placed in them, column and group cells
        /// grids before cells, and column definitions before widths are assigned.
        /// </summary>
        private void UpdateRowsAndColumns()
        {
            ResetUI();

            // Any missing sequence leaves the table empty after the reset.
            if (Gogs == null || Groups == null || Columns == null || Rows == null)
            {
                return;
            }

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

            AddColumnsToColumnGroups();

            AddGroupsToGogs();

            CreateGridsForGogsAndGroups();
            CreateGridsForColumns();
            CreateGroupCellsGrids();

            CreateHeaders();

            CreateCells();

            // Added last and raised by its ZIndex so the outline draws over the gog grids.
            CreateOuterBorder();


            // Widths start at star 1 when created and are replaced here by proportions that
            // already account for collapsed groups and gogs.
            var pts = CalcColumnGroupWidths();
            foreach (var grp in pts.Keys)
            {
                // Star widths are relative within each gog's grid, so a group's value only matters
                // against its siblings in the same gog.
                _groupToColumnDefinitionMap[grp].Width = new GridLength(pts[grp], GridUnitType.Star);
            }
            var gogpts = CalcGogWidths();
            foreach (var gog in gogpts.Keys)
            {
                // Gog widths are relative to each other within the host grid.
                _gogToColumnDefinitionMap[gog].Width = new GridLength(gogpts[gog], GridUnitType.Star);
            }
        }

        /// <summary>
        /// Hands out the flat Columns sequence in order, each group taking the next ColumnCount
        /// columns. For groups with counts 3 and 2 and columns c1..c6, the first gets c1..c3, the
        /// second c4..c5 and c6 is not placed; if Columns runs short, later groups get shorter or
        /// empty lists. Dictionary.Add throws if the same group instance appears twice.
        /// </summary>
        private void AddColumnsToColumnGroups()
        {
            var colsEnum = Columns.GetEnumerator();
            foreach (IColumnGroup group in Groups)
            {
                List<IColumn> groupCols = new List<IColumn>();
                for (int i = 0; i < group.ColumnCount; i++)
                {
                    if (colsEnum.MoveNext())
                    {
                        IColumn col = colsEnum.Current;
                        groupCols.Add(col);
                    }
                }
                _groupToColsMap.Add(group, groupCols);
            }
            colsEnum.Dispose();
        }

        /// <summary>
        /// Same partitioning one level up: each gog takes the next GroupCount groups from Groups,
        /// sharing one enumerator across all gogs.
        /// </summary>
        private void AddGroupsToGogs()
        {
            var groupsEnum = Groups.GetEnumerator();
            foreach (IGog gog in Gogs)
            {
                List<IColumnGroup> gogGroups = new List<IColumnGroup>();
                for (int i = 0; i < gog.GroupCount; i++)
                {
                    if (groupsEnum.MoveNext())
                    {
                        IColumnGroup group = groupsEnum.Current;
                        gogGroups.Add(group);
                    }
                }
                _gogToGroupMap.Add(gog, gogGroups);
            }
            groupsEnum.Dispose();
        }

        /// <summary>
        /// Overlays a one-pixel light gray outline around the table body. Its grid mirrors the gog
        /// header row so the outline begins below the headers, and its column span exceeds the gog
        /// count so Grid clamps it to all gog columns.
        /// </summary>
        private void CreateOuterBorder()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(GogHeaderHeight, GridUnitType.Pixel) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            Panel.SetZIndex(grid, 2);
            Grid.SetColumnSpan(grid, 100);

            var border = new Border()
            {
                CornerRadius = BorderCornerRadius,
                BorderBrush = new SolidColorBrush(Colors.LightGray),
                BorderThickness = new Thickness(1),
                SnapsToDevicePixels = true
            };
            Grid.SetRow(border, 1);
            grid.Children.Add(border);

            _colHeadersAndBodyGrid.Children.Add(grid);
        }

        /// <summary>
        /// Lays out the top two levels: one star column per gog in the host grid, and in each gog
        /// grid a pixel-high header row above a body row whose columns hold one group grid each.
        /// Each group grid gets a header row, a body row and one star column per owned column; the
        /// column grids themselves are added later by CreateGridsForColumns.
        /// </summary>
        private void CreateGridsForGogsAndGroups()
        {
            int gogIdx = 0;
            foreach (IGog gog in Gogs)
            {
                // Starts at star 1; UpdateRowsAndColumns replaces it once all grids exist.
                ColumnDefinition gogColumnDef = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                _colHeadersAndBodyGrid.ColumnDefinitions.Add(gogColumnDef);
                Grid gogGrid = new Grid();
                _colHeadersAndBodyGrid.Children.Add(gogGrid);
                Grid.SetColumn(gogGrid, gogIdx);
                // Every gog after the first draws a vertical light gray divider on its left edge,
                // kept above the group content by its ZIndex.
                if (gogIdx > 0)
                {
                    var gogGridBorder = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.LightGray),
                        BorderThickness = new Thickness(1, 0, 0, 0),
                        SnapsToDevicePixels = true
                    };
                    Grid.SetRow(gogGridBorder, 1);
                    Grid.SetRowSpan(gogGridBorder, 2);
                    Panel.SetZIndex(gogGridBorder, 2);
                    gogGrid.Children.Add(gogGridBorder);
                }

                _gogToGridMap.Add(gog, gogGrid);
                _gogToColumnDefinitionMap.Add(gog, gogColumnDef);
                // Subscribed once per built gog; ResetUI removes it before the next rebuild.
                gog.PropertyChanged += OnGogCollapsedChanged;

                // Row 0 holds the gog header, row 1 the group grids.
                gogGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(GogHeaderHeight, GridUnitType.Pixel) });
                gogGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                int groupIdx = 0;
                foreach (IColumnGroup group in _gogToGroupMap[gog])
                {
                    var groupColumnDef = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                    gogGrid.ColumnDefinitions.Add(groupColumnDef);
                    Grid groupGrid = new Grid();
                    gogGrid.Children.Add(groupGrid);
                    Grid.SetColumn(groupGrid, groupIdx);
                    Grid.SetRow(groupGrid, 1);

                    _groupToGridMap.Add(group, groupGrid);
                    _groupToColumnDefinitionMap.Add(group, groupColumnDef);
                    // Snapshot of the collapsed state at build time; the headers, column grids and
                    // group cells grids created next are all shown or hidden from this value.
                    _groupToCollapsedMap.Add(group, group.Collapsed);

                    group.PropertyChanged += OnColumnGroupCollapsedChanged;

                    // Row 0 holds the group header and the column headers, row 1 the column grids
                    // and the group cells grid.
                    groupGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ColumnHeaderHeight, GridUnitType.Pixel) });
                    groupGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    foreach (IColumn col in _groupToColsMap[group])
                    {
                        // One equal star column per owned column, so within a group every column
                        // has the same width.
                        var x = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                        groupGrid.ColumnDefinitions.Add(x);
                    }

                    groupIdx++;
                }

                gogIdx++;
            }
        }

        /// <summary>
        /// Places one grid per column in the group's body row at the column's index, hidden while
        /// the group is collapsed. Rows and cells are added to these grids by CreateCells.
        /// </summary>
        private void CreateGridsForColumns()
        {
            foreach (IColumnGroup group in Groups)
            {
                Grid groupGrid = _groupToGridMap[group];
                List<IColumn> cols = _groupToColsMap[group];

                int colIdx = 0;
                foreach (IColumn col in cols)
                {
                    Grid colGrid = new Grid()
                    {
                        Visibility = _groupToCollapsedMap[group] ? Visibility.Collapsed : Visibility.Visible
                    };
                    Grid.SetColumn(colGrid, colIdx);
                    Grid.SetRow(colGrid, 1);
                    groupGrid.Children.Add(colGrid);

                    _colToGridMap.Add(col, colGrid);
                    colIdx++;
                }
            }
        }

        /// <summary>
        /// The group cells grid mirrors the column grids: it spans all of the group's columns and
        /// is visible only while the group is collapsed, so a group shows either its per-column
        /// cells or its single group cells.
        /// </summary>
        private void CreateGroupCellsGrids()
        {
            foreach (IColumnGroup group in Groups)
            {
                Grid groupGrid = _groupToGridMap[group];
                List<IColumn> cols = _groupToColsMap[group];
                Grid groupCellsGrid = new Grid()
                {
                    Visibility = _groupToCollapsedMap[group] ? Visibility.Visible : Visibility.Collapsed
                };
                Grid.SetColumnSpan(groupCellsGrid, cols.Count);
                Grid.SetRow(groupCellsGrid, 1);
                groupGrid.Children.Add(groupCellsGrid);

                _groupToGroupCellsGridMap.Add(group, groupCellsGrid);
            }
        }

        /// <summary>
        /// Creates the three header levels in row 0 of their grids. Group and column headers toggle
        /// opposite each other from the collapsed snapshot, so a collapsed group shows one header
        /// across its columns and an expanded group shows one header per column.
        /// </summary>
        private void CreateHeaders()
        {
            foreach (IGog gog in Gogs)
            {
                Grid gogGrid = _gogToGridMap[gog];
                ContentControl gogHeader = new ContentControl()
                {
                    Content = gog,
                    Style = GogHeaderStyle,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Visibility = Visibility.Visible                                     // Gog header always shows
                };
                Grid.SetRow(gogHeader, 0);
                // A span beyond the number of group columns is clamped by Grid, so the gog header
                // covers every group in the gog.
                Grid.SetColumnSpan(gogHeader, 1000);
                gogGrid.Children.Add(gogHeader);

                foreach (IColumnGroup group in _gogToGroupMap[gog])
                {
                    Grid groupGrid = _groupToGridMap[group];
                    ContentControl groupHeader = new ContentControl()
                    {
                        Content = group,
                        Style = GroupHeaderStyle,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Visibility = _groupToCollapsedMap[group] ? Visibility.Visible : Visibility.Collapsed
                    };
                    Grid.SetRow(groupHeader, 0);
                    // Spans the group's declared column count across its header row.
                    Grid.SetColumnSpan(groupHeader, group.ColumnCount);
                    groupGrid.Children.Add(groupHeader);
                    _groupToHeaderElementMap.Add(group, groupHeader);

                    List<IColumn> cols = _groupToColsMap[group];
                    int colHeaderIdx = 0;
                    foreach (IColumn col in cols)
                    {
                        ContentControl colHeader = new ContentControl()
                        {
                            Content = col,
                            Style = ColumnHeaderStyle,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            Visibility = _groupToCollapsedMap[group] ? Visibility.Collapsed : Visibility.Visible
                        };
                        Grid.SetRow(colHeader, 0);
                        Grid.SetColumn(colHeader, colHeaderIdx);
                        groupGrid.Children.Add(colHeader);

                        _colToHeaderElementMap.Add(col, colHeader);
                        colHeaderIdx++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills every row into the column grids and group cells grids. Cells and GroupCells are
        /// read as flat sequences in the order the columns were partitioned: with groups A (2
        /// columns) and B (1 column), GroupCells is [gA, gB] and Cells is [a1, a2, b1]. Each cell
        /// appends its own RowDefinition to its grid and uses the row's index as Grid.Row, so rows
        /// line up across grids because every grid receives the same star heights.
        /// </summary>
        private void CreateCells()
        {
            int rowIndex = 0;
            foreach (IRow row in Rows)
            {
                // Both enumerators advance across the whole row while groups and columns are
                // walked, so the i-th cell lands in the i-th column overall.
                var cellsEnum = row.Cells.GetEnumerator();
                var groupCellsEnum = row.GroupCells.GetEnumerator();

                List<RowDefinition> rowDefs = new List<RowDefinition>();

                foreach (IColumnGroup group in Groups)
                {
                    // Group cells first
                    if (groupCellsEnum.MoveNext())
                    {
                        object groupCell = groupCellsEnum.Current;
                        Grid groupCellsGrid = _groupToGroupCellsGridMap[group];
                        // Star height 1 shares the body height equally among visible rows; a
                        // hidden row gets star 0 and takes no space.
                        RowDefinition groupCellRowDef = new RowDefinition() { Height = new GridLength(row.Hidden ? 0 : 1, GridUnitType.Star) };
                        rowDefs.Add(groupCellRowDef);
                        groupCellsGrid.RowDefinitions.Add(groupCellRowDef);
                        ContentControl groupCellCC = new ContentControl()
                        {
                            Content = groupCell,
                            Style = GroupCellStyle,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch
                        };
                        Grid.SetRow(groupCellCC, rowIndex);
                        groupCellsGrid.Children.Add(groupCellCC);
                        // A one-pixel top border over each cell draws the horizontal row divider;
                        // ZIndex 2 keeps it above the cell content.
                        Border groupCellsBorder = new Border()
                        {
                            BorderBrush = new SolidColorBrush(Colors.LightGray),
                            BorderThickness = new Thickness(0, 1, 0, 0),
                            SnapsToDevicePixels = true
                        };
                        Grid.SetRow(groupCellsBorder, rowIndex);
                        Panel.SetZIndex(groupCellsBorder, 2);
                        groupCellsGrid.Children.Add(groupCellsBorder);
                    }

                    // Then the column cells
                    foreach (IColumn col in _groupToColsMap[group])
                    {
                        // When Cells runs out, the remaining columns get no cell and no row
                        // definition from this row.
                        if (cellsEnum.MoveNext())
                        {
                            object cell = cellsEnum.Current;
                            Grid colGrid = _colToGridMap[col];
                            RowDefinition colCellRowDef = new RowDefinition() { Height = new GridLength(row.Hidden ? 0 : 1, GridUnitType.Star) };
                            rowDefs.Add(colCellRowDef);
                            colGrid.RowDefinitions.Add(colCellRowDef);
                            ContentControl cellCC = new ContentControl()
                            {
                                Content = cell,
                                Style = CellStyle,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                VerticalAlignment = VerticalAlignment.Stretch
                            };
                            Grid.SetRow(cellCC, rowIndex);
                            colGrid.Children.Add(cellCC);
                            Border colCellBorder = new Border()
                            {
                                BorderBrush = new SolidColorBrush(Colors.LightGray),
                                BorderThickness = new Thickness(0, 1, 0, 0),
                                SnapsToDevicePixels = true
                            };
                            Grid.SetRow(colCellBorder, rowIndex);
                            Panel.SetZIndex(colCellBorder, 2);
                            colGrid.Children.Add(colCellBorder);
                        }
                    }
                }

                // The row's Hidden value and definitions are recorded for OnRowHiddenChanged, and
                // the handler is detached again by ResetUI.
                _rowToHiddenMap.Add(row, row.Hidden);
                _rowToRowDefinitionsMap.Add(row, rowDefs);
                row.PropertyChanged += OnRowHiddenChanged;

                rowIndex++;
            }
        }

        /// <summary>
        /// Computes the bounding box, in _outerGrid coordinates, of all visible selected cells and
        /// places the increment control above it, the decrement control below it and
        /// PART_MiddleRectangle over it. With no selection, or no visible selected cell, all three
        /// are collapsed. Returns early until the up/down control and both of its parts exist.
        /// </summary>
        private void CalculateOutermostSelectedElementEdges()
        {
            if (_upDownControl == null || _upDownControl.IncrementControl == null || _upDownControl.DecrementControl == null)
            {
                return;
            }

            var selectedDCs = SelectedCellsForUpDownButton;

            // Keep track of the max and min (x,y) of all selected elements
            Point minPts = new Point(double.NaN, double.NaN);
            Point maxPts = new Point(double.NaN, double.NaN);

            if (selectedDCs != null)
            {
                foreach (var selectedDC in selectedDCs)
                {
                    // Matches each selected item to the cell ContentControl whose Content is that
                    // same object reference; items with no visible cell are skipped.
                    FrameworkElement selectedElement = GetCellElementFromDC(selectedDC);
                    if (selectedElement != null)
                    {
                        // Skips cells that are not Visible, so only shown cells shape the box.
                        if (selectedElement.Visibility != Visibility.Visible)
                        {
                            continue;
                        }

                        // Both corners are mapped into _outerGrid so cells from different nested
                        // grids are compared in one coordinate space.
                        GeneralTransform selectedElementTransform = selectedElement.TransformToAncestor(_outerGrid);
                        var point1 = selectedElementTransform.Transform(new Point(0, 0));
                        var point2 = selectedElementTransform.Transform(new Point(selectedElement.ActualWidth, selectedElement.ActualHeight));

                        // NaN marks a bound not yet set, so the first visible cell initializes all
                        // four.
                        if (double.IsNaN(minPts.X) || point1.X < minPts.X)
                        {
                            minPts.X = point1.X;
                        }
                        if (double.IsNaN(minPts.Y) || point1.Y < minPts.Y)
                        {
                            minPts.Y = point1.Y;
                        }
                        if (double.IsNaN(maxPts.X) || point2.X > maxPts.X)
                        {
                            maxPts.X = point2.X;
                        }
                        if (double.IsNaN(maxPts.Y) || point2.Y > maxPts.Y)
                        {
                            maxPts.Y = point2.Y;
                        }
                    }
                }
            }

            // minPts.X stays NaN only when no visible cell was found.
            if (!double.IsNaN(minPts.X))
            {
                // The width is one pixel less than the box and never negative; for a box from
                // x=100 to x=180 the controls are 79 wide.
                double width = Math.Max(0, maxPts.X - minPts.X - 1);
                FrameworkElement incControl = _upDownControl.IncrementControl;
                incControl.Visibility = Visibility.Visible;
                incControl.Width = width;
                Canvas.SetLeft(incControl, minPts.X);
                // The increment control's bottom edge meets the box's top: with the top cell at
                // y=60 it is placed at y=34.
                Canvas.SetTop(incControl, minPts.Y - _updownButtonHeight + UpDownVerticalIndentationMargin);

                FrameworkElement decControl = _upDownControl.DecrementControl;
                decControl.Visibility = Visibility.Visible;
                decControl.Width = width;
                Canvas.SetLeft(decControl, minPts.X);
                Canvas.SetTop(decControl, maxPts.Y - UpDownVerticalIndentationMargin);

                // Narrow selections shrink the button to the full control width; from 50 up it
                // stays 36. A 40-pixel box gives 39, an 80-pixel box gives 36.
                if (width < 50)
                {
                    UpDownButtonWidth = width;
                }
                else
                {
                    UpDownButtonWidth = 36;
                }

                // The middle rectangle covers the whole box without the one-pixel reduction.
                FrameworkElement middleRect = _upDownControl.GetChildElement("PART_MiddleRectangle");
                Canvas.SetLeft(middleRect, minPts.X);
                Canvas.SetTop(middleRect, minPts.Y);
                middleRect.Width = maxPts.X - minPts.X;
                middleRect.Height = maxPts.Y - minPts.Y;
                middleRect.Visibility = Visibility.Visible;
            }
            else
            {
                // With nothing visible selected, the controls and the middle rectangle are hidden
                // rather than kept at their last positions.
                _upDownControl.IncrementControl.Visibility = Visibility.Collapsed;
                _upDownControl.DecrementControl.Visibility = Visibility.Collapsed;
                _upDownControl.GetChildElement("PART_MiddleRectangle").Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Queues the measurement at Loaded priority, which the dispatcher runs after pending
        /// layout and render work, so ActualWidth and transforms reflect the latest arrangement.
        /// </summary>
        private void CalculateOutermostSelectedElementEdgesOnDelay()
        {
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    CalculateOutermostSelectedElementEdges();
                }),
                System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Hit-tests a point in this control's coordinates against every visible cell
        /// ContentControl, group cells first and then column cells for each group in order. Border
        /// children are not ContentControls and are skipped. For the first cell containing the
        /// point it returns the first visual descendant for which LassoTracker reports a selectable
        /// object; if that cell has none the search continues, and null is returned when nothing
        /// matches.
        /// </summary>
        private FrameworkElement GetSelectableObjectElementAtCoordinates(Point pt)
        {
            if (Groups != null)
            {
                foreach (IColumnGroup group in Groups)
                {
                    foreach (object child in _groupToGroupCellsGridMap[group].Children)
                    {
                        ContentControl elementContentControl = child as ContentControl;

                        if (elementContentControl == null)
                            continue;

                        if (!elementContentControl.IsVisible)
                            continue;

                        GeneralTransform selectedElementTransform = elementContentControl.TransformToAncestor(this);
                        var point1 = selectedElementTransform.Transform(new Point(0, 0));
                        var point2 = selectedElementTransform.Transform(new Point(elementContentControl.ActualWidth, elementContentControl.ActualHeight));

                        // Inclusive on all edges, so a point on a shared boundary matches the
                        // first cell searched.
                        if (pt.X >= point1.X && pt.X <= point2.X && pt.Y >= point1.Y && pt.Y <= point2.Y)
                        {
                            // The selectable descendant is returned rather than the cell, since
                            // the mouse-down handler looks up lasso tracking info from it.
                            DependencyObject depObj = elementContentControl.FindVisualDescendant((DependencyObject element) => { return LassoTracker.GetSelectableObject(element) != null && element is FrameworkElement; });
                            if (depObj != null)
                            {
                                return depObj as FrameworkElement;
                            }
                        }
                    }

                    foreach (IColumn col in _groupToColsMap[group])
                    {
                        foreach (object child in _colToGridMap[col].Children)
                        {
                            ContentControl elementContentControl = child as ContentControl;

                            if (elementContentControl == null)
                                continue;

                            if (!elementContentControl.IsVisible)
                                continue;

                            GeneralTransform selectedElementTransform = elementContentControl.TransformToAncestor(this);
                            var point1 = selectedElementTransform.Transform(new Point(0, 0));
                            var point2 = selectedElementTransform.Transform(new Point(elementContentControl.ActualWidth, elementContentControl.ActualHeight));

                            if (pt.X >= point1.X && pt.X <= point2.X && pt.Y >= point1.Y && pt.Y <= point2.Y)
                            {
                                DependencyObject depObj = elementContentControl.FindVisualDescendant((DependencyObject element) => { return LassoTracker.GetSelectableObject(element) != null && element is FrameworkElement; });
                                if (depObj != null)
                                {
                                    return depObj as FrameworkElement;
                                }

                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Width of the up/down buttons, set by CalculateOutermostSelectedElementEdges from the
        /// selection width.
        /// </summary>
        public double UpDownButtonWidth
        {
            get { return (double)GetValue(UpDownButtonWidthProperty); }
            set { SetValue(UpDownButtonWidthProperty, value); }
        }

        public static readonly DependencyProperty UpDownButtonWidthProperty =
            DependencyProperty.Register("UpDownButtonWidth", typeof(double), typeof(TinnitusTableControl));


        /// <summary>
        /// Finds the visible cell ContentControl whose Content is the given object, searching group
        /// cells before column cells within each group; the first match wins and null means the
        /// item is not shown.
        /// </summary>
        private FrameworkElement GetCellElementFromDC(object dc)
        {
            if (Groups != null)
            {
                foreach (IColumnGroup group in Groups)
                {
                    foreach (object child in _groupToGroupCellsGridMap[group].Children)
                    {
                        if (child is ContentControl)
                        {
                            ContentControl cc = (ContentControl)child;
                            // Both sides are typed object, so == compares references.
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
        /// Returns a star width per group so that the total stays equal to the overall column
        /// count. Expanded groups share the expanded portion in proportion to their columns;
        /// collapsed groups all get one common width, first capped at the average columns per group
        /// and then, if still above 2.5 with an expanded group present, possibly lowered to 2.5
        /// times a rescaled unit, with the removed width handed to the expanded groups. Groups of
        /// 4, 4 and 2 columns with the first collapsed give 2.941, 4.706 and 2.353, summing to 10.
        /// </summary>
        private Dictionary<IColumnGroup, double> CalcColumnGroupWidths()        // doesn't consider gogs, really
        {
            // get count of column groups
            double colGroups = Groups.Count();

            // get count of columns in all groups
            double columns = _groupToColsMap.Sum(kv => kv.Value.Count);

            // Average columns per group, the most width a collapsed group may keep.
            double unexpandedWidthProp = columns / colGroups;

            // get count of collapsed groups
            double collapsedGroups = _groupToCollapsedMap.Sum(kv => kv.Value ? 1 : 0);

            // get count of columns in already collapsed groups
            double collapsedCols = _groupToColsMap.Sum(kv => (_groupToCollapsedMap[kv.Key] ? kv.Value.Count : 0));

            // This counts the expanded groups.
            double expandedCollapsedGroups = _groupToCollapsedMap.Sum(kv => (kv.Value ? 0 : 1));

            // get count of columns in expanded groups 
            double expandedCols = _groupToColsMap.Sum(kv => (_groupToCollapsedMap[kv.Key] ? 0 : kv.Value.Count));

            // With no collapsed group this is 0/0 = NaN; every comparison with NaN is false and no
            // group uses it, so only the expanded widths matter.
            double columnGroupWidthProp = collapsedCols / collapsedGroups;

            Dictionary<IColumnGroup, double> groupToWidth = new Dictionary<IColumnGroup, double>();
            foreach (IColumnGroup grp in Groups)
            {
                if(!_groupToCollapsedMap[grp])
                {
                    // An expanded group's fraction of the expanded columns, later scaled by
                    // totalProportionalWidth; -1 marks a collapsed group that receives the common
                    // width.
                    groupToWidth.Add(grp, _groupToColsMap[grp].Count/expandedCols);
                }
                else
                {
                    groupToWidth.Add(grp, -1);
                }
            }

            Dictionary<IColumnGroup, double> groupToDecimalPercentWidth = new Dictionary<IColumnGroup, double>();

            // Starts with the expanded columns; width taken from collapsed groups is added to it.
            double totalProportionalWidth = expandedCols;

            // Trace for 4, 4, 2 with the first collapsed: columnGroupWidthProp is 4, above the
            // average 3.333, so the excess 0.667 moves to the expanded total, giving 6.667, and
            // the collapsed width becomes 3.333.
            if (columnGroupWidthProp > unexpandedWidthProp)
            {
                double collapseWidth = (columnGroupWidthProp - unexpandedWidthProp) * collapsedGroups;
                totalProportionalWidth += collapseWidth;
                columnGroupWidthProp = unexpandedWidthProp;
            }
            // Continuing the trace: 3.333 > 2.5 and scaledWidthProp = 10 / (6 + 2.5) = 1.176,
            // which exceeds 6.667 / 6 = 1.111, so the collapsed width becomes 2.941 and the
            // expanded total 7.059.
            if (expandedCollapsedGroups > 0 && columnGroupWidthProp > 2.5)
            {
                // Narrow the collapsed groups further when the expanded groups would still get a larger share of the width
                double scaledWidthProp = columns / (expandedCols + 2.5 * collapsedGroups);

                if (scaledWidthProp > (totalProportionalWidth / expandedCols))
                {
                    double newColumnGroupWidthProp = scaledWidthProp * 2.5;
                    double collapseWidth = (columnGroupWidthProp - newColumnGroupWidthProp) * collapsedGroups;
                    totalProportionalWidth += collapseWidth;
                    columnGroupWidthProp = newColumnGroupWidthProp;
                }
            }


            // Calculate decimal percentage widths for the column groups, based on total proportional width
            foreach (var kv in groupToWidth)
            {
                // -1 is the marker set above for collapsed groups; an expanded fraction is never
                // negative, so it cannot equal it.
                if(kv.Value == -1)
                {
                    groupToDecimalPercentWidth.Add(kv.Key, columnGroupWidthProp);
                }
                else
                {
                    // For the trace, 4/6 × 7.059 = 4.706 and 2/6 × 7.059 = 2.353.
                    groupToDecimalPercentWidth.Add(kv.Key, kv.Value*totalProportionalWidth);
                }
            }
            return groupToDecimalPercentWidth;
        }

        // Column Group widths won't matter if they are children of a collapsed Gog bc the column group grid is collapsed.
        // Gog widths coming out to be directly proportional to the number of columns they have.
        private Dictionary<IGog, double> CalcGogWidths()     // doesn't consider column groups, really
        {
            double gogs = Gogs.Count();
            Dictionary<IGog, double> gogToWidth = new Dictionary<IGog, double>();
            foreach (IGog gog in Gogs)
            {
                if(gog.Collapsed)
                {
                    gogToWidth.Add(gog, 3);
                }
                else
                {
                    List<IColumnGroup> groups = _gogToGroupMap[gog];
                    int column = 0;
                    foreach (IColumnGroup grp in groups)
                    {
                        List<IColumn> cols = _groupToColsMap[grp];
                        column += cols.Count;
                    }
                    gogToWidth.Add(gog, column);
                }
            }
            return gogToWidth;
        }

        #endregion

        #region Animations

        /// <summary>
        /// Animates every RowDefinition of the row to the new height, but only when Hidden differs
        /// from the last applied state.
        /// </summary>
        private void OnRowHiddenChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Hidden")
                return;

            if (sender is IRow)
            {
                IRow row = (IRow)sender;
                bool isHidden = row.Hidden;

                if (_rowToHiddenMap[row] != isHidden)
                {
                    foreach (RowDefinition def in _rowToRowDefinitionsMap[row])
                    {
                        // A fresh animation per definition, each reporting completion so the
                        // selection box is remeasured after the row has settled.
                        ObjectAnimationUsingKeyFrames animation = isHidden ? TableControlAnimations.GetHideRowAnimation() : TableControlAnimations.GetShowRowAnimation();
                        animation.Completed += new EventHandler(OnAnimateComplete);
                        def.BeginAnimation(RowDefinition.HeightProperty, animation);
                        // Sets the definition's own Height to the target state as well, while the
                        // animation drives the displayed value in the meantime.
                        def.Height = new GridLength(isHidden ? 0 : 1, GridUnitType.Star);
                    }
                    // Recorded after the loop so a further notification with the same value is
                    // ignored.
                    _rowToHiddenMap[row] = isHidden;
                }
            }
        }
        
        /// <summary>
        /// Any gog's Collapsed change recomputes all gog widths, because star widths are relative,
        /// and animates each gog column definition from its current to its new width.
        /// </summary>
        private void OnGogCollapsedChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Collapsed")
                return;

            if (sender is IGog)
            {
                Dictionary<IGog, double> gogProportionalWidth = CalcGogWidths();
                foreach (IGog gog in gogProportionalWidth.Keys)
                {
                    ColumnDefinition def = _gogToColumnDefinitionMap[gog];
                    // Read before the new width is assigned, so the animation starts from the
                    // value in effect.
                    double oldWidth = def.Width.Value;
                    double newWidth = gogProportionalWidth[gog];
                    def.Width = new GridLength(newWidth, GridUnitType.Star);
                    ObjectAnimationUsingKeyFrames animation = TableControlAnimations.GetColumnWidthChangeAnimation(oldWidth, newWidth);
                    animation.Completed += new EventHandler(OnAnimateComplete);
                    def.BeginAnimation(ColumnDefinition.WidthProperty, animation);
                }
            }
        }

        /// <summary>
        /// Swaps a group between its per-column cells and its single group cells, then recomputes
        /// and animates every group's width.
        /// </summary>
        private void OnColumnGroupCollapsedChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Collapsed")
                return;

            if (sender is IColumnGroup)
            {
                IColumnGroup grp = (IColumnGroup)sender;

                // Must precede CalcColumnGroupWidths, which reads this map and not the group's own
                // property.
                _groupToCollapsedMap[grp] = grp.Collapsed;

                // Swap column/groupcell visibility, etc.
                Grid groupCellsGrid = _groupToGroupCellsGridMap[grp];
                groupCellsGrid.Visibility = grp.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                _groupToHeaderElementMap[grp].Visibility = groupCellsGrid.Visibility;
                // The flag passed to each opacity animation is whether that element is now shown:
                // the group cells when collapsed, the column grids when expanded.
                groupCellsGrid.BeginAnimation(OpacityProperty, TableControlAnimations.GetOpacityAnimation(grp.Collapsed));
                foreach (IColumn col in _groupToColsMap[grp])
                {
                    Grid colGrid = _colToGridMap[col];
                    colGrid.Visibility = grp.Collapsed ? Visibility.Collapsed : Visibility.Visible;
                    _colToHeaderElementMap[col].Visibility = colGrid.Visibility;
                    colGrid.BeginAnimation(OpacityProperty, TableControlAnimations.GetOpacityAnimation(!grp.Collapsed));
                }

                // All groups are resized, since the width taken from collapsed groups changes the
                // total handed to the expanded ones.
                Dictionary<IColumnGroup, double> groupToWidth = CalcColumnGroupWidths();

                foreach (IColumnGroup group in groupToWidth.Keys)
                {
                    ColumnDefinition def = _groupToColumnDefinitionMap[group];
                    double oldWidth = def.Width.Value;
                    double newWidth = groupToWidth[group];
                    def.Width = new GridLength(newWidth, GridUnitType.Star);
                    ObjectAnimationUsingKeyFrames animation = TableControlAnimations.GetColumnWidthChangeAnimation(oldWidth, newWidth);
                    animation.Completed += new EventHandler(OnAnimateComplete);
                    def.BeginAnimation(ColumnDefinition.WidthProperty, animation);
                }
            }
        }

        /// <summary>
        /// Row height and column width animations attach this handler, so the up/down controls
        /// follow cells that moved once each animation ends.
        /// </summary>
        private void OnAnimateComplete(object sender, EventArgs e)
        {
            CalculateOutermostSelectedElementEdgesOnDelay();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards hover to the nearest TinnitusTablesView ancestor of the sender; without one
        /// nothing happens.
        /// </summary>
        private void _upDownControl_MouseEnter(object sender, MouseEventArgs e)
        {
            var butt = sender as FrameworkElement;
            var tablesView = butt.FindVisualAncestorByType<TinnitusTablesView>();
            if (tablesView != null)
            {
                tablesView.OnUpDownControl_MouseEnter();
            }
        }

        /// <summary>
        /// Counterpart of the enter handler, forwarding to the same ancestor.
        /// </summary>
        private void _upDownControl_MouseLeave(object sender, MouseEventArgs e)
        {
            var butt = sender as FrameworkElement;
            var tablesView = butt.FindVisualAncestorByType<TinnitusTablesView>();
            if (tablesView != null)
            {
                tablesView.OnUpDownControl_MouseLeave();
            }

        }

        /// <summary>
        /// PART_MiddleRectangle lies over the selected cells, so a press on it is mapped by
        /// position to the selectable element beneath and forwarded to that element's lasso
        /// tracking info when one is found.
        /// </summary>
        private void PART_MiddleRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(this);
            var selectableObjectElement = GetSelectableObjectElementAtCoordinates(point);
            LassoTracker.TrackingInfo info = LassoTracker.GetParentTrackingInfo(selectableObjectElement);
            if (info != null)
            {
                info.OnMouseDown(selectableObjectElement, point);
            }
        }

        #endregion
    }
}
