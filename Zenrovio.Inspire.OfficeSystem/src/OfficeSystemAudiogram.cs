/*
 * Base audiogram item that holds audiogram XML and raises a weakly held change event. The
 * constructor looks once for an override file in the user's Personal folder; if that file loads,
 * AudiogramXml returns it in place of whatever SetAudiogramXml stored. Initialize and
 * ResetAudiogram clear the stored XML and set the dates to DateTime.MinValue. Initialize also
 * makes the current client of the current root the parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract class OfficeSystemAudiogram : OfficeSystemBaseItem, IOfficeSystemAudiogram
    {
        /// <summary>
        /// OfficeSystemClient's OverriddenClient reads a file of the same name, so one file can
        /// override both the client's attributes and the audiogram XML.
        /// </summary>
        private const string _overriddenAudiogramFileName = "InspireClientOverride.xml";

        private XmlDocument _audiogramXml;

        private XmlDocument _overriddenAudiogramXml;

        /// <summary>
        /// Backing store for AudiogramChangedEvent, managed only through the static Add and Remove
        /// helpers; it stays null until the first handler is added.
        /// </summary>
        private WeakMulticastDelegate<AudiogramChangedEventHandler> _AudiogramChangedEvent;

        [WeakEvent("_AudiogramChangedEvent")]
        public event AudiogramChangedEventHandler AudiogramChangedEvent
        {
            add => WeakMulticastDelegate<AudiogramChangedEventHandler>.Add(ref _AudiogramChangedEvent, value);
            remove => WeakMulticastDelegate<AudiogramChangedEventHandler>.Remove(ref _AudiogramChangedEvent, value);
        }

        public OfficeSystemAudiogram()
        {
            CheckForOverriddenAudiogram();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // base.Initialize has just set the create date to now, so this replaces it. Because
            // the base LastModifiedDate falls back to CreateDate for years before 1900, both dates
            // then read as MinValue until one is set.
            SetCreateDate(DateTime.MinValue);
            _audiogramXml = null;
            Parent = OfficeSystemManager.CurrentRoot.CurrentClient;
        }

        /// <summary>
        /// The override wins even after SetAudiogramXml, so a loaded override file hides every
        /// stored audiogram for the life of this instance.
        /// </summary>
        public XmlDocument AudiogramXml => _overriddenAudiogramXml ?? _audiogramXml;

        public override OfficeSystemType SpecificType => OfficeSystemType.Audiogram;

        public void SetAudiogramXml(XmlDocument audiogramXml)
        {
            _audiogramXml = audiogramXml;
        }

        protected virtual void OnAudiogramChanged(AudiogramChangedEventArgs args)
        {
            if (_AudiogramChangedEvent != null) _AudiogramChangedEvent.Invoke(this, args);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Each audiogram instance is equal only to itself.
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            // Identity-based hash, which matches the reference equality in Equals.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        void CheckForOverriddenAudiogram()
        {
            try
            {
               var overriddenClientPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), _overriddenAudiogramFileName);
               if (File.Exists(overriddenClientPath))
               {
                  _overriddenAudiogramXml = new XmlDocument();
                  // Load throws on malformed XML; the catch then discards the partly created
                  // document, so only the stored XML is used.
                  _overriddenAudiogramXml.Load(overriddenClientPath);
               }
            }
            catch
            {
                _overriddenAudiogramXml = null;
            }
        }
        protected void ResetAudiogram()
        {
            SetAudiogramXml(null);
            SetCreateDate(DateTime.MinValue);
            SetLastModifiedDate(DateTime.MinValue);
        }
    }
}
