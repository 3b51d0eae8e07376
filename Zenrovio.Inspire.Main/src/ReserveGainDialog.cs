/*
 * Shows the reserve gain settings from a user-preferences facade in an editable grid, and on OK
 * hands the grid's DataSet back to that facade. The constructor creates the facade and fills the
 * grid through SetupGainDatagrid, and the facade's change event runs that same setup again. The
 * form can close only after OK or Cancel sets the close flag. Combo edits set the dirty flag that
 * IsDirty reports. A timer turns a burst of scroll events into one grid refresh 100 ms after the
 * last event.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;

#endregion

namespace Zenrovio.Inspire.Main
{
	public class ReserveGainDialog : DialogBase
	{
		private DataGrid dataGridGain;
		private RoundButton btnOK;
		private RoundButton btnCancel;
		private System.ComponentModel.Container components = null;
		private ReserveGainUserPreferencesFacade m_gainFacade = null;
		/// <summary>
		/// True while a scroll burst is in progress and a delayed refresh is waiting on
		/// scrollTimer.
		/// </summary>
		private bool scrolling = false;
		private Timer scrollTimer;
		/// <summary>
		/// Only the OK and Cancel handlers set this, so FormClosing cancels every other close
		/// attempt.
		/// </summary>
		private bool m_isOkayToClose = false;
		private bool m_isDirty = false;

		public ReserveGainDialog()
		{
			InitializeComponent();

			this.MaximizeBox = false;
			this.MinimizeBox = false;
			// With no control box and FormClosing cancelling unflagged closes, the buttons are the
			// only way out.
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.FormClosing += new FormClosingEventHandler(ReserveGainDialog_FormClosing);

			this.SetupFacadeLinkage();
			// Starts the dialog clean after the initial grid binding done by SetupFacadeLinkage.
			this.m_isDirty = false;

			//This timer is used to cut down on the freaky scrolling effect of the datagrid
			this.scrollTimer = new Timer();
			this.scrollTimer.Interval = 100;
			this.scrollTimer.Tick += new EventHandler(scrollTimer_Tick);
		}

		private void ReserveGainDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.m_isOkayToClose == false)
			{
				// This also blocks closes from Alt+F4 or code, unless the flag was set first.
				e.Cancel = true;
			}
		}

		private void dataGridGain_Scroll(object sender, System.EventArgs e)
		{
			// Each scroll event restarts the 100 ms countdown. For example, events at 0, 50 and 90
			// ms give a single refresh near 190 ms.
			if(this.scrolling == true)
			{
				this.scrollTimer.Stop();
			}

			this.scrolling = true;
			this.scrollTimer.Start();
		} // end dataGridGain_Scroll


		private void scrollTimer_Tick(object sender, EventArgs e)
		{
			this.scrolling = false;
			this.scrollTimer.Stop();

			// One repaint after the burst ends.
			this.dataGridGain.Refresh();
		} // end scrollTimer_Tick


		/// <summary>
		/// This method is used to setup the gain datagrid, with column style
		/// and edit fields for each cell. 
		/// </summary>
		private void SetupGainDatagrid()
		{
			// The edits and row removal below act on the DataSet object this property returns.
			DataSet ds = this.m_gainFacade.ReserveGain;
			this.dataGridGain.DataSource = ds;
			this.dataGridGain.DataMember = "ReserveGain";

			//Need to remove the left row title row before binding to the DataGrid
			int index = -1;
			// Only the first row whose first cell matches the title key is removed.
			for (int i = 0; i < ds.Tables["ReserveGain"].Rows.Count; i++)
			{
				if (ds.Tables["ReserveGain"].Rows[i].ItemArray[0].ToString() == InspireStringEnums.InspireStringKeys.FIttingReserveGainAdjustments_LeftRowTitle.ToString())
				{
					index = i;
					break;
				}
			}

			if (index >= 0)
			{
				ds.Tables["ReserveGain"].Rows.RemoveAt(index);
			}

			//disable the ability of the user to delete rows from the Reserve Gain table dataset. 
			CurrencyManager myCurrencyManager = ((CurrencyManager)this.BindingContext[this.dataGridGain.DataSource, this.dataGridGain.DataMember ]);
            ((System.Data.DataView)myCurrencyManager.List).AllowNew = false;
            ((System.Data.DataView)myCurrencyManager.List).AllowDelete = false;

			//Create style for Left/Right header column
			DataGridTableStyle ts = new DataGridTableStyle();
            ts.MappingName = "ReserveGain";
			ts.AllowSorting = false;
			ts.RowHeaderWidth = 16;
			ts.AlternatingBackColor = Color.LightGray;

            DataColumnCollection columns = ds.Tables["ReserveGain"].Columns;
            DataRowCollection headerRows = ds.Tables["ReserveGainHeader"].Rows;

            // The added column is last in the collection, and the unbound style at position 0
            // supplies the row titles.
            columns.Add("Unbound");
            DataGridUnboundTranslateColumn tsUnbound = new DataGridUnboundTranslateColumn(0);
            // Header texts come from the first row of ReserveGainHeader, matched to data columns
            // by index.
            tsUnbound.HeaderText = GetTranslatedString(headerRows[0][0].ToString());
            tsUnbound.MappingName = "UnBound";
            tsUnbound.Width = 85;
            ts.GridColumnStyles.Add(tsUnbound);

            // Count - 1 skips the just-added Unbound column, and starting at 1 skips the title
            // column. For example, 5 data columns plus Unbound gives len 5, so i runs from 1 to 4.
            int len = columns.Count - 1;
            for (int i = 1; i < len; i++)
            {
                if (columns[i].ColumnMapping != MappingType.Hidden)
                {
                    DataGridComboBoxColumn comboCol = CreateReserveGainCombo(columns[i].ColumnName, GetTranslatedString(headerRows[0][i].ToString()));
                    // A column named "value" is never shown.
                    if (!comboCol.MappingName.Equals("value"))
                    {
                        ts.GridColumnStyles.Add(comboCol);
                        // Each combo column sets this again, so the last one added decides the row
                        // height.
                        ts.PreferredRowHeight = comboCol.ColumnComboBox.Height + 3;
                    }
                }
            }

            // Apply the table style
            dataGridGain.TableStyles.Clear();
            dataGridGain.TableStyles.Add(ts);
            // Hides these two columns by zero width. The lookups assume both received combo styles
            // in the loop above.
            ts.GridColumnStyles["BTEVC"].Width = 0;
            ts.GridColumnStyles["BTENOVC"].Width = 0;
		}


		private DataGridComboBoxColumn CreateReserveGainCombo(string mappingName, string headerText)
		{
			DataGridComboBoxColumn dataGrid = new DataGridComboBoxColumn(new DataGridComboBoxColumn.ComboValueChanged(this.MyComboValueChanged));
			dataGrid.MappingName = mappingName;
			dataGrid.HeaderText = headerText;
			dataGrid.Width = 65;

			//populate combobox
			dataGrid.ColumnComboBox.Items.Clear();
			// Offers the even values 0, 2, ... 20, which is 11 choices.
			for( int items = 0; items <= 20; items = items + 2 )
			{
				dataGrid.ColumnComboBox.Items.Add( items );
			}
			// DropDownList limits entries to the listed values.
			dataGrid.ColumnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            return dataGrid;
        }

		private void MyComboValueChanged(int rowChanging, object newValue)
		{	
			// Any combo change marks the dialog dirty. The console line only traces the row and
			// value.
			this.m_isDirty = true;
			Console.WriteLine("index changed {0} {1}", rowChanging, newValue);
		}

		/// <remarks>
		/// This method translates a string given an XML key. 
		/// </remarks>
		public static string GetTranslatedString(string key)
		{
			// Only keys with this prefix go through the translator; any other text is returned
			// unchanged.
			if (key.StartsWith( "PFS_UI_Shell_UserPreferencesXML_" ) )
			{
				string sKeyValue = UITranslator.GetString(key);
				return sKeyValue;
			}
			return key;
		}



		#region Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (this.components != null) 
				{
					this.components.Dispose();
				}
				// The timer was created outside components, so it is disposed here on its own.
				this.scrollTimer.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			// Skips painting when the form has no area, so no gradient brush is built over an
			// empty rectangle.
			if( (this.Width > 0) && (this.Height > 0))
			{
				using ( LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle,ColorTheme.GetColor(ThemeColor.BackTop),ColorTheme.GetColor(ThemeColor.BackBottom),LinearGradientMode.Vertical))
				{
					e.Graphics.FillRectangle(brush, this.ClientRectangle);
				}
			}
		}

		/// <summary>
		/// True after a combo edit and reset to false by Cancel. OK leaves it as it is.
		/// </summary>
		public bool IsDirty
		{
			get { return this.m_isDirty; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{	
			this.dataGridGain = new System.Windows.Forms.DataGrid();
			this.btnOK = new Zenrovio.Shared.Controls.Widgets.RoundButton();
			this.btnCancel = new Zenrovio.Shared.Controls.Widgets.RoundButton();
			((System.ComponentModel.ISupportInitialize)(this.dataGridGain)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridGain
			// 
			this.dataGridGain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.dataGridGain.CaptionVisible = false;
			this.dataGridGain.DataMember = "";
			this.dataGridGain.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridGain.Location = new System.Drawing.Point(24, 16);
			this.dataGridGain.Name = "dataGridGain";
			this.dataGridGain.Size = new System.Drawing.Size(690, 215);
			this.dataGridGain.TabIndex = 0;
			this.dataGridGain.Scroll += new System.EventHandler(this.dataGridGain_Scroll);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.Location = new System.Drawing.Point(530, 253);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(85, 25);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingGainAdjustment_OKButton);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			Zenrovio.Inspire.Framework.GlobalResources.ThemeManager.Instance.ApplyTheme(this.btnOK, RoundButtonTheme.PrimaryButton);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.Location = new System.Drawing.Point(630, 253);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(85, 25);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReserveGainDialog_btnCancel_Text);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			Zenrovio.Inspire.Framework.GlobalResources.ThemeManager.Instance.ApplyTheme(this.btnCancel, RoundButtonTheme.PrimaryButton);
			// 
			// ReserveGainDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(738, 301);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.dataGridGain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ReserveGainDialog";
			this.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReserveGainDialog_Text);
			this.Closed += new System.EventHandler(this.ReserveGainDialog_Closed);
			((System.ComponentModel.ISupportInitialize)(this.dataGridGain)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region FacadeLinkageMethods
		private void SetupFacadeLinkage()
		{
			// The facade is loaded from the application default preference source.
			this.m_gainFacade = new ReserveGainUserPreferencesFacade(UserPreferencesManager.PreferenceSource.AppDefaults);

			// Hook up a few specialized delegates.
			this.m_gainFacade.ReserveGainChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(this.gainFacade_ReserveGainChanged);

			// Initialize the various dialog pieces to the current application default values.
			this.BindDialogToFacade();
		} // end SetupFacadeLinkage()


		private void RemoveFacadeLinkage()
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			this.m_gainFacade.ReserveGainChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(this.gainFacade_ReserveGainChanged);
		}


		/// <summary>
		/// Binds all of the dialog controls to the Facade.
		/// </summary>
		private void BindDialogToFacade()
		{
			this.gainFacade_ReserveGainChanged();
		} // end BindDialogToFacade()

		/// <summary>
		/// Called when the Fitting Reserve Gain Adjustment is changed.
		/// </summary>
		private void gainFacade_ReserveGainChanged()
		{
			this.SetupGainDatagrid();
		} // end gainFacade_ReserveGainChanged()


		#endregion FacadeLinkageMethods

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel reports no changes, even if the grid was edited.
			this.m_isDirty = false;
			this.m_isOkayToClose = true;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The finally block restores the cursor even if the facade setter throws.
			CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
			try
			{
				this.m_gainFacade.ReserveGain = (System.Data.DataSet) this.dataGridGain.DataSource;
			}
			finally
			{
				CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
			}

			// The close flag is set only after the save, so an exception from the setter leaves
			// the dialog open.
			this.m_isOkayToClose = true;
			this.Close();
		}

		private void ReserveGainDialog_Closed(object sender, System.EventArgs e)
		{
			// Unsubscribes so the facade's change event no longer reaches this closed form.
			this.RemoveFacadeLinkage();
		}

		private void chkModifyReserveGainWithoutPrompting_CheckedChanged(object sender, System.EventArgs e)
		{
			this.m_isDirty = true;
		}
	}
}
