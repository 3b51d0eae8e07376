/*
 * Works out which side or sides of the fitting are being swap-fitted and packages that with the
 * fitting and session instruments into a SwapFitWizardData. GetWizardData computes the side before
 * filling the data, because the all-devices flag and the stored side both read it. A side counts
 * only when its live fitting instrument supports the swap-fit feature, a session instrument
 * exists, DestinationIsESeries3ButSourceIsNotESeries3 is false, and the two instruments are not
 * identical.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    [Export(typeof(ISwapFitWizardDataBuilder))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SwapFitWizardDataBuilder : ISwapFitWizardDataBuilder
    {
        private FittingInstrument _RightFI;
        private FittingInstrument _LeftFI;

        private Side _SwapFitSide;
        private IAudiologyInstrument _RightSessionInstrument;
        private IAudiologyInstrument _LeftSessionInstrument;

        /// <summary>
        /// Created once per builder, so repeated GetWizardData calls overwrite and return the same
        /// instance.
        /// </summary>
        private SwapFitWizardData _WizardData = new SwapFitWizardData();

        /// <summary>
        /// The two session instruments are resolved by MEF contract name, apart from the fitting
        /// instruments taken from the context.
        /// </summary>
        [ImportingConstructor]
        public SwapFitWizardDataBuilder([Import("rightSwapFitSessionInstrument")] IAudiologyInstrument rightSessionInstrument, [Import("leftSwapFitSessionInstrument")] IAudiologyInstrument leftSessionInstrument, IFittingViewModelContext context)
        {
	        _RightFI = context.RightInstrument;
	        _LeftFI = context.LeftInstrument;
            _RightSessionInstrument = rightSessionInstrument;
            _LeftSessionInstrument = leftSessionInstrument;
        }

        public SwapFitWizardData GetWizardData()
        {
            SetSwapFitSide();
            InitializeWizardData();
            return _WizardData;
        }

        /// <summary>
        /// Right is checked before Left, and the stored side is whatever the helper accumulated;
        /// AreAllDevicesInFittingSwapFitting later compares it with Binaural.
        /// </summary>
        private void SetSwapFitSide()
        {
            var sideHelper = new SideHelper();

            AddSingleSideIfInstrumentIsSwapFitting(sideHelper, Side.Right);
            AddSingleSideIfInstrumentIsSwapFitting(sideHelper, Side.Left);

            _SwapFitSide = sideHelper.Side;
        }

        private void AddSingleSideIfInstrumentIsSwapFitting(SideHelper sideHelper, Side side)
        {
	        FittingInstrument fi = GetInstrument(side);
	        IAudiologyInstrument sessionInstrument = (side == Side.Right) ? _RightSessionInstrument : _LeftSessionInstrument;

            // All four conditions must hold; for example, a side whose instrument does not come
            // from LiveInstruments is never swap-fitted, even if it differs from the session
            // instrument.
            if (fi.Instrument != null && fi.Instrument.Definition
                                   .SupportsAudiologyFeature(AudiologyFeature.SwapFitInstrument) &&
                             sessionInstrument != null && (fi.Source == FittingInstrumentSource.LiveInstruments))
            {
                // Runs only after the null checks above, because it reads the Definition of both
                // instruments.
                if (DestinationIsESeries3ButSourceIsNotESeries3(fi, sessionInstrument))
                {
                    return;
                }

                AddSingleSideIfInstrumentsAreNotIdentical(side, fi.Instrument, sessionInstrument, sideHelper);
            }
        }

        /// <summary>
        /// Only this direction blocks a side; an ESeries3 session device paired with a non-ESeries3
        /// fitting device still passes.
        /// </summary>
        private static bool DestinationIsESeries3ButSourceIsNotESeries3(FittingInstrument fittingInstrument, IAudiologyInstrument sessionInstrument)
        {
            return AudiologyInstrumentBuilder.IsDeviceAnESeries3(fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig) &&
                   !AudiologyInstrumentBuilder.IsDeviceAnESeries3(sessionInstrument.Definition.AudiologyInstrumentConfig);
        }

        /// <summary>
        /// Instrument is swap fitting when there are differences between the instrument on the fitting 
        /// and the session instrument. 
        /// </summary>
        private static void AddSingleSideIfInstrumentsAreNotIdentical(Side side, IAudiologyInstrument fittingInstrument, IAudiologyInstrument sessionInstrument,
            SideHelper sideHelper)
        {
            if (!sessionInstrument.AreInstrumentsIdentical(fittingInstrument))
                sideHelper.Add(side);
        }

        /// <summary>
        /// Must run after SetSwapFitSide, because the all-devices flag and SwapFitSide both read
        /// _SwapFitSide.
        /// </summary>
        private void InitializeWizardData()
        {
            _WizardData.AreAllDevicesInTheFittingSwapFitting = AreAllDevicesInFittingSwapFitting();
            _WizardData.AreLeftDevicesIdentical = _LeftSessionInstrument.AreInstrumentsIdentical(_LeftFI.Instrument);
            _WizardData.AreRightDevicesIdentical = _RightSessionInstrument.AreInstrumentsIdentical(_RightFI.Instrument);
            _WizardData.LeftSessionInstrument = _LeftSessionInstrument;
            _WizardData.RightSessionInstrument = _RightSessionInstrument;
            _WizardData.LeftFittingInstrument = _LeftFI.Instrument;
            _WizardData.RightFittingInstrument = _RightFI.Instrument;
            _WizardData.SwapFitSide = _SwapFitSide;
        }

        /// <summary>
        /// Binaural gives true. Left with a right fitting instrument present, or Right with a left
        /// one present, gives false. Anything else gives true, for example Left with no right
        /// fitting instrument.
        /// </summary>
        private bool AreAllDevicesInFittingSwapFitting()
        {
            if (_SwapFitSide == Side.Binaural)
            {
                return true;
            }

            if ((_SwapFitSide == Side.Left && _RightFI.Instrument !=null) ||
                (_SwapFitSide == Side.Right && _LeftFI.Instrument !=null))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any side other than Left, including Binaural, yields the right instrument.
        /// </summary>
        private FittingInstrument GetInstrument(Side side)
        {
	        return side == Side.Left ? _LeftFI : _RightFI;
        }
	}
}
