/*
 * Header view model for a group of channel columns, wrapping a shared GroupSelectionInfo. It
 * follows the same pattern as the single-channel header: subscribe in the constructor, re-raise
 * Selected and HoverSelectedOnly on each SelectedChanged, and unsubscribe in Dispose. It also
 * holds a collapse flag that starts true and raises change notification only on real changes,
 * along with label properties set by the caller. A tooltip is rebuilt on every read from the
 * lowest and highest band edges of the channels in the group.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Globalization;
    using System.Linq;

    public class ChannelGroup : PropertyChangedViewModel, IColumnGroup
    {
        private readonly GroupSelectionInfo _channelGroupSelectionInfo;

        public GroupSelectionInfo ChannelGroupSelectionInfo
        {
            get { return _channelGroupSelectionInfo; }
        }
        
        /// <summary>
        /// Groups start collapsed.
        /// </summary>
        private bool _collapsed = true;
        public ChannelGroup(Side side, int groupIdx, GroupSelectionInfo channelGroupSelectionInfo)
        {
            _channelGroupSelectionInfo = channelGroupSelectionInfo;
            _channelGroupSelectionInfo.SelectedChanged += OnSelectedChanged;
            // Invariant culture keeps the id stable across locales.
            this.AutomationId = string.Format(CultureInfo.InvariantCulture, "ChannelGroupHeader_{0}_GroupIndex={1}", side, groupIdx);
        }

        public Gog ParentGog
        {
            get;
            set;
        }

        public string AutomationId { get; private set; }

        public bool HoverSelectedOnly
        {
            // True when the group info reports Selected but not IsHardSelected.
            get { return _channelGroupSelectionInfo.Selected && !_channelGroupSelectionInfo.IsHardSelected(); }
        }
        public bool Selected
        {
            get { return _channelGroupSelectionInfo.Selected; }
        }
        /// <summary>
        /// The argument is ignored, and both dependent properties are raised for re-reading.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => Selected);
            RaisePropertyChanged(() => HoverSelectedOnly);
        }
        public int ColumnCount
        {
            get;
            set;
        }

        public bool Collapsed
        {
            get
            {
                return _collapsed;
            }
            set
            {
                // Notification is raised only on a real change. A parent that sets every group to
                // the same value therefore triggers events only on groups that actually flip.
                if (_collapsed != value)
                {
                    _collapsed = value;
                    RaisePropertyChanged(() => Collapsed);
                }
            }
        }
        public int Index
        {
            get;
            set;
        }
        public string HeaderLabelMin
        {
            get;
            set;
        }
        public string HeaderLabelSuffixMin
        {
            get;
            set;
        }
        public string HeaderLabelMax
        {
            get;
            set;
        }
        public string HeaderLabelSuffixMax
        {
            get;
            set;
        }
        public bool AlwaysShowKMin
        {
            get;
            set;
        }
        public bool AlwaysShowKMax
        {
            get;
            set;
        }

        public string ToolTip
        {
            get
            {
                // Each channel contributes only its first cell's band edges, rounded up. Example:
                // lows 1412.3 and 2000.0 give min 1413, and highs 2000.0 and 2828.4 give max 2829.
                // Min and Max throw InvalidOperationException if the group has no channels. Index
                // 0 throws if a channel has no cells.
                var min = ChannelGroupSelectionInfo.ChannelSelectionInfos.Min(csi => Math.Ceiling(csi.CellSelectionInfos[0].LowFrequency));
                var max = ChannelGroupSelectionInfo.ChannelSelectionInfos.Max(csi => Math.Ceiling(csi.CellSelectionInfos[0].HighFrequency));
                // The translated format string receives min and max as arguments 0 and 1.
                // CurrentCulture makes the numbers follow the user's locale.
                return string.Format(CultureInfo.CurrentCulture, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.GAINTABLE_DYNAMIC_RANGE_COLUMN_GROUP_HEADER_TOOLTIP_20_45K), min, max);
            }
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor.
            _channelGroupSelectionInfo.SelectedChanged -= OnSelectedChanged;
        }
    }
}
