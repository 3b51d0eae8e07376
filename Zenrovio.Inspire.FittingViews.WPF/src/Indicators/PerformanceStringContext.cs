/*
 * Abstract base that stores a right and a left performance text. From these it derives a single
 * text and whether to show only that text. It also computes the visible and enabled side as the
 * current side minus any side whose instrument is of BiCros type. Every derived property is
 * re-raised when the current side changes. The side-change handler is attached in the constructor
 * and removed only in Dispose, so subclasses overriding Dispose must call the base.
 */
using System;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public abstract class PerformanceStringContext : BinauralFittingViewModel, IDisposable
    {
        public PerformanceStringContext(IFittingViewModelContext context)
            : base(context)
        {
            // This subscription lasts until Dispose; an instance that is never disposed keeps
            // receiving side changes.
            context.CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
        }

        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        /// <summary>
        /// All six properties are raised because VisibleSide, EnabledSide and
        /// UseSinglePerformanceText depend on CurrentSide, which changes without any setter here.
        /// </summary>
        protected void RefreshProperties()
        {
            RaisePropertyChanged(() => RightPerformanceText);
            RaisePropertyChanged(() => LeftPerformanceText);
            RaisePropertyChanged(() => SinglePerformanceText);
            RaisePropertyChanged(() => UseSinglePerformanceText);
            RaisePropertyChanged(() => EnabledSide);
            RaisePropertyChanged(() => VisibleSide);
        }

        public virtual void Dispose()
        {
            ViewModelContext.CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
        }

        /// <summary>
        /// The left text is preferred unless it is null or empty. For example, left "" and right
        /// "Mid" gives "Mid", while left "Low" gives "Low" whatever the right text is.
        /// </summary>
        public string SinglePerformanceText
        {
            get
            {
                if (string.IsNullOrEmpty(LeftPerformanceText))
                {
                    return RightPerformanceText;
                }
                else
                {
                    return LeftPerformanceText;
                }
            }
        }

        private string _rightPerformanceText;
        public string RightPerformanceText
        {
            get { return _rightPerformanceText; }
            set
            {
                // SinglePerformanceText and UseSinglePerformanceText are computed from both texts,
                // so a change to either side also notifies those two.
                SetProperty(ref _rightPerformanceText, value, () => RightPerformanceText);
                RaisePropertyChanged(() => SinglePerformanceText);
                RaisePropertyChanged(() => UseSinglePerformanceText);
            }
        }

        private string _leftPerformanceText;
        public string LeftPerformanceText
        {
            get { return _leftPerformanceText; }
            set
            {
                SetProperty(ref _leftPerformanceText, value, () => LeftPerformanceText);
                RaisePropertyChanged(() => SinglePerformanceText);
                RaisePropertyChanged(() => UseSinglePerformanceText);
            }
        }

        public bool UseSinglePerformanceText
        {
            get
            {
                // True when only one side is visible, or when both texts are equal. For example,
                // both sides "Mid" show a single text; two null texts also count as equal.
                return this.VisibleSide.IsSingleSide() || RightPerformanceText == LeftPerformanceText;
            }
        }

        public Side VisibleSide
        {
            get
            {
                // Starts from the current side and removes each side whose instrument is of BiCros
                // type. A missing instrument compares as null, so its side is kept. For example,
                // current side both with a BiCros left device gives right only.
                Side visibleSide = this.CurrentSide;
                if (this._LeftFI.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros)
                {
                    visibleSide = visibleSide.RemoveSide(Side.Left);
                }

                if (this._RightFI.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros)
                {
                    visibleSide = visibleSide.RemoveSide(Side.Right);
                }

                return visibleSide;
            }
        }

        public Side EnabledSide
        {
            get
            {
                // The enabled side follows exactly the same BiCros removal rule as VisibleSide.
                Side enabledSide = this.CurrentSide;
                if (this._LeftFI.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros)
                {
                    enabledSide = enabledSide.RemoveSide(Side.Left);
                }

                if (this._RightFI.Instrument?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros)
                {
                    enabledSide = enabledSide.RemoveSide(Side.Right);
                }

                return enabledSide;
            }
        }
    }
}
