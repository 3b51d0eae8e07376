/*
 * Adapts an eTONA transaction action to ITransactionWrapper, forwarding generic action members to
 * an ActionWrapper and transaction members to an IPartialeTONATransactionObject. Instances come
 * from Wrap, which accepts only actions whose data type code is eTONATransaction, or from
 * CreateNew, which creates a transaction and copies its details into an order. The transaction
 * object is either built at construction or resolved lazily from the TransactionID stored in the
 * action's PublicData XML. File attachments are added, found or removed through the transaction's
 * items, and each COM item is released after use. Dispose disposes both held objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using eTONAModuleInterfaceLib;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Action = ModuleServer.Action;
using ModuleServer;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
    internal class TransactionWrapper : ITransactionWrapper
    {
        private const string TRANSACTION = "transaction";

        private IPartialeTONATransactionObject _transactionObject = null;
        private ActionWrapper _actionWrapper = null;

        /// <summary>
        /// The cast throws InvalidCastException for any IActionWrapper that is not a concrete
        /// ActionWrapper.
        /// </summary>
        private TransactionWrapper(IActionWrapper actionWrapper, IeTONATransactionObject transaction)
        {
            _actionWrapper = (ActionWrapper)actionWrapper;
            _transactionObject = PartialeTONATransactionObject.Create(transaction);
        }

        #region Private Properties

        private ActionWrapper Action
        {
            get { return _actionWrapper; }
        }

        /// <summary>
        /// When no transaction object is held, PublicData is decoded as UTF-8 XML and the
        /// TransactionData/TransactionID text is parsed with invariant culture. The object created
        /// from that ID is cached, so later calls reuse it. For example,
        /// &lt;TransactionData&gt;&lt;TransactionID&gt;42&lt;/TransactionID&gt;&lt;/TransactionData&gt;
        /// resolves transaction 42. A missing element throws NullReferenceException, because the
        /// indexer yields null, and non-numeric text throws FormatException.
        /// </summary>
        private IPartialeTONATransactionObject Transaction
        {
            get
            {
                // If transactionObject is null we haven't called CreateTransaction yet and we need to grab the transactionObject
                // using the TransactionID from this.PublicData.
                if (_transactionObject == null)
                {
                    string xml = System.Text.Encoding.UTF8.GetString(_actionWrapper.PublicData);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);

                    string strId = doc["TransactionData"]["TransactionID"].InnerText;
                    int id = Int32.Parse(strId, CultureInfo.InvariantCulture);

                    _transactionObject = PartialeTONATransactionObject.Create(id);
                }
                return _transactionObject;
            }
        }

        #endregion

        #region ITransactionWrapper Members

        // transaction info
        public int TransactionID
        {
            get { return Transaction.ID; }
        }
        public ElectronicOrderState OrderState
        {
            get { return Transaction.State; }
        }
        public void ChangeState(ElectronicOrderState newState)
        {
            // The enum is passed as its underlying integer value to match the contract's int
            // parameter.
            Transaction.ChangeState((int)newState);
        }
        public void SetConnectionInfo(Byte[] connectionInfo)
        {
            Transaction.ConnectionInfo = connectionInfo;
        }
        public void AttachActionItem(Object action)
        {
            Transaction.AttachAction(action);
        }
        /// <summary>
        /// Returns the transaction object rather than the wrapped action, while OriginalActionId
        /// returns the transaction ID.
        /// </summary>
        public object OriginalAction
        {
            get { return this.Transaction; }
        }
        public object OriginalActionId
        {
            get { return this.TransactionID; }
        }

        #endregion

        #region IActionWrapper Members

        public DateTime ActionGroup
        {
            get { return Action.ActionGroup; }
            set { Action.ActionGroup = value; }
        }
        /// <summary>
        /// The setters on these read-only action values are empty, so assignments are silently
        /// ignored; only ActionGroup, PrivateData and PublicData write through to the action.
        /// </summary>
        public Noah3DataTypeCode DataTypeCode { get { return Action.DataTypeCode; } set { } }
        public short DataTypeFormat { get { return Action.DataTypeFormat; } set { } }
        /// <summary>
        /// A transaction wrapper cannot take referenced actions, so every call throws.
        /// </summary>
        public void AddReferencedAction(IActionWrapper action) { throw new NotSupportedException(); }
        public byte[] PrivateData
        {
            get { return Action.PrivateData; }
            set { Action.PrivateData = value; }
        }
        public byte[] PublicData
        {
            get { return Action.PublicData; }
            set { Action.PublicData = value; }
        }
        public DateTime CreateDate { get { return Action.CreateDate; } set { } }
        public DateTime LastModifiedDate { get { return Action.LastModifiedDate; } set { } }
        public string Description { get { return Action.Description; } set { } }
        public string UserInitials { get { return Action.UserInitials; } }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns null rather than throwing for a null action or for any data type code other than
        /// eTONATransaction.
        /// </summary>
        public static ITransactionWrapper Wrap(IActionWrapper action, IeTONATransactionObject transaction)
        {
            if (action != null && action.DataTypeCode == Noah3DataTypeCode.eTONATransaction)
            {
                return new TransactionWrapper(action, transaction);
            }
            return null;
        }

        #endregion

        #region IDataItemWrapper Members


        public void Delete()
        {
            Action.Delete();
        }

        public IManufacturerInfo GetManufacturerInfo()
        {
            return Action.GetManufacturerInfo();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the transaction object first, then the action wrapper, skipping whichever was
        /// never set.
        /// </summary>
        public void Dispose()
        {
            if (_transactionObject != null)
            {
                _transactionObject.Dispose();
            }
            if (_actionWrapper != null)
            {
                _actionWrapper.Dispose();
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Creates the transaction through the shared Noah3Library eTONA object, passing the
        /// library's unbound flag, 0 and the order's full description. It then wraps the result via
        /// ActionWrapper.Wrap and fills the order from it. A null order throws
        /// ArgumentNullException before anything is created.
        /// </summary>
        public static ITransactionWrapper CreateNew(OfficeSystemElectronicOrder order)
        {
            IeTONATransactionObject transaction = null;
            TransactionWrapper wrapper = null;
            if (order == null) { throw new ArgumentNullException("order"); }

            try
            {
                transaction = Noah3Library.Instance.Etona.CreateTransaction(Noah3Library.Instance.IsEtonaUnbound, 0, order.FullDescription);
                // The cast assumes Wrap yields a TransactionWrapper for a transaction action; a
                // null result leaves the order unchanged and null is returned.
                wrapper = (TransactionWrapper)ActionWrapper.Wrap(transaction);
                if (wrapper != null)
                {
                    // Once wrapped, the COM transaction belongs to the wrapper, so the local
                    // reference is cleared to keep the finally block from releasing it.
                    transaction = null;
                    //Populate order info
                    order.SetCreateDate(wrapper.CreateDate);
                    order.SetLastModifiedDate(wrapper.LastModifiedDate);
                    order.SetUserInitials(wrapper.UserInitials);
                    order.SetTransactionID(wrapper.TransactionID);
                    order.SetOrderState(wrapper.OrderState);
                }
            }
            finally
            {
                // Releases the COM transaction only when wrapping returned null or an exception
                // left it unowned.
                if (transaction != null)
                {
                    Marshal.ReleaseComObject(transaction);
                }
            }

            return wrapper;
        }

        #endregion
        #region ITransactionWrapper Members

        /// <summary>
        /// Attaches the file by path, then sets the description on the returned item whether it is
        /// a bound Action or an UnBoundAction; an item of neither type gets no description.
        /// </summary>
        public void AddFileAttachment(OfficeSystemFileAttachment attachment)
        {

            Action action = null;
            UnBoundAction unboundAction = null;
            try
            {
                // Since we don't know if this is a UnboundTransaction or a regular Transaction we'll have to check to
                // see what the tonaAction is.
                object tmpAction = Transaction.AttachFileItem(attachment.FilePath);
                action = tmpAction as Action;
                unboundAction = tmpAction as UnBoundAction;

                if (action != null)
                {
                    action.Description = attachment.Description;
                }
                if (unboundAction != null)
                {
                    unboundAction.Description = attachment.Description;
                }
            }
            finally
            {
                // The returned COM item is released even when setting the description throws.
                if (action != null)
                {
                    Marshal.ReleaseComObject(action);
                }
                if (unboundAction != null)
                {
                    Marshal.ReleaseComObject(unboundAction);
                }
            }
        }
        public void RemoveFileAttachment(OfficeSystemFileAttachment attachment)
        {
            FindAttachment(attachment, true);
        }
        public bool IsFileAttached(OfficeSystemFileAttachment attachment)
        {
            return FindAttachment(attachment, false);
        }

        /// <summary>
        /// Scans the transaction's items for a file attachment whose stored FileName equals
        /// attachment.FileName and returns true at the first match. When delete is set, the
        /// matching item is removed from its parent collection first. Returns false for a null
        /// attachment, a null item list or no match.
        /// </summary>
        private bool FindAttachment(OfficeSystemFileAttachment attachment, bool delete)
        {
            object[] items;
            Action action = null;
            UnBoundAction unboundAction = null;
            if (attachment == null) { return false; }

            items = (object[])Transaction.GetItems();
            if (items == null)
            {
                return false;
            }
            foreach (object item in items)
            {
                try
                {
                    Byte[] attachDataBytes = null;
                    // If isBound get the attachment
                    if (item is Action)
                    {
                        action = (Action)item;
                        // Only items with data type code 260 have their PublicData read as
                        // attachment XML; other items leave attachDataBytes null and are skipped.
                        if (action.DataType.Code == 260/*Noah3DataTypeCode.FileAttachment*/)
                        {
                            attachDataBytes = (Byte[])action.PublicData;
                        }
                    }
                    // otherwise get the attachment from the unbound transaction
                    if (item is UnBoundAction)
                    {
                        unboundAction = (UnBoundAction)item;
                        if (unboundAction.DataType.Code == 260/*Noah3DataTypeCode.FileAttachment*/)
                        {
                            attachDataBytes = (Byte[])unboundAction.PublicData;
                        }
                    }
                    // Loop through the files to see if it is already here
                    if (attachDataBytes != null)
                    {
                        XmlDocument docFile = new XmlDocument();
                        docFile.LoadXml(System.Text.Encoding.UTF8.GetString(attachDataBytes));
                        // If the attachment XML lacks FileAttachment/Path or
                        // FileAttachment/FileName, SelectSingleNode returns null and
                        // NullReferenceException is thrown.
                        string path = ((XmlElement)docFile.SelectSingleNode("FileAttachment/Path")).InnerText;
                        string file = docFile.SelectSingleNode("FileAttachment/FileName").InnerText;

                        // The comparison is ordinal and case-sensitive: a stored report.pdf
                        // matches an attachment named report.pdf but not Report.pdf.
                        if (file == attachment.FileName)
                        {
                            if (delete)
                            {
                                if (action != null)
                                {
                                    // Removes the item by its Index in the parent collection,
                                    // before finally releases the reference.
                                    action.Parent.Remove(action.Index);
                                }
                                if (unboundAction != null)
                                {
                                    unboundAction.Parent.Remove(unboundAction.Index);
                                }
                            }
                            return true;
                        }
                    }
                }
                finally
                {
                    // Releases the examined COM item after each pass, including on the early
                    // return and when XML parsing throws.
                    if (action != null)
                    {
                        Marshal.ReleaseComObject(action);
                    }
                    if (unboundAction != null)
                    {
                        Marshal.ReleaseComObject(unboundAction);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fast view data has no Noah3 counterpart, so every call throws NotSupportedException.
        /// </summary>
        public void SetFastView(Byte[] fastViewData)
        {
            throw new NotSupportedException("SetFastView is not supported in Noah3.");
        }
        #endregion
    }
}
