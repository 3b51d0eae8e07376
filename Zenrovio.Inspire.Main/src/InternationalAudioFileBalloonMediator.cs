/*
 * Drives a balloon list of international audio file locales through the image list box balloon
 * mediator, supplying its own list manager proxy. The mediator listens to the proxy's
 * LocaleChanged event and raises its own LocaleChanged in turn, so owners only need to subscribe
 * to the mediator. The proxy hands out InternationalAudioFileItems collections, whose entries keep
 * a locale key alongside the text shown in the list.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    #region Main Class
    public class InternationalAudioFileBalloonMediator : ImageListBoxBalloonMediator
    {
        private InternationalAudioFileListManagerProxy _InternationalAudioFileListManagerProxy;

        public InternationalAudioFileBalloonMediator() : base()
        {
            // The proxy is created and subscribed before any caller can use ListManagerProxy, so
            // locale changes are forwarded from the start.
            _InternationalAudioFileListManagerProxy = new InternationalAudioFileListManagerProxy();

            _InternationalAudioFileListManagerProxy.LocaleChanged += new EventHandler(_InternationalAudioFileListManagerProxy_LocaleChanged);
        }

        private void _InternationalAudioFileListManagerProxy_LocaleChanged(object sender, EventArgs e)
        {
            OnLocaleChanged();
        }

        private void OnLocaleChanged()
        {
            if (LocaleChanged != null)
            {
                // Raised with a null sender, so handlers cannot tell which mediator fired it.
                LocaleChanged(null, EventArgs.Empty);
            }
        }

        #region Events
        public event EventHandler LocaleChanged;
        #endregion Events

        #region *** Properties ***

        /// <summary>
        /// The base mediator takes its list items from here.
        /// </summary>
        protected override ListManagerProxy ListManagerProxy
        {
            get { return _InternationalAudioFileListManagerProxy; }
        }

        #endregion

        /// <summary>
        /// Uses the right side and passes null for the two optional arguments of the full overload.
        /// </summary>
        public void PresentBalloons(Control owner, PresentBalloonFlags presentFlags)
        {
            //Default the side to right
            PresentBalloons(Side.Right, owner, null, null, presentFlags);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

    }
    #endregion

    #region ListManagerProxy
    /// <summary>
    /// Creates proper InternationalAudioFileListItems and holds a reference to the collection.
    /// </summary>
    internal class InternationalAudioFileListManagerProxy : Zenrovio.Inspire.Framework.FittingLogicCore.ListManagerProxy
    {        
        public InternationalAudioFileListManagerProxy() : base()
        {
            GeneralAccessUserPreferencesFacade generalAccessFacade = new GeneralAccessUserPreferencesFacade();            
        }

        /// <summary>
        /// Returns a new, empty collection on every call, whatever side is passed.
        /// </summary>
        public override System.Collections.CollectionBase GetListItems(Side side)
        {
            InternationalAudioFileItems iafi = new InternationalAudioFileItems();
            return iafi;
        }

        public override void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
        }

        public override void SetSelectedItem(Zenrovio.Inspire.Framework.FittingLogicCore.InstrumentListItem listItem)
        {
        }

        private void OnLocaleChanged()
        {
            if (LocaleChanged != null)
            {
                LocaleChanged(null, EventArgs.Empty);
            }
        }

        #region Events
        public event EventHandler LocaleChanged;
        #endregion Events
    }

    /// <summary>
    /// A typed wrapper over CollectionBase; the indexer casts each stored entry back to
    /// InternationalAudioFileItem.
    /// </summary>
    public class InternationalAudioFileItems : System.Collections.CollectionBase
    {
        public InternationalAudioFileItem this[int Index]
        {
            get
            {
                return (InternationalAudioFileItem)this.List[Index];
            }
        }

        /// <summary>
        /// Appends items in array order without checking for duplicates.
        /// </summary>
        public void AddRange(InternationalAudioFileItem[] Items)
        {
            foreach (InternationalAudioFileItem item in Items)
            {
                this.List.Add(item);
            }
        }

        public void Add(InternationalAudioFileItem Item)
        {
            this.List.Add(Item);
        }

    }

    /// <summary>
    /// Pairs a locale key with its display text; ToString returns the display text, so list boxes
    /// show that.
    /// </summary>
    public class InternationalAudioFileItem : Zenrovio.Inspire.Framework.FittingLogicCore.InstrumentListItem
    {
        private string _locale;
        private string _displayableLocale;

        public InternationalAudioFileItem(string locale, string displayableLocale, bool currentlyActive) : 
            base(currentlyActive ? Side.Right : Side.Left, Side.Right, displayableLocale, displayableLocale)
        {
            _locale = locale;
            _displayableLocale = displayableLocale;
        }

        #region Object overrides
        /// <summary>
        /// Returns the displayable locale of this item
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _displayableLocale;
        }
        #endregion

        public string LocaleKey
        {
            get
            {
                return _locale;
            }
        }
    }
    #endregion
}
