/*
 * Common state for office-system items: a per-process instance number, create and last-modified
 * dates, a needs-fetch flag, a description capped in length when it is read, and an owning parent.
 * Initialize resets this state (dates to now, needs-fetch true, empty description, no parent).
 * Derived classes call it from their own Initialize before clearing their own fields. Fetch here
 * only clears the needs-fetch flag; derived classes extend it.
 */
using System;
using System.ComponentModel;
using System.Data;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract class OfficeSystemBaseItem : OfficeSystemCommon, IOfficeSystemBaseItem
    {
        const string DESC_VALUE = "Description";
        const string DESC_LENGTH_ERROR = "The Description property cannot be more than {0} characters long.";

        DateTime _createDate;

        DateTime _lastModifiedDate;

        bool _needsFetch;

        string _description;

        OfficeSystemBaseItem _parent;

        int _instanceID;

        /// <summary>
        /// Shared by every subclass, so items of any type draw from one sequence: the first three
        /// items created in the process get 1, 2 and 3.
        /// </summary>
        static int _nextInstanceID = 1;

        public OfficeSystemBaseItem()
        {
            _instanceID = _nextInstanceID;
            _nextInstanceID++;
        }

        protected override void Initialize()
        {
            _createDate = DateTime.Now;
            _lastModifiedDate = DateTime.Now;
            _needsFetch = true;
            _description = String.Empty;
            _parent = null;
        }

        [Category("Identity"),
         Description("A unique integer that is assigned to this object instance.")]
        public int InstanceID => _instanceID;

        [ReadOnly(true),
         Category("Relationships"),
         Description("The object which owns the current object.")]
        public virtual IOfficeSystemBaseItem Parent
        {
            get => _parent;
            // The cast accepts null but throws InvalidCastException for an IOfficeSystemBaseItem
            // that does not derive from OfficeSystemBaseItem.
            set => _parent = (OfficeSystemBaseItem)value;
        }

        [Browsable(false)]
        internal virtual OfficeSystemBaseItem InnerParent => _parent;

        [Category("Data"),
         Description("The date and time when this action was first created.")]
        public virtual DateTime CreateDate => _createDate;

        [Category("Data"),
         Description("The date and time when this action was last modified.")]
        public DateTime LastModifiedDate => _lastModifiedDate.Year < 1900 ? CreateDate : _lastModifiedDate;

        [ReadOnly(true),
         Category("Flags"),
         Description("A flag indicating whether this action needs fetching or not.")]
        public bool NeedsFetch => _needsFetch;

        [ReadOnly(true),
         Category("Identity"),
         
         Description("The label used to describe this action.")]
        public virtual string Description
        {
            get
            {
                // The stored text keeps its full length and is cut only on read. The limit is
                // taken from the root on every call; with a limit of 50, a 60-character value
                // returns its first 50 characters.
                string desciption = _description;
                var currentRoot = OfficeSystemRoot.Instance;
                int descLengthLimit = currentRoot.ItemDescriptionMaxLength;
                if (desciption.Length > descLengthLimit)
                    desciption = desciption.Substring(0, descLengthLimit);

                return desciption;
            }

            set
            {
                // A derived class that returns true from DescriptionReadOnly makes every
                // assignment throw ReadOnlyException, leaving the stored text unchanged.
                if (DescriptionReadOnly)
                    throw new ReadOnlyException();

                _description = value;
            }
        }

        [Category("Flags"),
         Description("A flag indicating whether the Description property is read only or not.")]
        public virtual bool DescriptionReadOnly => false;

        [Category("Identity"),
         Description("A type which describes which type of action this is.")]
        public abstract OfficeSystemType SpecificType { get; }

        public virtual void SetCreateDate(DateTime createDate)
        {
            _createDate = createDate;
        }

        public virtual void SetLastModifiedDate(DateTime lastModifiedDate)
        {
            _lastModifiedDate = lastModifiedDate;
        }

        public virtual void SetNeedsFetch(bool needsFetch)
        {
            _needsFetch = needsFetch;
        }

        public virtual void Fetch()
        {
            _needsFetch = false;
        }

        /// <summary>
        /// No-op by default; derived classes can adjust a retrieved date in place through the ref
        /// parameter.
        /// </summary>
        protected virtual void FixDateTime(ref DateTime retrievedDateTime)
        {
        }

        public override string ToString()
        {
            // Returns the length-capped Description, not the stored text.
            return Description;
        }
    }
}
