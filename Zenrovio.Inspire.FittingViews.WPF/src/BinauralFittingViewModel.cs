/*
 * Extends the fitting view model with a left and right instrument pair and tracks which sides the
 * screen can show. At construction, SupportedSide is built from the sides whose fitting instrument
 * has an audiology instrument, and FeatureSupportedSide starts equal to it. Subclasses can narrow
 * FeatureSupportedSide with a per-side predicate. On activation the current side is moved into
 * FeatureSupportedSide, and helpers return the instrument for a side or the first available
 * audiology instrument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Documents;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using AppController = Zenrovio.Inspire.Framework.MVC.AppController;
using FittingModel = Zenrovio.Inspire.Framework.MVC.FittingModel;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public class BinauralFittingViewModel : FittingViewModel
    {
        protected FittingInstrument _LeftFI;
        protected FittingInstrument _RightFI;

        /// <summary>
        /// Set in SetupSides to whether FeatureSupportedSide came out as exactly Binaural;
        /// SetIsBinauralSupported can replace it later.
        /// </summary>
        private bool _IsBinauralSupported;
        private Side _SupportedSide;
        private Side _FeatureSupportedSide;

        /// <summary>
        /// Holds the same two instruments as the fields above as a pair, so HasLeftDevice,
        /// HasRightDevice and TryGetAnAudiologyInstrument can look them up by side or enumerate
        /// them.
        /// </summary>
        internal GenericPair<FittingInstrument> Instruments;

        #region Constructors
        public BinauralFittingViewModel(IFittingViewModelContext context) : base(context)
        {
            // Initailize member fields, if applicable
            _LeftFI = context.LeftInstrument;
            _RightFI = context.RightInstrument;
            Instruments = new GenericPair<FittingInstrument>(context.LeftInstrument, context.RightInstrument);
            SetupSides(_LeftFI, _RightFI);
        }
        #endregion

        #region Sound Processing Logic
        private void SetupSides(FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            // SupportedSide must be assigned before FeatureSupportedSide, because the
            // FeatureSupportedSide setter throws when the value is not contained in SupportedSide.
            DetermineSupportedSide(leftInstrument, rightInstrument);
            FeatureSupportedSide = SupportedSide;
            _IsBinauralSupported = FeatureSupportedSide == Side.Binaural;
        }

        private void DetermineSupportedSide(FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            // Each supported side is added to the helper, and the helper's combined Side becomes
            // SupportedSide; if neither instrument is supported, nothing is added.
            SideHelper sides = new SideHelper();

            if (IsInstrumentSupported(leftInstrument))
            {
                sides.Add(Side.Left);
            }

            if (IsInstrumentSupported(rightInstrument))
            {
                sides.Add(Side.Right);
            }

            SupportedSide = sides.Side;
        }

        public virtual bool HasRightDevice => IsInstrumentSupported(Instruments.GetValue(Side.Right));

        public virtual bool HasLeftDevice => IsInstrumentSupported(Instruments.GetValue(Side.Left));

        protected virtual bool IsInstrumentSupported(FittingInstrument fi)
        {
            // A fitting instrument counts as supported when it carries an audiology instrument; a
            // null fi throws NullReferenceException here.
            return fi.Instrument != null;
        }

        /// <summary>
        /// Keeps only the single sides of SupportedSide for which the predicate returns true, so
        /// the result is built from SupportedSide's own sides. IsBinauralSupported is not
        /// recomputed here; SetIsBinauralSupported sets it separately.
        /// </summary>
        protected virtual void SetFeatureSupportedSide(Predicate<Side> isSideSupported)
        {
            SideHelper sides = new SideHelper();

            foreach (Side s in new SideHelper(SupportedSide).SingleSideIterator)
            {
                if (isSideSupported(s))
                {
                    sides.Add(s);
                }
            }

            FeatureSupportedSide = sides.Side;
        }

        public override bool AllowSideChange
        {
            get	{
                return true;
            }
        }

        /// <summary>
        /// When false, SetActive forces CurrentSide into FeatureSupportedSide; a subclass returns
        /// true to keep a current side that the feature does not cover.
        /// </summary>
        protected virtual bool AllowUnsupportedFeatureSideAsCurrentSide
        {
            get {
                return false;
            }
        }

        /// <summary>
        /// Determines if Binaural is supported in the current screen.
        /// </summary>
        /// <value><c>true</c> if [is binaural supported]; otherwise, <c>false</c>.</value>
        public override bool IsBinauralSupported
        {
            get {
                return _IsBinauralSupported;
            }
        }

        /// <summary>
        /// Replaces the value computed at construction and notifies bindings of
        /// IsBinauralSupported.
        /// </summary>
        public void SetIsBinauralSupported(bool isBinauralSupported)
        {
            _IsBinauralSupported = isBinauralSupported;
            RaisePropertyChanged(() => IsBinauralSupported);
        }

        /// <summary>
        /// Gets or sets the side supported by this instance.  This value represents what sides are
        /// valid for this screen.  The <see cref="CurrentSide"/> value will either be set to
        /// this value if a listening aid supports the <see cref="CurrentSide"/> and this value
        /// or a screen supports the <see cref="CurrentSide"/> and this value.
        /// </summary>
        /// <value>The side supported by this instance.</value>
        public override Side SupportedSide
        {
            get {
                return _SupportedSide;
            }

            set {
                _SupportedSide = value;
                RaisePropertyChanged(() => SupportedSide);
            }
        }

        public Side FeatureSupportedSide
        {
            get {
                return _FeatureSupportedSide;
            }

            set {
                // CrosTransmitter is accepted even when SupportedSide does not include it; any
                // other value must be contained in SupportedSide.
                if (value != Side.CrosTransmitter && !SupportedSide.IsSideIncluded(value))
                {
                    throw new ArgumentOutOfRangeException(
                        "Specified FeatureSupportedSide not contained in SupportedSide");
                }

                _FeatureSupportedSide = value;
                RaisePropertyChanged(() => FeatureSupportedSide);
            }
        }
        #endregion

        #region Activate & Deactivate

        /// <summary>
        /// Events the active.
        /// Fixes the current side to a supported side
        /// </summary>
        protected override void SetActive()
        {
            // Runs before base.SetActive, so the corrected side is already in place when the base
            // binds to side changes and raises CurrentSide.
            if (!AllowUnsupportedFeatureSideAsCurrentSide && !FeatureSupportedSide.IsSideIncluded(CurrentSide))
            {
                CurrentSide = FeatureSupportedSide;
            }

            base.SetActive();
        }
        #endregion

        #region Instrument Logic

        /// <summary>
        /// Gets the a current fitting instrument.
        /// </summary>
        /// <returns></returns>
        protected FittingInstrument GetACurrentFittingInstrument()
        {
            return GetInstrument(CurrentSide);
        }

        /// <summary>
        /// Any side other than Left, including Binaural and None, maps to the right instrument.
        /// </summary>
        internal FittingInstrument GetInstrument(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return _LeftFI;
                default:
                    return _RightFI;
            }
        }

        internal IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            var fittingInstrument = GetInstrument(side);
            // Returns null when the side has no fitting instrument, and also when that instrument
            // has no audiology instrument.
            return fittingInstrument == null ? null : fittingInstrument.Instrument;
        }

        /// <summary>
        /// Tries to get a audiology instrument that represents this screen or one of the fitting
        /// instruments that make up this screen.
        /// </summary>
        internal bool TryGetAnAudiologyInstrument(out IAudiologyInstrument ai)
        {
            // Takes the first pair member, in the pair's enumeration order, that is non-null and
            // has an audiology instrument; if neither does, ai is null and false is returned.
            ai = Instruments
                .Enumerate()
                .Where(fi => (fi != null) && (fi.Instrument != null))
                .Select(fi => fi.Instrument)
                .FirstOrDefault();
            if (ai == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Navigation

        /// <summary>
        /// Returns null when the context exposes no navigation commands; otherwise the caller's
        /// selector picks one command from them.
        /// </summary>
        protected internal ICommand GetNavigationCommand(Func<INavigationCommands, ICommand> getNavigationCommand)
        {
            var navigationCommands = ViewModelContext.NavigationCommands;
            return navigationCommands == null ? null : getNavigationCommand(navigationCommands);
        }

        /// <summary>
        /// This will be obsolete when the FittingViewModel gets ICommands off the context object.
        /// </summary>
        public INavigationCommands NavigationCommands { get; private set; }

        #endregion

        /// <summary>
        /// Returns null by default; overrides supply the ranges.
        /// </summary>
        protected virtual List<FrequencyHighlightRange> GetFrequencyRangesToHighlight()
        {
            return null;
        }

        /// <summary>
        /// Read on every access from the application-wide AppController instance, not from the view
        /// model context.
        /// </summary>
        public FittingDataManager FittingDataManager => AppController.Instance.SessionController.FittingController.Model.FittingDataManager;
    }
}
