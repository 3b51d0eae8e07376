/*
 * Makes an earmold selection that keeps one earmold object and a flag, and registers each new
 * instance with the root before initialising it. Create(info) returns the item already registered
 * under the token's TokenID and only builds a new one when none is found. The property setters and
 * SetSibling call SetDirty only when DirtyCheck reports a change. WriteXml and ReadXmlElement
 * round-trip the earmold as an Earmold element and pass every other element to the base class.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// Sided selection holding an earmold object and an electronic-impression flag.
    /// </summary>
    class OfficeSystemEarmold : OfficeSystemSidedSelection, IOfficeSystemEarmold
    {

        IXmlTextSerializable _earmold;

        private bool _hasElectronicImpressions;
        const string EARMOLD = "Earmold";

        public OfficeSystemEarmold() : this(new OfficeSystemInfo(OfficeSystemType.Earmold))
        { }


        public OfficeSystemEarmold(OfficeSystemInfo info) : base(info)
        {
            // Registers with the root before Initialize runs.
            OfficeSystemRoot.Instance.RegisterItem(this);

            Initialize();
        }

        protected override void Initialize()
        {
            // The finally block ensures EndEventTransaction runs even if base.Initialize throws.
            BeginEventTransaction();
            try
            {
                base.Initialize();
                _earmold = null;
            }
            finally
            { EndEventTransaction(false); }
        }

        public static OfficeSystemEarmold Create()
        {
            return new OfficeSystemEarmold();
        }

        /// <summary>
        /// Returns the already registered item for the token's TokenID when there is one.
        /// </summary>
        public static OfficeSystemEarmold Create(OfficeSystemInfo info)
        {
            var root = OfficeSystemRoot.Instance;
            // A null result leaves the cast null and leads to a new item; an item of another type
            // under that ID throws InvalidCastException.
            var earmold = (OfficeSystemEarmold)root.FindExistingItem(info.Token.TokenID);

            if (earmold == null)
            {
                earmold = new OfficeSystemEarmold(info);
            }

            return earmold;
        }

        [ReadOnly(true),
        Category("Data"),
        Description("An audiology earmold object.")]
        public IXmlTextSerializable Earmold
        {
            get => _earmold;

            set
            {
                // The value is always stored, but SetDirty runs only when DirtyCheck reports a
                // change, so a repeated assignment leaves the dirty state as it was.
                bool dirty = OfficeSystemItem.DirtyCheck(_earmold, value);

                _earmold = value;

                if (dirty)
                    SetDirty(true);
            }
        }

        [ReadOnly(true)]
        public bool HasElectronicImpressions
        {
            get => _hasElectronicImpressions;
            set
            {
                bool dirty = OfficeSystemItem.DirtyCheck(_hasElectronicImpressions, value);

                _hasElectronicImpressions = value;

                if (dirty)
                    SetDirty(true);
            }
        }

        protected override void SetSibling(IOfficeSystemSidedSelection value)
        {
            // Previous sibling, unlinked below.
            var previousSibling = (OfficeSystemEarmold)Info.Sibling;

            // An unchanged sibling returns here before any link or dirty flag is touched.
            bool dirty = OfficeSystemItem.DirtyCheck(Info.Sibling, value);
            if (!dirty)
                return;

            // Both sides are linked, the old sibling is unlinked when it still points here, and the
            // items are marked dirty.
            Info.Sibling = value as OfficeSystemItem;

            // The previousSibling != value test stops re-assigning the current partner from
            // clearing the link it is about to keep.
            if (previousSibling != null && previousSibling != value && previousSibling.Info.Sibling == this)
            {
                previousSibling.Info.Sibling = null;
                previousSibling.SetDirty(true);
            }

            var sibling = value as OfficeSystemEarmold;
            // A sibling that is not an earmold is still stored in Info.Sibling, but it gets no
            // back-link and is not marked dirty.
            if (sibling != null)
            {
                sibling.Info.Sibling = this;
                sibling.SetDirty(true);
            }

            SetDirty(true);
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            if (_earmold != null)
            {
                // Nothing is written for a null earmold, so reading the XML back leaves _earmold
                // null from Initialize.
                writer.WriteStartElement(EARMOLD);
                XmlTextSerializer.Serialize(_earmold, writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Elements with another name go to the base reader.
        /// </summary>
        public override Boolean ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == EARMOLD)
            {
                // Moves past the Earmold start tag so the deserializer starts at the content; the
                // field is set directly, so the item is not marked dirty.
                reader.Read();
                _earmold = XmlTextSerializer.Deserialize(reader);
                return true;
            }

            return base.ReadXmlElement(reader);
        }
    }
}
