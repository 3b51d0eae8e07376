using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    internal class Noah4Audiogram : OfficeSystemAudiogram
    {
        /// <summary>
        /// Set when a fetch fails or the audiogram XML differs from the last one seen; cleared once
        /// a change event is raised.
        /// </summary>
        bool _updateOccurred;

        #region Singleton Management

        static Noah4Audiogram _instance;

        ///<summary>
        /// Common static instance property used in conjunction
        /// with the private constructor to create a Singleton.
        ///</summary>
        ///<returns>Common static instance property used in conjunction
        /// with the private constructor to create a Singleton.</returns>
        public static Noah4Audiogram Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new Noah4Audiogram();
                }
                return _instance;
            }
        }

        ///<summary>
        /// Noah4Audiogram private constructor. Used in conjunction
        /// with the Singleton method property.
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private Noah4Audiogram() 
        { 
            // Hooks the action event before the first fetch, so later changes are not missed.
            Initialize();
            // The first fetch may fail when the patient has no audiogram yet, so any error is
            // ignored.
            try
            {
                ((OfficeSystemBaseItem)this).Fetch();
            }
            catch { }  // allow for no audiogram on first launch
        }

        protected override void Initialize()
        {
            Noah4Root.Instance.ActionUpdated += OnAudiogramChanged;
            base.Initialize();
        }

        #endregion Singleton Management

        #region Public Methods

        public override void Fetch()
        {
            // Taken before the fetch but read nowhere later in this method.
            var oldUpdateDate = LastModifiedDate;

            try
            {
                BasicLogManager.GetLogger(this.GetType()).Info("Finding latest Noah4 audiogram");
                Noah4Library.Instance.GetLatestAudiogram(this);
                BasicLogManager.GetLogger(this.GetType()).Info("Done Finding latest Noah4 audiogram");
            }
            catch
            {
                // A failed fetch resets the audiogram and marks it changed, so the next event
                // still reports it.
                _updateOccurred = true;
                ResetAudiogram();
                throw;
            }

            if (AudiogramXml != null)
            {
                var latestAudiogramXmlAsString = AudiogramXml.InnerXml.ToString();
                // The comparison is by full XML text; a reformatted but equal audiogram counts as
                // a change.
                if (_latestAudiogramXml != latestAudiogramXmlAsString)
                {
                    _updateOccurred = true;
                }

                _latestAudiogramXml = latestAudiogramXmlAsString;
            }
        }
        #endregion Public Methods

        #region Protected/Private Methods

        /// <summary>
        /// Static, so the last XML seen outlives any one instance.
        /// </summary>
        static string _latestAudiogramXml;

        private void OnAudiogramChanged(object sender, Noah4NotificationType? args)
        {
            // Forces the fetch to query Noah instead of using cached data.
            SetNeedsFetch(true);

            try
            {
                ((OfficeSystemBaseItem)this).Fetch();
            }
            catch (OfficeSystemException)
            {
                // Fetch throws an exception if the audiogram is null which
                // is a valid state for the Noah4 OfficeSystem ( the Null Client )
                // therefore we want swallow it.
            }

            // Only fire the update if an action was added, or
            // one of our sentinels indicating the first call

            if (!_updateOccurred)
            {
                // An event that changed nothing in the audiogram raises no notification.
                return;
            }

            _updateOccurred = false;

            // if the update was because of a removal, just pass it along quick
            if (args == Noah4NotificationType.ActionPurged || args == Noah4NotificationType.ActionRemoved)
            {
                base.OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Removed));
                return;
            }

            if (args == Noah4NotificationType.ActionAdded)
            {
                base.OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Added));
                return;
            }

            // if we got here, then updateDate was modified and might be a modify or an add
            // default to assume a modify
            base.OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Updated));
        }
        #endregion Protected/Private Methods

    }
}
