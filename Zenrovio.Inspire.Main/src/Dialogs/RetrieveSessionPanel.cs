/*
 * Lists the items supplied by the GetItemsToDisplay callback in a tree grouped by creation day,
 * and reports the user's choice through events. FillPreviousSessionsView orders the items with
 * GetSortedListByDate, adds one header node per day, and hangs a leaf under it for each item, with
 * the item stored in the leaf's Tag. SelectedObject returns that Tag only for leaves. The OK
 * button, a leaf double-click and the cancel button all end by raising ItemSelected, so listeners
 * read SelectedObject to tell a choice from a cancel. Alt shortcuts in the tree raise
 * ElectronicModeSelected, show debug info, or delete items and then rebuild the tree.
 */
#region USING DIRECTIVES

using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General;

using InspireStringEnums;

using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Controls.General.Animation;
using Zenrovio.Inspire.Framework.CustomMessageCore;

#endregion USING DIRECTIVES

namespace Zenrovio.Inspire.Main.Dialogs
{
    /// <summary>
    /// Interactive panel for retrieving previous session
    /// </summary>
    public partial class RetrieveSessionPanel : UserControl
    {
        #region Constants, Data members, Enumerations

        /// <summary>
        /// Matches AddNodeToCollection, so that method can re-invoke itself through Control.Invoke
        /// when it is called off the UI thread.
        /// </summary>
        private delegate void addNodeToCollection(TreeNodeCollection collection, TreeNode node);

        private const string DELETE_CAPTION = "Confirm Deletion";
        private const string DELETE_TEXT = "Are you sure you want to delete the selected item?";

        /// <summary>
        /// Fixed positions in the tree's image list, used by FillPreviousSessionsView as TreeNode
        /// image indices; reordering the image list changes which icon each item type shows.
        /// </summary>
        private readonly int _imageListIndexSession;
        private readonly int _imageListIndexLeftSideHA;
        private readonly int _imageListIndexRightSideHA;
        private readonly int _imageListIndexPaperOrder;
        private readonly int _imageListIndexDataLogger;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imglstPreviousSessionsViewImages;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ImageListThemeProvider imageListThemeProvider1;
        private Zenrovio.Inspire.Controls.General.CustomTreeView ctrvwPreviousSessionsView;
        private Zenrovio.Shared.Controls.Widgets.RoundButton btnOk;
        private Zenrovio.Shared.Controls.Widgets.RoundButton btnCancel;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider1;
        private Zenrovio.Inspire.Controls.General.Animation.WaitAnimationControl waitAnimation;

        #endregion Constants, Data members, Enumerations


        #region Events

        /// <summary>
        /// Passed to delegate created by Managed object which specifies type of items to display
        /// </summary>
        public delegate IEnumerable GetItemsToDisplayCallback();

        /// <summary>
        /// Delegate for GetItemsToDisplay
        /// </summary>
        public GetItemsToDisplayCallback GetItemsToDisplay;

        /// <summary>
        /// Raised both when a leaf is confirmed by OK or double-click and when cancel clears the
        /// selection; handlers tell the two apart by checking whether SelectedObject is null.
        /// </summary>
        public event EventHandler ItemSelected;

        /// <summary>
        /// Raised only by Alt+F12 in the tree's key handler; the panel does nothing else for it.
        /// </summary>
        public event EventHandler ElectronicModeSelected;

        #endregion Events


        #region Constructors and Init


        /// <summary>
        /// Constructor
        /// </summary>
        public RetrieveSessionPanel()
        {
            InitializeComponent();

            // Mapping used by the fill: 0 for date headers and all-shape orders, 1 for left-side
            // items, 2 for right-side items, 3 for paper and wireless paper orders, and 4 for data
            // loggers.
            this._imageListIndexSession = 0;
            this._imageListIndexLeftSideHA = 1;
            this._imageListIndexRightSideHA = 2;
            this._imageListIndexPaperOrder = 3;
            this._imageListIndexDataLogger = 4;
        }

