/*
 * Supplies the design-time model for a grid of radio buttons: row and column setting objects,
 * typed collections that hold them, and converters and property descriptors that let a property
 * grid show and edit each element by index. Each row or column raises its own change events only
 * when a property actually changes. The owning collection subscribes to every element it stores
 * and re-raises those notices as its own Changed or VisibleChanged, while structural edits raise
 * InsertCompleted, RemoveCompleted, SetCompleted or ClearCompleted instead. Subscriptions follow
 * CollectionBase's hooks: attached after insert and set, and detached before remove, set and
 * clear. That way an element no longer stored stops notifying the collection. The converters
 * rebuild one descriptor per index on every property query and order them by index.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    #region RadioButtonColumns

    /// <summary>
    /// Lets a property grid expand the object and list its properties in a fixed order rather than
    /// alphabetically.
    /// </summary>
    public class RadioButtonGroupTypeConverter : TypeConverter {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// Sort with a name array puts the listed properties first, in the array's order, followed
        /// by the rest in the collection's default sort. Names the value lacks are skipped.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            return TypeDescriptor.GetProperties(value, attributes).Sort(new string [] {
                "LabelText",
                "LabelFont",
                "LabelAntiAlias",
                "LabelColor",
                "LabelDisabledColor",
                "LabelToolTip",
                "LabelPadding",
                "LabelVisible",
                "RadioButtonIndentation",
                "RadioButtonFlatStyle",
                "RadioButtonShowFocus",
                "RadioButtonCursor",
                "RadioButtonColumnWidth",
                "RadioButtonColumnShowRoundedCornerBorder",
		        "RadioButtonTextFont",
                "RadioButtonTextAntiAlias",
                "RadioButtonTextColor",
                "RadioButtonTextDisabledColor",
                "RadioButtonTextAutoSize",
                "RadioButtonTextSizeString",
                "RadioButtonTextForcedSize",
                "RadioButtonTextShowUnderline",
                "RadioButtonTextCursor",
                "Alignment",
                "AlwaysDisplayTooltips",
                "ToolTipsActive",
                "RadioButtonRows",
                "RadioButtonColumns" });
        }
    }

    /// <summary>
    /// Ordered list of rows. It forwards every stored row's Changed as its own Changed and reports
    /// inserts, removals, replacements and clears through separate events.
    /// </summary>
    [TypeConverter(typeof(RadioButtonRowsConverter)),]
    public class RadioButtonRows : CollectionBase {
        /// <summary>
        /// True only while AddRange runs, so a batch add raises InsertCompleted once at the end
        /// instead of once per row.
        /// </summary>
        bool supressInsertCompleted;

        /// <summary>
        /// Goes through CollectionBase, so OnInsertComplete hooks the row and raises
        /// InsertCompleted unless AddRange is running.
        /// </summary>
        public void Add(RadioButtonRow value) {
            List.Add(value);
        }

        /// <summary>
        /// Example: three rows get three Changed subscriptions but only one InsertCompleted. The
        /// finally block clears the flag and raises InsertCompleted even when values is empty or a
        /// cast to RadioButtonRow throws, so the flag never stays set.
        /// </summary>
        public void AddRange(ICollection values) {
            try {
                supressInsertCompleted = true;
                foreach (RadioButtonRow value in values) {
                    List.Add(value);
                }
            }
            finally {
                supressInsertCompleted = false;
                OnInsertCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The getter yields null if the stored element is not a RadioButtonRow. The setter goes
        /// through OnSet and OnSetComplete, which move the Changed subscription to the new row.
        /// </summary>
        public RadioButtonRow this[int index] {
            get { return List[index] as RadioButtonRow; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Raised when a property of any stored row changes. Adding, removing, replacing or
        /// clearing rows does not raise it.
        /// </summary>
        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e) {
            if( Changed != null ) {
                Changed(this,e);
            }
        }

        public event EventHandler InsertCompleted;

        /// <summary>
        /// Also called directly from AddRange's finally block, which sends the single batch notice.
        /// </summary>
        protected virtual void OnInsertCompleted(EventArgs e) {
            if( InsertCompleted != null ) {
                InsertCompleted(this,e);
            }
        }

        public event EventHandler RemoveCompleted;

        protected virtual void OnRemoveCompleted(EventArgs e) {
            if( RemoveCompleted != null ) {
                RemoveCompleted(this,e);
            }
        }

        public event EventHandler SetCompleted;

        protected virtual void OnSetCompleted(EventArgs e) {
            if( SetCompleted != null ) {
                SetCompleted(this,e);
            }
        }

        public event EventHandler ClearCompleted;

        protected virtual void OnClearCompleted(EventArgs e) {
            if( ClearCompleted != null ) {
                ClearCompleted(this,e);
            }
        }

        /// <summary>
        /// Runs after the row is stored, so this[index] is the new row. Hooking its Changed here is
        /// what lets row edits reach collection listeners.
        /// </summary>
        protected override void OnInsertComplete(int index, object value) {
            this[index].Changed += new EventHandler(OnRadioButtonRowChanged);
            if( !supressInsertCompleted ) {
                OnInsertCompleted(EventArgs.Empty);
            }
            base.OnInsertComplete(index, value);
        }

        /// <summary>
        /// Runs before removal, while the row is still at index. A freshly built delegate detaches
        /// the earlier one because delegates with the same target and method compare equal.
        /// </summary>
        protected override void OnRemove(int index, object value) {
            if (index < Count && this[index] != null) {
                this[index].Changed -= new EventHandler(OnRadioButtonRowChanged);
            }
            base.OnRemove(index, value);
        }

        /// <summary>
        /// Raised after the row is gone, so listeners see the reduced Count.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value) {
            OnRemoveCompleted(EventArgs.Empty);
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Detaches the outgoing row before its slot is overwritten. Without this, the replaced row
        /// would keep raising this collection's Changed.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue) {
            if (index < Count && this[index] != null) {
                this[index].Changed -= new EventHandler(OnRadioButtonRowChanged);
            }
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Attaches the incoming row, which is now stored at index, and then notifies listeners.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue) {
            this[index].Changed += new EventHandler(OnRadioButtonRowChanged);
            OnSetCompleted(EventArgs.Empty);
            base.OnSetComplete(index, oldValue, newValue);
        }

        /// <summary>
        /// Clear empties the list without per-item remove hooks, so every row is detached here
        /// first. Listeners get ClearCompleted afterward, not RemoveCompleted.
        /// </summary>
        protected override void OnClear() {
            foreach( RadioButtonRow row in this ) {
                row.Changed -= new EventHandler(OnRadioButtonRowChanged);
            }
            base.OnClear();
        }

        protected override void OnClearComplete() {
            OnClearCompleted(EventArgs.Empty);
            base.OnClearComplete();
        }

        /// <summary>
        /// Drops the sender and original arguments, so listeners learn only that some row changed,
        /// not which one.
        /// </summary>
        void OnRadioButtonRowChanged(object sender, EventArgs e) {
            OnChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Shows each row as a child property named by its index, so the grid can expand the
    /// collection.
    /// </summary>
    public class RadioButtonRowsConverter : ExpandableObjectConverter {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// Builds new descriptors on every call, so the list tracks the current Count; an empty
        /// collection gives an empty list. Sorting by names in index order keeps numeric order:
        /// with twelve rows, alphabetical order would put RadioButtonRow10 and RadioButtonRow11
        /// before RadioButtonRow2.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            RadioButtonRows rows = (RadioButtonRows)value;
            int count = rows.Count;
            RadioButtonRowPropertyDescriptor[] pds = new RadioButtonRowPropertyDescriptor[count];
            string[] names = new string[count];

            for (int i = 0; i < count; i++) {
                pds[i] = new RadioButtonRowPropertyDescriptor(i);
                names[i] = pds[i].Name;
            }

            PropertyDescriptor[] myPropArray = pds;
            PropertyDescriptorCollection acPropCollection = new PropertyDescriptorCollection(myPropArray);
            PropertyDescriptorCollection sortedCollection = acPropCollection.Sort(names);
            return sortedCollection;
        }
    }

    /// <summary>
    /// Settings for one row's label. Each setter raises Changed only when the new value differs, so
    /// assigning the same value is silent.
    /// </summary>
    [TypeConverter(typeof(RadioButtonRowConverter)),]
    public class RadioButtonRow {
        string text = "radioButton";
        string toolTip = "radioButton ToolTip";
        int padding;
        Image image;

        /// <summary>
        /// Keeps the field defaults: text "radioButton", tool tip "radioButton ToolTip", padding 0
        /// and no image. ResetValue in the row descriptor produces exactly these.
        /// </summary>
        public RadioButtonRow() {
        }

        public RadioButtonRow(string text, string toolTip, int padding) : this(text, toolTip, padding, null) {
        }

        /// <summary>
        /// Stores the arguments as given without raising Changed, since no collection can have
        /// subscribed yet. The three-argument form passes a null image.
        /// </summary>
        public RadioButtonRow(string text, string toolTip, int padding, Image image) {
            this.text = text;
            this.toolTip = toolTip;
            this.padding = padding;
            this.image = image;
        }

        /// <summary>
        /// The getter returns the text with leading and trailing white space removed, while the
        /// field keeps the value as assigned. The setter compares against the stored value, so
        /// setting " A" after "A" still raises Changed.
        /// </summary>
        [Description("The Text of the Radio Button Row Label"),]
        public string Text { 
            get {
                return text.Trim();
            }
            set {
                if( text != value ) {
                    text = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The ToolTip for the Radio Button Row Label"),]
        public string ToolTip { 
            get {
                return toolTip;
            }
            set {
                if( toolTip != value ) {
                    toolTip = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The Minimum Amount of White Space Below Each Row of Radio Buttons"),]
        public int Padding { 
            get {
                return padding;
            }
            set {
                if( padding != value ) {
                    padding = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a different Image object with the same pixels still raises
        /// Changed. The row does not dispose the image it holds.
        /// </summary>
        [Description("The Image for the Radio Button Row Label"),]
        public Image Image { 
            get {
                return image;
            }
            set {
                if( image != value ) {
                    image = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e) {
            if( Changed != null ) {
                Changed(this,e);
            }
        }
    }

    /// <summary>
    /// Exposes the row at one fixed index as a property of a RadioButtonRows instance.
    /// </summary>
    public class RadioButtonRowPropertyDescriptor : PropertyDescriptor {
        /// <summary>
        /// Fixed at construction. GetValue and SetValue need it below the collection's Count when
        /// they run, which holds for the descriptors the converter has just built.
        /// </summary>
        int _index = -1;

        /// <summary>
        /// The name uses the invariant culture so it is the same in every locale. Index 3 gives
        /// RadioButtonRow3, shown as [3] with the description Radio Button Row 3.
        /// </summary>
        public RadioButtonRowPropertyDescriptor(int index) 
            : base("RadioButtonRow" + index.ToString(System.Globalization.CultureInfo.InvariantCulture), null) {
            _index = index;
        }

        public override string DisplayName {
            get {
                return "[" + _index.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]";
            }
        }

        public override string Description {
            get {
                return "Radio Button Row " + _index.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override Type ComponentType {
            get {
                return typeof(RadioButtonRows);
            }
        }

        public override Type PropertyType {
            get {
                return typeof(RadioButtonRow);
            }
        }

        public override bool IsReadOnly {
            get {
                return false;
            }
        }

        public override object GetValue(object component) {
            RadioButtonRows rows = component as RadioButtonRows;
            return rows[_index];
        }

        /// <summary>
        /// A value that is not a RadioButtonRow becomes null. CollectionBase's default validation
        /// then rejects the null with ArgumentNullException.
        /// </summary>
        public override void SetValue(object component, object value) {
            RadioButtonRows rows = component as RadioButtonRows;
            RadioButtonRow newRow = value as RadioButtonRow;
            rows[_index] = newRow;
        }

        public override bool CanResetValue(object component) {
            return true;
        }

        /// <summary>
        /// Replaces the slot with a default row, which moves the Changed subscription through OnSet
        /// and OnSetComplete.
        /// </summary>
        public override void ResetValue(object component) {
            RadioButtonRows rows = component as RadioButtonRows;
            rows[_index] = new RadioButtonRow();
        }

        /// <summary>
        /// Always true, so the designer writes out every row, even one holding only default values.
        /// </summary>
        public override bool ShouldSerializeValue(object component) {
            return true;
        }
    }

    
    /// <summary>
    /// Same scheme as RadioButtonRows, but it forwards two element events: Changed for Color and
    /// Padding edits, and VisibleChanged for Visible edits. Each stored column has both attached or
    /// both detached.
    /// </summary>
    [TypeConverter(typeof(RadioButtonColumnsConverter)),]
    public class RadioButtonColumns : CollectionBase {
        bool supressInsertCompleted;

        public void Add(RadioButtonColumn value) {
            List.Add(value);
        }

        /// <summary>
        /// Batch add that raises one InsertCompleted at the end, from finally, even if the loop
        /// throws.
        /// </summary>
        public void AddRange(ICollection values) {
            try {
                supressInsertCompleted = true;
                foreach (RadioButtonColumn value in values) {
                    List.Add(value);
                }
            }
            finally {
                supressInsertCompleted = false;
                OnInsertCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The setter swaps both subscriptions to the new column through OnSet and OnSetComplete.
        /// </summary>
        public RadioButtonColumn this[int index] {
            get { return List[index] as RadioButtonColumn; }
            set { List[index] = value; }
        }

        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e) {
            if( Changed != null ) {
                Changed(this,e);
            }
        }

        /// <summary>
        /// Raised when any stored column's Visible changes. Visible edits never raise Changed, so a
        /// listener needs both events to see every column edit.
        /// </summary>
        public event EventHandler VisibleChanged;

        protected virtual void OnVisibleChanged(EventArgs e) {
            if( VisibleChanged != null ) {
                VisibleChanged(this,e);
            }
        }

        public event EventHandler InsertCompleted;

        protected virtual void OnInsertCompleted(EventArgs e) {
            if( InsertCompleted != null ) {
                InsertCompleted(this,e);
            }
        }

        public event EventHandler RemoveCompleted;

        protected virtual void OnRemoveCompleted(EventArgs e) {
            if( RemoveCompleted != null ) {
                RemoveCompleted(this,e);
            }
        }

        public event EventHandler SetCompleted;

        protected virtual void OnSetCompleted(EventArgs e) {
            if( SetCompleted != null ) {
                SetCompleted(this,e);
            }
        }

        public event EventHandler ClearCompleted;

        protected virtual void OnClearCompleted(EventArgs e) {
            if( ClearCompleted != null ) {
                ClearCompleted(this,e);
            }
        }

        /// <summary>
        /// Both handlers attach here and detach together in OnRemove, OnSet and OnClear. Changing
        /// one place without the others would leave a column notifying after it leaves the list.
        /// </summary>
        protected override void OnInsertComplete(int index, object value) {
            this[index].Changed += new EventHandler(OnRadioButtonColumnChanged);
            this[index].VisibleChanged += new EventHandler(OnRadioButtonColumnVisibleChanged);
            if( !supressInsertCompleted ) {
                OnInsertCompleted(EventArgs.Empty);
            }
            base.OnInsertComplete(index, value);
        }

        protected override void OnRemove(int index, object value) {
            if (index < Count && this[index] != null) {
                this[index].Changed -= new EventHandler(OnRadioButtonColumnChanged);
                this[index].VisibleChanged -= new EventHandler(OnRadioButtonColumnVisibleChanged);
            }
            base.OnRemove(index, value);
        }

        protected override void OnRemoveComplete(int index, object value) {
            OnRemoveCompleted(EventArgs.Empty);
            base.OnRemoveComplete(index, value);
        }

        protected override void OnSet(int index, object oldValue, object newValue) {
            if (index < Count && this[index] != null) {
                this[index].Changed -= new EventHandler(OnRadioButtonColumnChanged);
                this[index].VisibleChanged -= new EventHandler(OnRadioButtonColumnVisibleChanged);
            }
            base.OnSet(index, oldValue, newValue);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue) {
            this[index].Changed += new EventHandler(OnRadioButtonColumnChanged);
            this[index].VisibleChanged += new EventHandler(OnRadioButtonColumnVisibleChanged);
            OnSetCompleted(EventArgs.Empty);
            base.OnSetComplete(index, oldValue, newValue);
        }

        /// <summary>
        /// Detaches both events from every column before the base class clears the list.
        /// </summary>
        protected override void OnClear() {
            foreach( RadioButtonColumn column in this ) {
                column.Changed -= new EventHandler(OnRadioButtonColumnChanged);
                column.VisibleChanged -= new EventHandler(OnRadioButtonColumnVisibleChanged);
            }
            base.OnClear();
        }

        protected override void OnClearComplete() {
            OnClearCompleted(EventArgs.Empty);
            base.OnClearComplete();
        }

        void OnRadioButtonColumnChanged(object sender, EventArgs e) {
            OnChanged(EventArgs.Empty);
        }

        void OnRadioButtonColumnVisibleChanged(object sender, EventArgs e) {
            OnVisibleChanged(EventArgs.Empty);
        }
    }

    public class RadioButtonColumnsConverter : ExpandableObjectConverter {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// Same index-ordered descriptor list as the row converter, one RadioButtonColumnN entry
        /// per stored column.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            RadioButtonColumns columns = (RadioButtonColumns)value;
            int count = columns.Count;
            RadioButtonColumnPropertyDescriptor[] pds = new RadioButtonColumnPropertyDescriptor[count];
            string[] names = new string[count];

            for (int i = 0; i < count; i++) {
                pds[i] = new RadioButtonColumnPropertyDescriptor(i);
                names[i] = pds[i].Name;
            }

            PropertyDescriptor[] myPropArray = pds;
            PropertyDescriptorCollection acPropCollection = new PropertyDescriptorCollection(myPropArray);
            PropertyDescriptorCollection sortedCollection = acPropCollection.Sort(names);
            return sortedCollection;
        }
    }

    /// <summary>
    /// Settings for one column. Defaults are ControlText color, zero padding and visible.
    /// </summary>
    [TypeConverter(typeof(RadioButtonColumnConverter)),]
    public class RadioButtonColumn {
        Color color = SystemColors.ControlText;
        int padding;
        bool visible = true;

        public RadioButtonColumn() {
        }

        public RadioButtonColumn(Color color, int padding, bool visible) {
            this.color = color;
            this.padding = padding;
            this.visible = visible;
        }

        public event EventHandler Changed;

        protected virtual void OnChanged(EventArgs e) {
            if( Changed != null ) {
                Changed(this,e);
            }
        }

        /// <summary>
        /// Color equality also compares names, so Color.Red and an ARGB color with the same
        /// channels count as different and raise Changed.
        /// </summary>
        [Description("The Color of the Radio Buttons in this Column of Radio Buttons"),]
        public Color Color { 
            get {
                return color;
            }
            set {
                if( color != value ) {
                    color = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [Description("The Amount of White Space to the Right of this Column of Radio Buttons"),]
        public int Padding { 
            get {
                return padding;
            }
            set {
                if( padding != value ) {
                    padding = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises VisibleChanged, never Changed, so visibility travels on its own event path
        /// through RadioButtonColumns.
        /// </summary>
        [Description("Whether the Column is Visible"),]
        public bool Visible { 
            get {
                return visible;
            }
            set {
                if( visible != value ) {
                    visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibleChanged;

        protected virtual void OnVisibleChanged(EventArgs e) {
            if( VisibleChanged != null ) {
                VisibleChanged(this,e);
            }
        }
    }

    /// <summary>
    /// Column counterpart of RadioButtonRowPropertyDescriptor. Index 0 is named RadioButtonColumn0
    /// and shown as [0].
    /// </summary>
    public class RadioButtonColumnPropertyDescriptor : PropertyDescriptor {
        int _index = -1;

        public RadioButtonColumnPropertyDescriptor(int index) 
            : base("RadioButtonColumn" + index.ToString(System.Globalization.CultureInfo.InvariantCulture), null) {
            _index = index;
        }

        public override string DisplayName {
            get {
                return "[" + _index.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]";
            }
        }

        public override string Description {
            get {
                return "Radio Button Column " + _index.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override Type ComponentType {
            get {
                return typeof(RadioButtonColumns);
            }
        }

        public override Type PropertyType {
            get {
                return typeof(RadioButtonColumn);
            }
        }

        public override bool IsReadOnly {
            get {
                return false;
            }
        }

        public override object GetValue(object component) {
            RadioButtonColumns columns = component as RadioButtonColumns;
            return columns[_index];
        }

        public override void SetValue(object component, object value) {
            RadioButtonColumns columns = component as RadioButtonColumns;
            RadioButtonColumn newColumn = value as RadioButtonColumn;
            columns[_index] = newColumn;
        }

        public override bool CanResetValue(object component) {
            return true;
        }

        /// <summary>
        /// Resets the slot to a visible column with ControlText color and zero padding, moving both
        /// subscriptions to it.
        /// </summary>
        public override void ResetValue(object component) {
            RadioButtonColumns columns = component as RadioButtonColumns;
            columns[_index] = new RadioButtonColumn();
        }

        /// <summary>
        /// Always true, so every column is serialized, including those with default values.
        /// </summary>
        public override bool ShouldSerializeValue(object component) {
            return true;
        }
    }

    #endregion
}
