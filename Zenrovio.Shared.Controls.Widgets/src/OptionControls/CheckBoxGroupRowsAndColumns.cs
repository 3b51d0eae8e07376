/*
 * Provides the pieces behind a grid of check boxes: collections of row and column settings,
 * property-grid converters and descriptors for them, a converter that fixes a property order,
 * event data carrying a row index, and a CheckBox subclass with optional border and focus
 * painting. Editing a CheckBoxRow or CheckBoxColumn raises that item's Changed event. The owning
 * collection attached its handler when the item was inserted or set, and it re-raises that event
 * as its own Changed. The collection detaches the handler before removal, replacement or clearing.
 * In a property grid, each collection expands into one entry per index, listed in index order, and
 * each entry reads and writes that element through the indexer.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;//UITypeEditor
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls
{
    #region CheckBoxGroupTypeConverter
    /// <summary>
    /// Property-grid converter that reports the properties of the value it is attached to in a
    /// fixed order that is spelled out here.
    /// </summary>
    public class CheckBoxGroupTypeConverter : TypeConverter
    {
        /// <summary>
        /// Returning true tells the property grid that the value expands into child properties,
        /// which the grid then fetches through GetProperties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // TypeDescriptor.GetProperties filters by the passed attributes. Sort(string[])
            // returns a new collection that puts the named descriptors first, in the listed order,
            // and the rest after them. A listed name that matches no property is skipped.
            return TypeDescriptor.GetProperties(value, attributes).Sort(new string[] {
                                                                                         "LabelText",
                                                                                         "LabelFont",
                                                                                         "LabelAntiAlias",
                                                                                         "LabelColor",
                                                                                         "LabelDisabledColor",
                                                                                         "LabelToolTip",
                                                                                         "LabelPadding",
                                                                                         "LabelVisible",
                                                                                         "CheckBoxIndentation",
                                                                                         "CheckBoxFlatStyle",
                                                                                         "CheckBoxDisabledCheckBoxLook",
                                                                                         "CheckBoxShowFocus",
                                                                                         "CheckBoxCursor",
                                                                                         "CheckBoxLabelCursor",
                                                                                         "CheckBoxColumnWidth",
                                                                                         "CheckBoxColumnShowRoundedCornerBorder",
                                                                                         "CheckBoxTextFont",
                                                                                         "CheckBoxTextAntiAlias",
                                                                                         "CheckBoxTextColor",
                                                                                         "CheckBoxTextDisabledColor",
                                                                                         "CheckBoxTextAutoSize",
                                                                                         "CheckBoxTextSizeString",
                                                                                         "CheckBoxTextForcedSize",
                                                                                         "CheckBoxTextShowUnderline",
                                                                                         "CheckBoxTextCursor",
                                                                                         "Alignment",
                                                                                         "ToolTipsActive",
                                                                                         "AlwaysDisplayTooltips",
                                                                                         "CheckBoxRows",
                                                                                         "CheckBoxColumns",
                                                                                     }
                );
	    }
    }
    #endregion

    #region CheckBoxRow
    /// <summary>
    /// Holds CheckBoxRow items and relays each item's Changed event as its own Changed. It also
    /// raises one event per kind of structural edit, so a single listener on the collection hears
    /// about edits inside a row as well as adds, removes, replacements and clears.
    /// </summary>
    [TypeConverter(typeof(CheckBoxRowsConverter))]
    public class CheckBoxRows : System.Collections.CollectionBase
    {
        /// <summary>
        /// Raised with the collection as sender and empty args. The row that actually changed is
        /// not passed on.
        /// </summary>
        public event System.EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        /// <summary>
        /// Raised once per Add, or once per AddRange call.
        /// </summary>
        public event System.EventHandler InsertCompleted;
        protected virtual void OnInsertCompleted(EventArgs e)
        {
            if (InsertCompleted != null)
                InsertCompleted(this, e);
        }
        /// <summary>
        /// Raised after each single removal, when Count already reflects it.
        /// </summary>
        public event System.EventHandler RemoveCompleted;
        protected virtual void OnRemoveCompleted(EventArgs e)
        {
            if (RemoveCompleted != null)
                RemoveCompleted(this, e);
        }
        /// <summary>
        /// Raised after an index is overwritten, including by the property descriptor's SetValue
        /// and ResetValue.
        /// </summary>
        public event System.EventHandler SetCompleted;
        protected virtual void OnSetCompleted(EventArgs e)
        {
            if (SetCompleted != null)
                SetCompleted(this, e);
        }
        /// <summary>
        /// Raised after Clear has emptied the list, once per Clear and not once per row.
        /// </summary>
        public event System.EventHandler ClearCompleted;
        protected virtual void OnClearCompleted(EventArgs e)
        {
            if (ClearCompleted != null)
                ClearCompleted(this, e);
        }

        /// <summary>
        /// While true, OnInsertComplete holds back InsertCompleted so that AddRange can raise it
        /// once for the whole batch.
        /// </summary>
        private bool supressInsertCompleted = false;
        /// <summary>
        /// List.Add goes through CollectionBase. It rejects a null value with ArgumentNullException
        /// before OnInsertComplete runs; otherwise InsertCompleted fires once for this row.
        /// </summary>
        public void Add(CheckBoxRow value)
        {
            List.Add(value);
        }

        /// <summary>
        /// Adding three rows this way raises InsertCompleted once instead of three times. The
        /// foreach casts each element to CheckBoxRow, so a wrong-typed element throws
        /// InvalidCastException, and the rows added before it stay in the list.
        /// </summary>
        public void AddRange(System.Collections.ICollection values)
        {
            try
            {
                supressInsertCompleted = true;
                foreach (CheckBoxRow checkBoxRow in values)
                {
                    List.Add(checkBoxRow);
                }
            }
            finally
            {
                // The finally block clears the flag even when the loop throws, so later single
                // Adds are not silenced. InsertCompleted is still raised for the rows that did get
                // in.
                supressInsertCompleted = false;
                OnInsertCompleted(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting through this indexer runs OnSet and OnSetComplete. Together they move the
        /// Changed subscription from the old row to the new one and raise SetCompleted.
        /// </summary>
        public CheckBoxRow this[int index]
        {
            get
            {
                return List[index] as CheckBoxRow;
            }
            set
            {
                List[index] = value;
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // This runs after the row is stored, so this[index] is the new row. Its Text, ToolTip,
            // Padding and Image edits reach the collection's Changed only through this
            // subscription.
            this[index].Changed += new System.EventHandler(this.OnCheckBoxRowChanged);
            if (!supressInsertCompleted)
                OnInsertCompleted(System.EventArgs.Empty);
            base.OnInsertComplete(index, value);
        }
        protected override void OnRemove(int index, object value)
        {
            // This runs before the removal, while this[index] is still the outgoing row, so a
            // removed row stops raising Changed through this collection. Unsubscribing with a new
            // delegate works because delegates compare equal by target and method.
            if (index < Count && this[index] != null)
                this[index].Changed -= new System.EventHandler(this.OnCheckBoxRowChanged);
            base.OnRemove(index, value);
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            // This runs after the row is gone, so handlers see the reduced Count.
            OnRemoveCompleted(System.EventArgs.Empty);
            base.OnRemoveComplete(index, value);
        }
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // this[index] is still the old row at this point. OnSetComplete attaches the handler
            // to the replacement afterward.
            if (index < Count && this[index] != null)
                this[index].Changed -= new System.EventHandler(this.OnCheckBoxRowChanged);
            base.OnSet(index, oldValue, newValue);
        }
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            this[index].Changed += new System.EventHandler(this.OnCheckBoxRowChanged);
            OnSetCompleted(System.EventArgs.Empty);
            base.OnSetComplete(index, oldValue, newValue);
        }
        protected override void OnClear()
        {
            // Handlers are detached while the rows are still enumerable; once base clearing
            // finishes, they can no longer be reached to unhook.
            foreach (CheckBoxRow checkBoxRow in this)
                checkBoxRow.Changed -= new System.EventHandler(this.OnCheckBoxRowChanged);
            base.OnClear();
        }
        protected override void OnClearComplete()
        {
            OnClearCompleted(System.EventArgs.Empty);
            base.OnClearComplete();
        }

        /// <summary>
        /// The sender is dropped, so listeners learn only that some row changed.
        /// </summary>
        private void OnCheckBoxRowChanged(object sender, EventArgs e)
        {
            OnChanged(System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Expandable converter that shows a CheckBoxRows collection in a property grid as one child
    /// entry per index, each backed by a CheckBoxRowPropertyDescriptor.
    /// </summary>
    public class CheckBoxRowsConverter : ExpandableObjectConverter 
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
        {
            // The value must be a CheckBoxRows or the cast throws InvalidCastException. The
            // attributes argument is not used, and an empty collection yields no child entries.
            CheckBoxRows checkBoxRows = (CheckBoxRows)value;
            int count = checkBoxRows.Count;
            CheckBoxRowPropertyDescriptor[] pds = new CheckBoxRowPropertyDescriptor[count];
            string [] sorted = new String[count];
            for( int i = 0; i < count; ++i) 
            {
                pds[i] = new CheckBoxRowPropertyDescriptor(i);
                // This records the names CheckBoxRow0, CheckBoxRow1 and so on in index order, to
                // drive the sort below.
                sorted[i] = pds[i].Name;
            }
            PropertyDescriptor[] temp = pds;

            PropertyDescriptorCollection coll = new PropertyDescriptorCollection(temp);
            // Sorting by the recorded names keeps index order. A plain alphabetical sort over 12
            // rows would put CheckBoxRow10 and CheckBoxRow11 ahead of CheckBoxRow2.
            PropertyDescriptorCollection returnCol = coll.Sort(sorted);
            return returnCol;
        }
    }

    /// <summary>
    /// Settings for one row: label text, tooltip, padding and optional image. Each setter raises
    /// Changed only when the new value differs from the stored one, so reassigning the same value
    /// sends no notification.
    /// </summary>
    [TypeConverter(typeof(CheckBoxRowConverter))]
    public class CheckBoxRow
    {
        public event System.EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
        /// <summary>
        /// Uses the field initializers for its values: text "checkBox", tooltip "checkBox ToolTip",
        /// padding 0 and no image. The descriptors' ResetValue builds rows this way.
        /// </summary>
        public CheckBoxRow()
        {
        }

        /// <summary>
        /// Delegates to the four-argument constructor with a null image. Constructors assign fields
        /// directly and never raise Changed.
        /// </summary>
        public CheckBoxRow(string text, string toolTip, int padding)
            : this(text, toolTip, padding, null) { }

        public CheckBoxRow(string text, string toolTip, int padding, Image image)
        {
            this.text = text;
            this.toolTip = toolTip;
            this.padding = padding;
            this.image = image;
        }

        private string text = "checkBox";
        [Description("The Text of the Check Box Row Label")]
        public string Text
        {
            get { return text; }
            set
            {
                // String inequality compares contents, so assigning an equal string held in a
                // different instance does not raise Changed.
                if (text != value)
                {
                    text = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        private string toolTip = "checkBox ToolTip";
        [Description("The ToolTip for the Check Box Row Label")]
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                if (toolTip != value)
                {
                    toolTip = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        private int padding = 0;
        [Description("The Minimum Amount of White Space Below Each Row of Check Boxes")]
        public int Padding
        {
            get { return padding; }
            set
            {
                // Padding is stored as given, so negative values are accepted unchanged.
                if (padding != value)
                {
                    padding = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        private Image image = null;
        [Description("The Image for the Check Box Row Label")]
        public Image Image
        {
            get { return image; }
            set
            {
                // Image has no equality operator overload, so this compares references. A
                // different Image object with identical pixels still raises Changed.
                if (image != value)
                {
                    image = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }
    }

    #region CheckBoxRowPropertyDescriptor 
    /// <summary>
    /// Exposes the element at _index of a CheckBoxRows as if it were a property of the collection
    /// itself, which lets the grid edit one row in place.
    /// </summary>
    public class CheckBoxRowPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The index is never checked against Count. A descriptor whose index lies beyond the
        /// collection throws ArgumentOutOfRangeException from the indexer on get or set.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// The internal name is "CheckBoxRow" followed by the index in invariant culture, so index
        /// 3 gives CheckBoxRow3. The converter sorts on these names, and no attributes are
        /// attached.
        /// </summary>
        public CheckBoxRowPropertyDescriptor(int index) :
            base("CheckBoxRow" + index.ToString(System.Globalization.CultureInfo.InvariantCulture), null)
        {
            _index = index;
        }
  
        #region PropertyDescriptor specific

        public override string DisplayName
        {
            get
            {
                // For index 3 the grid shows "[3]" as the label, and Description below gives
                // "Check Box Row 3".
                return "["+_index.ToString(System.Globalization.CultureInfo.InvariantCulture)+"]";
            }
        }

        public override string Description
        {
            get
            {
                return "Check Box Row " + _index.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override Type ComponentType
        {
            get
            {
                // This names the collection, not a row, because GetValue and SetValue receive the
                // collection as their component.
                return typeof(CheckBoxRows);
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(CheckBoxRow);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public override object GetValue(object component)
        {
            // The component is cast with as, so a component other than a CheckBoxRows ends in a
            // NullReferenceException on the next line.
            CheckBoxRows rows = component as CheckBoxRows;
            return rows[_index];
        }
        public override void SetValue(object component, object value)
        {
            CheckBoxRows rows = component as CheckBoxRows;
            // A value that is not a CheckBoxRow becomes null, which CollectionBase rejects with
            // ArgumentNullException.
            CheckBoxRow row = value as CheckBoxRow;
            rows[_index] = row;
        }
        public override bool CanResetValue(object component) 
        {
            return true; 
        }

        public override void ResetValue(object component)
        {
            CheckBoxRows rows = component as CheckBoxRows;
            // Replaces the row with a default one through the indexer. This detaches the old row's
            // handler, attaches the new one and raises SetCompleted.
            rows[_index] = new CheckBoxRow();
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always true, so a designer serializer writes out every row, including ones that
            // still hold default values.
            return true;
        }
        #endregion
    }
    #endregion
    #endregion

    #region CheckBoxColumn
    /// <summary>
    /// Works like CheckBoxRows, but relays two item events. Changed covers color and padding edits,
    /// and VisibleChanged covers visibility, so listeners can tell a show or hide apart from other
    /// edits.
    /// </summary>
    [TypeConverter(typeof(CheckBoxColumnsConverter))]
    public class CheckBoxColumns : System.Collections.CollectionBase
    {
        public event System.EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        /// <summary>
        /// Raised with the collection as sender whenever any held column's Visible actually flips.
        /// </summary>
        public event System.EventHandler VisibleChanged;
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
                VisibleChanged(this, e);
        }

        public event System.EventHandler InsertCompleted;
        protected virtual void OnInsertCompleted(EventArgs e)
        {
            if (InsertCompleted != null)
                InsertCompleted(this, e);
        }

        public event System.EventHandler RemoveCompleted;
        protected virtual void OnRemoveCompleted(EventArgs e)
        {
            if (RemoveCompleted != null)
                RemoveCompleted(this, e);
        }
        public event System.EventHandler SetCompleted;
        protected virtual void OnSetCompleted(EventArgs e)
        {
            if (SetCompleted != null)
                SetCompleted(this, e);
        }
        public event System.EventHandler ClearCompleted;
        protected virtual void OnClearCompleted(EventArgs e)
        {
            if (ClearCompleted != null)
                ClearCompleted(this, e);
        }

        /// <summary>
        /// Serves the same purpose as in CheckBoxRows: AddRange sets it to turn many inserts into
        /// one InsertCompleted.
        /// </summary>
        private bool supressInsertCompleted = false;
        public void Add(CheckBoxColumn value)
        {
            List.Add(value);
        }

        /// <summary>
        /// A wrong-typed element throws InvalidCastException partway through. The finally block
        /// still resets the flag and raises InsertCompleted once for the columns already added.
        /// </summary>
        public void AddRange(System.Collections.ICollection values)
        {
            try
            {
                supressInsertCompleted = true;
                foreach (CheckBoxColumn column in values)
                {
                    List.Add(column);
                }
            }
            finally
            {
                supressInsertCompleted = false;
                OnInsertCompleted(System.EventArgs.Empty);
            }
        }

        public CheckBoxColumn this[int index]
        {
            get
            {
                return List[index] as CheckBoxColumn;
            }
            set
            {
                List[index] = value;
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // Both handlers are attached each time a column is stored. Removal, replacement and
            // clearing detach both, so the two subscriptions stay paired.
            this[index].Changed += new System.EventHandler(this.OnCheckBoxColumnChanged);
            this[index].VisibleChanged += new System.EventHandler(this.OnCheckBoxColumnVisibleChanged);
            if (!supressInsertCompleted)
                OnInsertCompleted(System.EventArgs.Empty);
            base.OnInsertComplete(index, value);
        }

        protected override void OnRemove(int index, object value)
        {
            // This runs before removal, so this[index] is still the outgoing column whose two
            // handlers are removed.
            if (index < Count && this[index] != null)
            {
                this[index].Changed -= new System.EventHandler(this.OnCheckBoxColumnChanged);
                this[index].VisibleChanged -= new System.EventHandler(this.OnCheckBoxColumnVisibleChanged);
            }
            base.OnRemove(index, value);
        }
        protected override void OnRemoveComplete(int index, object value)
        {
            OnRemoveCompleted(System.EventArgs.Empty);
            base.OnRemoveComplete(index, value);
        }
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // The old column loses both handlers here. OnSetComplete attaches them to the new
            // column after the slot is overwritten.
            if (index < Count && this[index] != null)
            {
                this[index].Changed -= new System.EventHandler(this.OnCheckBoxColumnChanged);
                this[index].VisibleChanged -= new System.EventHandler(this.OnCheckBoxColumnVisibleChanged);
            }
            base.OnSet(index, oldValue, newValue);
        }
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            this[index].Changed += new System.EventHandler(this.OnCheckBoxColumnChanged);
            this[index].VisibleChanged += new System.EventHandler(this.OnCheckBoxColumnVisibleChanged);
            OnSetCompleted(System.EventArgs.Empty);
            base.OnSetComplete(index, oldValue, newValue);
        }
        protected override void OnClear()
        {
            // Both handlers are unhooked from every column while the list still holds them.
            foreach (CheckBoxColumn column in this)
            {
                column.Changed -= new System.EventHandler(this.OnCheckBoxColumnChanged);
                column.VisibleChanged -= new System.EventHandler(this.OnCheckBoxColumnVisibleChanged);
            }
            base.OnClear();
        }
        protected override void OnClearComplete()
        {
            OnClearCompleted(System.EventArgs.Empty);
            base.OnClearComplete();
        }

        private void OnCheckBoxColumnChanged(object sender, EventArgs e)
        {
            OnChanged(System.EventArgs.Empty);
        }

        private void OnCheckBoxColumnVisibleChanged(object sender, EventArgs e)
        {
            OnVisibleChanged(System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Expandable converter that lists a CheckBoxColumns collection in a property grid as one child
    /// entry per index, named CheckBoxColumn0, CheckBoxColumn1 and so on.
    /// </summary>
    public class CheckBoxColumnsConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
        {
            // Anything other than a CheckBoxColumns throws InvalidCastException here. An empty
            // collection yields no entries.
            CheckBoxColumns checkBoxColumns = (CheckBoxColumns)value;
            int count = checkBoxColumns.Count;
            CheckBoxColumnPropertyDescriptor[] pds = new CheckBoxColumnPropertyDescriptor[count];
            string [] sorted = new String[count];
            for( int i = 0; i < count; ++i) 
            {
                pds[i] = new CheckBoxColumnPropertyDescriptor(i);
                sorted[i] = pds[i].Name;
            }
            PropertyDescriptor[] temp = pds;

            PropertyDescriptorCollection coll = new PropertyDescriptorCollection(temp);
            // Sorting by the recorded names keeps index order, so CheckBoxColumn2 stays ahead of
            // CheckBoxColumn10.
            PropertyDescriptorCollection returnCol = coll.Sort(sorted);
            return returnCol;
        }
    }

    /// <summary>
    /// Settings for one column: check box color, padding to its right and visibility. Color and
    /// Padding edits raise Changed, while Visible raises its own VisibleChanged.
    /// </summary>
    [TypeConverter(typeof(CheckBoxColumnConverter))]
    public class CheckBoxColumn
    {
        public event System.EventHandler Changed;
        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
        /// <summary>
        /// Defaults are ControlText color, padding 0 and visible. ResetValue uses this constructor.
        /// </summary>
        public CheckBoxColumn()
        {
        }

        public CheckBoxColumn(System.Drawing.Color color, int padding, bool visible)
        {
            this.color = color;
            this.padding = padding;
            this.visible = visible;
        }

        private System.Drawing.Color color = System.Drawing.SystemColors.ControlText;
        [Description("The Color of the Check Box in this Column")]
        public System.Drawing.Color Color
        {
            get { return color; }
            set
            {
                // Color equality also compares whether a color is named. Color.Red and
                // Color.FromArgb(255, 0, 0) therefore count as different and raise Changed.
                if (color != value)
                {
                    color = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        private int padding = 0;
        [Description("The Amount of White Space to the Right of this Column of Check Boxes")]
        public int Padding
        {
            get { return padding; }
            set
            {
                if (padding != value)
                {
                    padding = value;
                    OnChanged(System.EventArgs.Empty);
                }
            }
        }

        private bool visible = true;
        [Description("Whether the Column is Visible")]
        public bool Visible
        {
            get { return visible; }
            set
            {
                // A real change raises only VisibleChanged and never Changed, so a listener on
                // Changed alone does not hear about a show or hide.
                if (visible != value)
                {
                    visible = value;
                    OnVisibleChanged(System.EventArgs.Empty);
                }
            }
        }

        public event System.EventHandler VisibleChanged;
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
                VisibleChanged(this, e);
        }
    }

    #region CheckBoxColumnPropertyDescriptor 
    /// <summary>
    /// Exposes the element at _index of a CheckBoxColumns as a property of the collection,
    /// following the same scheme as CheckBoxRowPropertyDescriptor.
    /// </summary>
    public class CheckBoxColumnPropertyDescriptor : PropertyDescriptor
    {
        private int _index = -1;

        /// <summary>
        /// Index 3 gives the internal name CheckBoxColumn3, the display name "[3]" and the
        /// description "Check Box Column 3".
        /// </summary>
        public CheckBoxColumnPropertyDescriptor(int index) :
            base("CheckBoxColumn" + index.ToString(System.Globalization.CultureInfo.InvariantCulture), null)
        {
            _index = index;
        }
  
        #region PropertyDescriptor specific

        public override string DisplayName
        {
            get
            {
                return "["+_index.ToString(System.Globalization.CultureInfo.InvariantCulture)+"]";
            }
        }

        public override string Description
        {
            get
            {
                return "Check Box Column " + _index.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(CheckBoxColumns);
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(CheckBoxColumn);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public override object GetValue(object component)
        {
            // A component other than a CheckBoxColumns becomes null and the indexer access throws
            // NullReferenceException.
            CheckBoxColumns columns = component as CheckBoxColumns;
            return columns[_index];
        }
        public override void SetValue(object component, object value)
        {
            CheckBoxColumns columns = component as CheckBoxColumns;
            // A non-CheckBoxColumn value becomes null, which CollectionBase rejects with
            // ArgumentNullException.
            CheckBoxColumn column = value as CheckBoxColumn;
            columns[_index] = column;
        }
        public override bool CanResetValue(object component) 
        {
            return true; 
        }

        public override void ResetValue(object component)
        {
            CheckBoxColumns columns = component as CheckBoxColumns;
            // Swaps in a default column through the indexer, which detaches the old column's two
            // handlers, attaches them to the new one and raises SetCompleted.
            columns[_index] = new CheckBoxColumn();
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always true, so every column is serialized even when it holds only default values.
            return true;
        }
        #endregion
    }
    #endregion
    #endregion

    #region CheckBoxLabelClickedEventArgs
    /// <summary>
    /// Event data carrying one row index. The index is fixed at construction and exposed read-only.
    /// </summary>
    public class CheckBoxLabelClickedEventArgs : System.EventArgs
    {
        int row;
        #region constructor(s)
        public CheckBoxLabelClickedEventArgs(int row)
        {
            this.row = row;
        }
        #endregion
        #region Accessors
        public int Row
        {
            get { return row; }
        }
        #endregion
    }
    #endregion
    #region CheckBox
    /// <summary>
    /// A Windows Forms CheckBox that also stores a row and column position and can paint a border
    /// and a focus rectangle over its standard look.
    /// </summary>
    public class CheckBox : System.Windows.Forms.CheckBox
    {
        #region Member Variables
        /// <summary>
        /// Both start at -1 and are plain stored values. Nothing in this class reads them or checks
        /// their range.
        /// </summary>
        private int row = -1;
        private int column = -1;
        #endregion
        #region Accessors
        public int Row
        {
            get { return row; }
            set { row = value; }
        }
        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        private bool showFocus = false;
        /// <summary>
        /// This setter, like ShowBorder and BorderColor, invalidates only on a real change. The
        /// next paint then reflects the new setting, and no-op assignments cause no redraw.
        /// </summary>
        public bool ShowFocus
        {
            get { return showFocus; }
            set { if (showFocus != value) { showFocus = value; this.Invalidate(); } }
        }

        private bool showBorder = false;
        public bool ShowBorder
        {
            get { return showBorder; }
            set
            {
                if (showBorder != value)
                {
                    showBorder = value;
                    this.Invalidate();
                }
            }
        }

        private System.Drawing.Color borderColor = System.Drawing.Color.Black;
        public System.Drawing.Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    this.Invalidate();
                }
            }
        }
        #endregion
        #region OnPaint
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The base paint runs first so that the border and focus rectangle are drawn on top of
            // the standard check box.
            base.OnPaint(e);
            if (this.ShowBorder)
            {
                // The rectangle is one pixel smaller than the client size because a 1-pixel pen
                // draws the right and bottom edges at x + width and y + height. For a 100 by 20
                // client area, the rectangle 0,0,99,19 puts those edges on column 99 and row 19,
                // the last visible ones.
                Rectangle rect = new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
                // The pen is created and disposed on every paint where a border is shown.
                using (System.Drawing.Pen p = new System.Drawing.Pen(this.BorderColor))
                {
                    e.Graphics.DrawRectangle(p, rect);
                }
            }
            // Drawn only while ShowFocus is set and the control has focus. It covers the whole
            // client rectangle, independent of ShowBorder.
            if (this.ShowFocus && this.Focused)
            {
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, this.ClientRectangle);
            }
        }
        #endregion
    }
    #endregion
}
