using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.ComponentModel.Composition;
using Zenrovio.DataTracking;

#if InspireConfigScope_Local

// This file is part of the Project Scope pre-processor directives. This should not be changed without ensuring the change is considered with respect to other
// values of the pre-processor directive.
 
using InspireStringEnums = InspireStringEnums_Local;
#endif

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    [Export(typeof(RecommendationsViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class RecommendationsViewModel : BinauralFittingViewModel
    {
        private bool _isExpanded;

        [ImportingConstructor]
        public RecommendationsViewModel(IFittingViewModelContext context) : base(context)
        {
        }

        private void RefreshSideAssignedRecommendationList()
        {
            var left = new List<IRecommendation>();
            var right = new List<IRecommendation>();

            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                if (side == Side.Left)
                {
                    left = GetSideRecommendationList(side);
                }

                if (side == Side.Right)
                {
                    right = GetSideRecommendationList(side);
                }
            }

            SideAssignedRecommendationList = CreateSideAssignedRecommendationList(left, right);

            SideAssignedRecommendation_CheckChanged(this, new EventArgs());
            RaisePropertyChanged(() => SideAssignedRecommendationList);
        }

        private List<IRecommendation> GetSideRecommendationList(Side side)
        {
            var noRecommendations = new List<IRecommendation>();

            if (Side.Both.GetSingleSideIterator().Any(singleSide =>
            {
                var fi = GetInstrument(singleSide);
                return fi?.Instrument != null && fi.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly;
            }))
            {
                return noRecommendations;
            }

            Func<FittingInstrument, Side, List<IRecommendation>> GetRecommendationList = (fi, currentSide) =>
            {
                if (fi?.DataLogSideManager?.RecommendationsManager != null)
                {
                    return  fi.DataLogSideManager.RecommendationsManager.GetRecommendations(AddMemoryToCategory(currentSide, HostViewModel.CurrentMemoryType))
                            .Cast<IRecommendation>()
                            .ToList();
                }
                return new List<IRecommendation>();
            };

            switch (side)
            {
                case Side.Right:
                    return GetRecommendationList(_RightFI, side);
                case Side.Left:
                    return GetRecommendationList(_LeftFI, side);
                default:
                    return noRecommendations;
            }
        }

        private List<SideAssignedRecommendation> CreateSideAssignedRecommendationList(List<IRecommendation> leftFullRecommendationList, List<IRecommendation> rightFullRecommendationList)
        {
            var sideAssignedRecommendations = new List<SideAssignedRecommendation>();

            var comparer = new RecommendationComparer();

            var leftOnly = leftFullRecommendationList.Except(rightFullRecommendationList, comparer).ToList();
            var rightOnly = rightFullRecommendationList.Except(leftFullRecommendationList, comparer).ToList();
            var combined = leftFullRecommendationList.Intersect(rightFullRecommendationList, comparer).ToList();

            foreach (var recommendation in combined)
            {
                sideAssignedRecommendations.Add(new SideAssignedRecommendation
                {
                    LeftRecommendation = leftFullRecommendationList.Single(r => r.DisplayText == recommendation.DisplayText),
                    RightRecommendation = rightFullRecommendationList.Single(r => r.DisplayText == recommendation.DisplayText),
                    IsLeftValid = true,
                    IsRightValid = true
                });
            }

            foreach (var recommendation in leftOnly)
            {
                sideAssignedRecommendations.Add(new SideAssignedRecommendation
                {
                    LeftRecommendation = recommendation,
                    RightRecommendation = null,
                    IsLeftValid = true,
                    IsRightValid = false
                });
            }

            foreach (var recommendation in rightOnly)
            {
                sideAssignedRecommendations.Add(new SideAssignedRecommendation
                {
                    LeftRecommendation = null,
                    RightRecommendation = recommendation,
                    IsLeftValid = false,
                    IsRightValid = true
                });
            }

            var finalList = sideAssignedRecommendations.OrderBy(s => s.ActiveRecommendation.Counseling).ThenBy(s => s.ActiveRecommendation.Category, comparer).ToList();

            foreach (var item in finalList)
            {
                item.RecommendationCheckChanged += SideAssignedRecommendation_CheckChanged;
            }

            return finalList;
        }

        public class SideAssignedRecommendation
        {
            public IRecommendation LeftRecommendation { get; set; }
            public IRecommendation RightRecommendation { get; set; }

            public IRecommendation ActiveRecommendation => (RightRecommendation ?? LeftRecommendation);

            public bool IsLeftValid { get; set; }
            public bool IsRightValid { get; set; }

            public bool? IsChecked
            {
                get
                {
                    if (ActiveRecommendation.Counseling)
                    {
                        return false;
                    }

                    if (IsLeftValid && IsRightValid)
                    {
                        if (RightRecommendation.Checked && LeftRecommendation.Checked)
                        {
                            return true;
                        }

                        if (!(RightRecommendation.Checked || LeftRecommendation.Checked))
                        {
                            return false;
                        }

                        return null;
                    }
                    else if (IsLeftValid && !IsRightValid)
                    {
                        return LeftRecommendation.Checked;
                    }
                    else if (!IsLeftValid && IsRightValid)
                    {
                        return RightRecommendation.Checked;
                    }

                    return null;
                }
                set
                {
                    if (IsLeftValid)
                    {
                        LeftRecommendation.Checked = value.Value;
                    }

                    if (IsRightValid)
                    {
                        RightRecommendation.Checked = value.Value;
                    }

                    OnRecommendationCheckChanged(new EventArgs());
                }
            }

            public event EventHandler RecommendationCheckChanged;

            protected void OnRecommendationCheckChanged(EventArgs e)
            {
                RecommendationCheckChanged?.Invoke(this, e);
            }
        }

        private class RecommendationComparer : IEqualityComparer<IRecommendation>, IComparer<RecommendationCategory>
        {
            public int Compare(RecommendationCategory x, RecommendationCategory y)
            {
                int? xIndex = GetMemoryIndexFromCategory(x);
                int? yIndex = GetMemoryIndexFromCategory(y);

                if (!xIndex.HasValue && !yIndex.HasValue)
                {
                    return 0;
                }
                else if (!xIndex.HasValue && yIndex.HasValue)
                {
                    return 1;
                }
                else if (!yIndex.HasValue && xIndex.HasValue)
                {
                    return -1;
                }
                else
                {
                    return (xIndex.Value - yIndex.Value);
                }
            }

            public bool Equals(IRecommendation x, IRecommendation y)
            {
                return x.DisplayText == y.DisplayText;
            }

            public int GetHashCode(IRecommendation obj)
            {
                return 0;
            }
        }

        public List<SideAssignedRecommendation> SideAssignedRecommendationList { get; set; }

        public DataLoggingHostViewModel HostViewModel { get; set; }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        private void SideAssignedRecommendation_CheckChanged(object sender, EventArgs e)
        {
            HostViewModel.CanApplyRecommendations = SideAssignedRecommendationList
                                                    .Where(s => (s.IsChecked.HasValue && s.IsChecked.Value) || !s.IsChecked.HasValue)
                                                    .Count() > 0;
        }

        protected override void SetActive()
        {
            base.SetActive();
            HostViewModel.CurrentSideChanged += HostViewModel_CurrentSideChanged;
            HostViewModel.CurrentMemoryTypeChanged += HostViewModel_CurrentMemoryTypeChanged;
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgr_UndoStackChanged;
            RefreshSideAssignedRecommendationList();
        }

        protected override void SetInactive()
        {
            HostViewModel.CurrentSideChanged -= HostViewModel_CurrentSideChanged;
            HostViewModel.CurrentMemoryTypeChanged -= HostViewModel_CurrentMemoryTypeChanged;
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgr_UndoStackChanged;

            base.SetInactive();
        }

        private void HostViewModel_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshSideAssignedRecommendationList();
        }

        private void HostViewModel_CurrentMemoryTypeChanged(object sender, EventArgs e)
        {
            RefreshSideAssignedRecommendationList();
        }

        private void UndoMgr_UndoStackChanged(object sender, EventArgs e)
        {
            RefreshSideAssignedRecommendationList();
        }

        private RecommendationCategory AddMemoryToCategory(Side currentSide, MemoryType currentMemoryType)
        {
            RecommendationCategory result = RecommendationCategory.AllGeneral;

            foreach (var side in currentSide.GetSingleSideIterator())
            {
                var fi = side == Side.Right ? _RightFI : _LeftFI;

                switch (currentMemoryType)
                {
                    case MemoryType.AllMemories:
                        foreach (var memory in fi.Instrument.Memories)
                        {
                            result |= GetCategoryByIndex(memory.MemoryIndex);
                        }
                        break;
                    case MemoryType.Memory1:
                        result |= GetCategoryByIndex(0);
                        break;
                    case MemoryType.Memory2:
                        result |= GetCategoryByIndex(1);
                        break;
                    case MemoryType.Memory3:
                        result |= GetCategoryByIndex(2);
                        break;
                    case MemoryType.Memory4:
                        result |= GetCategoryByIndex(3);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        private static RecommendationCategory GetCategoryByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return RecommendationCategory.Memory1;
                case 1:
                    return RecommendationCategory.Memory2;
                case 2:
                    return RecommendationCategory.Memory3;
                case 3:
                    return RecommendationCategory.Memory4;
                default:
                    return RecommendationCategory.DataLogReset;
            }
        }

        private static int? GetMemoryIndexFromCategory(RecommendationCategory category)
        {
            if ((category & (RecommendationCategory.Memory1 | RecommendationCategory.Memory2 | RecommendationCategory.Memory3 | RecommendationCategory.Memory4 | RecommendationCategory.DataLogReset)) == (RecommendationCategory.Memory1 | RecommendationCategory.Memory2 | RecommendationCategory.Memory3 | RecommendationCategory.Memory4 | RecommendationCategory.DataLogReset))
            {
                return null;
            }
            else if ((category & RecommendationCategory.Memory1) == RecommendationCategory.Memory1)
            {
                return 0;
            }
            else if ((category & RecommendationCategory.Memory2) == RecommendationCategory.Memory2)
            {
                return 1;
            }
            else if ((category & RecommendationCategory.Memory3) == RecommendationCategory.Memory3)
            {
                return 2;
            }
            else if ((category & RecommendationCategory.Memory4) == RecommendationCategory.Memory4)
            {
                return 3;
            }
            return null;
        }

        public void ApplyRecommendations()
        {
            bool undoStarted = false;
            List<Side> sidesToReset = new List<Side>();

            //Data Log Reset recommendation will clear the data log if it is checked. But, because it modifies the same data for an entire side
            //it must be executed separately from other recommendations.
            //The recommendations must be saved to object state prior to the data log reset to ensure they are not cleared by the reset.
            if (_LeftFI.DataLogSideManager.RecommendationsManager != null)
            {
                if (_LeftFI.DataLogSideManager.RecommendationsManager.DataLogResetRecommendationIsChecked())
                {
                    sidesToReset.Add(Side.Left);
                }
            }

            if (_RightFI.DataLogSideManager.RecommendationsManager != null)
            {
                if (_RightFI.DataLogSideManager.RecommendationsManager.DataLogResetRecommendationIsChecked())
                {
                    sidesToReset.Add(Side.Right);
                }
            }

            if (sidesToReset.Count > 0)
            {
                HostViewModel.ResetDataLogCommand.Execute(null);
            }

            List<SideAssignedRecommendation> checkedRecos = SideAssignedRecommendationList.Where(s => s.IsChecked != false).ToList();

            DataTracking.TrackData.DataLogActionTaken("Apply Recommendations");

            if (checkedRecos.Count > 1)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UNDO_RECOMMENDATIONS), CurrentSide);
                undoStarted = true;

                ApplyRecommendationsForCurrentSide(sidesToReset);
            }
            else if (checkedRecos.Count == 1)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(checkedRecos[0].ActiveRecommendation.UndoText, CurrentSide);
                undoStarted = true;

                ApplyRecommendationsForCurrentSide(sidesToReset);
            }

            if (undoStarted)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }

            RefreshSideAssignedRecommendationList();
        }

        private void ApplyRecommendationsForCurrentSide(List<Side> sidesToReset)
        {
            Dictionary<Side, string> linkStates = new Dictionary<Side, string>();

            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                var fi = side == Side.Right ? _RightFI : _LeftFI;

                //These recommendations will trigger a programming data load which resets the link settings.
                //Therefore links must be backed up and restored after recommendations are executed.
                linkStates.Add(side, fi.Instrument.Memories.LinkedMemories.GetState());
                fi.Instrument.Memories.LinkedMemories.Clear();
            }

            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                if (!sidesToReset.Contains(side))
                {
                    var fi = side == Side.Right ? _RightFI : _LeftFI;
                    fi.DataLogSideManager.RecommendationsManager.ApplyRecommendations(AddMemoryToCategory(side, HostViewModel.CurrentMemoryType));
                }
            }

            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                if (linkStates[side] != null)
                {
                    var fi = side == Side.Right ? _RightFI : _LeftFI;
                    fi.Instrument.Memories.LinkedMemories.SetState(linkStates[side]);
                }
            }
        }
    }
}
