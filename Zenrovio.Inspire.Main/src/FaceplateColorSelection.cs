using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Zenrovio.Hia.Fitting.ProductSelection.Options;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This class will create a faceplate color selection form.
	/// </summary>
	public class FaceplateColorSelection : DialogBase
	{
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.PictureBox ptrBox;
		private OptionProperty m_OptionProperty;
		private Color m_SelectedColor;
		private System.Windows.Forms.Panel pnlColorPanel;
		private System.Windows.Forms.TextBox txtColors;
		
		private OptionValue m_OptionValue;
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// This is the parent OptionProperty object passed into the form for binding.
		/// </summary>
		public OptionProperty ParentOptionProperty
		{
			set 
			{
				this.m_OptionProperty = value;
			}
			get
			{
				return this.m_OptionProperty;
			}
		}

		/// <summary>
		/// This will be the color that is selected to bind.
		/// </summary>
		public Color SelectedColor
		{
			set 
			{
				this.m_SelectedColor = value;
			}
			get
			{
				return this.m_SelectedColor;
			}
		}

		/// <summary>
		/// This is the selected option value object that is returned with the
		/// selected color.
		/// </summary>
		public OptionValue SelectedOptionValue
		{
			set 
			{
				this.m_OptionValue = value;
			}
			get
			{
				return this.m_OptionValue;
			}
		}

		/// <summary>
		/// This function will loop through the option properties and create the legend of colors
		/// and names on the left side of the control.
		/// </summary>
		private void LoadOptionValues()
		{
			// The values are copied into an array so they can be walked by index, from last to
			// first. With every row docked Top, this order decides the order of the rows on
			// screen.
			OptionValue[] OptionValues = new OptionValue[this.ParentOptionProperty.PropertyValues.Values.Count];
			this.ParentOptionProperty.PropertyValues.Values.CopyTo(OptionValues, 0);	
			Panel tempPanel = new Panel();
			tempPanel.Dock = DockStyle.Left;
			// Only the second Dock assignment takes effect. This first panel is replaced inside
			// the loop before it is ever used.
			tempPanel.Dock = DockStyle.Top;

			using(new LayoutSentry(this.pnlColorPanel, true))
			{
				for(int i = OptionValues.Length - 1; i >= 0; i--)
				{
					// Values with an empty description get no row in the legend.
					if(OptionValues[i].DescriptionWithoutAbbreviation.Length >= 1)
					{
						tempPanel = new Panel();
						using(new LayoutSentry(tempPanel, true))
						{
							tempPanel.Height = 20;
							tempPanel.Dock = DockStyle.Left;
							// Top replaces the Left set just before it, so each row spans the
							// panel's width and is 20 pixels high.
							tempPanel.Dock = DockStyle.Top;

							Label lblFaceplateDescription = new Label();
							// Control names come from the option ID, so two values with the same
							// ID produce two controls with the same name.
							lblFaceplateDescription.Name = "lbl" + OptionValues[i].ID;
							lblFaceplateDescription.Text = OptionValues[i].DescriptionWithoutAbbreviation + "-" + OptionValues[i].ID;

							Button btnFaepllateColor = new Button();
							btnFaepllateColor.Name = "btn" + OptionValues[i].ID;
							btnFaepllateColor.Width = 10;
							btnFaepllateColor.Height = 10;
							// A value with no colour is drawn in RoyalBlue. Fore and back colours
							// match, so the 10x10 button shows as a solid swatch.
							btnFaepllateColor.ForeColor = OptionValues[i].OptionColor == Color.Empty ? Color.RoyalBlue : OptionValues[i].OptionColor ;
							btnFaepllateColor.BackColor = OptionValues[i].OptionColor == Color.Empty ? Color.RoyalBlue : OptionValues[i].OptionColor;
							btnFaepllateColor.Dock = DockStyle.Left;
							lblFaceplateDescription.Dock = DockStyle.Left;

							tempPanel.Controls.Add(lblFaceplateDescription);
							// Label and button both dock Left, so the order they are added in
							// decides which one sits at the left edge.
							tempPanel.Controls.Add(btnFaepllateColor);

							this.pnlColorPanel.Controls.Add(tempPanel);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// This is the constructor for the class.
		/// </summary>
		public FaceplateColorSelection()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// This function initializes the buttons and IContainers for this control.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(FaceplateColorSelection));
			this.ptrBox = new System.Windows.Forms.PictureBox();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.pnlColorPanel = new System.Windows.Forms.Panel();
			this.txtColors = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ptrBox
			// 
			this.ptrBox.BackColor = System.Drawing.SystemColors.Highlight;
			this.ptrBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ptrBox.BackgroundImage")));
			this.ptrBox.Location = new System.Drawing.Point(8, 0);
			this.ptrBox.Name = "ptrBox";
			this.ptrBox.Size = new System.Drawing.Size(248, 320);
			this.ptrBox.TabIndex = 0;
			this.ptrBox.TabStop = false;
			// 
			// btnSelect
			// 
			this.btnSelect.Font = new System.Drawing.Font("Verdana", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSelect.Location = new System.Drawing.Point(8, 400);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.TabIndex = 1;
			this.btnSelect.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ctrlOK);
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnClose
			// 
			this.btnClose.Font = new System.Drawing.Font("Verdana", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClose.Location = new System.Drawing.Point(184, 400);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ctrlClose);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// pnlColorPanel
			// 
			this.pnlColorPanel.AutoScroll = true;
			this.pnlColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlColorPanel.Location = new System.Drawing.Point(0, 336);
			this.pnlColorPanel.Name = "pnlColorPanel";
			this.pnlColorPanel.Size = new System.Drawing.Size(264, 56);
			this.pnlColorPanel.TabIndex = 3;
			// 
			// txtColors
			// 
			this.txtColors.Location = new System.Drawing.Point(0, 432);
			this.txtColors.Multiline = true;
			this.txtColors.Name = "txtColors";
			this.txtColors.Size = new System.Drawing.Size(272, 120);
			this.txtColors.TabIndex = 4;
			this.txtColors.Text = "";
			// 
			// FaceplateColorSelection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 582);
			this.Controls.Add(this.txtColors);
			this.Controls.Add(this.pnlColorPanel);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.ptrBox);
			this.Name = "FaceplateColorSelection";
			this.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dlgCsormPalette);
			this.Load += new System.EventHandler(this.FaceplateColorSelection_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// This function finds the selected color.
		/// </summary>
		/// <returns></returns>
		private Color GetSelectedColor()
		{
			// SelectedOptionValue must be set before this runs. Without an OptionColor, the
			// description is used as a colour name: "Red" gives Color.Red, and an unknown name
			// gives a colour whose components are all zero.
			Color m_Color = this.m_OptionValue.OptionColor == Color.Empty ? Color.FromName(this.m_OptionValue.DescriptionWithoutAbbreviation) : m_OptionValue.OptionColor;
			return m_Color;
		}

		/// <summary>
		/// This event gets raised when the select button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			// Only Select updates SelectedColor. Closing with the other button leaves the previous
			// value in place.
			this.m_SelectedColor = this.GetSelectedColor();			
			this.Close();
		}

		/// <summary>
		/// This event gets raised when the close button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// This event gets called when the control is loaded.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FaceplateColorSelection_Load(object sender, System.EventArgs e)
		{
			// ParentOptionProperty and SelectedOptionValue must both be set before the form loads,
			// because both are dereferenced here.
			LoadOptionValues();
			this.txtColors.AppendText(UITranslator.GetString(InspireStringEnums.InspireStringKeys.msgTheColorProgramedIsLoadedAs) + "" + this.m_OptionValue.DescriptionWithoutAbbreviation);
		}
	}
}
