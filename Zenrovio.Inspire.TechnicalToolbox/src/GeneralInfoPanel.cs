/*
 * Shows the fitting's right and left instruments as two read-only property/value grids side by
 * side. The constructor stores the fitting model, builds the controls and only then fills them,
 * because PopulatePanel writes into grids that InitializeComponent creates. For each side the
 * fitting reports as valid, PopulatePanel builds an EngineeringPartsWrapper, FillGeneralInfo turns
 * it and the instrument into a DataTable bound to that side's grid, and new-row and delete are
 * switched off on the bound view. A side that is not valid keeps its styling but gets no data
 * source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class GeneralInfoPanel : UserControl
    {
        private FittingModel _Fitting;
        /// <summary>
        /// Stays null when the matching side is not valid, and PopulatePanel uses that null to skip
        /// filling the grid.
        /// </summary>
        EngineeringPartsWrapper m_rightPartsWrapper = null;
        EngineeringPartsWrapper m_leftPartsWrapper = null;
        private DataGrid m_dgRightGeneralInfo;
        private DataGrid m_dgLeftGeneralInfo;
        private TableLayoutPanel tableLayoutGeneralInfo;
        private IContainer components;

        public GeneralInfoPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;
            this.InitializeComponent();
            PopulatePanel();
            
        }

        private void PopulatePanel()
        {
            // Styling and binding for both grids run inside this LayoutSentry scope over the table
            // layout, which is disposed when the block ends.
            using (new LayoutSentry(this.tableLayoutGeneralInfo, true))
            {
                // Right
                m_dgRightGeneralInfo.BackColor = Color.FromArgb(224, 224, 224);
                m_dgRightGeneralInfo.Dock = DockStyle.Fill;
                m_dgRightGeneralInfo.HeaderBackColor = ColorTheme.GetColor(ThemeColor.RightSideColor);
                if (_Fitting.IsSideValid(Side.Right))
                {
                    m_rightPartsWrapper = new EngineeringPartsWrapper(_Fitting.RightFittingInstrument);
                }
                if (m_rightPartsWrapper != null)
                {

                    FillGeneralInfo(this.m_dgRightGeneralInfo, _Fitting.RightFittingInstrument, m_rightPartsWrapper);
                    // This must follow FillGeneralInfo: the binding context lookup uses the
                    // DataSource it has just set, and a bound DataTable is exposed through a
                    // DataView, which is why the cast holds.
                    CurrencyManager cm = (CurrencyManager)this.BindingContext[this.m_dgRightGeneralInfo.DataSource, this.m_dgRightGeneralInfo.DataMember];
                    ((DataView)cm.List).AllowNew = false;
                    ((DataView)cm.List).AllowDelete = false;
                }

                // Left
                this.m_dgLeftGeneralInfo.BackColor = Color.FromArgb(224, 224, 224);
                this.m_dgLeftGeneralInfo.Dock = DockStyle.Fill;
                this.m_dgLeftGeneralInfo.HeaderBackColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);
                if (_Fitting.IsSideValid(Side.Left))
                {
                    this.m_leftPartsWrapper = new EngineeringPartsWrapper(_Fitting.LeftFittingInstrument);
                }

                if (this.m_leftPartsWrapper != null)
                {
                    FillGeneralInfo(this.m_dgLeftGeneralInfo, _Fitting.LeftFittingInstrument, this.m_leftPartsWrapper);
                    CurrencyManager cm = (CurrencyManager)this.BindingContext[this.m_dgLeftGeneralInfo.DataSource, this.m_dgLeftGeneralInfo.DataMember];
                    ((DataView)cm.List).AllowNew = false;
                    ((DataView)cm.List).AllowDelete = false;
                }

            }
        }
        /// <summary>
        /// Builds two string columns with eight fixed rows, then one row per engineering part. For
        /// example, a PartCount of 3 gives 11 rows. The part rows follow the fixed rows in wrapper
        /// index order.
        /// </summary>
        private void FillGeneralInfo(DataGrid datagrid, FittingInstrument fi, EngineeringPartsWrapper partsWrapper)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Property", typeof(string));
            table.Columns.Add("Value", typeof(string));

            DataRow row = table.NewRow();
            row["Property"] = "Instrument ID";
            // The invariant culture keeps the ID text the same whatever the user's locale.
            row["Value"] = partsWrapper.EngineeringInstrumentID.ToString(CultureInfo.InvariantCulture);
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "Product Line";
            row["Value"] = partsWrapper.ProductLine;
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "Product Family";
            row["Value"] = fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "Style";
            row["Value"] = partsWrapper.Style;
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "Matrix";
            row["Value"] = partsWrapper.Matrix;
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "Features";
            row["Value"] = partsWrapper.Features;
            table.Rows.Add(row);


            row = table.NewRow();
            row["Property"] = "FW Version";
            row["Value"] = fi.Instrument.GetFirmwareVersion().FormattedForDisplayWOLabel(4);
            table.Rows.Add(row);

            row = table.NewRow();
            row["Property"] = "FW Config";
            row["Value"] = fi.Instrument.Definition.FirmwareConfig.ToString();
            table.Rows.Add(row);


            // Part names and values come straight from the wrapper by index, with no
            // de-duplication of names.
            for (int i = 0; i < partsWrapper.PartCount; i++)
            {
                row = table.NewRow();
                row["Property"] = partsWrapper.GetPartName(i);
                row["Value"] = partsWrapper.GetPartValue(i);
                table.Rows.Add(row);
            }

            // The table is bound only once it is complete, so the grid never shows a partial set
            // of rows.
            datagrid.DataSource = table;
        }

        /// <summary>
        /// The components container is released only on explicit disposal and only if it exists;
        /// the base control then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and grid initialization are suspended while the controls are configured and
        /// resumed at the end. The right grid goes in column 0 and the left grid in column 1, each
        /// taking half the panel width.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutGeneralInfo = new TableLayoutPanel();
            this.m_dgRightGeneralInfo = new DataGrid();
            this.m_dgLeftGeneralInfo = new DataGrid();
            this.tableLayoutGeneralInfo.SuspendLayout();
            ((ISupportInitialize)(this.m_dgRightGeneralInfo)).BeginInit();
            ((ISupportInitialize)(this.m_dgLeftGeneralInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutGeneralInfo
            // 
            this.tableLayoutGeneralInfo.ColumnCount = 2;
            this.tableLayoutGeneralInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutGeneralInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutGeneralInfo.Controls.Add(this.m_dgRightGeneralInfo, 0, 0);
            this.tableLayoutGeneralInfo.Controls.Add(this.m_dgLeftGeneralInfo, 1, 0);
            this.tableLayoutGeneralInfo.Dock = DockStyle.Fill;
            this.tableLayoutGeneralInfo.Location = new Point(0, 0);
            this.tableLayoutGeneralInfo.Name = "tableLayoutGeneralInfo";
            this.tableLayoutGeneralInfo.RowCount = 1;
            this.tableLayoutGeneralInfo.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutGeneralInfo.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutGeneralInfo.Size = new Size(1126, 837);
            this.tableLayoutGeneralInfo.TabIndex = 0;
            // 
            // m_dgRightGeneralInfo
            // 
            this.m_dgRightGeneralInfo.DataMember = "";
            this.m_dgRightGeneralInfo.HeaderForeColor = SystemColors.ControlText;
            this.m_dgRightGeneralInfo.Location = new Point(3, 3);
            this.m_dgRightGeneralInfo.Name = "m_dgRightGeneralInfo";
            this.m_dgRightGeneralInfo.Size = new Size(130, 80);
            this.m_dgRightGeneralInfo.TabIndex = 0;
            // 
            // m_dgLeftGeneralInfo
            // 
            this.m_dgLeftGeneralInfo.DataMember = "";
            this.m_dgLeftGeneralInfo.HeaderForeColor = SystemColors.ControlText;
            this.m_dgLeftGeneralInfo.Location = new Point(566, 3);
            this.m_dgLeftGeneralInfo.Name = "m_dgLeftGeneralInfo";
            this.m_dgLeftGeneralInfo.Size = new Size(130, 80);
            this.m_dgLeftGeneralInfo.TabIndex = 1;
            // 
            // GeneralInfoPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutGeneralInfo);
            this.Name = "GeneralInfoPanel";
            this.Size = new Size(1126, 837);
            this.tableLayoutGeneralInfo.ResumeLayout(false);
            ((ISupportInitialize)(this.m_dgRightGeneralInfo)).EndInit();
            ((ISupportInitialize)(this.m_dgLeftGeneralInfo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