        /// <summary>
        /// Given a collection of OfficeSystemBaseItem, returns a sorted list ordered by item's creation date
        /// </summary>
        /// <param name="sessionObjects"></param>
        /// <returns></returns>
        private static SortedList GetSortedListByDate(IEnumerable sessionObjects)
        {
            // Keys are DateTime values, so SortedList orders the entries chronologically and the
            // caller can enumerate them in ascending day order.
            SortedList sessionsByDate = new SortedList();
            int count = 0;

            //  Avoid ArgumentException in sortedList.Add by adding an offset to have 
            //  the same creation date, and keep the same creation order
            foreach (object item in sessionObjects)
            {
                // Items that are neither IOfficeSystemItem nor OfficeSystemThreeShape keep
                // DateTime.MinValue, so they sort ahead of all dated items;
                // FillPreviousSessionsView later skips them.
                DateTime keyDate = DateTime.MinValue;

                if (item is IOfficeSystemItem)
                {
                    IOfficeSystemItem value = (IOfficeSystemItem)item;
                    // Only the calendar day is kept and the time of day is dropped, so within one
                    // day the order is the enumeration order rather than the creation time.
                    keyDate = value.CreateDate.Date;
                }
                else if (item is OfficeSystemThreeShape)
                {
                    OfficeSystemThreeShape value = (OfficeSystemThreeShape)item;
                    keyDate = value.CreateDate.Date;
                }

                // count grows across all items rather than per day, which makes each key distinct.
                // Example: A on day 2, B on day 1 and C on day 2 get the keys day 2 +0 s, day 1 +1
                // s and day 2 +2 s, and sort as B, A, C.
                keyDate = keyDate.AddSeconds(count);

                sessionsByDate.Add(keyDate, item);
                count++;
            }

            return sessionsByDate;
        }


        /// <summary>
        /// Fills a tree with the past sessions which as access to  the selected session
        /// </summary>
        public void FillPreviousSessionsView()
        {
            // The tree is rebuilt from scratch on every call, which is how the delete handler
            // refreshes it; a null GetItemsToDisplay leaves it empty.
            this.ctrvwPreviousSessionsView.Nodes.Clear();

            SortedList sortedSessions = (this.GetItemsToDisplay != null) ? GetSortedListByDate(this.GetItemsToDisplay()) : new SortedList();

            TreeNode dateNode = null;
            // Because the items arrive sorted by day, comparing each item's day with the previous
            // one opens exactly one header per distinct day; this start value makes the first
            // dated item open the first header.
            DateTime currentDate = DateTime.MinValue;
            // These carry over between items. When no branch below matches a leaf's type or side,
            // the leaf reuses the previous leaf's images, or image 0 if it is the first leaf. The
            // first is passed as the node's image index and the second as its selected-image
            // index.
            int imageKeyIndex = 0;
            int imageIndex = 0;

            foreach (DictionaryEntry entry in sortedSessions)
            {
                if (entry.Value is IOfficeSystemItem)
                {
                    IOfficeSystemItem session = entry.Value as IOfficeSystemItem;

                    if (!currentDate.Equals(session.CreateDate.Date))
                    {
                        currentDate = session.CreateDate.Date;
                        // The header text is the translated caption followed by the short date in
                        // the current culture. Headers use image 0 and carry no Tag.
                        dateNode = new TreeNode(UITranslator.GetString(InspireStringKeys.TXT_RetrieveSessionCreationDate) + currentDate.ToShortDateString(),
                            _imageListIndexSession, _imageListIndexSession);

                        this.ctrvwPreviousSessionsView.Nodes.Add(dateNode);
                    }

                    #region Specify Node Properties depending on Session Type
                    if (session.SpecificType == OfficeSystemType.LowPower ||
                        session.SpecificType == OfficeSystemType.RealEar ||
                        session.SpecificType == OfficeSystemType.RealEarLight)
                    {
                        // The cast requires these three types to implement
                        // IOfficeSystemSidedSelection; otherwise InvalidCastException ends the
                        // fill. A side other than Left or Right keeps the images carried over from
                        // the previous leaf.
                        switch (((IOfficeSystemSidedSelection)session).Side)
                        {
                            case OfficeSystemSide.Left:
                                imageKeyIndex = this._imageListIndexLeftSideHA;
                                imageIndex = this._imageListIndexLeftSideHA;
                                break;
                            case OfficeSystemSide.Right:
                                imageKeyIndex = this._imageListIndexRightSideHA;
                                imageIndex = this._imageListIndexRightSideHA;
                                break;
                        }
                    }
                    else if (session.SpecificType == OfficeSystemType.Fitting)
                    {
                        // The Fitting cast likewise requires IOfficeSystemFitting, and a side
                        // other than Left or Right keeps the carried-over images.
                        switch (((IOfficeSystemFitting)session).Side)
                        {
                            case OfficeSystemSide.Left:
                                imageKeyIndex = this._imageListIndexLeftSideHA;
                                imageIndex = this._imageListIndexLeftSideHA;
                                break;
                            case OfficeSystemSide.Right:
                                imageKeyIndex = this._imageListIndexRightSideHA;
                                imageIndex = this._imageListIndexRightSideHA;
                                break;
                        }
                    }
                    else if (session.SpecificType == OfficeSystemType.PaperOrder)
                    {
                        imageKeyIndex = this._imageListIndexPaperOrder;
                        imageIndex = this._imageListIndexPaperOrder;
                    }
                    else if (session.SpecificType == OfficeSystemType.DataLogger)
                    {
                        imageKeyIndex = this._imageListIndexDataLogger;
                        imageIndex = this._imageListIndexDataLogger;
                    }
                    else if (session.SpecificType == OfficeSystemType.WirelessPaperOrder)
                    {
                        imageKeyIndex = this._imageListIndexPaperOrder;
                        imageIndex = this._imageListIndexPaperOrder;
                    }
                    else if (session.SpecificType == OfficeSystemType.AllShapeOrder)
                    {
                        imageKeyIndex = this._imageListIndexSession;
                        imageIndex = this._imageListIndexSession;
                    }


                    // The leaf text reads as initials, a colon, the creation time in long format,
                    // a dash and the full description.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(session.UserInitials);
                    sb.Append(": ");
                    sb.Append(session.CreateDate.ToLongTimeString());
                    sb.Append(" - ");
                    sb.Append(session.FullDescription);

                    TreeNode node = new TreeNode(sb.ToString(), imageKeyIndex, imageIndex);
                    // The item itself is stored in Tag; SelectedObject and the delete shortcut
                    // read it back from there.
                    node.Tag = session;

                    // dateNode is never null here, because the first item always opens a header in
                    // the check above.
                    dateNode.Nodes.Add(node);
                    #endregion Specify Node Properties depending on Session Type
                }
                else if (entry.Value is OfficeSystemThreeShape)
                {
                    OfficeSystemThreeShape session = entry.Value as OfficeSystemThreeShape;

                    if (!currentDate.Equals(session.CreateDate.Date))
                    {
                        currentDate = session.CreateDate.Date;
                        dateNode = new TreeNode(UITranslator.GetString(InspireStringKeys.TXT_RetrieveSessionCreationDate) + currentDate.ToShortDateString(),
                            _imageListIndexSession, _imageListIndexSession);

                        this.ctrvwPreviousSessionsView.Nodes.Add(dateNode);

                    }

                    #region Specify Node Properties depending on Session Type

                    // Any side other than Left gets the right-side image, not only Right.
                    if (session.Side == OfficeSystemSide.Left)
                    {
                        imageKeyIndex = this._imageListIndexLeftSideHA;
                        imageIndex = this._imageListIndexLeftSideHA;
                    }
                    else
                    {
                        imageKeyIndex = this._imageListIndexRightSideHA;
                        imageIndex = this._imageListIndexRightSideHA;
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.Append(session.UserInitials);
                    sb.Append(": ");
                    sb.Append(session.CreateDate.ToLongTimeString());
                    sb.Append(" - ");
                    // Three-shape items show Description, whereas other items show
                    // FullDescription.
                    sb.Append(session.Description);

                    TreeNode node = new TreeNode(sb.ToString(), imageKeyIndex, imageIndex);
                    node.Tag = session;
                    dateNode.Nodes.Add(node);
                    #endregion Specify Node Properties depending on Session Type
                }
            }
            this.ctrvwPreviousSessionsView.ResumeLayout();
            this.ctrvwPreviousSessionsView.EndUpdate();
        }

        private void AddNodeToCollection(TreeNodeCollection collection, TreeNode node)
        {
            // Control.Invoke blocks until the UI thread has run the re-entered call, so the node
            // is added on the thread that owns the tree before this method returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new addNodeToCollection(this.AddNodeToCollection), new object[] { collection, node });
                return;
            }

            collection.Add(node);
        }


