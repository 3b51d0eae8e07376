/*
 * Header view models for the table's three column levels: a Gog holding a list of ChannelGroups,
 * each ChannelGroup, and each Channel. ChannelGroup and Channel each wrap a selection-info object.
 * They subscribe to its SelectedChanged in the constructor and turn each change into Selected and
 * HoverSelectedOnly notifications; Dispose removes that subscription. A Gog keeps no selection
 * state of its own, and its Collapsed flag is worked out from, and pushed down to, its channel
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    /// <summary>
    /// The ChannelGroups list starts empty here and is filled through the public list reference.
    /// Collapsed depends entirely on that list.
    /// </summary>
    public class Gog : PropertyChangedViewModel, IGog, IDisposable
    {
        private GogSelectionInfo _gogSelectionInfo;
        public GogSelectionInfo GogSelectionInfo
        {
            get { return _gogSelectionInfo; }
        }

        public string AutomationId { get; private set; }

        public Gog(Side side, int index,  GogSelectionInfo gogSelectionInfo)
        {
            _gogSelectionInfo = gogSelectionInfo;
            Index = index;
            // Invariant culture keeps the index digits the same under any UI culture. Index 2
            // gives "GroupOfGroupsHeader_<side>_Index=2".
            AutomationId = string.Format(CultureInfo.InvariantCulture, "GroupOfGroupsHeader_{0}_Index={1}", side, index);
            ChannelGroups = new List<ChannelGroup>();
        }

        public int GroupCount { get; set; }
        public bool Collapsed
        {
            get
            {
                // All returns true for an empty list, so a Gog without groups reads as collapsed.
                return ChannelGroups.All(grp => grp.Collapsed);
            }
            set
            {
                // Each group raises its own Collapsed change only when its value actually flips.
                foreach (ChannelGroup grp in ChannelGroups)
                {
                    grp.Collapsed = value;
                }
                // This fires on every set, even when no group changed.
                RaisePropertyChanged(() => Collapsed);
            }
        }

        public int Index { get; private set; }
        public string HeaderLabel { get; set; }
        public List<ChannelGroup> ChannelGroups { get; private set; }


        public void Dispose() 
        {
        }
    }

    public class ChannelGroup : PropertyChangedViewModel, IColumnGroup, IDisposable
    {
        private readonly GroupSelectionInfo _channelGroupSelectionInfo;

        public GroupSelectionInfo ChannelGroupSelectionInfo
        {
            get { return _channelGroupSelectionInfo; }
        }

        #region IColumn Members

        private Gog _parentGog;
        public Gog ParentGog { 
            get { return _parentGog; }
            set 
            {
                _parentGog = value;
            }
        }

        public string AutomationId { get; private set; }

        public ChannelGroup(Side side, int groupIdx, GroupSelectionInfo channelGroupSelectionInfo)
        {
            _channelGroupSelectionInfo = channelGroupSelectionInfo;
            // This subscription is undone in Dispose. Until then, the selection info holds a
            // reference to this view model.
            _channelGroupSelectionInfo.SelectedChanged += OnSelectedChanged;
            AutomationId = string.Format(CultureInfo.InvariantCulture, "ChannelGroupHeader_{0}_GroupIndex={1}", side, groupIdx);
        }

        // For "dimming" when partially selected
        public bool HoverSelectedOnly
        {
            // True when the group is selected but not hard-selected, so the selection comes only
            // from hover.
            get { return _channelGroupSelectionInfo.Selected && !_channelGroupSelectionInfo.IsHardSelected(); }
        }

        public bool Selected
        {
            get
            {
                return _channelGroupSelectionInfo.Selected;
            }
        }
        /// <summary>
        /// newValue is ignored. Both properties read straight from the selection info, so both are
        /// re-raised whatever the new value is.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
            RaisePropertyChanged(() => this.HoverSelectedOnly);
        }

        public int ColumnCount { get; set; }

        /// <summary>
        /// Groups start collapsed. The setter below raises a notification only on a real change,
        /// which the Gog setter relies on to avoid duplicate notifications.
        /// </summary>
        private bool _collapsed = true;
        public bool Collapsed
        {
            get { return _collapsed; }
            set { 
                if(_collapsed != value)
                {
                    _collapsed = value;
                    RaisePropertyChanged(() => Collapsed);
                }
            }
        }
        public int Index { get; set; }
        public string HeaderLabelMin { get; set; }
        public string HeaderLabelSuffixMin { get; set; }
        public string HeaderLabelMax { get; set; }
        public string HeaderLabelSuffixMax { get; set; }
        public bool AlwaysShowKMin { get; set; }
        public bool AlwaysShowKMax { get; set; }
        public string ToolTip
        {
            get
            {
                // The translated format string gets two arguments. The first is the lowest
                // LowFrequency and the second is the highest HighFrequency, both taken from the
                // first cell of each channel in the group. First cells spanning 250–500 and
                // 500–1000 give 250 and 1000. Min and Max throw on a group with no channels, and
                // [0] requires every channel to have at least one cell. The value is rebuilt on
                // each read and never raised as changed.
                return string.Format(CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringKeys.MuxHeaderGroupDescription),
                    ChannelGroupSelectionInfo.ChannelSelectionInfos.Min(csi => csi.CellSelectionInfos[0].LowFrequency),
                    ChannelGroupSelectionInfo.ChannelSelectionInfos.Max(csi => csi.CellSelectionInfos[0].HighFrequency));
            }
        }
        #endregion

        public void Dispose()
        {
            _channelGroupSelectionInfo.SelectedChanged -= OnSelectedChanged;
        }
    }

    public class Channel : PropertyChangedViewModel, IColumn, IDisposable
    {
        private readonly DualCompressionFittingViewModel _parentVM;
        private readonly ChannelSelectionInfo _channelSelectionInfo;

        public ChannelSelectionInfo ChannelSelectionInfo
        {
            get { return _channelSelectionInfo; }
        }

        public Channel(Side side, DualCompressionFittingViewModel parentVM, int frequency, ChannelSelectionInfo chanSI)
        {
            _parentVM = parentVM;
            Frequency = frequency;
            _channelSelectionInfo = chanSI;
            _channelSelectionInfo.SelectedChanged += OnSelectedChanged;
            // The id is keyed by side and frequency rather than an index, so a 1000 channel gives
            // "ChannelHeader_<side>_1000".
            AutomationId = string.Format(CultureInfo.InvariantCulture, "ChannelHeader_{0}_{1}", side, frequency);
        }

        public string AutomationId { get; private set; }
        public string HeaderLabel { get; set; }
        public string HeaderLabelSuffix { get; set; }
        public bool AlwaysShowK { get; set; }
        public int Frequency { get; private set; }

        // For "dimming" when partially selected
        public bool HoverSelectedOnly
        {
            // Same rule as the group header: selected, but only by hover, not hard-selected.
            get { return _channelSelectionInfo.Selected && !_channelSelectionInfo.IsHardSelected(); }
        }

        public bool Selected
        {
            get
            {
                return _channelSelectionInfo.Selected;
            }
        }
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
            RaisePropertyChanged(() => this.HoverSelectedOnly);
        }

        /// <summary>
        /// Releases the selection subscription taken in the constructor.
        /// </summary>
        public void Dispose()
        {
            _channelSelectionInfo.SelectedChanged -= OnSelectedChanged;
        }


    }

}
