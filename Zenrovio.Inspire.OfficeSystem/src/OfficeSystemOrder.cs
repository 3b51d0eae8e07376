using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

using Zenrovio.Framework;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.OrderSchema;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// An order of up to MaxCount selections with a shared header, a print date and an optional
    /// electronic copy. Changes to its items are reported through its own DirtyChanged event.
    /// </summary>
    public class OfficeSystemOrder : OfficeSystemItem, IOfficeSystemOrder
    {
        #region Constants
        private const int MAX_COUNT = 30;
        private const string VALUE = "value";
        private const string ORDER = "order";
        private const string TOKEN_ID = "TokenID";
        private const string ORDER_ITEM = "OrderItem";
        private const string HEADER = "Header";
        private const string LAST_PRINTED = "LastPrinted";
        private const string ELECTRONIC_TOKEN = "ElectronicToken";
        #endregion

        #region Variables
        private OrderHeader _header = null;
        private DateTime _lastPrintedOn;

        private OfficeSystemItems _orderItems;

        private OfficeSystemToken _electronicToken = null;
        private OfficeSystemElectronicOrder _electronicOrder = null;
        #endregion

        #region Constructors
        protected OfficeSystemOrder() : this(new OfficeSystemInfo(OfficeSystemType.Order))
        {
        }

        protected OfficeSystemOrder(OfficeSystemInfo info) : base(info)
        {
            // The item collection must exist before Initialize, which clears it and reads it
            // through IsDirty.
            this.SetOrderItems(new OfficeSystemItems(typeof(IOfficeSystemSelection)));

            // Registration happens before Initialize, so the root can find this order by token
            // while it is still being set up.
            OfficeSystemRoot.Instance.RegisterItem(this);

            this.Initialize();
        }

        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// Base class override of base method
        /// Initializes the item.
        /// Resets all flags.
        /// Clears the order items.
        /// Sets the parent to the current client.
        /// </summary>
        protected override void Initialize()
        {

            // Resetting fields and setting Parent would raise dirty changes; the transaction is
            // closed without raising them, and the order ends up clean.
            this.BeginEventTransaction();
            try
            {
                base.Initialize();

                // The collection is read-only outside this class, so it is unlocked just long
                // enough to clear it.
                if (InnerOrderItems != null)
                {
                    InnerOrderItems.SetReadOnly(false);
                    InnerOrderItems.Clear();
                    InnerOrderItems.SetReadOnly(true);
                }
                _header = null;
                _lastPrintedOn = DateTime.MinValue;
                _electronicToken = null;
                // Assigning Parent can mark the order dirty, which is why SetDirty(false) follows.
                this.Parent = OfficeSystemRoot.Instance.CurrentClient;

                SetDirty(false);
            }
            finally
            {
                this.EndEventTransaction(false);
            }
        }
        #endregion

        #region Create Methods
        /// <summary>
        /// Static method calls a protected constructor.
        /// </summary>
        /// <returns></returns>
        public static OfficeSystemOrder Create()
        {
            return new OfficeSystemOrder();
        }

        public static OfficeSystemOrder Create(OfficeSystemInfo info)
        {
            OfficeSystemRoot root = OfficeSystemRoot.Instance;
            // An order already registered under this token is returned as is, so there is one
            // instance per token. The cast throws if that token belongs to another item type.
            OfficeSystemOrder order = (OfficeSystemOrder)root.FindExistingItem(info.Token.TokenID);
            if (order == null)
            {
                order = new OfficeSystemOrder(info);
            }

            return order;
        }

        #endregion

        #region IOfficeSystemOrder Properties
        /// <summary>
        /// Gets the max number of items this order can contain.
        /// </summary>
        [Category("Data")]
        [Description("The maximun number of items the order can contain.")]
        public virtual int MaxCount { get { return MAX_COUNT; } }

        /// <summary>
        /// Gets and creates a new Order Header.
        /// </summary>
        [Category("Data")]
        [Description("A shared order header object.")]
        public OrderHeader Header
        {
            get
            {
                // The header is built on first use and cached; SetHeader and Initialize replace or
                // clear the cache.
                if (_header == null)
                    _header = OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderHeader(this);

                return _header;
            }
        }

        /// <summary>
        /// Gets and sets the flag equal to the 0 length array returned by method Missing Data.
        /// </summary>
        [Category("Flags")]
        [Description("A Flag indicating whether the data required to submit the order is complete.")]
        public bool IsDataComplete { get { return MissingData.Length == 0; } }

        /// <summary>
        /// Gets failure messages for missing info on the header.
        /// </summary>
        [Category("Data")]
        [Description("An array of messages describing which (if any) required information is missing that is required to submit the order.")]
        [Editor(typeof(ArrayEditor), typeof(UITypeEditor))]
        public string[] MissingData
        {
            get
            {
                List<string> missingData = new List<string>();
                // An empty order reports nothing missing, so IsDataComplete is true with no items
                // and no account numbers.
                if (this.Count > 0)
                {
                    if (string.IsNullOrEmpty(this.Header.BillingAccountNumber))
                    {
                        missingData.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.InvalidBillingAccount));
                    }
                    if (string.IsNullOrEmpty(this.Header.ShippingAccountNumber))
                    {
                        missingData.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.InvalidShippingAccount));
                    }
                }
                return missingData.ToArray();
            }
        }

        /// <summary>
        /// Gets and sets the date time when this item was printed.
        /// This property is readonly.
        /// </summary>
        [ReadOnly(true)]
        [Category("Data")]
        [Description("The date when this action was last printed.")]
        public DateTime LastPrinted
        {
            get { return _lastPrintedOn; }
            set
            {
                bool isChanged = DirtyCheck(_lastPrintedOn, value);
                _lastPrintedOn = value;
                if (isChanged)
                    this.SetDirty(true);
            }
        }

        /// <summary>
        /// Calculate how many pieces of equipment are in the order items.
        /// </summary>
        [Category("Data")]
        [Description("The number of items on this order (does not include deleted items).")]
        public int Count
        {
            get
            {
                int count = 0;
                // Deleted selections stay in the collection until saved, so they are skipped.
                // Example: 5 items with 2 deleted give a count of 3.
                foreach (OfficeSystemItem selection in InnerOrderItems)
                {
                    if (selection.IsDeleted == false)
                        count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Gets this object's order items.
        /// The Editor tag sets up interface design properties.
        /// </summary>
        [Category("Relationships")]
        [Description("A collection of items on the order.")]
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public IOfficeSystemItems OrderItems { get { return _orderItems; } }

        /// <summary>
        /// Gets the inner order items of an OfficeSystemItems.
        /// </summary>
        [Browsable(false)]
        protected OfficeSystemItems InnerOrderItems { get { return _orderItems; } }

        /// <summary>
        /// Gets this object's electronic token and sets ot null if not using electronic format.
        /// </summary>
        [ReadOnly(true)]
        [Category("Relationships")]
        [Description("The Token for the electronically sent order.")]
        public IOfficeSystemToken ElectronicToken { get { return _electronicToken; } }

        /// <summary>
        /// Gets this object's electronic order and verifies if elctronic within root first.
        /// </summary>
        [ReadOnly(true)]
        [Category("Relationships")]
        [Description("The electronically sent order.")]
        public IOfficeSystemElectronicOrder ElectronicOrder
        {
            get
            {
                // With electronic ordering disabled this is always null, even when a token is
                // stored.
                if (OfficeSystemRoot.Instance.ElectronicOrderingEnabled == false)
                    return null;

                if (this.ElectronicToken == null)
                    return null;

                if (_electronicOrder == null)
                {
                    // The electronic order is loaded from its token only once and then cached.
                    _electronicOrder = (OfficeSystemElectronicOrder)OfficeSystemLibrary.Instance.CreateItem(_electronicToken);
                }

                return _electronicOrder;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Protected method that sets the inner order items.
        /// </summary>
        /// <param name="orderItems"></param>
        protected void SetOrderItems(OfficeSystemItems orderItems)
        {
            _orderItems = orderItems;
            // Dirty changes of the items are passed on as this order's DirtyChanged, subject to
            // its event transactions.
            _orderItems.DirtyChanged += new DirtyChangedEventHandler(this.DirtyChangedHandler);
            _orderItems.SetReadOnly(true);
        }
        #endregion

        #region IOfficeSystemOrder Method Implementations
        /// <summary>
        /// Method of the Interface IOfficeSystemOrder.
        /// Sets the order header
        /// </summary>
        /// <param name="header"></param>
        public void SetHeader(OrderHeader header)
        {
            // Unlike other setters, replacing the header never marks the order dirty.
            _header = header;
        }

        /// <summary>
        /// Sets this object's electronic token.
        /// Checks this object's electronic header equality.
        /// DirtyCheck if changed.
        /// </summary>
        /// <param name="order"></param>
        public void SetElectronicOrder(OfficeSystemElectronicOrder order)
        {
            bool isChanged = DirtyCheck(order, this._electronicOrder);
            _electronicOrder = order;
            // The token always follows the order: a null order clears it, otherwise it is taken
            // from the order's token.
            if (order == null)
            {
                _electronicToken = null;
            }
            else
            {
                _electronicToken = (OfficeSystemToken)order.Token;
            }

            if (isChanged)
                this.SetDirty(true);
        }
        #endregion

        #region Base Method Implementations
        /// <summary>
        /// Base class Override of Base Property.
        /// Gets and sets the description of this object.
        /// Returns a read only string.
        /// </summary> 
        public override string Description { get { return OfficeSystemTypeDescription.Order; } }

        /// <summary>
        /// Base Class implementation of the base method.
        /// compare this object's dirty flag and the inner order items' dirty flag.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                    return true;

                if (InnerOrderItems == null)
                    return false;

                return InnerOrderItems.IsDirty;
            }
        }

        /// <summary>
        /// Base Class implementation of the base property.
        /// BeginEventTransaction pairs with EndEventTransaction.
        /// Gets and sets the custom description for this object.
        /// Permanently changes any item's custom description within this order.
        /// </summary>
        public override string CustomDescription
        {
            get
            {
                return base.CustomDescription;
            }
            set
            {
                this.BeginEventTransaction();
                try
                {
                    // NOTE: Do this so we don't run into infinite loop
                    base.CustomDescription = value;

                    if (InnerOrderItems != null)
                    {
                        // Each item gets the same description, and the transaction raises their
                        // dirty changes as one event.
                        foreach (OfficeSystemBaseItem baseItem in InnerOrderItems)
                        {
                            OfficeSystemItem item = baseItem as OfficeSystemItem;
                            if (item != null)
                                item.CustomDescription = value;
                        }
                    }
                }
                finally
                {
                    this.EndEventTransaction(true);
                }
            }
        }

        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// Base class implementation of field actiongroup.
        /// Permanently changes the actiongroup of any items within this order.
        /// </summary>
        public override DateTime ActionGroup
        {
            get
            {
                return base.ActionGroup;
            }
            set
            {
                this.BeginEventTransaction();
                try
                {
                    // NOTE: Do this so we don't run into infinite loop
                    base.ActionGroup = value;

                    if (InnerOrderItems != null)
                    {
                        // Every item shares the order's action group, which keeps associated items
                        // grouped together.
                        foreach (OfficeSystemBaseItem baseItem in InnerOrderItems)
                        {
                            OfficeSystemItem item = baseItem as OfficeSystemItem;
                            if (item != null)
                                item.ActionGroup = value;
                        }
                    }
                }
                finally
                {
                    this.EndEventTransaction(true);
                }
            }
        }

        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// Base class implementation of base method.
        /// Sets each of the order items to new.
        /// Set this object's electronic order to null.
        /// </summary>
        public override void SetToNew()
        {
            this.BeginEventTransaction();
            try
            {
                if (this.NeedsFetch)
                    this.Fetch();

                // Items are made new before the order, so a save creates new copies of the items
                // as well.
                foreach (IOfficeSystemItem item in this.OrderItems)
                {
                    item.SetToNew();
                }

                base.SetToNew();
                // A new order keeps no link to the electronic copy sent for the old one.
                SetElectronicOrder(null);
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }

        /// <summary>
        /// Base class implementation of base method.
        /// sets this object tnew.
        /// Sets this object's electronic order to null if this object is not new.
        /// </summary>
        /// <param name="isNew"></param>
        public override void SetNew(bool isNew)
        {
            base.SetNew(isNew);
            // An electronic copy that was already saved belongs to the old order, so it is
            // dropped; an unsaved new copy is kept.
            if (isNew && ElectronicOrder != null && !ElectronicOrder.IsNew )
            {
                SetElectronicOrder(null);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Calls set order items to read/write.
        /// adds selection to order items.
        /// order items set back to read only.
        /// </summary>
        /// <param name="selection"></param>
        public void AddOrderItem(IOfficeSystemSelection selection)
        {
            // A null selection is ignored instead of throwing.
            if (selection == null)
                return;

            InnerOrderItems.SetReadOnly(false);
            InnerOrderItems.Add(selection);
            InnerOrderItems.SetReadOnly(true);

            // Parent is set after the add; the selection's parent setter may mark it dirty.
            selection.Parent = this;
        }
        #endregion

        #region DirtyChanged Event
        /// <summary>
        /// Calls the OnDirtyChanged method with the source and args.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        private void DirtyChangedHandler(object source, DirtyChangedEventArgs args)
        {
            this.OnDirtyChanged(source, args);
        }
        #endregion

        #region Virtual Method Implementations
        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// Checks to see if each item in order items needs fetching, then calls the fetch method.
        /// Calls each item presave method and sets the item's parent to this item.
        /// Calls the inherited method.
        /// </summary>
        public override void PreSave()
        {
            this.BeginEventTransaction();
            try
            {
                if (InnerOrderItems != null)
                {
                    foreach (OfficeSystemBaseItem baseItem in InnerOrderItems)
                    {
                        OfficeSystemItem item = baseItem as OfficeSystemItem;
                        if (item == null)
                            continue;

                        // Each item is loaded and prepared before the order, and then linked back
                        // to this order as its parent.
                        if (item.NeedsFetch)
                            item.Fetch();

                        item.PreSave();
                        item.Parent = this;
                    }
                }

                base.PreSave();
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }

        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// Calls the inherited save method.
        /// Calls each Item's save method in order modes.
        /// </summary>
        public override void Save()
        {
            this.BeginEventTransaction();
            try
            {
                // The order is saved before its items, so items are stored after the parent they
                // point to.
                base.Save();

                if (InnerOrderItems != null)
                {
                    foreach (OfficeSystemBaseItem baseItem in InnerOrderItems)
                    {
                        OfficeSystemItem item = baseItem as OfficeSystemItem;
                        if (item != null)
                            item.Save();
                    }
                }
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }
        #endregion

        #region IOfficeSystemoOrder Method Implementatoins
        /// <summary>
        /// Identifies if the office system has electronic ordering enabled from the instance root.
        /// Fetches if the object needs fetching.
        /// sets this object's electronic order to a new electronic order with the current object and marked dirty.
        /// Returns this object's electronora order.
        /// </summary>
        /// <returns></returns>
        public IOfficeSystemElectronicOrder CreateElectronicOrder()
        {
            if (OfficeSystemRoot.Instance.ElectronicOrderingEnabled == false)
                return null;

            if (NeedsFetch)
                this.Fetch();

            // Any previous electronic order is replaced; SetDirty makes sure the order is dirty
            // even when the new one compares equal.
            SetElectronicOrder(OfficeSystemElectronicOrder.Create(this));
            this.SetDirty(true);
            return this.ElectronicOrder;
        }
        #endregion

        #region WriteXml
        public override void WriteXml(XmlWriter writer)
        {
            // The base writes nothing, so this element's content begins with the header.
            base.WriteXml(writer);

            XmlSerializer headerSerializer = new XmlSerializer(typeof(OrderHeader));
            writer.WriteStartElement(HEADER);
            headerSerializer.Serialize(writer, this.Header);
            writer.WriteEndElement();

            // MinValue means never printed, and then no element is written; reading leaves
            // LastPrinted at MinValue.
            if (LastPrinted != DateTime.MinValue)
            {
                writer.WriteStartElement(LAST_PRINTED);
                // The same pattern is used when reading, so the value round-trips in the sortable
                // form.
                writer.WriteAttributeString(VALUE, XmlConvert.ToString(LastPrinted, CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern));
                writer.WriteEndElement();
            }

            #region OrderItems
            if (OrderItems != null)
            {
                foreach (OfficeSystemBaseItem baseItem in OrderItems)
                {
                    OfficeSystemItem item = baseItem as OfficeSystemItem;
                    // Only tokens of items that are not deleted are written; the items are rebuilt
                    // from those tokens when read.
                    if (item != null && item.IsDeleted == false)
                    {
                        OfficeSystemToken token = (OfficeSystemToken)item.Token;

                        writer.WriteStartElement(ORDER_ITEM);
                        XmlTextSerializer.Serialize(token, writer);
                        writer.WriteEndElement();
                    }
                }
            }
            #endregion

            if (ElectronicToken != null)
            {
                writer.WriteStartElement(ELECTRONIC_TOKEN);
                XmlTextSerializer.Serialize((OfficeSystemToken)ElectronicToken, writer);
                writer.WriteEndElement();
            }
        }
        #endregion

        #region ReadXmlElement
        public override bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == HEADER)
            {
                // Steps past the Header element so the serializer starts on the serialized
                // OrderHeader inside it.
                reader.Read();
                XmlSerializer headerSerializer = new XmlSerializer(typeof(OrderHeader));
                this.SetHeader((OrderHeader)headerSerializer.Deserialize(reader));

                return true;
            }
            if (reader.Name == LAST_PRINTED)
            {

                // Assigning through LastPrinted marks the order dirty when the value differs from
                // the current one.
                reader.MoveToAttribute(VALUE);
                LastPrinted = XmlConvert.ToDateTime(reader.Value, CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern);

                return true;
            }
            if (reader.Name == ORDER_ITEM)
            {
                reader.Read();
                OfficeSystemToken token = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);
                // An item whose token yields no item is skipped without an error; a loaded item is
                // marked clean because it matches storage.
                OfficeSystemSelection order = (OfficeSystemSelection)OfficeSystemRoot.Instance.CreateItem(token);
                if (order != null)
                {
                    this.AddOrderItem(order);
                    order.SetDirty(false);
                }

                return true;
            }
            if (reader.Name == ELECTRONIC_TOKEN)
            {
                reader.Read();
                _electronicToken = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);

                return true;
            }

            return base.ReadXmlElement(reader);
        }
        #endregion
    }
}
