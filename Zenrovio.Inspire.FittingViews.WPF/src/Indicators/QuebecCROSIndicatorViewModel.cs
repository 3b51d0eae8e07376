/*
 * Extends the composite indicator view model with a single demo toggle that changes which tone
 * sequences it plays and how it summarizes indicators. ChooseDemoSideCommand writes its bool
 * argument into IsTransmitterDemoSelected. Both overrides read that flag when they run.
 * DetermineToneSequenceToPlay swaps the base class's choice for its NFMI transmitter equivalent.
 * GetIndicatorSummaries passes the flag into the summary it yields. No demo values are kept beyond
 * that one flag.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// This View Model is much like a Demo Self-Check View Model, but it doesn't collect any Demo Self-Check values,
    /// it just switches the presentation mode of the Quebec CROS tone sequence for the NFMI transmitter.
    /// </summary>
    public class QuebecCROSIndicatorViewModel : CompositeIndicatorViewModel
    {
        /// <summary>
        /// This is the backing field for the toggle. It defaults to false, so
        /// DetermineToneSequenceToPlay returns the base class's sequence unchanged until the
        /// command sets it.
        /// </summary>
        private bool _isTransmitterDemoSelected;

        public QuebecCROSIndicatorViewModel(CompositeIndicatorModel model,
            IGenerateToneSequenceProvider generateToneSequenceProvider, IFittingViewModelContext context)
            : base(model, generateToneSequenceProvider, context)
        {
        }

        public bool IsTransmitterDemoSelected
        {
            get { return _isTransmitterDemoSelected; }
            set
            {
                SetProperty(ref _isTransmitterDemoSelected, value);
            }
        }

        private ICommand _chooseDemoSideCommand;

        public ICommand ChooseDemoSideCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance. Its bool argument is copied straight into
                // IsTransmitterDemoSelected, which raises the property change through SetProperty.
                return _chooseDemoSideCommand ?? (_chooseDemoSideCommand = new DelegateCommand<bool>(
                    (param) =>
                    {
                        IsTransmitterDemoSelected = param;
                    })
                );
            }
        }

        protected override ToneSequence DetermineToneSequenceToPlay(Side side, IndicatorID indicatorID)
        {
            // The base class still picks the sequence for this side and indicator. Only its NFMI
            // transmitter form is substituted when the toggle is on.
            ToneSequence toneSequence = base.DetermineToneSequenceToPlay(side, indicatorID);

            if (IsTransmitterDemoSelected)
            {
                // If the "demo" mode is active, use the equivalent tone sequence for the NFMI transmitter.
                return toneSequence.GetEquivalentToneSequenceForNFMITransmitter();
            }
            else
            {
                return toneSequence;
            }
        }

        /// <summary>
        /// Yields at most one summary: the indicator for indicatorID on CurrentSide, and only when
        /// that indicator exists and is enabled. Otherwise the sequence is empty. Because this is
        /// an iterator, the flag and the indicator are read when the caller first enumerates the
        /// result, not when the method is called.
        /// </summary>
        protected override IEnumerable<IndicatorToneSummary> GetIndicatorSummaries(IndicatorID indicatorID)
        {
            bool isNfmiTransmitterDemonstrating = this.IsTransmitterDemoSelected;

            IIndicator responseIndicator = this.GetIndicator(indicatorID, this.CurrentSide);
            if (responseIndicator != null && responseIndicator.IsEnabled())
            {
                yield return new IndicatorToneSummary(
                    responseIndicator.WaveFileKey,
                    responseIndicator.PreAlertCueFileKey,
                    responseIndicator.PostAlertCueFileKey,
                    responseIndicator.PlayAnAlertBeforeIndicator,
                    isNfmiTransmitterDemonstrating);
            }
        }
    }
}
