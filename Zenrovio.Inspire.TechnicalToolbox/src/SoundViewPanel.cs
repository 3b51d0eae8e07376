/*
 * Shows real-time capture composite entries in a combo box, with the selected entry's right and
 * left data in two grids side by side. The constructor builds the layout, fills the combo, and
 * subscribes to the capture manager's add and delete events. Those events rebuild the combo
 * through UpdateSoundViewCurves, and any change of selection refreshes both grids through
 * UpdateSoundViewGrids. That method also turns export on only when some side has data. Export
 * writes the grids as CSV to the clipboard and to a file in the personal folder. A right-click on
 * a grid offers copying that grid's selected cells.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public sealed class SoundViewPanel : UserControl
    {
        /// <summary>
        /// This is the source of the capture manager whose composite data fills the combo and
        /// grids.
        /// </summary>
        private readonly FittingModel _Fitting;
        private ComboBox m_cboSoundViewCurves;
        private DataGridView m_dgRightSoundView;
        private DataGridView m_dgLeftSoundView;
        private TableLayoutPanel tableLayoutSoundView;
        private Button _exportToCSVButton;
        /// <summary>
        /// The same text labels both the export button and the export menu item.
        /// </summary>
        private string _exportLabel = "Export as CSV";
        /// <summary>
        /// These side names serve as grid tags, as CSV section headings, and as the copy menu's
        /// record of which grid opened it.
        /// </summary>
        private const string RIGHT = "Right";
        private const string LEFT = "Left";
        private ContextMenu _exportContextMenu;
        private ContextMenu _copyContextMenu;
        private System.ComponentModel.IContainer components;

        public SoundViewPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;
            InitializeComponent();
            Dock = DockStyle.Fill;
            PopulatePage();
        }

        /// <summary>
        /// The manager is read through the fitting model on each access instead of being cached.
        /// </summary>
        private RealTimeCaptureManager RTCaptureManager
        {
            get { return _Fitting.FittingDataManager.RealTimeCaptureManager; }
        }

        /// <summary>
        /// Created on first use with the export item at index 0, which other code enables and
        /// disables through MenuItems[0].
        /// </summary>
        private ContextMenu ExportContextMenu
        {
            get
            {
                if (_exportContextMenu == null) 
                {
                    _exportContextMenu = new ContextMenu();

                    MenuItem _menuItemExportAsCSV = new MenuItem(_exportLabel);
                    _menuItemExportAsCSV.Click += new EventHandler(menuItemExportAsCSV_Click);

                    _exportContextMenu.MenuItems.Add(_menuItemExportAsCSV);
                }
                return _exportContextMenu;
            }
        }
        /// <summary>
        /// A single menu is shared by both grids; its Tag is set on each right-click to say which
        /// grid to copy from.
        /// </summary>
        private ContextMenu CopyContextMenu
        {
            get
            {
                if (_copyContextMenu == null)
                {
                    _copyContextMenu = new ContextMenu();

                    MenuItem _menuItemCopy = new MenuItem("Copy selected cells");
                    _menuItemCopy.Click += new EventHandler(MenuItemCopy_Click);

                    _copyContextMenu.MenuItems.Add(_menuItemCopy);
                }
                return _copyContextMenu;
            }
        }

        /// <summary>
        /// This runs once, from the constructor after InitializeComponent, and creates every child
        /// control here instead of in the designer method.
        /// </summary>
        private void PopulatePage()
        { 
            RTCaptureManager.CaptureCompositeAdded += new RealTimeCaptureManager.CaptureCompositeTransactionEventHandler(RTCaptureManager_CaptureCompositeAdded);
            RTCaptureManager.CaptureCompositeDeleted += new RealTimeCaptureManager.CaptureCompositeTransactionEventHandler(RTCaptureManager_CaptureCompositeDeleted);
          
            m_cboSoundViewCurves = new System.Windows.Forms.ComboBox();
            _exportToCSVButton = new System.Windows.Forms.Button();
            m_dgRightSoundView = new DataGridView();
            m_dgLeftSoundView = new DataGridView();
            tableLayoutSoundView = new TableLayoutPanel();

            using (new LayoutSentry(tableLayoutSoundView, true))
            {
                tableLayoutSoundView.ColumnCount = 2;
                tableLayoutSoundView.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                tableLayoutSoundView.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                tableLayoutSoundView.Dock = DockStyle.Fill;
                tableLayoutSoundView.Name = "tableLayoutSoundView";
                tableLayoutSoundView.RowCount = 2;
                // The two rows split into a thin top row for the combo and export button and a
                // large bottom row for the grids, and together they add up to 100 percent.
                tableLayoutSoundView.RowStyles.Add(new RowStyle(SizeType.Percent, 7.281553F));
                tableLayoutSoundView.RowStyles.Add(new RowStyle(SizeType.Percent, 92.71844F));
                tableLayoutSoundView.TabIndex = 0;
                tableLayoutSoundView.MouseDown += new MouseEventHandler(tableLayoutSoundView_MouseDown);
            
                m_cboSoundViewCurves.DropDownStyle = ComboBoxStyle.DropDownList;
                
                // The combo keeps its own height unless that is under 20 pixels.
                int height = m_cboSoundViewCurves.Height;
                height = Math.Max(height, 20);

                m_cboSoundViewCurves.Size = new Size(240, height); // make sure it fits down/fat resolution monitors
                // A minimum width of 240 stops the combo from shrinking below the export button's
                // width.
                m_cboSoundViewCurves.MinimumSize = new Size(240, 0);
                m_cboSoundViewCurves.Width = 240;
                m_cboSoundViewCurves.DropDownWidth = 240;

                m_cboSoundViewCurves.SelectedIndexChanged += new EventHandler(m_cboSoundViewCurves_SelectedIndexChanged);
               
                _exportToCSVButton.Text = _exportLabel;
                _exportToCSVButton.Width = 240;
                // The button and the context menu item share one handler, so both export the same
                // content.
                _exportToCSVButton.Click += menuItemExportAsCSV_Click;

                m_dgRightSoundView.BackColor = Color.FromArgb(224, 224, 224);
                m_dgRightSoundView.Dock = DockStyle.Fill;
                m_dgRightSoundView.EnableHeadersVisualStyles = false;
                m_dgRightSoundView.ColumnHeadersDefaultCellStyle.BackColor = ColorTheme.GetColor(ThemeColor.RightSideColor);
                m_dgRightSoundView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                // The tag is written as the section heading for this grid in the CSV export.
                m_dgRightSoundView.Tag = RIGHT;
                m_dgRightSoundView.MouseDown += new MouseEventHandler(M_dgRightSoundView_MouseDown);
                // Copies to the clipboard include column header text.
                m_dgRightSoundView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithAutoHeaderText;

                m_dgLeftSoundView.BackColor = Color.FromArgb(224, 224, 224);
                m_dgLeftSoundView.Dock = DockStyle.Fill;
                m_dgLeftSoundView.EnableHeadersVisualStyles = false;
                m_dgLeftSoundView.ColumnHeadersDefaultCellStyle.BackColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);
                m_dgLeftSoundView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                m_dgLeftSoundView.Tag = LEFT;
                m_dgLeftSoundView.MouseDown += new MouseEventHandler(M_dgLeftSoundView_MouseDown);
                m_dgLeftSoundView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithAutoHeaderText;

                tableLayoutSoundView.Controls.Add(m_cboSoundViewCurves, 0, 0);
                tableLayoutSoundView.Controls.Add(_exportToCSVButton, 1, 0);
                // The right grid sits in column 0 and the left grid in column 1, so Controls holds
                // right before left and export writes the right section first.
                tableLayoutSoundView.Controls.Add(m_dgRightSoundView, 0, 1);
                tableLayoutSoundView.Controls.Add(m_dgLeftSoundView, 1, 1);

                // Export starts disabled; UpdateSoundViewGrids enables it once a grid is given
                // data.
                ExportContextMenu.MenuItems[0].Enabled = false;

                m_cboSoundViewCurves.DisplayMember = "Label";
                m_cboSoundViewCurves.ValueMember = "ID";

                // The composite entries are added as objects, so the items themselves are cast
                // back when a grid is filled.
                foreach (RealTimeCaptureCompositeData data in RTCaptureManager.CompositeDataCollection)
                {
                    m_cboSoundViewCurves.Items.Add(data);
                }

                // Setting the index raises SelectedIndexChanged, which is already wired, so the
                // grids fill here. With no entries nothing fills them yet.
                if (m_cboSoundViewCurves.Items.Count > 0)
                    m_cboSoundViewCurves.SelectedIndex = 0;
            }
            Controls.Add(tableLayoutSoundView);

        }

        /// <summary>
        /// Binds each grid to the matching side of the selected entry, or to null when that side or
        /// the whole list is missing. Export is enabled if at least one side got data.
        /// </summary>
        private void UpdateSoundViewGrids()
        {
            bool hasData = false;
            if (m_cboSoundViewCurves.Items.Count > 0)
            {
                // An index of -1 (nothing selected) falls back to the first entry, so a non-empty
                // list always shows something.
                int selectedIndex = 0;
                if (m_cboSoundViewCurves.SelectedIndex > 0)
                    selectedIndex = m_cboSoundViewCurves.SelectedIndex;

                RealTimeCaptureCompositeData compositeData = (RealTimeCaptureCompositeData)m_cboSoundViewCurves.Items[selectedIndex];
                if (compositeData.RightData != null)
                {
                    // Each side's data is wrapped so the grid binds to a list of displayable rows,
                    // which export later reads back as DisplayableRegionRow items.
                    m_dgRightSoundView.DataSource = new DisplayableCurveList(compositeData.RightData).DisplayableList;
                    hasData = true;
                }
                else
                    m_dgRightSoundView.DataSource = null;

                if (compositeData.LeftData != null)
                {
                    m_dgLeftSoundView.DataSource = new DisplayableCurveList(compositeData.LeftData).DisplayableList;
                    hasData = true;
                }
                else
                    m_dgLeftSoundView.DataSource = null;
            }
            else
            {
                m_dgRightSoundView.DataSource = null;
                m_dgLeftSoundView.DataSource = null;
            }

            ExportContextMenu.MenuItems[0].Enabled = hasData;
            _exportToCSVButton.Enabled = hasData;
        }

        /// <summary>
        /// Rebuilds the combo from the capture manager and restores a selection. The change handler
        /// is detached first, so the Clear call and the index assignment do not each refresh the
        /// grids; the grids are refreshed once explicitly before the handler is attached again.
        /// Removing a freshly created delegate works because delegates for the same target and
        /// method compare equal.
        /// </summary>
        private void UpdateSoundViewCurves(int selectedIndex)
        {                
            m_cboSoundViewCurves.SelectedIndexChanged -= new EventHandler(m_cboSoundViewCurves_SelectedIndexChanged);      
            m_cboSoundViewCurves.Items.Clear();
            foreach (RealTimeCaptureCompositeData data in RTCaptureManager.CompositeDataCollection)
            {
                m_cboSoundViewCurves.Items.Add(data);
            }

            // set drop down width based on contents
            int width = DropDownWidth(m_cboSoundViewCurves, 240);
            m_cboSoundViewCurves.DropDownWidth = width;
            m_cboSoundViewCurves.Width = width; 

            // The requested index is clamped to the last item. With 3 items, a request for 5
            // selects index 2. With no items Count-1 is -1, which clears the selection.
            if (selectedIndex > m_cboSoundViewCurves.Items.Count - 1)
                m_cboSoundViewCurves.SelectedIndex = m_cboSoundViewCurves.Items.Count - 1;
            else
                m_cboSoundViewCurves.SelectedIndex = selectedIndex;

            UpdateSoundViewGrids();
            m_cboSoundViewCurves.SelectedIndexChanged += new EventHandler(m_cboSoundViewCurves_SelectedIndexChanged);
        }

        /// <summary>
        /// Returns the pixel width of the widest item text, measured with the combo's font, and
        /// never less than minWidth.
        /// </summary>
        private static int DropDownWidth(ComboBox myCombo, int minWidth)
        {
            int maxWidth = minWidth;
            foreach (object s in myCombo.Items)
            {
                int temp = TextRenderer.MeasureText(myCombo.GetItemText(s), myCombo.Font).Width;
                maxWidth = Math.Max(maxWidth, temp);
            }
            return maxWidth;
        }

        /// <summary>
        /// Builds the CSV with the combo text as the first line. Each grid that has data adds a
        /// blank line, its side tag, a header of the row type's public property names, and then one
        /// line per row. Every field is followed by a comma, so each line ends with a trailing
        /// comma. The text is then passed to Export.
        /// </summary>
        private void menuItemExportAsCSV_Click(object sender, System.EventArgs e)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(m_cboSoundViewCurves.Text);

            foreach (Control tlpControl in tableLayoutSoundView.Controls)
            {
                // Only the DataGridView tables on this panel are exported.
                if (tlpControl.GetType() == typeof(DataGridView))
                {
                    DataGridView curveGrid = (DataGridView)tlpControl;

                    if (curveGrid.DataSource != null)
                    {
                        builder.AppendLine();
                        builder.AppendLine(curveGrid.Tag.ToString());

                        // The data source is expected to be a list of DisplayableRegionRow, as set
                        // in UpdateSoundViewGrids.
                        System.Collections.IList displayableGridDataList = (System.Collections.IList)curveGrid.DataSource;

                        for (int i = 0; i <= displayableGridDataList.Count - 1; i++)
                        {
                            DisplayableRegionRow displayableGridDataRow = (DisplayableRegionRow)displayableGridDataList[i];

                            //if first row then list property names to build in header row for file
                            if (i == 0)
                            {
                                PropertyInfo[] pros = displayableGridDataRow.GetType().GetProperties();

                                foreach (PropertyInfo pro in pros)
                                {
                                    builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", pro.Name);
                                }
                                builder.AppendLine();
                            }
                             // Invariant culture keeps '.' as the decimal separator in every
                             // locale, so numbers never contain the comma delimiter.
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.Frequency);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.Input);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.Output);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.InputMinimum);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.InputMaximum);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.OutputMinimum);
                             builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", displayableGridDataRow.OutputMaximum);
                             builder.AppendLine();
                        }
                    }
                }
            }
         
            // The file is named after the selected entry and placed in the personal folder, with
            // colons swapped for hyphens because they are not valid in Windows file names; "A:B"
            // becomes "A-B.csv". An existing file of that name is overwritten.
            var fileName = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), 
                                                  string.Format(System.Globalization.CultureInfo.InvariantCulture, 
                                                  "{0}.csv", m_cboSoundViewCurves.Text.Replace(":", "-")));

            Export(fileName, builder.ToString());
        }

        /// <summary>
        /// Puts the text on the clipboard first, so the data is still available if writing or
        /// opening the file fails, which the error message points out. It then writes the file and
        /// starts it as a process to open it.
        /// </summary>
        private void Export(string fileName, string fileData)
        {
           
            FileStream fileStream = null;
            byte[] fileContents = new UTF8Encoding(true).GetBytes(fileData);
            
            //also place in clip board
            Clipboard.SetDataObject(fileData);

            try
            {
                // See if we need to create a new file or truncate an old one
                FileMode openMode = FileMode.CreateNew;
                if (System.IO.File.Exists(fileName))
                    openMode = FileMode.Truncate;

                // Create/Open the file
                fileStream = System.IO.File.Open(fileName, openMode, FileAccess.Write, FileShare.None);

                // Write the file contents and close it
                fileStream.Write(fileContents, 0, fileContents.Length);
                // Closing and clearing the stream here keeps the finally block from closing it a
                // second time.
                fileStream.Close();
                fileStream = null;

                // Now, just display the file
                Process p = new Process();
                p.StartInfo.FileName = fileName;
                p.Start();
            }
            catch (Exception exception)
            {
                // A number of things can go wrong here last one likely
                //  in the worlds of Excel it is already in use
                MessageBox.Show(this, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\r\n\r\nAll data is, however, currently in the clipboard.\r\n\r\nPlease check to make sure this file is not already in use (e.g. in Excel/Notepad) or that your disk is full.",  exception.Message),
                               string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error occured while trying to create and display temporary file: \"{0}\"", fileName));
            }
            finally
            {
                // This runs only when an exception came after the file was opened but before the
                // explicit close.
                if (fileStream != null)
                    fileStream.Close();
            }
         }

        /// <summary>
        /// Keeps the current index; UpdateSoundViewCurves moves it to the new last item if the list
        /// became shorter.
        /// </summary>
        void RTCaptureManager_CaptureCompositeDeleted(object sender, CaptureCompositeTransactionEventArgs e)
        {
            UpdateSoundViewCurves(m_cboSoundViewCurves.SelectedIndex);
        }

        void RTCaptureManager_CaptureCompositeAdded(object sender, CaptureCompositeTransactionEventArgs e)
        {
            // Moves the selection one position on, e.g. from index 2 to 3, or from -1 (nothing
            // selected) to 0. The result is then clamped to the list.
            int selectedIndex = m_cboSoundViewCurves.SelectedIndex + 1;

            UpdateSoundViewCurves(selectedIndex);
        }

        /// <summary>
        /// This fires only for clicks on the layout panel itself, since the child controls receive
        /// their own mouse events.
        /// </summary>
        void tableLayoutSoundView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                ExportContextMenu.Show((Control)sender, new Point(e.X, e.Y));
        }

        void m_cboSoundViewCurves_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSoundViewGrids();
        }

        void M_dgLeftSoundView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // This records the side so MenuItemCopy_Click copies from this grid.
                CopyContextMenu.Tag = LEFT;
                CopyContextMenu.Show((Control)sender, new Point(e.X, e.Y));
            }
        }

        void M_dgRightSoundView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                CopyContextMenu.Tag = RIGHT;
                CopyContextMenu.Show((Control)sender, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// GetClipboardContent returns null when no cells are selected, and the clipboard is then
        /// left unchanged.
        /// </summary>
        void MenuItemCopy_Click(object sender, System.EventArgs e)
        {
            DataObject content;
            if (CopyContextMenu.Tag.ToString() == RIGHT)
                content = m_dgRightSoundView.GetClipboardContent();
            else
                content = m_dgLeftSoundView.GetClipboardContent();
            if (content != null)
                Clipboard.SetDataObject(content);
        }

        /// <summary>
        /// Only the components container is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
