using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// OfficeSystemItem: 
    /// This class represents an item for the office system.
    /// (Holds the item info, description, changed(dirty) flag, etc.) 
    /// </summary>
    public abstract class OfficeSystemItem : OfficeSystemBaseItem, IOfficeSystemItem, IXmlTextSerializable
    {
        #region Constants
        private const string ASSEMBLY = "Assembly";
        private const string ARGS = "args";
        private const string TOKEN = "info";
        private const string XML_ERROR = "The object cannot be deserialized from the XML provided.";
        private const string VALUE = "value";

        #endregion

        #region Vairables
        private OfficeSystemInfo _info = null;

        private DateTime _actionGroup = DateTime.MinValue;
        private string _userInitials = String.Empty;

        private int _eventTransactionCount = 0;
        private bool _isNew = false;
        private bool _isDirty = false;
        private bool _isDeleted = false;

        private DirtyChangedEventArgs _dirtyEventArgs = null;

        [WeakEvent("_DirtyChanged")]
        public event DirtyChangedEventHandler DirtyChanged
        {
            add { WeakMulticastDelegate<DirtyChangedEventHandler>.Add(ref _DirtyChanged, value);    }
            remove { WeakMulticastDelegate<DirtyChangedEventHandler>.Remove(ref _DirtyChanged, value); }
        }
        private WeakMulticastDelegate<DirtyChangedEventHandler> _DirtyChanged = null;
        #endregion

        #region Basic Item Methods
        protected OfficeSystemItem(OfficeSystemInfo info)
        {
            // The item cannot exist without an info object: Token, Description, CustomDescription
            // and SpecificType all read through it.
            if (info == null)
                throw new ArgumentNullException(TOKEN);

            _info = info;
        }

        /// <summary>
        /// Base class override of base method
        /// Initializes the object.
        /// NOTE: Flags are reset here.
        /// </summary>
        protected override void Initialize()
        {
            // The base class runs first, then the flags below are reset; a derived Initialize must
            // call this before relying on the reset values.
            base.Initialize();

            _isDeleted = false;
            _dirtyEventArgs = null;
            _actionGroup = DateTime.MinValue;
            _userInitials = String.Empty;

            // SetInfo reapplies the new, dirty and needs-fetch flags from the info object, so
            // re-initializing keeps the state the info carries.
            if (_info == null)
                return;

            SetInfo(_info);
        }
        #endregion

        #region Properties
        /// <summary>
        /// internal or private property
        /// Not browsable.
        /// </summary>
        [Browsable(false)]
        public OfficeSystemInfo Info { get { return _info; } }

        /// <summary>
        /// Gets and sets this item's Token
        /// </summary>
        [Category("Identity")]
        [Description("A unique Token that is used as a key for action identity.")]
        public IOfficeSystemToken Token { get { return _info.Token; } }

        /// <summary>
        /// Gets and sets a flag indicating this item is not new or new.
        /// </summary>
        [Category("Flags")]
        [Description("A flag indicating whether the action is new or not.")]
        public bool IsNew { get { return _isNew; } }

        /// <summary>
        /// Gets and sets a flag indicating this item is not deleted or deleted.
        /// </summary>
        [Category("Flags")]
        [Description("A flag indicating whether the action is deleted or not.")]
        public bool IsDeleted { get { return _isDeleted; } }

        /// <summary>
        /// Gets and sets a flag indicating this item is unchanged or dirty.
        /// </summary>
        [Category("Flags")]
        [Description("A flag indicating whether the action has been changed since it was last saved or not.")]
        public virtual bool IsDirty { get { return _isDirty; } }

        /// <summary>
        /// Gets and sets a flag indicating this item is not in an event transaction or is in an event transaction.
        /// </summary>
        [Category("Flags")]
        [Description("A flag indicating whether the action is currently in an event transaction or not.")]
        public bool IsInEventTransaction { get { return _eventTransactionCount > 0; } }

        /// <summary>
        /// Gets and sets an item's custom description.
        /// </summary>
        [ReadOnly(true)]
        [Category("Identity")]
        [Description("The customized part of the Description string.")]
        public virtual string CustomDescription
        {
            get
            {
                if (IsDeleted)
                    return "[Deleted]";
                
                return this.Info.CustomDescription;
            }
            set
            {
                // The comparison is taken before Fetch, so a fetch that overwrites the description
                // does not hide a real change by the caller.
                bool isChanged = DirtyCheck(Info.CustomDescription, value);

                // Fetch calls Initialize and reloads the data, so the new value is stored only
                // afterwards; the other way round the fetch would overwrite it.
                if (NeedsFetch)
                    Fetch();

                Info.CustomDescription = value;

                if (isChanged)
                    SetDirty(true);
            }
        }

        /// <summary>
        /// Gets and sets an date time instance which represents an item's action group.
        /// </summary>
        [Category("Identity")]
        [Description("The action group (associated items will have the same action group.")]
        public virtual DateTime ActionGroup
        {
            get { return _actionGroup; }
            set
            {
                // Same order as CustomDescription: compare, fetch, then assign, so the fetched
                // value cannot replace the one being set.
                bool isChanged = DirtyCheck(_actionGroup, value);

                if (NeedsFetch)
                    Fetch();

                _actionGroup = value;

                if (isChanged)
                    SetDirty(true);
            }
        }

        /// <summary>
        /// Gets an item custom description and the description from Info class.
        /// </summary>
        [Category("Identity")]
        [Description("The full description of the action.")]
        public virtual string FullDescription
        {
            get 
            {
                // Example: Description "Order", separator " - " and CustomDescription "Left" give
                // "Order - Left"; a null custom part adds nothing after the separator.
                StringBuilder sb = new StringBuilder(Description);
                sb.Append(OfficeSystemManager.CurrentRoot.DescriptionSeparator);
				sb.Append(CustomDescription ?? string.Empty);
				return sb.ToString(); 
            }
        }

        /// <summary>
        /// Gets and sets an item's user inital.
        /// </summary>
        [Category("Data")]
        [Description("The initials of the user who created the action.")]
        public string UserInitials { get { return _userInitials; } }

        /// <summary>
        /// Gets and sets the boolean field which determines from the library whether this item is updatable.
        /// </summary>
        [Category("Flags")]
        [Description("A flag indicating whether the action is updateable or not.")]
        public virtual bool IsUpdatable { get { return OfficeSystemLibrary.Instance.IsUpdatable(this); } }
        #endregion

        #region Base Class Method Implementations
        /// <summary>
        /// Base class override of base property.
        /// Gets and sets the specific type of this object.
        /// </summary>
        public override OfficeSystemType SpecificType { get { return Info.SpecificType; } }

        /// <summary>
        /// Base class override of base property
        /// This item's description is read only.
        /// NOTE: This property overrides the description attribute.
        /// </summary>
        public override bool DescriptionReadOnly { get { return true; } }

        /// <summary>
        /// Can be null unless this is a new item
        /// Parent is saved in the info class.
        /// Gets the parent for this object.
        /// Sets the information for this item.
        /// Sets the dirty flag accordingly.
        /// </summary>
        public override IOfficeSystemBaseItem Parent
        {
            get { return Info.Parent; }
            set
            {
                // Setting Parent to null counts as a change when a parent was set, and the reverse
                // as well, because DirtyCheck treats a single null as different.
                OfficeSystemItem dummy = value as OfficeSystemItem;
                bool isChanged = DirtyCheck(Parent, value);

                // The cast throws InvalidCastException when the value is an IOfficeSystemBaseItem
                // that is not an OfficeSystemBaseItem.
                Info.Parent = (OfficeSystemBaseItem)value;

                if (isChanged)
                    this.SetDirty(true);
            }
        }
        /// <summary>
        /// protected base class override of base property
        /// Internal or private means only this class can access it.
        /// gets the parent from the info class.
        /// private member cannot be seen in and out of derived classes.
        /// however they are part of the derived class!
        /// </summary>
        internal override OfficeSystemBaseItem InnerParent { get { return Info.Parent; } }

        /// <summary>
        /// Base class override of base property
        /// Gets and sets the description of this item.
        /// NOTE: This overrides the description attribute.
        /// </summary>
        public override string Description
        {
            get
            {
                string description = this.Info.Description;

                OfficeSystemRoot instance = OfficeSystemRoot.Instance;
                int maxLength = instance.ItemDescriptionMaxLength;

                // Example: a 60-character info description with a maximum of 40 returns only the
                // first 40 characters; the stored text is not shortened.
                if (description.Length > maxLength)
                    description = description.Substring(0, maxLength);

                return description;
            }
            set
            {
                // This class always reports DescriptionReadOnly as true, so the setter always
                // throws unless a subclass overrides that property.
                if (this.DescriptionReadOnly)
                    throw new ReadOnlyException();

                this.Info.Description = value;
            }
        }

        /// <summary>
        /// Does not have a SetCreateDate method.
        /// Gets and sets the create date from the token info.
        /// </summary>
        public override DateTime CreateDate { get { return Token.CreateDate; } }

        /// <summary>
        /// Base Class Override of base Method
        /// Sets the information for this item.
        /// Sets the dirty flag if the inspire(office system ) info object changed
        /// a BeginEventTransaction has to be paired with an EndEventTransaction.
        /// </summary>
        /// <param name="info"></param>
        public virtual void SetInfo(OfficeSystemInfo info)
        {
            // Comparison uses Equals on the info objects, taken before _info is replaced, so a
            // different info marks the item dirty after the transaction.
            bool isChanged = DirtyCheck(Info, info);

            // The flag changes below are batched; EndEventTransaction(false) then drops the
            // collected DirtyChanged event instead of raising it.
            this.BeginEventTransaction();
            try
            {
                _info = info;

                // A new info makes the item new and dirty with nothing to fetch; an existing info
                // makes it clean and needing a fetch from the library.
                if (_info.IsNew)
                {
                    this.SetNew(true);
                    this.SetDirty(true);
                    base.SetNeedsFetch(false);
                }
                else
                {
                    this.SetNew(false);
                    this.SetDirty(false);
                    base.SetNeedsFetch(true);
                }
            }
            finally
            {
                this.EndEventTransaction(false);
            }

            // NOTE: Set dirty flag after EndEventTransaction() so it doesn't throw OfficeSystemBaseItem's DirtyChanged event
            if (isChanged)
                this.SetDirty(true);
        }

        /// <summary>
        /// public
        /// </summary>
        public void SetNew()
        {
            this.SetNew(true);
        }

        /// <summary>
        /// Base class override of base Method
        /// Sets the new flag
        /// Sets the dirty flag only if the object changed.
        /// </summary>
        /// <param name="isNew"></param>
        public virtual void SetNew(bool isNew)
        {
            this.BeginEventTransaction();
            try
            {
                // The arguments are reversed compared with other calls; DirtyCheck is symmetric,
                // so the result is the same.
                bool isChanged = DirtyCheck(isNew, this._isNew);

                _isNew = isNew;

                if (isChanged)
                    this.SetDirty(true);

                // Only a true value is passed on to the info object; setting false leaves Info's
                // own new state unchanged.
                if (isNew)
                    Info.SetNew();
            }
            finally
            {
                // Any dirty change made inside is raised once here, unless an outer transaction is
                // still open.
                this.EndEventTransaction(true);
            }
        }

        /// <summary>
        /// Sets the deleted flag.
        /// Sets the dirty flag if the item has changed.
        /// </summary>
        public void SetDeleted()
        {
            // Deleting an already deleted item does not mark it dirty again. There is no way to
            // clear the deleted flag except Initialize.
            bool isChanged = DirtyCheck(true, this._isDeleted);

            this._isDeleted = true;

            if (isChanged)
                this.SetDirty(true);
        }

        /// <summary>
        /// Sets the action group.
        /// </summary>
        /// <param name="actionGroup"></param>
        public void SetActionGroup(DateTime actionGroup)
        {
            // Unlike the ActionGroup setter, this neither fetches nor marks the item dirty, so it
            // suits loading stored values.
            _actionGroup = actionGroup;
        }

        /// <summary>
        /// Sets the user initials for the item.
        /// </summary>
        /// <param name="userInitials"></param>
        public void SetUserInitials(string userInitials)
        {
            // Never marks the item dirty; Initialize resets the initials to empty.
            _userInitials = userInitials;
        }

        /// <summary>
        /// Sets this item dirty.
        /// Call overloaded base method.
        /// </summary>
        public void SetDirty()
        {
            SetDirty(true);
        }

        /// <summary>
        /// Sets the dirty flag for this item.
        /// </summary>
        /// <param name="isDirty"></param>
        public void SetDirty(bool isDirty)
        {
            // The event is raised only on a real change; inside a transaction OnDirtyChanged just
            // stores the args.
            if (isDirty != _isDirty)
            {
                _isDirty = isDirty;
                this.OnDirtyChanged(this, new DirtyChangedEventArgs(isDirty));
            }
        }

        /// <summary>
        /// Base class override of base method.
        /// Sets the create date for the info class.
        /// Only gets dirty if the passed in object has changed.
        /// </summary>
        /// <param name="createDate"></param>
        public override void SetCreateDate(DateTime createDate)
        {
            bool isChanged = DirtyCheck(CreateDate, createDate);

            Info.CreateDate = createDate;

            if (isChanged)
                SetDirty(true);
        }

        /// <summary>
        /// Base class overriden method.
        /// Sets the public flag needsFetch.
        /// Sets the _isDirty flag accordingly.
        /// </summary>
        /// <param name="needsFetch"></param>
        public override void SetNeedsFetch(bool needsFetch)
        {
            // Changing NeedsFetch itself counts as a data change and marks the item dirty.
            bool isChanged = DirtyCheck(this.NeedsFetch, needsFetch);

            base.SetNeedsFetch(needsFetch);

            if (isChanged)
                SetDirty(true);
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// protected
        /// Static method available to derived classes.
        /// Method to determine if two objects are different.
        /// NOTE static methods cannot use virtual keyword
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        protected static bool DirtyCheck(object obj1, object obj2)
        {
            // Two nulls are equal; one null and one value differ; otherwise obj1.Equals decides,
            // so value types compare by value once boxed.
            if (obj1 == null)
            {
                if (obj2 == null)
                    return false;
              
                    return true;
            }

            if (obj2 == null)
                return true;

            return !obj1.Equals(obj2);
        }
        #endregion

        #region Event Methods

        public virtual void BeginEventTransaction()
        {
            // Transactions nest: only the outermost EndEventTransaction can raise the stored
            // event.
            _eventTransactionCount++;
        }

        /// <summary>
        /// Never call OnDirtyChanged directly unless you're within an Event Transactioned or it's the final step of the transaction
        /// </summary>
        /// <param name="raiseEvent"></param> 
        public virtual void EndEventTransaction(bool raiseEvent)
        {
            // An unpaired call would drive the count negative; resetting it to zero below keeps
            // IsInEventTransaction correct after that.
            _eventTransactionCount--;

            if (_eventTransactionCount <= 0)
            {
                // Only the last stored args survive, so several dirty changes in one transaction
                // yield one event carrying the final state.
                DirtyChangedEventArgs args = _dirtyEventArgs;

                _eventTransactionCount = 0;

                if (args != null)
                {
                    // Stored args are cleared even when raiseEvent is false, so a suppressed event
                    // is discarded and not raised later.
                    _dirtyEventArgs = null;
                    if (raiseEvent)
                        this.OnDirtyChanged(this, args);
                }
            }
        }

        protected virtual void OnDirtyChanged(object source, DirtyChangedEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(ARGS);

            // While a transaction is open the event is postponed; a later call replaces earlier
            // stored args.
            if (this.IsInEventTransaction)
            {
                _dirtyEventArgs = args;
                return;
            }

            // Handlers are held weakly, so a subscriber that has been collected is not kept alive
            // by this item.
            if (_DirtyChanged != null)
                _DirtyChanged.Invoke(this, args);
        }
        #endregion

        #region Virtual Methods
        public virtual void SetToNew()
        {
            this.BeginEventTransaction();
            try
            {
                // Fetch first so the loaded data is kept and then saved as a new copy instead of
                // being wiped by a later fetch.
                if (this.NeedsFetch)
                    this.Fetch();

                this.SetNew(true);
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }

        public virtual void PreSave()
        {
            // Deleted items skip all preparation, including the library PreSave.
            if (this.IsDeleted)
                return;

            if (this.NeedsFetch)
                this.Fetch();

            // An existing item that the library refuses to update is turned into a new item, so
            // the save creates a copy instead of updating.
            if (this.IsNew == false
                && this.IsUpdatable == false)
            {
                this.SetNew();
            }

            if (this.IsNew)
            {
                // New items take the current local time as both create and last-modified date.
                this.SetCreateDate(DateTime.Now);
                this.SetLastModifiedDate(this.CreateDate);
            }

            OfficeSystemLibrary.Instance.PreSave(this);
        }

        /// <summary>
        /// BeginEventTransaction pairs with EndEventTransaction
        /// 
        /// Saves this object to the database if necessary.
        /// Calls the inherited object's method.
        /// Fetches if the item needs to be fetched.
        /// Logs any save.
        /// </summary>
        public virtual void Save()
        {
            this.BeginEventTransaction();
            try
            {
                // Deleted items are not fetched, since Fetch would reload them and their pending
                // deletion state would be lost.
                if (this.NeedsFetch && this.IsDeleted == false)
                    this.Fetch();

                IBasicLog log = BasicLogManager.GetLogger(GetType());
                log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Saving item - {0}, TokenID = {1}", this.FullDescription, Token.TokenID.ToString()));

                // NOTE: The library has to save the item's data so it has to be called
                //       before Info.Save()
                OfficeSystemLibrary.Instance.Save(this);

                // Info is saved after the library; Info.Save may rely on what the library just
                // wrote.
                Info.Save();

                this.SetNew(false);
                this.SetDirty(false);
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }

        /// <summary>
        /// Calls the setdeleted method.
        /// </summary>
        public virtual void Delete()
        {
            this.SetDeleted();
        }

        /// <summary>
        /// Base class overriden method
        /// Fetches the object from the database or cache.
        /// Sets the dirty flag to false.
        /// </summary>
        public override void Fetch()
        {
            // A deleted item with no pending changes has nothing to reload, so the fetch is
            // skipped.
            if (this.IsDeleted
                && this.IsDirty == false)
            {
                return;
            }

            this.BeginEventTransaction();
            try
            {
                // Initializes the item's data including NeedsFetch
                this.Initialize();

                // NOTE: This will set the item's data
                OfficeSystemLibrary.Instance.Fetch(this);

                // Data loaded by the library counts as saved state, so the item is marked clean.
                this.SetDirty(false);
                //After Initialize() set needsfetch back to false because we've just fetched it.
                base.Fetch();
            }
            finally
            {
                this.EndEventTransaction(true);
            }
        }
        #endregion

        #region Basic Overridden Methods

        /// <summary>
        /// Compares the Token values.
        /// Overriden from System.Object.
        /// Compares this to other objects.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Only items of exactly the same runtime type can be equal; a subclass with the same
            // token is not.
            if (!(this.GetType().Equals(obj.GetType())))
                return false;

            // Equality and hash code both use the token, so items stay consistent as keys in
            // hashed collections.
            return this.Token.Equals(((OfficeSystemItem)obj).Token);
        }

        /// <summary>
        /// Overriden from System.Object.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return this.Token.GetHashCode();
        }

        /// <summary>
        /// Base class overriden method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.FullDescription;
        }
        #endregion

        #region IXmlTextSerializable Implementations
        public virtual void ReadXml(XmlReader reader)
        {
            string readerName = reader.Name;
            // The element must carry an Assembly attribute; with the element name it must resolve
            // to this exact type or reading fails.
            if (reader.MoveToAttribute(ASSEMBLY) == false)
                throw new SerializationException(XML_ERROR);

            string assemblyName = reader.Value;

            if (this.GetType() != XmlTextSerializer.ResolveType(assemblyName, readerName))
                throw new SerializationException(XML_ERROR);

            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Reads forward to this element's own end tag and steps past it; child elements are
            // passed to ReadXmlElement one at a time.
            while (!reader.EOF)
            {

                reader.Read();
                if (reader.Name == readerName && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadXmlElement(reader);
                }

            }
            
        }

        public virtual void WriteXml(XmlWriter writer)
        {
        }

        /// <summary>
        /// Returns false to report that the element was not handled; overrides return true for
        /// elements they consume.
        /// </summary>
        public virtual bool ReadXmlElement(XmlReader reader)
        {
            return false;
        }
        #endregion
    }
}
