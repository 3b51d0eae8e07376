/*
 * Header view model for a group of channel groups. Its ChannelGroups list starts empty and is
 * filled by the caller. Collapsed has no field of its own: reading it checks every child group,
 * and writing it pushes the value down to each child before raising its own change notification.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class Gog : PropertyChangedViewModel, IGog
    {
        private GogSelectionInfo _gogSelectionInfo;

        public GogSelectionInfo GogSelectionInfo
        {
            get { return _gogSelectionInfo; }
        }

        public string AutomationId { get; private set; }

        public Gog(Side side, int index, GogSelectionInfo gogSelectionInfo)
        {
            _gogSelectionInfo = gogSelectionInfo;
            this.Index = index;
            // Invariant culture keeps the id stable across locales.
            this.AutomationId = string.Format(CultureInfo.InvariantCulture, "GroupOfGroupsHeader_{0}_Index={1}", side, index);
            this.ChannelGroups = new List<ChannelGroup>();
        }
        
        public int GroupCount { get; set; }

        public bool Collapsed
        {
            get
            {
                // True only when every child is collapsed. An empty list gives true.
                return ChannelGroups.All(grp => grp.Collapsed);
            }
            set
            {
                // Each child raises its own notification only if its value actually changes.
                foreach (var grp in ChannelGroups)
                {
                    grp.Collapsed = value;
                }
                // Raised on every assignment, even when no child changed.
                RaisePropertyChanged(() => Collapsed);
            }
        }
        public int Index
        {
            get;
            private set;
        }
        public string HeaderLabel
        {
            get;
            set;
        }
        public List<ChannelGroup> ChannelGroups
        {
            get;
            private set;
        }


        public void Dispose()
        {
        }
    }
}
