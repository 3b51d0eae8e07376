/*
 * A debug window that shows a stored office-system item in three tabs: its raw token data, its raw
 * item data, and a property grid of the item itself. SetItem clears every view, then asks
 * OfficeSystemLibrary.Instance.Fetch for both XML strings and a data length, and fills the tabs
 * only when something came back. The grid-selection handler and the tab-change handler both decide
 * whether View Object is enabled. Clicking that button passes the selected child item back to
 * SetItem, so opening a child replaces what is on screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Globalization;

using System.Windows.Forms;
using System.Data;

namespace Zenrovio.Inspire.OfficeSystem
{
  public class DebugForm : System.Windows.Forms.Form
  {
    private const string BLANK = "<Deleted />";
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label lblLength;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabProperties;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.PropertyGrid propertyGrid1;
    private System.Windows.Forms.Button btnViewObject;
    private System.Windows.Forms.TabPage tabItemData;
    private System.Windows.Forms.TabPage tabTokenData;
    private System.Windows.Forms.TextBox XmlTokenData;
    private System.Windows.Forms.TextBox XmlItemData;
  
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// The designer leaves both text boxes empty until SetItem supplies data.
    /// </summary>
    public DebugForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      XmlItemData.Text = string.Empty;
      XmlTokenData.Text = string.Empty;

      // Both handlers keep View Object enabled only while the selected property holds an
      // office-system item.
      propertyGrid1.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(propertyGrid1_SelectedGridItemChanged);
      tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);
    }

    /// <summary>
    /// Loads an item's stored data into the three tabs. A null, new or unfetched item leaves the
    /// window blank.
    /// </summary>
    public void SetItem(OfficeSystemItem item)
    {
      int count;
      string xmlData = string.Empty;
      string xmlItemData = string.Empty;

      // Everything is cleared before the early returns, so data from a previously shown item never
      // stays on screen.
      Text = string.Empty;
      // "0" is the same length that would be shown if Fetch found no data.
      lblLength.Text = "0";
      XmlItemData.Text = string.Empty;
      XmlTokenData.Text = string.Empty;
      propertyGrid1.SelectedObject = null;

      if (item == null)
      {
        return;
      }

      // A new item is skipped without calling Fetch.
      if (item.IsNew)
      {
        return;
      }

      // Fetch fills both strings through ref and returns the data length; zero means nothing was
      // fetched and the window stays cleared.
      count = OfficeSystemLibrary.Instance.Fetch(item, ref xmlData, ref xmlItemData);
      if (count == 0)
      {
        return;
      }

      // The window title shows the item's description only once its data has loaded.
      Text = item.FullDescription;
      // Invariant culture, so the length shows with no group separators.
      lblLength.Text = count.ToString(CultureInfo.InvariantCulture);
      this.XmlTokenData.Text = xmlData;
      this.XmlItemData.Text = xmlItemData;

      // Set last, so the grid shows the item only when its raw data loaded too.
      propertyGrid1.SelectedObject = item;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Components are released only when disposing is true; base.Dispose runs on both paths.
      if(disposing)
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Tabs are added in the order token data, item data, properties.
    /// tabControl_SelectedIndexChanged relies on this, because it treats index 2 as the Properties
    /// tab.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabTokenData = new System.Windows.Forms.TabPage();
      this.XmlTokenData = new System.Windows.Forms.TextBox();
      this.tabItemData = new System.Windows.Forms.TabPage();
      this.XmlItemData = new System.Windows.Forms.TextBox();
      this.tabProperties = new System.Windows.Forms.TabPage();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.label1 = new System.Windows.Forms.Label();
      this.lblLength = new System.Windows.Forms.Label();
      this.btnClose = new System.Windows.Forms.Button();
      this.btnViewObject = new System.Windows.Forms.Button();
      this.tabControl.SuspendLayout();
      this.tabTokenData.SuspendLayout();
      this.tabItemData.SuspendLayout();
      this.tabProperties.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.tabTokenData,
                                                                              this.tabItemData,
                                                                              this.tabProperties});
      this.tabControl.Location = new System.Drawing.Point(8, 8);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;


      this.tabControl.Size = new System.Drawing.Size(760, 352);
      this.tabControl.TabIndex = 0;

      // 
      // tabTokenData
      // 

      this.tabTokenData.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.XmlTokenData});
      this.tabTokenData.Location = new System.Drawing.Point(4, 22);
      this.tabTokenData.Name = "tabTokenData";
      this.tabTokenData.Size = new System.Drawing.Size(752, 326);
      this.tabTokenData.TabIndex = 0;
      this.tabTokenData.Text = "Info Data";

      // 
      // xml Token data
      // 
      this.XmlTokenData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.XmlTokenData.Location = new System.Drawing.Point(0, 0);
      this.XmlTokenData.Name = "XmlTokenData";
      this.XmlTokenData.Size = new System.Drawing.Size(752, 328);
      this.XmlTokenData.TabIndex = 0;
      this.XmlTokenData.Multiline = true;
      this.XmlTokenData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      //
      // tabItemData
      //
      this.tabItemData.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.XmlItemData});
      this.tabItemData.Location = new System.Drawing.Point(4, 22);
      this.tabItemData.Name = "tabItemData";
      this.tabItemData.Size = new System.Drawing.Size(752, 326);
      this.tabItemData.TabIndex = 1;
      this.tabItemData.Text = "Item Data";

      // 
      // Xml item data
      // 
      this.XmlItemData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.XmlItemData.Location = new System.Drawing.Point(0, 0);
      this.XmlItemData.Name = "XmlItemData";
      this.XmlItemData.Size = new System.Drawing.Size(752, 328);
      this.XmlItemData.TabIndex = 0;
      this.XmlItemData.Multiline = true;
      this.XmlItemData.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      //
      // tabProperties
      // 
      this.tabProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.propertyGrid1});
      this.tabProperties.Location = new System.Drawing.Point(4, 22);
      this.tabProperties.Name = "tabProperties";
      this.tabProperties.Size = new System.Drawing.Size(752, 326);
      this.tabProperties.TabIndex = 2;
      this.tabProperties.Text = "Properties";
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.propertyGrid1.CommandsVisibleIfAvailable = true;
      this.propertyGrid1.HelpVisible = false;
      this.propertyGrid1.LargeButtons = false;
      this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
      this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.Size = new System.Drawing.Size(752, 328);
      this.propertyGrid1.TabIndex = 0;
      this.propertyGrid1.Text = "propertyGrid1";
      this.propertyGrid1.ToolbarVisible = false;
      this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
      this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label1.Location = new System.Drawing.Point(16, 368);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(72, 23);
      this.label1.TabIndex = 1;
      this.label1.Text = "Data Length:";
      // 
      // lblLength
      // 
      this.lblLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblLength.Location = new System.Drawing.Point(88, 368);
      this.lblLength.Name = "lblLength";
      this.lblLength.TabIndex = 2;
      // 
      // btnClose
      // 
      this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Location = new System.Drawing.Point(688, 368);
      this.btnClose.Name = "btnClose";
      this.btnClose.TabIndex = 3;
      this.btnClose.Text = "Close";
      // 
      // btnViewObject
      // 
      this.btnViewObject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnViewObject.Enabled = false;
      this.btnViewObject.Location = new System.Drawing.Point(600, 368);
      this.btnViewObject.Name = "btnViewObject";
      this.btnViewObject.TabIndex = 4;
      this.btnViewObject.Text = "View Object";
      this.btnViewObject.Click += new System.EventHandler(this.btnViewObject_Click);
      // 
      // DebugForm
      // 
      this.AcceptButton = this.btnClose;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(776, 398);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btnViewObject,
                                                                  this.btnClose,
                                                                  this.lblLength,
                                                                  this.label1,
                                                                  this.tabControl});
      this.Name = "DebugForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      this.tabControl.ResumeLayout(false);
      this.tabTokenData.ResumeLayout(false);
      this.tabItemData.ResumeLayout(false);
      this.tabProperties.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private void propertyGrid1_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
    {
      // With no new selection the button keeps its current state.
      if (e.NewSelection == null) 
      {
        return;
      }

      // A grid row with no property descriptor, such as a category heading, cannot hold an item
      // value, so the button is turned off.
      if (e.NewSelection.PropertyDescriptor == null)
      {
        btnViewObject.Enabled = false;
        return;
      }

      // The value is read from the grid item itself, so a nested grid item resolves against its
      // own parent.
      object selectedValue = e.NewSelection.Value;

      if (selectedValue == null) 
      {
        btnViewObject.Enabled = false;
        return;
      }

      // The button is enabled only for values that implement IOfficeSystemItem. Plain values such
      // as strings or numbers leave it disabled.
      btnViewObject.Enabled = selectedValue is IOfficeSystemItem;
    }

    /// <summary>
    /// Replaces the whole window's content with the selected child item, so the parent item is no
    /// longer shown.
    /// </summary>
    private void btnViewObject_Click(object sender, System.EventArgs e)
    {
      // SelectedGridItem is null when nothing is selected in the grid, for example right after
      // SetItem has cleared it.
      GridItem item = propertyGrid1.SelectedGridItem;

      if (item == null) 
      {
        return;
      }

      // The "as" cast gives null for any value that is not an OfficeSystemItem, and the check
      // below then ignores the click.
      OfficeSystemItem osbi = item.Value as OfficeSystemItem;

      if (osbi == null) 
      {
        return;
      }

      SetItem(osbi);
    }

    private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The button is disabled first, so every early return below leaves it off. It is turned back
      // on only when all the checks pass.
      btnViewObject.Enabled = false;
      // Only the Properties tab, at index 2, may enable the button; the two text tabs leave it
      // disabled.
      if (tabControl.SelectedIndex < 2) 
      {
        return;
      }

      // This reads the grid's current selection, so returning to the Properties tab restores the
      // state that propertyGrid1_SelectedGridItemChanged last set.
      GridItem item = propertyGrid1.SelectedGridItem;

      if (item == null) 
      {
        return;
      }

      IOfficeSystemItem osi = item.Value as IOfficeSystemItem;

      if (osi == null) 
      {
        return;
      }

      btnViewObject.Enabled = true;
    }
  }
}
