namespace Zenrovio.Inspire.Main.Directors
{
	using System;
	using System.Drawing;
	using System.Collections;
	using Zenrovio.Hia.Audiology;
	using System.Windows.Forms;
	using Zenrovio.Shared.Controls.LayoutMgr;
	using Zenrovio.Shared.Controls.Widgets;
	using Zenrovio.Inspire.Framework.GlobalResources;
	using GridLayout = Zenrovio.Shared.Controls.LayoutMgr.GridLayout;

	/// <summary>
	/// Wrapper class that creates a CheckBox-Image-Text
	/// group within a table layout manager control.
	/// </summary>
	internal class SideImagedCheckBox
	{

		#region attDecl

		/// <summary>
		/// One-row, three-column grid holding checkbox, ear image and label in that order.
		/// </summary>
		private GridLayout _layoutManager;
		private PictureBox _pbxImage;
		private Control _ctlEmpty;
		private AntiAliasCheckBox _checkbox;
		private AntiAliasLabel _label;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor (dual-parm.)
		/// </summary>
		/// <param name="text">check-box text</param>
		/// <param name="side">side via enum</param>
		public SideImagedCheckBox(String text, Side side)
		{
			// One row and three auto-sized columns; the image cell is column 1, between checkbox
			// and label.
			this._layoutManager = new GridLayout(1, 3, GridLayout.LayoutStyle.AutoSize, GridLayout.LayoutStyle.AutoSize);
			this._layoutManager.TableStyle.HorizontalCellSpacing = 1;
			LayoutControl lc = new LayoutControl(this._layoutManager);
			((Control)lc).BackColor = Color.Transparent;

			using (new LayoutSentry(lc, true))
			{
				{
					this._checkbox = new AntiAliasCheckBox();
					this._checkbox.CheckAlign = ContentAlignment.MiddleCenter;
					this._checkbox.Size = new Size(13, 13);
					((Control)lc).Controls.Add(this._checkbox);
					this._layoutManager.SetCellStyle((Control)this._checkbox, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
				}

				{
					this._pbxImage = new PictureBox();
					// The image box is sized from the both-ears image, so all side images are
					// expected to share that size.
					this._pbxImage.Size = ((System.Drawing.Image)SideImageList[Side.Both]).Size;
					this._ctlEmpty = new Control();
					// A zero-size control that fills the image cell when no ear image is shown,
					// keeping the label in column 2.
					this._ctlEmpty.Size = new Size(0, 0);
					((Control)this._layoutManager.Control).Controls.Add(this._pbxImage);
				}

				{
					this._label = new AntiAliasLabel();
					this._label.Text = text;
					this._label.Font = FontTheme.GetFont(ThemeFont.BodyMD);
					this._label.ForeColor = ColorTheme.GetColor(ThemeColor.TextBox);
					this._label.BackColor = Color.Transparent;
					this._label.TextAlign = ContentAlignment.MiddleLeft;
					this._label.AutoSize = true;
					((Control)lc).Controls.Add(this._label);
					this._layoutManager.SetCellStyle((Control)this._label, GridLayout.HAlign.Center, GridLayout.VAlign.Center);
				}

				((Control)lc).Size = this._layoutManager.MinimumLayoutSize;
				// Moves the layout cursor to the image cell so the next added control lands
				// between checkbox and label.
				this._layoutManager.GoTo(0, 1);

				AddAppropriateControlForImage(side);
			}

		}

		#endregion

		#region SideImageList properties

		private static Hashtable _SideImageList = null;
		protected static Hashtable SideImageList
		{
			get
			{
				if (_SideImageList == null)
				{
					//Grab the images for the sides from the theme.
					_SideImageList = new Hashtable(3);
					_SideImageList.Add(Side.Both, ThemeManager.Instance.GetThemeImage(ThemeImage.Both));
					_SideImageList.Add(Side.Right, ThemeManager.Instance.GetThemeImage(ThemeImage.Right));
					_SideImageList.Add(Side.Left, ThemeManager.Instance.GetThemeImage(ThemeImage.Left));
				}
				return _SideImageList;
			}
		}

		public static System.Drawing.Image GetSideImage(Side side)
		{
			// Sides without an entry, such as Neither, give null.
			if (SideImageList.Contains(side)) return (System.Drawing.Image)SideImageList[side];
			return null;
		}

		#endregion

		#region properties

		/// <summary>
		/// Returns a reference to the control contained
		/// in this wrapper class.
		/// </summary>
		public LayoutControl Control
		{
			get { return _layoutManager.Control; }
		}

		/// <summary>
		/// Returns a reference to the checkbox control
		/// contained in this wrapper class.
		/// </summary>
		public AntiAliasCheckBox CheckBox
		{
			get { return _checkbox; }
		}

		/// <summary>
		/// Returns a reference to the label control
		/// contained in this wrapper class.
		/// </summary>
		public AntiAliasLabel Label
		{
			get { return _label; }
		}

		/// <summary>
		/// Returns a reference to the image control
		/// contained in this wrapper class.
		/// </summary>
		public PictureBox Image
		{
			get { return _pbxImage; }
		}

		#endregion

		#region methods

		/// <summary>
		/// Adds a control for the image contained within the
		/// wrapper class to the contained control.
		/// ( dummy / substitute control / real image )
		/// </summary>
		/// <param name="side">side via enum</param>
		protected void AddAppropriateControlForImage(Side side)
		{
			// Neither and the zero value both get the empty placeholder instead of an image.
			if (side == Side.None || side == 0)
			{
				((Control)_layoutManager.Control).Controls.Add(_ctlEmpty);
				return;
			}

			_pbxImage.Image = GetSideImage(side);
			((Control)_layoutManager.Control).Controls.Add(_pbxImage);

		}

		/// <summary>
		/// Replaces the image control contained within the
		/// wrapper class.
		/// </summary>
		/// <param name="side">side via enum</param>
		public void ReplaceImage(Side side)
		{
			// Returns to the image cell before adding so the replacement lands in column 1.
			_layoutManager.GoTo(0, 1);
			using (new LayoutSentry(_layoutManager.Control, true)) AddAppropriateControlForImage(side);
		}

		#endregion

	}
}
