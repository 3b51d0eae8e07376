using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    #region ImageListBoxTypeConverter

    /// <summary>
    /// A Class that provides a Property Grid with the capacity to add remove
    /// items and pictures from the ImageListBox.
    /// </summary>
    public class ImageListBoxTypeConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// sort properties so the listed ones come up on top
			return TypeDescriptor.GetProperties(value, attributes).Sort(new string[] { "PreImageList", "PostImageList", "IndentItemsWithNoImage" });
		}
	}

	#endregion ImageListBoxTypeConverter

	/// <summary>
	/// A ListBox that draws images to the left and right of each item's text.
	/// </summary>
	[TypeConverter(typeof(ImageListBoxTypeConverter))]
	public class ImageListBox : ListBox
	{
		/// <summary>
		/// Flags to use when the RepaintItem method is called to designate the drawing area to redraw.
		/// </summary>
		[Flags]
		public enum ItemRepaintArea
		{
			/// <summary>
			/// The preimage area of the item to redraw.
			/// </summary>
			PreImage = 0x0001,

			/// <summary>
			/// The text area of the item to redraw.
			/// </summary>
			Text = 0x0002,

			/// <summary>
			/// The postimage area of the item to redraw.
			/// </summary>
			PostImage = 0x0004,

			/// <summary>
			/// The entire item to redraw.
			/// </summary>
			All = PreImage | Text | PostImage
		}

		private System.Collections.Generic.Dictionary<string, System.Drawing.Image> m_preImageList = null;
		private System.Collections.Generic.Dictionary<string, System.Drawing.Image> m_postImageList = null;
		private bool _IndentItemsWithNoImage = true;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImageListBox() : base()
		{
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			DrawMode = DrawMode.OwnerDrawFixed;
		}

		/// <summary>
		/// When displaying the preimages for ListBox items, the preimages can source from this.
		/// </summary>
		[Category("PreImageListBox"), Description("PreImageList control to use when showing images next to the left of ListBox item text.")]
		public System.Collections.Generic.Dictionary<string, System.Drawing.Image> PreImageList
		{
			get { return m_preImageList; }
			set { if (m_preImageList != value) { m_preImageList = value; this.Invalidate(); } }
		}

		/// <summary>
		/// When displaying the postimages for ListBox items, the postimages can source from this.
		/// </summary>
		[Category("ImageListBox"), Description("PostImageList control to use when showing images next to the right of ListBox item text.")]
		public System.Collections.Generic.Dictionary<string, System.Drawing.Image> PostImageList
		{
			get { return m_postImageList; }
			set { if (m_postImageList != value) { m_postImageList = value; this.Invalidate(); } }
		}

		/// <summary>
		/// Returns whether or not to indent items not associated with an image in order to line up with all other
		/// items with images.
		/// </summary>
		[Category("ImageListBox"), Description("Indicates whether or not items that aren't associated with an image are indented the width of the images in order to have all item text aligned.")]
		public bool IndentItemsWithNoImage
		{
			get { return _IndentItemsWithNoImage; }
			set { if (_IndentItemsWithNoImage != value) { _IndentItemsWithNoImage = value; this.Invalidate(); } }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Owner-draw items are painted in OnDrawItem; this only passes through.
			base.OnPaint(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Background starts from the control colour; selection or a Transparent item back
			// colour overrides it, since a transparent fill would leave old pixels behind.
			Color drawItemColor = this.BackColor;
			
			bool isDrawItemSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

			if (isDrawItemSelected)
			{
				drawItemColor = SystemColors.Highlight;
			}
			else if (e.BackColor == Color.Transparent)
			{
				drawItemColor = Color.White;
			}

			// -1 is passed for the items index when the ListBox is empty.
			if (e.Index < 0)
			{
                using (Brush b = new SolidBrush(drawItemColor))
                {
                    e.Graphics.FillRectangle(b, e.Bounds);
				}

				e.DrawFocusRectangle();

                // TFS 692

                using (Brush b = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(this.Text, e.Font, b, e.Bounds.Left, e.Bounds.Top);
                }
            }
			else
			{
                // TFS 92
                if (this.Items.Count > e.Index)
                {
                    if (Items[e.Index] is ImageListBoxItem)
                    {
                        ImageListBoxItem imageListBoxItem = (ImageListBoxItem)(Items[e.Index]);

                        Color textDrawItemColor;

                        // A Transparent item colour means "not set", so the text falls back to the
                        // highlight text colour or the list's fore colour.
                        if (imageListBoxItem.ForeColor != System.Drawing.Color.FromKnownColor(KnownColor.Transparent))
                        {
							textDrawItemColor = imageListBoxItem.ForeColor;
                        }
                        else
                        {
							if (isDrawItemSelected)
							{
								textDrawItemColor = SystemColors.HighlightText;
							}
							else
							{
                                // A transparent fore colour would draw invisible text, so black is
                                // used instead.
                                textDrawItemColor = e.ForeColor == Color.Transparent ? Color.Black : e.ForeColor;
							}
                        }

                        // Subclasses may return a colour to replace the background, including over
                        // the selection highlight; null keeps the default.
                        Nullable<Color> drawItemColorOverride = GetBackColorOverride(imageListBoxItem, isDrawItemSelected);

                        if (drawItemColorOverride.HasValue)
                            drawItemColor = drawItemColorOverride.Value;

                        using (Brush b = new SolidBrush(drawItemColor))
                        {
                            e.Graphics.FillRectangle(b, e.Bounds);
                        }

                        // Drawn right after the background so later images and text paint over the
                        // focus rectangle.
                        e.DrawFocusRectangle();

                        if (imageListBoxItem.SpecialItemStyle == ImageListBoxItem.SpecialItemStyles.Line)
                        {
                            using (Pen p = new Pen(Color.Black, 1.0F))
                            {
                                // Runs from x = 0 to the item width, not from Bounds.Left.
                                e.Graphics.DrawLine(p,
                                    new Point(0, e.Bounds.Top + (e.Bounds.Height / 2)),
                                    new Point(e.Bounds.Width, e.Bounds.Top + (e.Bounds.Height / 2)));
                            }
                        }

                        Image preImage = imageListBoxItem.PreImage;

                        // A key found in the list box's dictionary wins over the item's own
                        // PreImage; an empty or unknown key falls back to that image.
                        if ((imageListBoxItem.PreImageKey.Length > 0) && (m_preImageList != null) &&
                            m_preImageList.ContainsKey(imageListBoxItem.PreImageKey))
                        {
                            preImage = m_preImageList[imageListBoxItem.PreImageKey];
                        }

                        Image postImage = imageListBoxItem.PostImage;

                        if ((imageListBoxItem.PostImageKey.Length > 0) && (m_postImageList != null) &&
                            m_postImageList.ContainsKey(imageListBoxItem.PostImageKey))
                        {
                            postImage = m_postImageList[imageListBoxItem.PostImageKey];
                        }

                        // Images are drawn square with side equal to item height, e.g. a 16-pixel
                        // row gets a 16x16 image stretched to fit.
                        if (preImage != null)
                            e.Graphics.DrawImage(preImage, new Rectangle(e.Bounds.Left, e.Bounds.Top,
                                    e.Bounds.Height, e.Bounds.Height));

                        int imageOffset = 0;

                        // With indenting on and a pre-image list present, imageless items are
                        // shifted one row height so all text lines up.
                        if ((preImage != null) || ((this.IndentItemsWithNoImage == true) && (m_preImageList != null)))
                            imageOffset += e.Bounds.Height;

                        using (Brush b = new SolidBrush(textDrawItemColor))
                        {
                            e.Graphics.DrawString(imageListBoxItem.Text, e.Font, b, e.Bounds.Left + imageOffset, e.Bounds.Top);
                        }

                        if (postImage != null)
                            e.Graphics.DrawImage(postImage, new Rectangle(e.Bounds.Right - (e.Bounds.Height), e.Bounds.Top,
                                    e.Bounds.Height, e.Bounds.Height));
                    }
                    else
                    {
                        // Non-ImageListBoxItem entries are indented whenever a pre-image list is
                        // set, regardless of IndentItemsWithNoImage, and get no background or
                        // focus drawing here.
                        int imageOffset = m_preImageList == null ? 0 : e.Bounds.Height;

                        using (Brush b = new SolidBrush(e.ForeColor))
                        {
                            e.Graphics.DrawString(this.GetItemText(Items[e.Index]), e.Font, b, e.Bounds.Left + imageOffset, e.Bounds.Top);
                        }
                    }
                }
			}

			// Called last so DrawItem event handlers draw over the custom painting.
			base.OnDrawItem(e);
		}

		/// <summary>
		/// Intercepts MouseDown event in order to "Focus" this control.  This control looses focus between cell edit events
		/// and prevented highlight color drawing until focus was set.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Takes focus before the base handling so the selected item draws with the highlight
			// colour.
			this.Focus();
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Hook for subclasses; the base version never overrides the background.
		/// </summary>
		public virtual Nullable<Color> GetBackColorOverride(ImageListBoxItem item, bool isDrawItemStateSelected)
		{
			return null;
		}

		/// <summary>
		/// Overloads the method of same name to invalidate the entire item.
		/// </summary>
		/// <param name="itemIndex">The index of the item of which to repaint.</param>
		public void RepaintItem(int itemIndex)
		{
			RepaintItem(itemIndex, ItemRepaintArea.All);
		}

		/// <summary>
		/// Provides a means of invalidating the pre-image, text, and/or post-image areas thereby forcing repaint when
		/// the owner draw service is called.
		/// </summary>
		/// <param name="itemIndex">The index of the item to repaint.</param>
		/// <param name="itemRepaintArea">The flags to determine which drawing areas to redraw.</param>
		public void RepaintItem(int itemIndex, ItemRepaintArea itemRepaintArea)
		{
			// Out-of-range indices are ignored rather than throwing.
			if ((itemIndex >= 0) && (itemIndex < this.Items.Count))
			{
				Rectangle itemRect = this.GetItemRectangle(itemIndex);

				if (itemRepaintArea == ItemRepaintArea.All)
				{
					Invalidate(this.GetItemRectangle(itemIndex));
				}
				else
				{
					// Item area width is retrieved from GetItemRectangle and is absolute to the ListBox.
					// Items indent are retrieved from the Item's Height which is constant for all items.
					int itemIndent = itemRect.Height;
					int itemPostImageWidth = itemRect.Height;

					if ((itemRepaintArea & ItemRepaintArea.PreImage) == ItemRepaintArea.PreImage)
					{
						Invalidate(new Rectangle(itemRect.Left, itemRect.Top, itemIndent, itemRect.Height));
					}

					if ((itemRepaintArea & ItemRepaintArea.Text) == ItemRepaintArea.Text)
					{
						// Uses x = itemIndent rather than itemRect.Left + itemIndent; e.g. with
						// row height 16 and width 200 the text area is 200 - 16 - 16 = 168 wide.
						Invalidate(new Rectangle(itemIndent, itemRect.Top, itemRect.Width - itemIndent - itemPostImageWidth, itemRect.Height));
					}

					if ((itemRepaintArea & ItemRepaintArea.PostImage) == ItemRepaintArea.PostImage)
					{
						Invalidate(new Rectangle(itemRect.Width - itemPostImageWidth, itemRect.Top, itemPostImageWidth, itemRect.Height));
					}
				}
			}
		}
	}

	#region ImageListBoxItem

	/// <summary>
	/// Data for one list entry; its images are drawn by ImageListBox, which prefers dictionary
	/// entries named by the keys over the images held here.
	/// </summary>
	public class ImageListBoxItem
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
			Line
		}

		private object m_tag = null;
		private Image m_itemPreImage = null;
		private Image m_itemPostImage = null;
        /// <summary>
        /// Only Line changes drawing; it adds a black rule through the middle of the row.
        /// </summary>
        private SpecialItemStyles _SpecialItemStyle = SpecialItemStyles.None;
        private System.Drawing.Color m_forecolor = System.Drawing.Color.FromKnownColor(KnownColor.Transparent);

        /// <summary>
        /// Empty keys mean no lookup, so the item's own PreImage or PostImage is used.
        /// </summary>
        private string m_preImageKey = "";
		private string m_postImageKey = "";
		private string m_text = "";
		private string m_toolTipText = "";

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ImageListBoxItem()
		{
		}

		/// <summary>
		/// Constructor with predefined Text.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		public ImageListBoxItem(string text)
			: this(text, "")
		{
		}

		/// <summary>
		/// Constructor with predefined Text and PreImageKey.
		/// </summary>
		/// <param name="text">Predefined Text.</param>
		/// <param name="preImageKey">Key of the image in the PreImageList.</param>
		public ImageListBoxItem(string text, string preImageKey)
			: this(text, preImageKey, "")
		{
		}

		/// <summary>
		/// Constructor with predefined Text, PreImageKey, and ToolTip Text.
		/// </summary>
		/// <param name="text">Predefined Text in item.</param>
		/// <param name="preImageKey">Key of the image in the PreImageList.</param>
		/// <param name="toolTipText">Adds a ToolTip to the item.</param>
		public ImageListBoxItem(string text, string preImageKey, string toolTipText)
		{
			m_text = text;
			m_preImageKey = preImageKey;
			m_toolTipText = toolTipText;
		}

		/// <summary>
		/// Constructor with predefined Text, PreImageKey, ToolTipText, and ForeColor.
		/// </summary>
		/// <param name="text">Predefined Text in item.</param>
		/// <param name="preImageKey">Key of the image in the PreImageList.</param>
		/// <param name="toolTipText">Adds a ToolTip to the item.</param>
		/// <param name="foreColor">A Color for Text in item.</param>
		public ImageListBoxItem(string text, string preImageKey, string toolTipText, Color foreColor)
			: this(text, preImageKey, toolTipText)
		{
			m_forecolor = foreColor;
		}

		/// <summary>
		/// Constructor with predefined Text.
		/// </summary>
		/// <param name="text">Predefined Text in item.</param>
		/// <param name="preImage">Adds the desired Image to draw in item.</param>
		public ImageListBoxItem(string text, Image preImage)
			: this(text, preImage, "")
		{
			// Repeats the assignment made by the chained constructor.
			this.PreImage = preImage;
		}

		/// <summary>
		/// Constructor with predefined Text and ToolTip text.
		/// </summary>
		/// <param name="text">Predefined Text in item.</param>
		/// <param name="preImage">Adds the desired Image to draw in item.</param>
		/// <param name="toolTipText">Adds a ToolTip to the item.</param>
		public ImageListBoxItem(string text, Image preImage, string toolTipText)
		{
			m_text = text;
			this.PreImage = preImage;
			m_toolTipText = toolTipText;
		}

		/// <summary>
		/// Constructor with predefined Text, ToolTip text, and ForeColor.
		/// </summary>
		/// <param name="text">Predefined Text in item.</param>
		/// <param name="preImage">Adds the desired Image to draw in item.</param>
		/// <param name="toolTipText">Adds a ToolTip to the item.</param>
		/// <param name="foreColor">A Color for Text in item.</param>
		public ImageListBoxItem(string text, Image preImage, string toolTipText, Color foreColor)
			: this(text, preImage, toolTipText)
		{
			m_forecolor = foreColor;
			this.PreImage = preImage;
		}

		/// <summary>
		/// Gets / Sets a ForeColor for Text on this ImageListBoxItem Object.
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get { return m_forecolor; }
			set { m_forecolor = value; }
		}

		/// <summary>
		/// Looked up in the list box's PreImageList; must not be null, since drawing reads its
		/// Length.
		/// </summary>
		public string PreImageKey
		{
			get { return m_preImageKey; }
			set { m_preImageKey = value; }
		}

		public string PostImageKey
		{
			get { return m_postImageKey; }
			set { m_postImageKey = value; }
		}

		/// <summary>
		/// Gets / Sets the image drawn to the left of the Text on this ImageListBoxItem Object.
		/// </summary>
		public Image PreImage
		{
			get { return m_itemPreImage; }
			set { m_itemPreImage = value; }
		}

		public Image PostImage
		{
			get { return m_itemPostImage; }
			set { m_itemPostImage = value; }
		}

		/// <summary>
		/// Gets / Sets the Text on this ImageListBoxItem Object.
		/// </summary>
		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>
		/// Gets / Sets a ToolTip on this ImageListBoxItem Object.
		/// </summary>
		public string ToolTipText
		{
			get { return m_toolTipText; }
			set { m_toolTipText = value; }
		}

		/// <summary>
		/// Gets / Sets a Tag for this ImageListBoxItem Object.
		/// </summary>
		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

        public SpecialItemStyles SpecialItemStyle
        {
            get { return _SpecialItemStyle; }
            set { _SpecialItemStyle = value; }
        }

        /// <summary>
        /// Called to convert this ImageListBoxItem to a string.
        /// </summary>
        /// <returns>Returns the Text for this ImageListBoxItem.</returns>
        public override string ToString()
        {
            // ListBox.GetItemText falls back to this, so it sets the text used for display lookups
            // and selection by text.
            return m_text;
        }
    }

	#endregion ImageListBoxItem
}
