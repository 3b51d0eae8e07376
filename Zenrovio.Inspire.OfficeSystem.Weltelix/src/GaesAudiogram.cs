using System;
using System.Windows;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// This item represents an Audiogram within the local datasource. This object should only
    /// be instatiated by its parent.
    /// </summary>
    class GaesAudiogram : OfficeSystemAudiogram
    {
        #region DataMembers

        private bool _updateOccurred;
        /// <summary>
        /// Lazy singleton with no locking, so first access from two threads could build two
        /// instances.
        /// </summary>
        private static GaesAudiogram _instance;
        private static string _latestAudiogramXml;
        #endregion

        #region Property

        /// <summary>
        /// Gets the single audiogram instance.
        /// </summary>
        public static GaesAudiogram Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GaesAudiogram();
                }
                return _instance;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Local data layer initialization method, no database or data layer dependencies should be used.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private GaesAudiogram()
            : base()
        {
            // Event hooks must be set before the first fetch so later actions are seen.
            Initialize();
            try
            {
                // A failed first fetch is swallowed, leaving the audiogram in its reset state.
                Fetch();  //Fetching will throw a recoverable exception.
            }
            catch 
            { }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Hooks the Gaes action events and initializes the audiogram to its default state.
        /// </summary>
        protected override void Initialize()
        {
            // These are add-only setters, so building a second instance subscribes both instances'
            // handlers.
            GaesRoot.Instance.Gaes.EventActionAdded = this.OnAudiogramActionAdded;
            GaesRoot.Instance.Gaes.EventActionUpdated = this.OnAudiogramActionUpdated;
            base.Initialize();
        }

        #endregion        

        #region OfficeSystemBaseItem Implementation


        /// <summary>
        /// will fetch the latest audiogram from Gaes.
        /// <exception cref="OfficeSystemException">
        /// Unable to retrieve the Audiogram.
        /// </exception>
        /// </summary>
        public override void Fetch()
        {
            DateTime mod = LastModifiedDate;
            try
            {
                BasicLogManager.GetLogger(GetType()).Info("Finding latest Gaes audiogram");
                WeltelixLibrary.Instance.GetLatestAudiogram(this);    
                BasicLogManager.GetLogger(GetType()).Info("Done Finding latest Gaes audiogram");
            }
            catch 
            {
                // On failure the audiogram is reset and flagged changed, so listeners learn the
                // old data is gone.
                _updateOccurred = true;
                ResetAudiogram();
                throw;
            }

            // Compare the XML if you have an connection.  Avoids duplicate / unnecessary events
            if (AudiogramXml != null)
            {
                // The last XML is static and shared by both fetch paths; only a change in text
                // sets the update flag.
                if (_latestAudiogramXml != AudiogramXml.InnerXml.ToString())
                {
                    _updateOccurred = true;
                }
                _latestAudiogramXml = AudiogramXml.InnerXml.ToString();
            }
        }

        /// <summary>
        /// Testing method to fetch the audiogram from the action transmitted by inspire
        /// stops some of the activex problems with gaeslibrary.
        /// </summary>
        /// <param name="action"></param>
        public void FetchAudiogramFromAction(IAction action)
        {
            DateTime mod = LastModifiedDate;
            try
            {
                if (action == null) return;
                // Only audiogram actions are read; any other action leaves the audiogram unchanged
                // and no update is flagged.
                if (action.GaesDataType.Code != ActionCode.NG_Audiogram) return;
                AudioDataStandard.HIMSAAudiometricStandard audio = AudioDataStandard.AudiogramUtils.DeSerializeStringToAudiometricData(GAES.CALNet.NGC.Audiograma.TransformAudio.DBDescifra(action.PublicData));
                if (audio == null) return;
                BasicLogManager.GetLogger(GetType()).Info("Finding latest Gaes audiogram");
                WeltelixLibrary.Instance.GetLatestAudiogram(audio, this);
                BasicLogManager.GetLogger(GetType()).Info("Done Finding latest Gaes audiogram");
            }
            catch
            {
                _updateOccurred = true;
                throw;
            }

            // Compare the XML if you have an connection.  Avoids duplicate / unnecessary events
            if (AudiogramXml != null)
            {
                if (_latestAudiogramXml != AudiogramXml.InnerXml.ToString())
                {
                    _updateOccurred = true;
                }
                _latestAudiogramXml = AudiogramXml.InnerXml.ToString();
            }
        }
        #endregion

        #region Delegates

        private delegate void AudiogramChangeDelegate(AudiogramChangedEventArgs args);

        #endregion

        #region Event Methods

        /// <summary>
        /// Called by Gaes when an action is added to the data
        /// </summary>
        /// <param name="action"></param>
        public void OnAudiogramActionAdded(IGaesService.Action action)
        {
            // Issue#43 Inspire is not recognizing new audiograms
            SetNeedsFetch(true);
            //If the action transmitted is null, we need to fall back on our old mechanism of
            //dealing with the data changes
            if (action == null)
            {
                // Returns after marking a fetch as needed, so a null action still triggers a later
                // reload.
                return;
            }
            if (action.GaesDataType.Code != ActionCode.NG_Audiogram)
            {
                return;
            }
            // Fetch
            try
            {
                // Fetch resets the audiogram itself on failure, so the error is swallowed and the
                // set flag still raises an event.
                Fetch();
            }
            catch (OfficeSystemException)
            {
                // the audiogram object will be reset.
            }

            if (!_updateOccurred)
            {
                return;
            }
            // The flag is cleared before raising the event so the same change is announced once.
            _updateOccurred = false;

            AudiogramChangedEventArgs args = new AudiogramChangedEventArgs(ActionChangedType.Added);
            // The change event is marshalled onto the WPF UI thread and runs asynchronously; it
            // needs a running Application.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new AudiogramChangeDelegate(OnAudiogramChanged), args);
        }

        /// <summary>
        /// Called by Gaes when an action is updated in the db; updates are ignored.
        /// </summary>
        /// <param name="action"></param>
        public void OnAudiogramActionUpdated(IGaesService.Action action)
        {
        }
        #endregion  
    }
}
