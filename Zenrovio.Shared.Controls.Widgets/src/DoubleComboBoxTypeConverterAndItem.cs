using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace Zenrovio.Shared.Controls.Widgets
{
	#region DoubleComboBoxTypeConverter

	/// <summary>
	/// A Class that provides a Property Grid with the capacity to add remove 
	/// items and pictures from the DoubleComboBox.
	/// </summary>
	public class DoubleComboBoxTypeConverter : TypeConverter
	{
		/// <summary>
		/// Always reports true so the property grid asks GetProperties for the expanded list of
		/// sub-properties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Sort puts the named properties first in the given order; names not present are ignored
		/// and the rest follow alphabetically.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// sort properties so the listed ones come up on top
			return TypeDescriptor.GetProperties(value, attributes).Sort(new string[] { "FontSizeWhenTwoItemsSelected", "ImageList" });
		}
	}

	#endregion DoubleComboBoxTypeConverter

	/// <summary>
	/// A plain data holder for one drop-down entry; nothing here draws it, so every field is read
	/// by whatever control renders the item.
	/// </summary>
	public class DoubleComboBoxItem
	{
		/// <summary>
		/// Determines any special formatting an item may require other than 
		/// just adding test (imagery, etc.).
		/// </summary>
		public enum SpecialItemStyles
		{
			/// <summary>
			/// No style defined.
			/// </summary>
			None = 0,

			/// <summary>
			/// A single horzontal line is drawn through the item 
			/// vertically positioned in the center.
			/// </summary>
			Line = 1,
		}

		private Image m_image = null;
		/// <summary>
		/// -1 means no image list entry; the text-only and text-plus-index constructors leave it so
		/// unless an index is passed.
		/// </summary>
		private int m_imageIndex = -1;
		private object m_tag = null;
		private string m_text = "";
		private string m_toolTipText = "";
		/// <summary>
		/// Transparent is the "no colour chosen" marker, so a renderer can fall back to its own
		/// text colour when this is still Transparent.
		/// </summary>
		private Color m_forecolor = System.Drawing.Color.FromKnownColor(KnownColor.Transparent);
		private SpecialItemStyles m_specialItemStyle = SpecialItemStyles.None;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DoubleComboBoxItem()
		{
		}

		/// <summary>
		/// Constructor with predefined Text.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		public DoubleComboBoxItem(string text) : this(text, -1)
		{
		}

		/// <summary>
		/// Constructor with predefined Text and ImageListIndex.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="imageIndex">Defined ImageListIndex.</param>
		public DoubleComboBoxItem(string text, int imageIndex) : this(text, imageIndex, "")
		{
		}

		/// <summary>
		/// Constructor with predefined Text, ImageListIndex, and ToolTip Text.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="imageIndex">Defined ImageListIndex.</param>
		/// <param name="toolTipText">Display item with the defined ToolTip.</param>
		public DoubleComboBoxItem(string text, int imageIndex, string toolTipText)
		{
			// Text and tooltip are stored as given, so passing null here replaces the empty-string
			// defaults with null.
			m_text = text;
			m_imageIndex = imageIndex;
			m_toolTipText = toolTipText;
		}

		/// <summary>
		/// Constructor with predefined Text, ImageListIndex, ToolTipText, and ForeColor.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="imageIndex">Defined ImageListIndex.</param>
		/// <param name="toolTipText">Display item with the defined ToolTip.</param>
		/// <param name="foreColor">Display item with the defined ForeColor.</param>
		public DoubleComboBoxItem(string text, int imageIndex, string toolTipText, Color foreColor)
			: this(text, imageIndex, toolTipText)
		{
			// Set after the chained constructor so it overrides the Transparent default.
			m_forecolor = foreColor;
		}

		/// <summary>
		/// Constructor with predefined Text.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="image">Defined Image.</param>
		public DoubleComboBoxItem(string text, Image image) : this(text, image, "")
		{
			// Repeats what the chained constructor already did; the result is the same image.
			this.Image = image;
		}

		/// <summary>
		/// Constructor with predefined Text and ToolTip text.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="image">Defined Image.</param>
		/// <param name="toolTipText">Display item with the defined ToolTip.</param>
		public DoubleComboBoxItem(string text, Image image, string toolTipText)
		{
			m_text = text;
			this.Image = image;
			m_toolTipText = toolTipText;
		}

		/// <summary>
		/// Constructor with predefined Text, ToolTip text, and ForeColor.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="image">Defined Image.</param>
		/// <param name="toolTipText">Display item with the defined ToolTip.</param>
		/// <param name="foreColor">Display item with the defined ForeColor.</param>
		public DoubleComboBoxItem(string text, Image image, string toolTipText, Color foreColor)
			: this(text, image, toolTipText)
		{
			// The chained constructor has already set text, image and tooltip; only the colour is
			// new here.
			m_forecolor = foreColor;
			this.Image = image;
		}

		/// <summary>
		/// Gets / Sets a defined ForeColor.
		/// </summary>
		public Color ForeColor
		{
			get { return m_forecolor; }
			set { m_forecolor = value; }
		}

		/// <summary>
		/// Gets / Sets a defined ImageListIndex.
		/// </summary>
		public int ImageIndex
		{
			// No range check; an index beyond the image list is stored as is.
			get { return m_imageIndex; }
			set { m_imageIndex = value; }
		}

		/// <summary>
		/// Gets / Sets a defined Image.
		/// </summary>
		public Image Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		/// <summary>
		/// Gets / Sets a defined Object.
		/// </summary>
		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		/// <summary>
		/// Gets / Sets a defined Text.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>
		/// Gets / Sets a defined ToolTip.
		/// </summary>
		public string ToolTipText
		{
			get { return m_toolTipText; }
			set { m_toolTipText = value; }
		}

		public SpecialItemStyles SpecialItemStyle
		{
			get { return m_specialItemStyle; }
			set { m_specialItemStyle = value; }
		}

		/// <summary>
		/// Called to convert this DoubleComboBoxItem to a string.
		/// Use to auto fill a full-edit TextBox when autocompleting.
		/// </summary>
		/// <returns>Returns Text defined by this DoubleComboBoxItem Object.</returns>
		public override string ToString()
		{
			// The text is what the list shows and what autocomplete matches against, so a null
			// Text gives a null string here.
			return m_text;
		}
	}
}