        #endregion Constructors and Init

        #region Properties

        /// <summary>
        /// Indicates there is no item to be selected
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Only top-level date headers are counted. Items of unrecognised type add no node,
                // so a non-empty source can still leave this true.
                return (this.ctrvwPreviousSessionsView.Nodes.Count == 0);
            }
        }

        /// <summary>
        /// Specifies the currently selected item
        /// </summary>
        /// <remarks>
        /// Returns null if nothing is currently selected
        /// </remarks>
        public object SelectedObject
        {
            get
            {
                TreeNode node = this.ctrvwPreviousSessionsView.SelectedNode;

                // A node with children is a date header, and every header gets its first leaf as
                // soon as it is created. So only a leaf selection yields an item.
                if (node == null || (node != null && node.Nodes.Count != 0))
                {
                    return null;
                }

                return node.Tag;
            }
        }

        #endregion Properties


        #region Event Handlers
        /// <summary>
        /// Leaf node double clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ctrvwPreviousSessionsView_LeafNodeDoubleClick(object sender, EventArgs e)
        {
            // A double-click on a leaf goes through the same check and event as the OK button.
            this.btnOk_Click(this.btnOk, e);
        }

        /// <summary>
        /// User decides on session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // ItemSelected is raised only when a leaf is selected; otherwise the user sees a
            // translated alert and no event fires.
            if (this.SelectedObject == null)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.TXT_RetrieveMessageAlertText), string.Empty,
                    MessageBoxButtons.OK);

            }
            else
            {
                // Fire delegate action
                this.ItemSelected?.Invoke(this, e);
            }
        }

        /// <summary>
        /// DoubleClick is not always acceptable way to leave this control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clearing the selection makes SelectedObject return null, which is how ItemSelected
            // listeners recognise a cancel rather than a choice.
            this.ctrvwPreviousSessionsView.SelectedNode = null;
            // Fire delegate action
            this.ItemSelected?.Invoke(this, e);
        }

        private void ctrvwPreviousSessionsView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // OK is enabled only for leaves, so selecting a date header disables it.
            this.btnOk.Enabled = (this.SelectedObject != null);
        }

        private void ctrvwPreviousSessionsView_KeyDown(object sender, KeyEventArgs e)
        {
            // The Modifiers comparison is exact, so Alt combined with Ctrl or Shift matches none
            // of the shortcuts below.
            if (e.Modifiers == Keys.Alt)
            {
                if (e.KeyCode == Keys.F12)
                {
                    if (this.ElectronicModeSelected != null)
                    {
                        this.ElectronicModeSelected(this, EventArgs.Empty);
                    }
                }
                else if (e.KeyCode == Keys.F10)
                {
                    TreeNode selectedNode = this.ctrvwPreviousSessionsView.SelectedNode;

                    // GetNodeCount(true) is zero only for leaves, so debug info is shown for a
                    // single item and never for a date header. The cast throws if the leaf's item
                    // does not implement IOfficeSystemItem.
                    if (selectedNode != null &&
                        selectedNode.GetNodeCount(true) == 0)
                    {
                        // The panel is hidden while the top window is activated and the debug info
                        // is shown, and it is shown again once ShowDebugInfo returns.
                        this.Hide();
                        
                        InspireController.Instance.View.ActivateTopWindow();
                        OfficeSystemManager.CurrentRoot.ShowDebugInfo((IOfficeSystemItem)selectedNode.Tag);

                        this.Show();
                    }
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    // With no selection nothing is deleted and no prompt appears, but the tree is
                    // still rebuilt below.
                    TreeNode selectedNode = this.ctrvwPreviousSessionsView.SelectedNode;

                    if (selectedNode != null)
                    {
                        // Only an explicit No result stops the delete, and it also skips the
                        // rebuild at the end.
                        if (SimpleCustomWpfMessageBox.Show(
                            DELETE_TEXT, DELETE_CAPTION,
                            MessageBoxButtons.YesNo) == CustomMessageBoxResult.No)
                        {
                            return;
                        }

                        // A leaf is deleted in a single transaction. If its Tag is not an
                        // IOfficeSystemItem, nothing is deleted and an empty transaction is
                        // committed.
                        if (selectedNode.GetNodeCount(true) == 0)
                        {
                            // Just one item to delete

                            OfficeSystemLibrary.Instance.BeginTransaction();
                            // An exception from Delete, Save or the commit rolls the transaction
                            // back and is rethrown, so the tree is not rebuilt.
                            try
                            {
                                IOfficeSystemItem hearingAidItem = selectedNode.Tag as IOfficeSystemItem;

                                if (hearingAidItem != null)
                                {
                                    // Delete item, then save to persist delete.
                                    hearingAidItem.Delete();
                                    hearingAidItem.Save();
                                }

                                OfficeSystemLibrary.Instance.CommitTransaction();
                            }
                            catch (Exception)
                            {
                                OfficeSystemLibrary.Instance.RollbackTransaction();
                                throw;
                            }
                        }
                        else
                        {
                            // More than one item: it's probably the sessions of a date with the ones for each side                        
                            foreach (TreeNode item in selectedNode.Nodes)
                            {
                                if (!(item.Tag is IOfficeSystemItem))
                                {
                                    continue;
                                }

                                // Each child gets its own transaction, so a failure rolls back
                                // only the current item. Children deleted before it stay deleted,
                                // the exception propagates, and the tree is not rebuilt.
                                OfficeSystemLibrary.Instance.BeginTransaction();
                                try
                                {
                                    // Only IOfficeSystemItem children reach this cast; other
                                    // children are skipped above.
                                    IOfficeSystemItem hearingAidItem = (IOfficeSystemItem)item.Tag;

                                    // Delete item, then save to persist delete.
                                    hearingAidItem.Delete();
                                    hearingAidItem.Save();

                                    OfficeSystemLibrary.Instance.CommitTransaction();
                                }
                                catch (Exception)
                                {
                                    OfficeSystemLibrary.Instance.RollbackTransaction();
                                    throw;
                                }
                            }
                        }
                    }

                    // Refresh List
                    this.FillPreviousSessionsView();
                }
            }
        }

        #endregion Event Handlers

        protected override void Dispose(bool disposing)
        {
            // The designer-created components are released only on an explicit dispose, not during
            // finalization.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

}
