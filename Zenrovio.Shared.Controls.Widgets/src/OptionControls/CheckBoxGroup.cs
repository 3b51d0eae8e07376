namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Globalization;
    using System.Windows.Forms;

    [TypeConverter( typeof( CheckBoxGroupTypeConverter ) )]
    public class CheckBoxGroup : UserControl, ISupportInitialize, ICustomTypeDescriptor {

        /// <summary>
        /// A partial list of the Contant.Align Values
        /// </summary>
        private const int ContentAlignmentLeft = 273; // just System.Drawing.ContentAlignment.TopLeft | System.Drawing.ContentAlignment.MiddleLeft | System.Drawing.ContentAlignment.BottomLeft
        private const int ContentAlignmentCenter = 546; // just System.Drawing.ContentAlignment.TopCenter | System.Drawing.ContentAlignment.MiddleCenter | System.Drawing.ContentAlignment.BottomCenter
        private const int ContentAlignmentRight = 1092; // just System.Drawing.ContentAlignment.TopRight | System.Drawing.ContentAlignment.MiddleRight | System.Drawing.ContentAlignment.BottomRight
        private const int ContentAlignmentTop = 7; // just System.Drawing.ContentAlignment.TopLeft | System.Drawing.ContentAlignment.TopCenter | System.Drawing.ContentAlignment.TopRight
        private const int ContentAlignmentMiddle = 112; // just System.Drawing.ContentAlignment.MiddleLeft | System.Drawing.ContentAlignment.MiddleCenter | System.Drawing.ContentAlignment.MiddleRight
        private const int ContentAlignmentBottom = 1792; // just System.Drawing.ContentAlignment.BottomLeft | System.Drawing.ContentAlignment.BottomCenter | System.Drawing.ContentAlignment.BottomRight
        // the underlying value of these enumrations is a power of two, so we can use a bitwise and to see if they are contained
        // e.g.
        // if( (contentAlignment & ContentAlignmentLeft) != 0 )

        #region Private Instance Variables and Properties

        //see https://msdn.microsoft.com/en-us/library/gy0a175b.aspx for good information about what each of the variables below are for
        #region CheckBoxGroup Label

        /// <summary>
        /// The Amount of White Space imidiately below the CheckBoxGroup's Label
        /// </summary>
        private int labelPadding = 0;

        #endregion

        #region CheckBoxes And CheckBoxColumns

        /// <summary>
        /// The Amount of White Space imidiately to the left of the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private int checkBoxIndentation = 0;

        /// <summary>
        /// The FlatStyle of the CheckBoxes Contained Within the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private FlatStyle checkBoxFlatStyle = FlatStyle.Flat;

        /// <summary>
        /// Whether or Not the Whole CheckBox (Including the Border) Should Look Disabled
        /// </summary>
        private bool checkBoxDisabledCheckBoxLook = false;

        /// <summary>
        /// Whether to Show the Focus Rectangle Around the CheckBoxes Contained Within the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private bool checkBoxShowFocus = true;

        /// <summary>
        /// The Cursor for the CheckBoxes Contained Within the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private Cursor checkBoxCursor = Cursors.Hand;

        /// <summary>
        /// The Width of the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private int checkBoxColumnWidth = 17;

        /// <summary>
        /// Whether to Show the Rounded Corner Border Around the CheckBoxGroup's CheckBoxColumns
        /// </summary>
        private bool checkBoxColumnShowRoundedCornerBorder = false;

        #endregion

        #region CheckBox Row Labels

        /// <summary>
        /// The Font of the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private Font checkBoxTextFont = new Font( "Microsoft Sans Serif", 8.25F );

        /// <summary>
        /// Whether to AntiAlias the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private bool checkBoxTextAntiAlias;

        /// <summary>
        /// The Color of the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private Color checkBoxTextColor = SystemColors.ControlText;

        /// <summary>
        /// The Disabled Color of the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private Color checkBoxTextDisabledColor = SystemColors.ControlText;

        /// <summary>
        /// Whether to AutoSize the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private bool checkBoxTextAutoSize;
        /// <summary>
        /// This text is measured to size every row label when CheckBoxTextAutoSize is false and no
        /// forced size is set.
        /// </summary>
        private string checkBoxTextSizeString = "checkBox";
        /// <summary>
        /// This is the size each row label is given in layout. It is kept up to date by
        /// RecalculateCheckBoxTextSize.
        /// </summary>
        private Size checkBoxTextSize = Size.Empty;
        /// <summary>
        /// Size.Empty means no forced size. Any other value overrides both measuring modes.
        /// </summary>
        private Size checkBoxTextForcedSize = Size.Empty;

        /// <summary>
        /// Whether to Show the Underline when Mouseing Over the Checkbox Row Labels
        /// </summary>
        private bool checkBoxTextShowUnderline = true;

        /// <summary>
        /// The Cursor for the CheckBoxGroup's CheckBox Row Labels
        /// </summary>
        private Cursor checkBoxTextCursor = Cursors.Hand;
        #endregion

        #region CheckBoxGroup Alignment
        /// <summary>
        /// The Alignment of the CheckBoxGroup
        /// </summary>
        private ContentAlignment alignment = ContentAlignment.MiddleCenter;
        #endregion

        #region Collections
        /// <summary>
        /// The CheckBoxRows for the CheckBoxGroup
        /// </summary>
        private CheckBoxRows checkBoxRows = new CheckBoxRows();
        
        /// <summary>
        /// The CheckBoxColumns for the CheckBoxGroup
        /// </summary>
        private CheckBoxColumns checkBoxColumns = new CheckBoxColumns();
        #endregion

        #region Internal Variables
        /// <summary>
        /// Whether the ToolTips of RowLabels are Displayed Even when the Row is Disabled
        /// </summary>
        private bool alwaysDisplayTooltips = false;

        /// <summary>
        /// Whether or not the CheckBoxGroup is in the process of being created
        /// </summary>
        private bool initializing;

        /// <summary>
        /// Whether or not the CheckBoxColumns have already been created
        /// </summary>
        private bool checkBoxColumnsCreated;

        /// <summary>
        /// Whether or not the RowLabels have already been created
        /// </summary>
        private bool rowLabelsCreated;

        /// <summary>
        /// 2D Boolean Array Representing Checked CheckBoxes During Initialization
        /// </summary>
        private bool[,] checkedCheckBoxesDuringInitialization = null;

        /// <summary>
        /// 2D Boolean Array Representing Enabled CheckBoxes During Initialization
        /// </summary>
        private bool[,] enabledCheckBoxesDuringInitialization = null;
        
        /// <summary>
        /// The Label for the CheckBoxGroup
        /// </summary>
        private Label label;

        /// <summary>
        /// The Size of the CheckBoxes
        /// </summary>
        private Size checkBoxSize = new Size( 15, 15 );

        /// <summary>
        /// The ToolTips for the CheckBoxGroup
        /// </summary>
        private TopMostToolTip toolTip;
        
        private System.ComponentModel.IContainer components;
        #endregion
        #endregion

        #region Public Instance Properties
        #region CheckBoxGroup Label
        [Category("Check Box Group"), Description("The Text of the Check Box Group Label")]
        public string LabelText {
            get { return label.Text; }
            set { label.Text = value; }
        }

        [Category("Check Box Group"), Description("The Font of the Text of the Check Box Group Label")]
        public Font LabelFont {
            get { return label.Font; }
            set { label.Font = value; }
        }

        [Category("Check Box Group"), Description("Whether or not to AntiAlias the Check Box Group Label"), DefaultValue(false)]
        public bool LabelAntiAlias {
            get { return label.AntiAlias; }
            set { label.AntiAlias = value; }
        }

        [Category("Check Box Group"), Description("The Color of the Text of the Check Box Group Label")]
        public Color LabelColor {
            get { return label.ForeColor; }
            set { label.ForeColor = value; }
        }

        [Category("Check Box Group"), Description("The Color of the Text of the Check Box Group Label when the Check Box Group is Disabled")]
        public Color LabelDisabledColor {
            get { return label.DisabledTextColor; }
            set { label.DisabledTextColor = value; }
        }

        [Category("Check Box Group"), Description("The ToolTip for the Check Box Group Label")]
        public string LabelToolTip {
            get { return toolTip.GetToolTip(label); }
            set {
                // Setting only on change avoids re-registering the same tooltip.
                if( toolTip.GetToolTip(label) != value ) {
                    toolTip.SetToolTip(label, value);
                }
            }
        }

        [Category("Check Box Group"), Description("The Amount of White Space Immediately Below the Check Box Group Label"), DefaultValue(0)]
        public int LabelPadding {
            get { return labelPadding; }
            set {
                if( labelPadding != value ) {
                    labelPadding = value;
                    PerformLayout();
                }
            }
        }

        [Category("Check Box Group"), Description("Whether the Check Box Group Label is Visible")]
        public bool LabelVisible {
            get { return label.Visible; }
            set {
                if( label.Visible != value ) {
                    label.Visible = value;
                    PerformLayout();
                }
            }
        }
        #endregion

        #region CheckBoxes And CheckBoxColumns
        [Category("Check Box Group"), Description("The Amount of Indentation (the area immediately to the left of the Check Boxes) in Pixels"), DefaultValue(0)]
        public int CheckBoxIndentation {
            get { return checkBoxIndentation; }
            set {
                if( checkBoxIndentation != value ) {
                    checkBoxIndentation = value;
                    PerformLayout();
                }
            }
        }

        [Category("Check Box Group"), Description("The FlatStyle of the Check Boxes"), DefaultValue(FlatStyle.Flat)]
        public FlatStyle CheckBoxFlatStyle {
            get { return checkBoxFlatStyle; }
            set {
                if( checkBoxFlatStyle != value ) {
                    checkBoxFlatStyle = value;
                    if( value == FlatStyle.Flat ) {
                        // The cell size depends on the style: 15 for Flat, 16 for Popup, 13 for
                        // Standard and System. The grid is rebuilt so it uses the new size.
                        checkBoxSize = new Size( 15, 15 );
                    } else if( value == FlatStyle.Popup ) {
                        checkBoxSize = new Size( 16, 16 );
                    } else {
                        checkBoxSize = new Size( 13, 13 );
                    }
                    // Style changes keep the existing check and enable states.
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("Whether or Not the Whole Check Box (Including the Border) Should Look Disabled"), DefaultValue(false)]
        public bool CheckBoxDisabledCheckBoxLook {
            get { return checkBoxDisabledCheckBoxLook; }
            set {
                if( checkBoxDisabledCheckBoxLook != value ) {
                    checkBoxDisabledCheckBoxLook = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("Whether to Show the Focus Rectangle Around the Check Boxes"), DefaultValue(true)]
        public bool CheckBoxShowFocus {
            get { return checkBoxShowFocus; }
            set {
                if( checkBoxShowFocus != value ) {
                    checkBoxShowFocus = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("The Cursor for the Check Boxes")]
        public Cursor CheckBoxCursor {
            get { return checkBoxCursor; }
            set {
                if( checkBoxCursor != value ) {
                    checkBoxCursor = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("The Width of the Columns Containing the Check Boxes"), DefaultValue(17)]
        public int CheckBoxColumnWidth {
            get { return checkBoxColumnWidth; }
            set {
                if( checkBoxColumnWidth != value ) {
                    checkBoxColumnWidth = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("Whether to Show the Rounded Corner Border Around the Check Box Columns"), DefaultValue(false)]
        public bool CheckBoxColumnShowRoundedCornerBorder {
            get { return checkBoxColumnShowRoundedCornerBorder; }
            set {
                if( checkBoxColumnShowRoundedCornerBorder != value ) {
                    checkBoxColumnShowRoundedCornerBorder = value;
                    RefreshCheckBoxes( false );
                }
            }
        }
        #endregion

        #region CheckBox Row Labels
        [Category("Check Box Group"), Description("The Font of the Check Box Row Labels")]
        public Font CheckBoxTextFont {
            get { return checkBoxTextFont; }
            set {
                if( checkBoxTextFont != value ) {
                    checkBoxTextFont = value;
                    // The measured label size depends on the font, so it is recalculated before
                    // the rebuild.
                    RecalculateCheckBoxTextSize();
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("Whether to AntiAlias the Check Box Row Labels"), DefaultValue(false)]
        public bool CheckBoxTextAntiAlias {
            get { return checkBoxTextAntiAlias; }
            set {
                if( checkBoxTextAntiAlias != value ) {
                    checkBoxTextAntiAlias = value;
                    RecalculateCheckBoxTextSize();
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("The Color of the Check Box Row Labels")]
        public Color CheckBoxTextColor {
            get { return checkBoxTextColor; }
            set {
                if( checkBoxTextColor != value ) {
                    checkBoxTextColor = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("The Disabled Color of the Check Box Row Labels")]
        public Color CheckBoxTextDisabledColor {
            get { return checkBoxTextDisabledColor; }
            set {
                if( checkBoxTextDisabledColor != value ) {
                    checkBoxTextDisabledColor = value;
                    RefreshCheckBoxes( false );
                }
            }
        }

        [Category("Check Box Group"), Description("Whether to AutoSize the Check Box Row Labels")]
        public bool CheckBoxTextAutoSize {
            get { return checkBoxTextAutoSize; }
            set {
                if( checkBoxTextAutoSize != value ) {
                    checkBoxTextAutoSize = value;
                    // Only the measured size changes here, so a layout pass is enough and no
                    // rebuild is needed.
                    RecalculateCheckBoxTextSize();
                    //must PerformLayout for the control to be correctly autosized
                    PerformLayout();
                }
            }
        }

        [Category("Check Box Group"), Description("A String Representing the Maximum Size of the Check Box Row Labels")]
        public string CheckBoxTextSizeString {
            get { return checkBoxTextSizeString; }
            set {
                if( checkBoxTextSizeString != value ) {
                    checkBoxTextSizeString = value;
                    RecalculateCheckBoxTextSize();
                    //must PerformLayout for the control to be correctly autosized
                    PerformLayout();
                }
            }
        }

        [Category("Check Box Group"), Description("Setting this Property Forces the Check Box Row Labels to a Specific Size")]
        public Size CheckBoxTextForcedSize {
            get { return checkBoxTextForcedSize; }
            set {
                if( checkBoxTextForcedSize != value ) {
                    checkBoxTextForcedSize = value;
                    RecalculateCheckBoxTextSize();
                    //must PerformLayout for the control to be correctly autosized
                    PerformLayout();
                }
            }
        }

        [Category("Check Box Group"), Description("Whether to Show the Underline when the Mouse is Over the Check Box Row Labels"), DefaultValue(true)]
        public bool CheckBoxTextShowUnderline {
            get { return checkBoxTextShowUnderline; }
            // This is read on every hover, so a change applies from the next MouseEnter with no
            // refresh.
            set { checkBoxTextShowUnderline = value; }
        }

        [Category("Check Box Group"), Description("The Cursor for the Check Box Row Labels")]
        public Cursor CheckBoxTextCursor {
            get { return checkBoxTextCursor; }
            set {
                if( checkBoxTextCursor != value ) {
                    checkBoxTextCursor = value;
                    RefreshCheckBoxes( false );
                }
            }
        }
        #endregion

        #region CheckBoxGroup Alignment
        [Category("Check Box Group"), Description("The Alignment of the Check Box Group Controls"), DefaultValue(System.Drawing.ContentAlignment.MiddleCenter)]
        public ContentAlignment Alignment {
            get {
                return alignment;
            }
            set {
                if( alignment != value ) {
                    alignment = value;
                    PerformLayout();
                }
            }
        }
        #endregion

        #region Internal Variables
        [Category("Check Box Group"), Description("Whether ToolTips for the Check Box Group are Active")]
        public bool ToolTipsActive {
            get {
                return toolTip.Active;
            }
            set {
                // This switches all tooltips in the group at once, including the caption and the
                // row labels.
                toolTip.Active = value;
            }
        }

        [Category("Check Box Group"), Description("Always display tooltip even if row is disabled")]
        [DefaultValue( false )]
        public bool AlwaysDisplayTooltips {
            get {
                return alwaysDisplayTooltips;
            }
            set {
                // This is read only in ActivateRowLabel, so it takes effect the next time row
                // labels are activated.
                alwaysDisplayTooltips = value;
            }
        }
        #endregion

        #region Collections
        /// <summary>
        /// The CheckBoxRows for the CheckBoxGroup
        /// </summary>
        [Category("Check Box Group"), Description("The Check Box Rows in the Check Box Group"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.All)]
        public CheckBoxRows CheckBoxRows {
            get { return checkBoxRows; }
        }
        /// <summary>
        /// Nothing is written for an empty collection, and Reset clears it.
        /// </summary>
        private bool ShouldSerializeCheckBoxRows() {
            return CheckBoxRows.Count != 0;
        }
        private void ResetCheckBoxRows() {
            CheckBoxRows.Clear();
        }

        /// <summary>
        /// The CheckBoxColumns for the CheckBoxGroup
        /// </summary>
        [Category("Check Box Group"), Description("The Check Box Columns in the Check Box Group"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.All)]
        public CheckBoxColumns CheckBoxColumns {
            get { return checkBoxColumns; }
        }
        private bool ShouldSerializeCheckBoxColumns() {
            return CheckBoxColumns.Count != 0;
        }
        private void ResetCheckBoxColumns() {
            CheckBoxColumns.Clear();
        }

        /// <summary>
        /// A 2D Boolean Array Representing the Checked CheckBoxes
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool[,] CheckedCheckBoxes {
            get {
                int rows = CheckBoxRows.Count;
                int columns = CheckBoxColumns.Count;
                // The array is indexed [row, column], the same as the setter.
                bool[,] checkedCheckBoxes = new bool[ rows, columns ];
                for( int j = 0; rows > 0 && j < columns; j++ ) {
                    // Column j's panel is child j + 1, because the caption Label holds index 0.
                    // With no rows or no columns the result is an empty array.
                    Panel panel = Controls[ j + 1 ] as Panel;
                    for( int i = 0; i < rows; i++ ) {
                        CheckBox checkBox = panel.Controls[ i ] as CheckBox;
                        checkedCheckBoxes[ i, j ] = checkBox.Checked;
                    }
                }
                return checkedCheckBoxes;
            }
            set {
                // During designer initialization the grid does not exist yet, so the array is kept
                // and applied by EndInit.
                if( initializing ) {
                    checkedCheckBoxesDuringInitialization = value;
                    return;
                }
                setCheckedAndEnabledCheckBoxes( value, null );
            }
        }

        /// <summary>
        /// A 2D Boolean Array Representing the Enabled CheckBoxes
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
        public bool[,] EnabledCheckBoxes {
            get {
                int rows = CheckBoxRows.Count;
                int columns = CheckBoxColumns.Count;
                bool[,] enabledCheckBoxes = new bool[ rows, columns ];
                for( int j = 0; rows > 0 && j < columns; j++ ) {
                    Panel panel = Controls[ j + 1 ] as Panel;
                    for( int i = 0; i < rows; i++ ) {
                        CheckBox checkBox = panel.Controls[ i ] as CheckBox;
                        enabledCheckBoxes[ i, j ] = checkBox.Enabled;
                    }
                }
                return enabledCheckBoxes;
            }
            set {
                if( initializing ) {
                    enabledCheckBoxesDuringInitialization = value;
                    return;
                }
                setCheckedAndEnabledCheckBoxes( null, value );
            }
        }
        #endregion

        #region Disabled Properties
        public override bool AutoSize {
            get {
                return base.AutoSize;
            }
            set {
                // Only true is refused. The constructor already sets base.AutoSize, and assigning
                // false leaves it unchanged.
                if( value ) {
                    throw new NotSupportedException( "AutoSize & AutoSizeMode are not supported by CheckBoxGroup. Please use CheckBoxGroup's inherent auto sizing features." );
                }
            }
        }

        public AutoSizeMode AutoSizeMode {
            get {
                return base.AutoSizeMode;
            }
            set {
                // Only GrowAndShrink is refused. Other values are ignored and the base value is
                // unchanged.
                if( value == AutoSizeMode.GrowAndShrink ) {
                    throw new NotSupportedException( "AutoSize & AutoSizeMode are not supported by CheckBoxGroup. Please use CheckBoxGroup's inherent auto sizing features." );
                }
            }
        }
        #endregion
        #endregion

        #region Public Instance Methods
        public CheckBoxGroup() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //constructor logic goes here
            base.AutoSize = true;

            // With double buffering and transparent back colour support, the control can sit on
            // any parent without a visible background.
            this.SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
            this.SetStyle( ControlStyles.ResizeRedraw, true );
            this.SetStyle( ControlStyles.SupportsTransparentBackColor, true );
            this.BackColor = Color.Transparent;

            // Changes to items keep the grid state. Changes to the collections themselves rebuild
            // it from defaults.
            checkBoxRows.Changed += new EventHandler( OnCheckBoxRowChanged );
            checkBoxRows.InsertCompleted += new EventHandler( OnCheckBoxRowsChanged );
            checkBoxRows.SetCompleted += new EventHandler( OnCheckBoxRowsChanged );
            checkBoxRows.RemoveCompleted += new EventHandler( OnCheckBoxRowsChanged );
            checkBoxRows.ClearCompleted += new EventHandler( OnCheckBoxRowsChanged );

            checkBoxColumns.Changed += new EventHandler( OnCheckBoxColumnChanged );
            checkBoxColumns.VisibleChanged += new EventHandler( OnCheckBoxColumnVisibleChanged );
            checkBoxColumns.InsertCompleted += new EventHandler( OnCheckBoxColumnsChanged );
            checkBoxColumns.SetCompleted += new EventHandler( OnCheckBoxColumnsChanged );
            checkBoxColumns.RemoveCompleted += new EventHandler( OnCheckBoxColumnsChanged );
            checkBoxColumns.ClearCompleted += new EventHandler( OnCheckBoxColumnsChanged );
        }

        #region Indexors

        public CheckBox this[ int row, int column ] {
            get {
                if( row < 0 || row >= CheckBoxRows.Count ) {
                    throw new IndexOutOfRangeException();
                }
                if( column < 0 || column >= CheckBoxColumns.Count ) {
                    throw new IndexOutOfRangeException();
                }
                // Column c is child c + 1. Row r's CheckBox is child r of that panel.
                Panel panel = Controls[ column + 1 ] as Panel;
                CheckBox checkBox = panel.Controls[ row ] as CheckBox;
                return checkBox;
            }
        }

        public Label this[ int row ] {
            get {
                if( row < 0 || row >= CheckBoxRows.Count ) {
                    throw new IndexOutOfRangeException();
                }
                // Row labels follow the caption and all the column panels. For example, with 3
                // columns, row 0's label is child 4.
                Label rowLabel = Controls[ 1 + CheckBoxColumns.Count + row ] as Label;
                return rowLabel;
            }
        }
        #endregion

        #region Events
        public event CheckBoxCheckedChangedEventHandler CheckBoxCheckedChanged;

        /// <summary>
        /// This Event Occurs when the Value of a CheckBox's Checked Property Changes
        /// </summary>
        /// <param name="e">A CheckBoxCheckedChangedEventArgs</param>
        protected virtual void OnCheckBoxCheckedChanged( CheckBoxCheckedChangedEventArgs e ) {
            if( CheckBoxCheckedChanged != null ) {
                CheckBoxCheckedChanged( this, e );
            }
        }

        public event CheckBoxLabelClickedEventHandler CheckBoxLabelClicked;

        /// <summary>
        /// This Event Occurs when a Row Label is Clicked
        /// </summary>
        /// <param name="e">A CheckBoxLabelClickedEventArgs</param>
        protected virtual void OnCheckBoxLabelClicked( CheckBoxLabelClickedEventArgs e ) {
            if( CheckBoxLabelClicked != null ) {
                CheckBoxLabelClicked( this, e );
            }
        }
        #endregion
        #endregion

        #region ICustomTypeDescriptor Methods (Perform the Actual Filtering Of Properties)
        AttributeCollection ICustomTypeDescriptor.GetAttributes() {
            return TypeDescriptor.GetAttributes( this, true );
        }

        string ICustomTypeDescriptor.GetClassName() {
            return TypeDescriptor.GetClassName( this, true );
        }

        string ICustomTypeDescriptor.GetComponentName() {
            return TypeDescriptor.GetComponentName( this, true );
        }

        TypeConverter ICustomTypeDescriptor.GetConverter() {
            return TypeDescriptor.GetConverter( this, true );
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
            return TypeDescriptor.GetDefaultEvent( this, true );
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
            return TypeDescriptor.GetDefaultProperty( this, true );
        }

        object ICustomTypeDescriptor.GetEditor( Type editorBaseType ) {
            return TypeDescriptor.GetEditor( this, editorBaseType, true );
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents( Attribute[] attributes ) {
            return TypeDescriptor.GetEvents( this, attributes, true );
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
            return TypeDescriptor.GetEvents( this, true );
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( Attribute[] attributes ) {
            return FilterProperties( TypeDescriptor.GetProperties( this, attributes, true ) );
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
            return FilterProperties( TypeDescriptor.GetProperties( this, true ) );
        }

        object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd ) {
            return this;
        }

        #region Private Helper Methods and Fields for ICustomTypeDescriptor Methods
        /// <summary>
        /// AutoSize and AutoSizeMode are rebuilt as hidden and not serialized, so the designer
        /// never offers or writes them. Every other property passes through unchanged.
        /// </summary>
        private PropertyDescriptorCollection FilterProperties( PropertyDescriptorCollection currentPropertyDescriptorCollection ) {
            ArrayList changeProperties = new ArrayList( new string[] { "AutoSize", "AutoSizeMode" } );
            PropertyDescriptorCollection newPropertyDescriptorCollection = new PropertyDescriptorCollection( new PropertyDescriptor[] { } );
            foreach( PropertyDescriptor currentPropertyDescriptor in currentPropertyDescriptorCollection ) {
                if( changeProperties.Contains( currentPropertyDescriptor.Name ) ) {
                    AttributeCollection currentAttributeCollection = currentPropertyDescriptor.Attributes;
                    List<Attribute> newAttributeList = new List<Attribute>( currentAttributeCollection.Count + 2 ); // make the List as large as needed to hold both current and new attributes
                    foreach( Attribute currentAttribute in currentAttributeCollection ) {
                        // The existing Browsable and serialization attributes are dropped before
                        // the replacements are added, so each appears only once.
                        if( ( !( currentAttribute is BrowsableAttribute ) ) && ( !( currentAttribute is DesignerSerializationVisibilityAttribute ) ) ) {
                            newAttributeList.Add( currentAttribute );
                        }
                    }
                    newAttributeList.Add( new BrowsableAttribute( false ) );
                    newAttributeList.Add( new DesignerSerializationVisibilityAttribute( DesignerSerializationVisibility.Hidden ) );
                    Attribute[] newAttributes = new Attribute[ newAttributeList.Count ]; // nowhere in the .Net Framework does this seem to work without recasting as an array
                    newAttributeList.CopyTo( newAttributes );
                    PropertyDescriptor newPropertyDescriptor = TypeDescriptor.CreateProperty( this.GetType(), currentPropertyDescriptor.Name, currentPropertyDescriptor.PropertyType, newAttributes );
                    newPropertyDescriptorCollection.Add( newPropertyDescriptor );
                } else {
                    newPropertyDescriptorCollection.Add( currentPropertyDescriptor );
                }
            }
            return newPropertyDescriptorCollection;
        }
        #endregion
        #endregion

        #region protected Methods (Events, EventHandlers, etc)

        /// <summary>
        /// Refreshes all of the Controls in the Control Collection to reflect the current Colors, Fonts, etc
        /// and arranges the Controls to look right on screen
        /// </summary>
        protected override void OnLayout( LayoutEventArgs levent ) {
            base.OnLayout( levent );
            // Layout is skipped while initializing because the child controls do not exist yet.
            if( initializing ) { return; }

            SuspendLayout();
            int rows = CheckBoxRows.Count;
            int columns = CheckBoxColumns.Count;
            #region measure desired width of control
            // Width is the indentation, plus every column with its padding, plus one row label.
            // For example, 0 + 3 * 17 + 60 + 3 * 2 = 117 for three columns with padding 2 and 60
            // pixel labels.
            int totalCheckBoxAndRowLabelWidth = CheckBoxIndentation + checkBoxColumnWidth * columns + checkBoxTextSize.Width;
            for( int i = 0; i < columns; i++ ) {
                totalCheckBoxAndRowLabelWidth += CheckBoxColumns[ i ].Padding;
            }
            int desiredWidth = LabelVisible
                ? Math.Max( label.Width, totalCheckBoxAndRowLabelWidth )
                : totalCheckBoxAndRowLabelWidth;
            #endregion
            #region measure desired height of control
            // A row is as tall as the taller of the CheckBox and the row label text.
            int checkBoxAndRowLabelHeight = Math.Max( checkBoxSize.Height, checkBoxTextSize.Height );
            int totalCheckBoxAndRowLabelHeight = checkBoxAndRowLabelHeight * rows;
            // Padding is added only between rows, so the last row's Padding is never used. For
            // example, 4 rows of 15 with padding 3 give 60 + 3 * 3 = 69, and a 16 pixel caption
            // with LabelPadding 4 brings the total to 89.
            for( int i = 0; i < rows - 1; i++ ) {
                totalCheckBoxAndRowLabelHeight += CheckBoxRows[ i ].Padding;
            }
            int desiredHeight = LabelVisible
                ? label.Height + LabelPadding + totalCheckBoxAndRowLabelHeight
                : totalCheckBoxAndRowLabelHeight;
            #endregion
            // The control sizes itself from its contents. The guards avoid setting Width or Height
            // when it is unchanged.
            if( Width != desiredWidth ) {
                Width = desiredWidth;
            }
            if( Height != desiredHeight ) {
                Height = desiredHeight;
            }

            int left;
            // Alignment is tested with the column and row masks above, so any Center value takes
            // the first branch whatever its vertical part.
            if( ( Alignment & (ContentAlignment)ContentAlignmentCenter ) != 0 ) {
                left = Width / 2 - desiredWidth / 2;
            } else if( ( Alignment & (ContentAlignment)ContentAlignmentLeft ) != 0 ) {
                left = 0;
            } else {
                left = Width - desiredWidth;
            }

            int top;
            if( ( Alignment & (ContentAlignment)ContentAlignmentMiddle ) != 0 ) {
                top = Height / 2 - desiredHeight / 2;
            } else if( ( Alignment & (ContentAlignment)ContentAlignmentTop ) != 0 ) {
                top = 0;
            } else {
                top = Height - desiredHeight;
            }
            
            if( LabelVisible ) {
                label.Location = new Point( left, top );
                top += label.Height + LabelPadding;
            }
            left += CheckBoxIndentation;
            bool checkBoxesExist = rows > 0 && columns > 0;
            if( checkBoxesExist ) {
                // One slot for the caption, one per column and one per row label, for example 1 +
                // 3 + 4 = 8.
                Control[] newChildOrder = new Control[ 1 + columns + rows ];
                newChildOrder[ 0 ] = label;
                for( int j = 0; j < columns; j++ ) {
                    Panel columnPanel = Controls[ j + 1 ] as Panel;
                    columnPanel.Location = new Point( left, top );
                    newChildOrder[ j + 1 ] = columnPanel;
                    // A hidden column adds no width, so the following columns and the row labels
                    // move left to close the gap.
                    columnPanel.Visible = CheckBoxColumns[ j ].Visible;
                    if( columnPanel.Visible ) {
                        int topOfColumnPanel = 0;
                        for( int i = 0; i < rows; i++ ) {
                            CheckBox checkBox = columnPanel.Controls[ i ] as CheckBox;
                            // Each CheckBox is centred vertically in its row slot. For example,
                            // with a 15 pixel box and a 20 pixel text height, the top is (20 - 15)
                            // / 2 = 2.
                            checkBox.Top = topOfColumnPanel + ( checkBoxAndRowLabelHeight - checkBoxSize.Height ) / 2;
                            topOfColumnPanel += checkBoxAndRowLabelHeight;
                            if( i < rows - 1 ) {
                                topOfColumnPanel += CheckBoxRows[ i ].Padding;
                            }
                        }
                        columnPanel.Height = topOfColumnPanel;
                        left += columnPanel.Width + CheckBoxColumns[ j ].Padding;
                    }
                }
                for( int i = 0; i < rows; i++ ) {
                    Label rowLabel = Controls[ i + 1 + columns ] as Label;
                    newChildOrder[ i + 1 + columns ] = rowLabel;
                    rowLabel.Location = new Point( left, top + ( checkBoxAndRowLabelHeight - checkBoxTextSize.Height ) / 2 );
                    rowLabel.Size = checkBoxTextSize;
                    // Rows are stacked with the same step as the CheckBoxes in each column. Row
                    // i's label therefore lines up with row i's CheckBoxes.
                    top += checkBoxAndRowLabelHeight;
                    if( i < rows - 1 ) {
                        top += CheckBoxRows[ i ].Padding;
                    }
                }
                // This restores the child order caption, columns, row labels, which index-based
                // lookups depend on. SetChildIndex is only called for a control that is out of
                // place.
                int controlsCount = Controls.Count;
                for( int i = 0; i < controlsCount; i++ ) {
                    // Checking to see if we need to change the position of the control
                    if( Controls.IndexOf( newChildOrder[ i ] ) != i ) {
                        Controls.SetChildIndex( newChildOrder[ i ], i );
                    }
                }
            }

            ResumeLayout( false );
        }

        /// <summary>
        /// Handles the Changed event from the CheckBoxRow.
        /// NOTE: this event is raised when a CheckBoxRow changes, NOT when a CheckBoxGroup
        ///  is added to a CheckBoxRows collection
        /// </summary>
        private void OnCheckBoxRowChanged( object sender, EventArgs e ) {
            // Only auto-sized labels depend on the row texts.
            if( CheckBoxTextAutoSize ) {
                RecalculateCheckBoxTextSize();
            }
            // Changing a row item leaves the counts as they are, so the existing check and enable
            // states are kept.
            RefreshCheckBoxes( false );
        }

        /// <summary>
        /// Handles the InsertCompleted event from the CheckBoxRows.
        /// NOTE: this event is raised when a CheckBoxRow changes, CheckBoxGroups are added or removed from a CheckBoxRows collection
        /// </summary>
        private void OnCheckBoxRowsChanged( object sender, EventArgs e ) {
            RecalculateCheckBoxTextSize();
            // Inserting, setting, removing or clearing rows changes the grid size, so every box is
            // rebuilt from defaults and its state is lost.
            RefreshCheckBoxes( true );
        }

        /// <summary>
        /// Handles the Changed event from the CheckBoxColumn.
        /// NOTE: this event is raised when a CheckBoxColumn changes, NOT when a CheckBoxGroup
        ///  is added to a CheckBoxColumns collection
        /// </summary>
        private void OnCheckBoxColumnChanged( object sender, EventArgs e ) {
            RefreshCheckBoxes( false );
        }

        /// <summary>
        /// Handles the InsertCompleted event from the CheckBoxColumns.
        /// NOTE: this event is raised when a CheckBoxColumn changes, CheckBoxGroups are added or removed from a CheckBoxColumns collection
        /// </summary>
        private void OnCheckBoxColumnsChanged( object sender, EventArgs e ) {
            // Changing the number of columns resets every CheckBox to enabled and unchecked.
            RefreshCheckBoxes( true );
        }

        /// <summary>
        /// Handles the Visible property changeed event from the CheckBoxColumns.
        /// </summary>
        private void OnCheckBoxColumnVisibleChanged( object sender, EventArgs e ) {
            // Layout is run before the labels are re-evaluated. Hiding a column can deactivate a
            // row whose only enabled box is in that column.
            PerformLayout();
            int rows = CheckBoxRows.Count;
            for( int i = 0; i < rows; i++ ) {
                ActivateRowLabel( i );
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event from each CheckBox
        /// </summary>
        private void checkBox_CheckedChanged( object sender, EventArgs e ) {
            CheckBox checkBox = (CheckBox)sender;
            // The sender's Row and Column are set when it is created, so event arguments always
            // match the grid position.
            OnCheckBoxCheckedChanged( new CheckBoxCheckedChangedEventArgs( checkBox.Row, checkBox.Column ) );
        }

        /// <summary>
        /// Handles the EnabledChanged event from each CheckBox
        /// </summary>
        private void checkBox_EnabledChanged( object sender, EventArgs e ) {
            CheckBox checkBox = (CheckBox)sender;
            // Enabling or disabling one box can change whether its whole row label is active.
            ActivateRowLabel( checkBox.Row );
            // With CheckBoxDisabledCheckBoxLook, a disabled box switches to FlatStyle.System.
            // Re-enabling it restores the group's CheckBoxFlatStyle.
            if( !( checkBox.Enabled ) && CheckBoxDisabledCheckBoxLook ) {
                checkBox.FlatStyle = FlatStyle.System;
            } else {
                checkBox.FlatStyle = CheckBoxFlatStyle;
            }
        }

        /// <summary>
        /// Handles the Click event from each Label
        /// </summary>
        private void label_Click( object sender, EventArgs e ) {
            Label rowLabel = (Label)sender;
            // This is attached only while the label is active, so inactive rows never raise
            // CheckBoxLabelClicked.
            OnCheckBoxLabelClicked( new CheckBoxLabelClickedEventArgs( rowLabel.Row ) );
        }

        private void label_MouseEnter( object sender, EventArgs e ) {
            if( !( CheckBoxTextShowUnderline ) ) {
                return;
            }
            Label label = sender as Label;
            // A new Font is built from the label's current font, so hovering adds and removes only
            // the underline.
            label.Font = new Font( label.Font, label.Font.Style | FontStyle.Underline );
        }

        private void label_MouseLeave( object sender, EventArgs e ) {
            if( !( CheckBoxTextShowUnderline ) ) {
                return;
            }
            Label label = sender as Label;
            label.Font = new Font( label.Font, label.Font.Style & ~( FontStyle.Underline ) );
        }

        /// <summary>
        /// This method does quite a bit of work. It does not destroy all of the controls each time
        /// it is called for speed and flicker-prevention, Controls are only removed or added as needed
        /// to reflect changes in the number of rows or columns. This method does not set up the layout
        /// for the display, that is done in the Layout method, which is called via either a PerformLayout()
        /// call, an explicitly enqueued Layout by a container, or by an automatic first-time layout
        /// deemed necessary at runtime by the .Net Framework
        /// </summary>
        /// <param name="fullRefresh">true to return the CheckBoxes to their default values (not checked, not disabled), false to preserve the state of the CheckBoxes</param>
        private void RefreshCheckBoxes( bool fullRefresh ) {
            // While ISupportInitialize is in progress nothing is built. EndInit does one full
            // refresh instead.
            if( initializing ) { return; }
            
            // Suspending layout keeps each Controls.Add and RemoveAt from running OnLayout on a
            // half-built grid.
            SuspendLayout(); // this is used to keep excessive Layout calls from happening. PerformLayout is called later, if needed

            //get the current size of the CheckBoxGroup
            int rows = CheckBoxRows.Count;
            int columns = CheckBoxColumns.Count;

            bool[,] checkedCheckBoxes = null;
            bool[,] enabledCheckBoxes = null;

            // check to see if we have both rows and columns for the CheckBoxGroup
            bool checkBoxesExist = rows > 0 && columns > 0;
            //if we're not doing a full refresh, grab all the current values of the CheckBoxes for later use
            if( !( fullRefresh ) && checkBoxesExist ) {
                checkedCheckBoxes = new bool[ rows, columns ];
                enabledCheckBoxes = new bool[ rows, columns ];
                for( int j = 0; j < columns; j++ ) {
                    for( int i = 0; i < rows; i++ ) {
                        checkedCheckBoxes[ i, j ] = false;
                        enabledCheckBoxes[ i, j ] = true;
                    }
                }
            }
            /*
             * If we are doing a full refresh, update the CheckBoxes to their (default) values: Enabled and not Checked
             * If we are not doing a full refresh, carry the CheckBoxes' current values to the new updated CheckBoxes
             */

            //reset the created flags
            checkBoxColumnsCreated = false;
            rowLabelsCreated = false;

            // remove all of the CheckBoxColumns and RowLabels from the CheckBoxGroupContol
            for( int k = Controls.Count - 1; k > 0; k-- ) {
                // NOTE: code must start at k = Controls.Count - 1 and work backwards, as removing will cause all of the controls to
                //  shift down by one each time, so starting at 0 would cause some controls to be skipped

                // NOTE: code must only work on index 1 and greater, as the Label is stored in index 0

                Control control = Controls[ k ];

                // Only Panels and Labels are ever added here, so a Panel is a column. The column
                // is read back from k - 1 because panel k holds column k - 1. Saved states are
                // only copied when the row and column counts match the arrays sized above.
                if( control is Panel ) { // we only load Panels into the Control Collection, so this SHOULD be a CheckBoxColumn of some sort
                    Panel columnPanel = (Panel)control;
                    for( int i = 0; i < columnPanel.Controls.Count; i++ ) {
                        CheckBox checkBox = columnPanel.Controls[ i ] as CheckBox; // and this should be a CheckBox
                        // The saved arrays exist only for a partial refresh with a full grid.
                        // Otherwise each CheckBox is only unhooked before it is removed.
                        if( !( fullRefresh ) && checkBoxesExist ) { // always check to see if we are doing a full refresh or we do not have a full set of CheckBoxes
                            checkedCheckBoxes[ i, k - 1 ] = checkBox.Checked;
                            enabledCheckBoxes[ i, k - 1 ] = checkBox.Enabled;
                        }
                        // Handlers are removed before RemoveAt so a discarded CheckBox can no
                        // longer raise CheckedChanged or EnabledChanged into this group.
                        checkBox.CheckedChanged -= new EventHandler( checkBox_CheckedChanged );
                        checkBox.EnabledChanged -= new EventHandler( checkBox_EnabledChanged );
                    }
                } else if( control is Label ) { // we only load Labels into the Control Collection, so this SHOULD be a rowLabel
                    Label rowLabel = control as Label;
                    rowLabel.Click -= new EventHandler( label_Click );
                    rowLabel.MouseEnter -= new EventHandler( label_MouseEnter );
                    rowLabel.MouseLeave -= new EventHandler( label_MouseLeave );
                }
                // Removing from the end keeps every lower index valid. The loop stops above 0 so
                // the group caption Label at index 0 survives every refresh.
                Controls.RemoveAt( k );
            }

            //create the new CheckBoxColumns and CheckBoxRows
            if( checkBoxesExist ) {
                for( int j = 0; j < columns; j++ ) {
                    RoundedCornerPanel columnPanel = new RoundedCornerPanel();
                    columnPanel.SuspendLayout();
                    columnPanel.Name = string.Format( CultureInfo.InvariantCulture, "checkBoxColumn{0}", j );
                    columnPanel.Location = new Point( checkBoxColumnWidth * j, 0 );
                    // This is a provisional size. OnLayout later sets the height from the row
                    // pitch and padding.
                    columnPanel.Size = new Size( checkBoxColumnWidth, checkBoxSize.Height * rows );
                    // Tab order follows columns, then row labels, after the caption at 0.
                    columnPanel.TabIndex = j + 1;
                    columnPanel.ShowBorder = CheckBoxColumnShowRoundedCornerBorder;
                    columnPanel.BorderColor = CheckBoxColumns[ j ].Color;
                    Color columnColor = CheckBoxColumns[ j ].Color;

                    for( int i = 0; i < rows; i++ ) {
                        CheckBox checkBox = new CheckBox();
                        checkBox.Name = string.Format( CultureInfo.InvariantCulture, "checkBox{0}InColumn{1}", i, j );
                        checkBox.Row = i;
                        checkBox.Column = j;
                        checkBox.Location = new Point( ( checkBoxColumnWidth - checkBoxSize.Width ) / 2, checkBoxSize.Height * i );
                        checkBox.Size = checkBoxSize;
                        checkBox.ForeColor = columnColor;
                        checkBox.CheckAlign = ContentAlignment.MiddleCenter;
                        checkBox.ShowFocus = CheckBoxShowFocus;
                        checkBox.Cursor = CheckBoxCursor;
                        checkBox.FlatStyle = CheckBoxFlatStyle;
                        // Only the Standard and System styles get a border in the column colour.
                        if( CheckBoxFlatStyle == FlatStyle.Standard || CheckBoxFlatStyle == FlatStyle.System ) {
                            checkBox.BorderColor = columnColor;
                            checkBox.ShowBorder = true;
                        }
                        checkBox.TabIndex = i;
                        checkBox.TabStop = true;
                        if( !( fullRefresh ) ) {
                            // A partial refresh restores the state captured above. A full refresh
                            // leaves the new CheckBox at its defaults: enabled and unchecked.
                            checkBox.Checked = checkedCheckBoxes[ i, j ];
                            checkBox.Enabled = enabledCheckBoxes[ i, j ];
                        }
                        // Handlers are attached after Checked and Enabled are restored. This way
                        // rebuilding the grid raises no CheckBoxCheckedChanged events and runs no
                        // label activation.
                        checkBox.CheckedChanged += new EventHandler( checkBox_CheckedChanged );
                        checkBox.EnabledChanged += new EventHandler( checkBox_EnabledChanged );

                        columnPanel.Controls.Add( checkBox );
                    }
                    columnPanel.ResumeLayout( false );
                    // Panels are added in column order, directly after the caption at index 0.
                    // This gives the order caption, columns 1..columns, then row labels, which the
                    // indexers and CheckedCheckBoxes rely on.
                    Controls.Add( columnPanel );
                }
                checkBoxColumnsCreated = true;

                // RemoveAll clears the tooltips of the discarded row labels. The caption's tooltip
                // is read first and set again so it is not lost with them.
                string tmpToolTip = LabelToolTip;
                toolTip.RemoveAll();
                LabelToolTip = tmpToolTip;

                for( int i = 0; i < rows; i++ ) {
                    Label rowLabel = new Label();
                    rowLabel.Name = string.Format( CultureInfo.InvariantCulture, "labelForRow{0}", i );
                    rowLabel.Row = i;
                    rowLabel.Text = CheckBoxRows[ i ].Text;
                    rowLabel.Font = CheckBoxTextFont;
                    rowLabel.Image = CheckBoxRows[ i ].Image;
                    rowLabel.DisabledTextColor = CheckBoxTextDisabledColor;
                    rowLabel.AntiAlias = CheckBoxTextAntiAlias;
                    rowLabel.TextAlign = ContentAlignment.MiddleLeft;
                    rowLabel.TabIndex = i + 1 + columns;
                    // ActivateRowLabel always unsubscribes before it subscribes, so Click,
                    // MouseEnter and MouseLeave are attached at most once per label. The label's
                    // Row must be set before this call.
                    ActivateRowLabel( i, rowLabel ); // NOTE: this must be called before the rowLabel is added so that the click and other events are only subscribed to once. Otherwise rowLabel events may fire twice

                    Controls.Add( rowLabel );
                }
                // From here ActivateRowLabel(int) may look labels up by index. Before this it
                // returns without doing anything.
                rowLabelsCreated = true;
            }
            // ResumeLayout with its default argument lets OnLayout position the newly created
            // controls. The layout may run now or be queued.
            ResumeLayout(); // NOTE: PerformLayout() may fire, or it may get enqueued, depending on the current state of the ControlCollection.             
        }


        /// <summary>
        /// Determines the correct size for the CheckBox RowLabels automatically.
        /// Values remain the largest CheckBox Row Label if AutoSize is true,
        /// Otherwise is a Size based off of the the CheckBoxTextSizeString
        /// </summary>
        private void RecalculateCheckBoxTextSize() {
            // A forced size wins over both measuring modes.
            if( CheckBoxTextForcedSize != Size.Empty ) {
                checkBoxTextSize = CheckBoxTextForcedSize;
            } else {
                using( Graphics g = CreateGraphics() ) {
                    if( CheckBoxTextAntiAlias ) {
                        // The hint matches the label's AntiAlias setting, so the measured size
                        // fits how the text is drawn.
                        g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    } else {
                        g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                    }
                    if( CheckBoxTextAutoSize ) {
                        // Starting from Empty with zero rows leaves the size at 0 x 0. Otherwise
                        // it becomes the widest and tallest row text, which may come from
                        // different rows.
                        checkBoxTextSize = Size.Empty;
                        int rows = CheckBoxRows.Count;
                        for( int i = 0; i < rows; i++ ) {
                            Size checkBoxTextStringSize = Size.Ceiling( g.MeasureString( CheckBoxRows[ i ].Text, CheckBoxTextFont ) );
                            checkBoxTextSize = new System.Drawing.Size(
                                Math.Max( checkBoxTextSize.Width, checkBoxTextStringSize.Width ),
                                Math.Max( checkBoxTextSize.Height, checkBoxTextStringSize.Height )
                                );
                        }
                    } else {
                        checkBoxTextSize = Size.Ceiling( g.MeasureString( CheckBoxTextSizeString, CheckBoxTextFont ) );
                    }
                }
            }
        }

        /// <summary>
        /// Sets the Checked and Enabled Properties of the CheckBoxes
        /// </summary>
        /// <param name="checkedCheckBoxes">2D Boolean Array representing Checked CheckBoxes</param>
        /// <param name="enabledCheckBoxes">2D Boolean Array representing Enabled CheckBoxes</param>
        private void setCheckedAndEnabledCheckBoxes( bool[,] checkedCheckBoxes, bool[,] enabledCheckBoxes ) {
            // A null array means that state is left unchanged. This lets CheckedCheckBoxes and
            // EnabledCheckBoxes each set only their own part.
            if( checkedCheckBoxes == null && enabledCheckBoxes == null ) { return; } // if we don't have anything to do, don't do it!

            int rows = CheckBoxRows.Count;
            int columns = CheckBoxColumns.Count;

            // The array must be sized [rows, columns] exactly. A mismatch throws
            // IndexOutOfRangeException and nothing in that column is changed.
            if( checkedCheckBoxes != null && ( ( checkedCheckBoxes.GetUpperBound( 1 ) + 1 ) != columns ) ) { throw new IndexOutOfRangeException(); }
            if( enabledCheckBoxes != null && ( ( enabledCheckBoxes.GetUpperBound( 1 ) + 1 ) != columns ) ) { throw new IndexOutOfRangeException(); }
            for( int j = 0; j < columns; j++ ) {
                if( checkedCheckBoxes != null && ( ( checkedCheckBoxes.GetUpperBound( 0 ) + 1 ) != rows ) ) { throw new IndexOutOfRangeException(); }
                if( enabledCheckBoxes != null && ( ( enabledCheckBoxes.GetUpperBound( 0 ) + 1 ) != rows ) ) { throw new IndexOutOfRangeException(); }
                Panel panel = Controls[ j + 1 ] as Panel;
                for( int i = 0; i < rows; i++ ) { 
                    CheckBox checkBox = panel.Controls[ i ] as CheckBox;
                    if( checkedCheckBoxes != null ) {
                        checkBox.Checked = checkedCheckBoxes[ i, j ];
                    }
                    if( enabledCheckBoxes != null ) {
                        checkBox.Enabled = enabledCheckBoxes[ i, j ];
                    }
                }
            }
        }

        /// <summary>
        /// Determines if a RowLabel is active or not. RowLabels are active as long as
        /// there is at least 1 visible and enabled CheckBox in the CheckBoxRow
        /// </summary>
        /// <param name="row">The Zero Based Row Index of the CheckBoxRow</param>
        /// <returns>true if the RowLabel is active, false if the RowLabel is inactive</returns>
        private bool IsRowLabelActive( int row ) {
            bool active = false;
            for( int column = 0, totalColumns = CheckBoxColumns.Count; column < totalColumns; column++ ) {
                // A row label counts as active when at least one visible column has an enabled
                // CheckBox in that row. With zero columns a row is never active.
                if( CheckBoxColumns[ column ].Visible && this[ row, column ].Enabled ) {
                    active = true;
                    break;
                }
            }
            return active;
        }

        /// <summary>
        /// Activates or Deactivates a RowLabel
        /// </summary>
        /// <param name="row">The Zero Based Row Index of the CheckBoxRow Containing the RowLabel to Activate or Deactivate</param>
        private void ActivateRowLabel( int row) {
            if( !rowLabelsCreated ) { return; }
            Label label = this[ row ];
            ActivateRowLabel( row, label );
        }

        /// <summary>
        /// Activates or Deactivates a RowLabel
        /// </summary>
        /// <param name="row">The Zero Based Row Index of the CheckBoxRow Containing the RowLabel to Activate or Deactivate</param>
        /// <param name="label">The RowLabel</param>
        private void ActivateRowLabel( int row, Label label ) {
            // Handlers are removed first so that repeated calls never stack them, whichever branch
            // ran last time.
            label.Click -= new EventHandler( label_Click );
            label.MouseEnter -= new EventHandler( label_MouseEnter );
            label.MouseLeave -= new EventHandler( label_MouseLeave );
            if( IsRowLabelActive( row ) ) {
                toolTip.SetToolTip( label, CheckBoxRows[ row ].ToolTip );
                label.ForeColor = CheckBoxTextColor;
                label.Cursor = CheckBoxTextCursor;
                label.Click += new EventHandler( label_Click );
                label.MouseEnter += new EventHandler( label_MouseEnter );
                label.MouseLeave += new EventHandler( label_MouseLeave );
            } else {
                // An inactive label shows its row tooltip only when AlwaysDisplayTooltips is set.
                // Otherwise the tooltip is set to an empty string.
                if( AlwaysDisplayTooltips ) {
                    toolTip.SetToolTip( label, CheckBoxRows[ row ].ToolTip );
                } else {
                    toolTip.SetToolTip( label, "" );
                }
                label.ForeColor = CheckBoxTextDisabledColor;
                // An inactive label takes no Click or hover handlers and uses the default cursor.
                label.Cursor = Cursors.Default; //to remove annoying cursor change on individual controls when other controls are being configured
            }
        }
        #endregion

        #region ISupportInitialize Members

        public void BeginInit() {
            initializing = true;
        }

        public void EndInit() {
            // The flag must be cleared first, because RefreshCheckBoxes and layout return early
            // while it is set.
            initializing = false;
            // The grid is built from defaults first. The stored designer values are then applied
            // on top and must match its dimensions.
            RefreshCheckBoxes( true );
            setCheckedAndEnabledCheckBoxes( checkedCheckBoxesDuringInitialization, enabledCheckBoxesDuringInitialization );
            // The stored arrays are only used once. Later sets go straight to the CheckBoxes.
            checkedCheckBoxesDuringInitialization = null;
            enabledCheckBoxesDuringInitialization = null;
        }

        #endregion

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label = new Label();
            this.toolTip = new Zenrovio.Shared.Controls.Widgets.TopMostToolTip( this.components );
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point( 0, 0 );
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size( 28, 16 );
            this.label.TabIndex = 0;
            this.label.Text = "label";
            // 
            // CheckBoxGroup
            // 
            this.Controls.Add( this.label );
            this.Name = "CheckBoxGroup";
            this.Size = new System.Drawing.Size( 200, 200 );
            this.ResumeLayout( false );
        }

        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                // Disposing the container also disposes the tooltip created in
                // InitializeComponent.
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
