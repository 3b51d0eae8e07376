/*
 * View model for one channel column header on a given side, exposing the shared
 * ChannelSelectionInfo's state for binding. The constructor subscribes to that info's
 * SelectedChanged. Each notification re-raises property changes for Selected and
 * HoverSelectedOnly, which are re-read from the info rather than stored. Dispose removes the
 * subscription, so the info stops holding a reference to this header.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Globalization;

    public class Channel : PropertyChangedViewModel, IColumn, IDisposable
    {
        private readonly TinnitusFittingViewModel _parentVM;
        private readonly ChannelSelectionInfo _channelSelectionInfo;

        public ChannelSelectionInfo ChannelSelectionInfo
        {
            get { return _channelSelectionInfo; }
        }
        
        public Channel(Side side, TinnitusFittingViewModel parentVM, int frequency, ChannelSelectionInfo chanSI)
        {
            _parentVM = parentVM;
            Frequency = frequency;
            _channelSelectionInfo = chanSI;
            _channelSelectionInfo.SelectedChanged += OnSelectedChanged;
            // Formatted with the invariant culture, so the id does not change with the user's
            // locale.
            this.AutomationId = string.Format(CultureInfo.InvariantCulture, "ChannelHeader_{0}_{1}", side, frequency);
        }

        public string AutomationId { get; private set; }

        public string HeaderLabel
        {
            get;
            set;
        }
        public string HeaderLabelSuffix
        {
            get;
            set;
        }
        public bool AlwaysShowK
        {
            get;
            set;
        }
        public int Frequency
        {
            get;
            private set;
        }


        public bool HoverSelectedOnly
        {
            // True when the info reports Selected but not IsHardSelected.
            get { return _channelSelectionInfo.Selected && !_channelSelectionInfo.IsHardSelected(); }
        }
        public bool Selected
        {
            get { return _channelSelectionInfo.Selected; }
        }
        /// <summary>
        /// The argument is ignored. Both properties are raised so bindings re-read them from the
        /// info.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => Selected);
            RaisePropertyChanged(() => HoverSelectedOnly);
        }

        public void Dispose()
        {
            // Unsubscribes the same handler added in the constructor. Calling this more than once
            // is harmless because removing an absent handler does nothing.
            _channelSelectionInfo.SelectedChanged -= OnSelectedChanged;
        }
    }
}
