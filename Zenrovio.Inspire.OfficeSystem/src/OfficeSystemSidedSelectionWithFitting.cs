/*
 * Sided selection that can own a fitting and a serial number. It keeps the fitting linked to this
 * selection and to the opposite side's fitting. Setting Fitting or the sibling rewires both
 * directions of the links, unlinks the object being replaced, and then marks the selection dirty.
 * Custom description, action group, new-state, pre-save and save operations are passed on to the
 * fitting, the last three inside an event transaction. WriteXml stores the fitting by its token
 * and the serial number as an attribute, and ReadXmlElement reverses this by recreating the
 * fitting from the token through the root.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract class OfficeSystemSidedSelectionWithFitting : OfficeSystemSidedSelection, IOfficeSystemSelectionWithFitting
    {
        private const String FITTING = "Fitting";
        private const String SERIAL_NUMBER = "SerialNumber";
        private const String VALUE = "Value";

        IOfficeSystemFitting _fitting;

        String _serialNumber;

        protected OfficeSystemSidedSelectionWithFitting(OfficeSystemInfo info) : base(info)
        {
        }

        protected override void Initialize()
        {
            // The reset runs inside an event transaction that is ended with false, whereas
            // SetToNew, PreSave and Save end theirs with true.
            BeginEventTransaction();

            base.Initialize();

            _fitting = null;
            _serialNumber = String.Empty;
            EndEventTransaction(false);
        }

        /// <summary>
        /// Dirty when either the selection or its fitting is dirty; with no fitting, only the
        /// selection's own state counts.
        /// </summary>
        public override bool IsDirty => base.IsDirty || (Fitting?.IsDirty ?? false);

        [ReadOnly(true),
        Category("Relationships"),
        Description("A Fitting object representing a fitting solution for this product.")]
        public IOfficeSystemFitting Fitting
        {
            get => _fitting;

            set
            {
                var oldFitting = _fitting;
                // When DirtyCheck reports no change, the setter returns before touching any link
                // or the dirty flag.
                bool dirty = OfficeSystemItem.DirtyCheck(_fitting, value);
                if (!dirty)
                    return;

                if (value == null)
                {
                    _fitting = null;
                }
                else
                {
                    _fitting = value;
                    _fitting.ReferencedSelection = this;
                    // Fitting side was not set.
                    if (_fitting.Side == OfficeSystemSide.Unknown)
                        _fitting.Side = Side;
                    // Fittings are cross-linked only when the sibling also has one; otherwise the
                    // new fitting's Sibling is left untouched.
                    if (Sibling is OfficeSystemSidedSelectionWithFitting sibling && sibling.Fitting != null)
                    {
                        _fitting.Sibling = sibling.Fitting;
                        sibling.Fitting.Sibling = _fitting;
                    }
                }

                // The replaced fitting is detached after the new one is wired, so it no longer
                // points at this selection or at a sibling fitting.
                if (oldFitting != null)
                {
                    oldFitting.Sibling = null;
                    oldFitting.ReferencedSelection = null;
                }

                SetDirty(true);
            }
        }

        [Browsable(false)]
        internal IOfficeSystemFitting InnerFitting => _fitting;

        public override String CustomDescription
        {
            get => base.CustomDescription;

            set
            {
                base.CustomDescription = value;
                if (InnerFitting != null)
                {
                    InnerFitting.CustomDescription = value;
                }
            }
        }

        public override DateTime ActionGroup
        {
            get => base.ActionGroup;

            set
            {
                base.ActionGroup = value;
                if (InnerFitting != null)
                {
                    InnerFitting.ActionGroup = value;
                }
            }
        }


        [ReadOnly(true),
        Category("Data"),
        Description("The serial number of the hearing aid")]
        public String SerialNumber
        {
            get => _serialNumber;
            set
            {
                // The value is stored even when DirtyCheck reports no change, but the dirty flag
                // is raised only on a change.
                bool dirty = OfficeSystemItem.DirtyCheck(_serialNumber, value);
                _serialNumber = value;

                if (dirty)
                    SetDirty(true);
            }
        }

        protected override void SetSibling(IOfficeSystemSidedSelection newSibling)
        {
            // With no Info there is nowhere to store the sibling, so the call only logs and
            // returns, changing nothing.
            if (Info == null)
            {
                BasicLogManager.GetLogger("").Error("159202: Info was null");
                return;
            }

            // The previous sibling is captured before Info.Sibling is overwritten, because it is
            // needed at the end to drop its back link.
            var oldSibling = (OfficeSystemSidedSelectionWithFitting)Info.Sibling;

            bool dirty = OfficeSystemItem.DirtyCheck(Info.Sibling, newSibling);
            if (!dirty)
                return;

            if (newSibling == null)
            {
                Info.Sibling = null;

                if (Fitting != null)
                    Fitting.Sibling = null;
            }
            else
            {
                Info.Sibling = (OfficeSystemSidedSelectionWithFitting)newSibling;
                // The back link is set only when the new sibling does not already point here, so
                // two selections linking to each other settle instead of reassigning endlessly.
                if (Info.Sibling != null && ((OfficeSystemSidedSelectionWithFitting)Info.Sibling).Sibling != this)
                {
                    ((OfficeSystemSidedSelectionWithFitting)Info.Sibling).Sibling = this;
                }
                else
                {
                    if (Info.Sibling == null)
                    {
                        BasicLogManager.GetLogger("").Error("159202: Info.Sibling was null");
                    }
                }
                // The two fittings are linked to each other only when both sides have one.
                if (Fitting != null && ((OfficeSystemSidedSelectionWithFitting)Info.Sibling)?.Fitting != null)
                {
                    Fitting.Sibling = ((OfficeSystemSidedSelectionWithFitting)Info.Sibling).Fitting;
                    if (((OfficeSystemSidedSelectionWithFitting)Info.Sibling)?.Fitting != null)
                    {
                        ((OfficeSystemSidedSelectionWithFitting)Info.Sibling).Fitting.Sibling = Fitting;
                    }
                    else
                    {
                        BasicLogManager.GetLogger("").Error("159202: Info.Sibling.Fitting was null");
                    }
                }
            }

            // The old sibling is released only if it still points back to this selection, so a
            // sibling already relinked elsewhere is not disturbed.
            if (oldSibling != null && oldSibling.Sibling == this)
            {
                oldSibling.Sibling = null;
                if(oldSibling.Fitting != null)
                    oldSibling.Fitting.Sibling = null;
            }

            SetDirty(true);
        }

        public override void SetToNew()
        {
            BeginEventTransaction();
            try
            {
                // The selection is fetched first, if needed, so that InnerFitting reflects loaded
                // data. The fitting is then reset before the selection itself.
                if (NeedsFetch)
                    Fetch();
                if (InnerFitting != null)
                    InnerFitting.SetToNew();
                base.SetToNew();
            }
            finally
            { EndEventTransaction(true); }
        }

        public override void PreSave()
        {
            BeginEventTransaction();
            try
            {
                if ((InnerFitting != null)
                     && (InnerFitting is OfficeSystemFitting))
                {
                    // Make sure the system knows the fitting exists before we try to save
                    ((OfficeSystemFitting)InnerFitting).PreSave();
                    // The parent is assigned only after the fitting's own PreSave has run.
                    InnerFitting.Parent = this;
                }
                base.PreSave();
            }
            finally
            { EndEventTransaction(true); }
        }

        public override void Save()
        {
            BeginEventTransaction();
            try
            {
                // The selection is saved before its fitting, the reverse of the PreSave order.
                base.Save();
                if (InnerFitting != null)
                    Fitting.Save();
            }
            finally
            { EndEventTransaction(true); }
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // A deleted fitting is left out, so the selection reloads without it.
            if (Fitting != null && !Fitting.IsDeleted)
            {
                var token = (OfficeSystemToken)Fitting.Token;
                writer.WriteStartElement(FITTING);
                XmlTextSerializer.Serialize(token, writer);
                writer.WriteEndElement();
            }

            // Only null is skipped, so the empty string set by Initialize still produces a
            // SerialNumber element with an empty Value.
            if (_serialNumber != null)
            {
                writer.WriteStartElement(SERIAL_NUMBER);
                writer.WriteAttributeString(VALUE, _serialNumber);
                writer.WriteEndElement();
            }
        }

        public override bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == FITTING)
            {
                // Moves past the Fitting start tag so the serializer begins at the token content.
                // Returning true marks the element as handled; unknown elements fall through to
                // the base class.
                reader.Read();
                var token = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);
                // Assigns the field directly, bypassing the Fitting setter, so no side, sibling
                // link, referenced selection or dirty flag is set here.
                _fitting = (OfficeSystemFitting)OfficeSystemRoot.Instance.CreateItem(token);
                return true;
            }

            if (reader.Name == SERIAL_NUMBER)
            {
                reader.MoveToAttribute(VALUE);
                _serialNumber = reader.Value;
                return true;
            }

            return base.ReadXmlElement(reader);
        }
    }
}
