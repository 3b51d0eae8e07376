using System;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    /// <summary>
    /// One tinnitus stimulus band of one memory. Levels are read live from the provider; every change
    /// made here re-announces them. A locked band (see the disable transactions) refuses changes.
    /// </summary>
    internal class TinnitusBandController : PropertyChangedHelper, ITinnitusBandController
    {
        private readonly int _memoryIndex;
        private readonly int _bandIndex;
        private bool _locked;

        public TinnitusBandController(IAudiologyProviderFactory providerFactory, int memoryIndex, int bandIndex,
            ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator)
        {
            _memoryIndex = memoryIndex;
            _bandIndex = bandIndex;
            ReserveOutputCalculator = reserveOutputCalculator;
            TinnitusProvider = providerFactory.GetAudiologyProvider<IInstrumentTinnitusProvider>();

            TinnitusProvider.TinnitusBandEnabledChanged += OnTinnitusBandEnabledChanged;
            TinnitusProvider.StimulusLevelChangedDueToReserveOutputPush += OnStimulusLevelChangedDueToReserveOutputPush;
        }

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        private ITinnitusUserControlReserveOutputCalculator ReserveOutputCalculator { get; set; }

        /// <summary>
        /// Set by a disable transaction; while true the band is not <see cref="Enabled"/> and ignores changes.
        /// </summary>
        internal bool Locked
        {
            get { return _locked; }
            set
            {
                _locked = value;
                RaisePropertyChanged(() => Enabled);
            }
        }

        internal string LockReason { get; set; }

        public int StimulusDisplayFrequency { get { return TinnitusProvider.GetStimulusDisplayFrequency(_memoryIndex, _bandIndex); } }

        public double StimulusHighFrequency { get { return TinnitusProvider.GetStimulusHighFrequency(_memoryIndex, _bandIndex); } }

        public double StimulusLowFrequency { get { return TinnitusProvider.GetStimulusLowFrequency(_memoryIndex, _bandIndex); } }

        public double StimulusLevel { get { return TinnitusProvider.GetStimulusLevel(_memoryIndex, _bandIndex); } }

        public double StimulusLevelAs2cc { get { return TinnitusProvider.GetStimulusLevelAs2cc(_memoryIndex, _bandIndex); } }

        public double StimulusLevelFromAdjustment { get { return TinnitusProvider.GetStimulusLevelFromAdjustment(_memoryIndex, _bandIndex); } }

        public double StimulusLevelAsDigitalValue { get { return TinnitusProvider.GetStimulusLevelAsDigitalValue(_memoryIndex, _bandIndex); } }

        public bool IsStimulusLevelMax { get { return TinnitusProvider.IsStimulusLevelMax(_memoryIndex, _bandIndex); } }

        public bool IsStimulusLevelMin { get { return TinnitusProvider.IsStimulusLevelMin(_memoryIndex, _bandIndex); } }

        /// <summary>
        /// A band can be adjusted only while it is unlocked, the stimulus of its memory is on and the
        /// provider has its adjustment enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return !Locked
                    && TinnitusProvider.IsTinnitusStimulusEnabled(_memoryIndex)
                    && TinnitusProvider.IsBandEnabled(_memoryIndex, _bandIndex);
            }
        }

        public int StimulusLevelPosition
        {
            get { return TinnitusProvider.GetStimulusLevelPosition(_memoryIndex, _bandIndex); }
            set
            {
                if (Locked)
                {
                    return;
                }
                TinnitusProvider.SetStimulusLevelPosition(_memoryIndex, _bandIndex, value);
                OnStimulusLevelChanged();
            }
        }

        public void IncrementStimulusLevel()
        {
            IncrementStimulusLevel(1);
        }

        public void DecrementStimulusLevel()
        {
            DecrementStimulusLevel(1);
        }

        /// <summary>
        /// Steps up at most the given number of positions; stops early at the top of the scale.
        /// </summary>
        public void IncrementStimulusLevel(int numberOfPositionsToIncrement)
        {
            if (Locked)
            {
                return;
            }
            for (int i = 0; i < numberOfPositionsToIncrement && Step(true); i++)
            {
            }
            OnStimulusLevelChanged();
        }

        /// <summary>
        /// Steps down at most the given number of positions; stops early at the bottom of the scale.
        /// </summary>
        public void DecrementStimulusLevel(int numberOfPositionsToDecrement)
        {
            if (Locked)
            {
                return;
            }
            for (int i = 0; i < numberOfPositionsToDecrement && Step(false); i++)
            {
            }
            OnStimulusLevelChanged();
        }

        /// <summary>
        /// Moves the band to the position whose <see cref="StimulusLevel"/> is nearest to the target
        /// (a level of the other side's band at this band's frequency).
        /// </summary>
        internal void MatchStimulusLevel(double targetStimulusLevel)
        {
            if (Locked)
            {
                return;
            }

            while (StimulusLevel < targetStimulusLevel && Step(true))
            {
            }
            while (StimulusLevel > targetStimulusLevel && Step(false))
            {
            }

            // The level is now at or below the target (or at the bottom); one step up may be nearer.
            double levelBelow = StimulusLevel;
            if (Step(true) && Math.Abs(StimulusLevel - targetStimulusLevel) >= Math.Abs(levelBelow - targetStimulusLevel))
            {
                Step(false);
            }
            OnStimulusLevelChanged();
        }

        /// <summary>
        /// Re-announces <see cref="Enabled"/>; the memory controller calls it when its stimulus is
        /// turned on or off.
        /// </summary>
        internal void RefreshEnabled()
        {
            RaisePropertyChanged(() => Enabled);
        }

        /// <summary>
        /// One position up or down; false when the band is at the end of its scale or did not move.
        /// </summary>
        private bool Step(bool up)
        {
            if (up ? IsStimulusLevelMax : IsStimulusLevelMin)
            {
                return false;
            }

            int positionBefore = StimulusLevelPosition;
            if (up)
            {
                TinnitusProvider.IncrementStimulusLevel(_memoryIndex, _bandIndex);
            }
            else
            {
                TinnitusProvider.DecrementStimulusLevel(_memoryIndex, _bandIndex);
            }
            return StimulusLevelPosition != positionBefore;
        }

        private void OnStimulusLevelChanged()
        {
            // A band level changes the headroom left for the reserve output, so the calculator
            // re-reads it before its next check.
            ReserveOutputCalculator.Initialize();
            RefreshLevels();
        }

        private void RefreshLevels()
        {
            RaisePropertyChanged(() => StimulusLevelPosition);
            RaisePropertyChanged(() => StimulusLevel);
            RaisePropertyChanged(() => StimulusLevelAs2cc);
            RaisePropertyChanged(() => StimulusLevelFromAdjustment);
            RaisePropertyChanged(() => StimulusLevelAsDigitalValue);
            RaisePropertyChanged(() => IsStimulusLevelMax);
            RaisePropertyChanged(() => IsStimulusLevelMin);
        }

        private void OnTinnitusBandEnabledChanged(object sender, TinnitusBandEventArgs e)
        {
            if (e.MemoryIndex == _memoryIndex && e.BandIndex == _bandIndex)
            {
                RefreshEnabled();
            }
        }

        private void OnStimulusLevelChangedDueToReserveOutputPush(object sender, StimulusLevelDeltaEventArgs e)
        {
            if (e.MemoryIndex == _memoryIndex && e.BandIndex == _bandIndex)
            {
                RefreshLevels();
            }
        }
    }
}
