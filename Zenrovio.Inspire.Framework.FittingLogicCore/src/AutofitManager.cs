/*
 * Answers per-ear questions about the automatic fitting feature for a right and a left fitting
 * instrument given at construction, and reads or writes the flag that records whether it has run.
 * Binaural queries call the single-side versions for both ears and combine the results. The checks
 * build on one another: showing needs an instrument whose definition supports the feature, running
 * also needs live communication, and readiness and the run flag consult the instrument only once
 * running is possible.
 */
using System;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutofitManager
    {        
        private readonly FittingInstrument _RightFI;
        private readonly FittingInstrument _LeftFI;

        public AutofitManager(FittingInstrument rightFI, FittingInstrument leftFI)
        {
            _RightFI = rightFI;
            _LeftFI = leftFI;
        }

        /// <summary>
        /// Only Right and Left map to an instrument; any other side throws ArgumentException, so
        /// callers must split Binaural into its two ears before calling this.
        /// </summary>
        private FittingInstrument GetFittingInstrument(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightFI;
                case Side.Left:
                    return _LeftFI;
                default:
                    throw new ArgumentException("No FittingInstrument for side " + side);
            }
        }

        public bool AutofitCanBeShown(Side side)
        {
            
            // Binaural counts as shown when either ear supports the feature.
            if (side == Side.Binaural)
            {
                return AutofitCanBeShown(Side.Left) || AutofitCanBeShown(Side.Right);
            }

            FittingInstrument fi = GetFittingInstrument(side);
            // With no instrument bound on this side, the feature is not shown and the definition
            // is never consulted.
            if (fi.Instrument == null)
            {
                return false;
            }

            return fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoFit);
        }

        public bool AutofitCanBeRun(Side side)
        {
            if (side == Side.Binaural)
            {
                // Binaural needs both ears able to run, which is stricter than showing, where one
                // ear is enough.
                return AutofitCanBeRun(Side.Left) && AutofitCanBeRun(Side.Right);
            }

            FittingInstrument fi = GetFittingInstrument(side);           
            return AutofitCanBeShown(side) && fi.CanCommunicateWithLiveInstrument;
        }

        public bool AutofitReady(Side side)
        {
            if (side == Side.Binaural)
            {
                return AutofitReady(Side.Right) && AutofitReady(Side.Left);
            }

            // A side that cannot run reports ready so that it does not hold up the binaural
            // result; for example, with the left ear not runnable and the right ear fully read,
            // Binaural gives true.
            if (!AutofitCanBeRun(side))
                return true;

            FittingInstrument fi = GetFittingInstrument(side);
            return fi.ReadCompleteState.IsReadCompletelyFinished;
        }

        public bool DeviceBitUnset(Side side)
        {
            // The runnable check comes first, so for Binaural both ears must be runnable before
            // anything is checked; after that, one ear with an unset flag is enough.
            if (!AutofitCanBeRun(side))
                return false;
            if (side == Side.Binaural)
                return DeviceBitUnset(Side.Left) || DeviceBitUnset(Side.Right);
            IFittingMdaV1 mda = GetMDA(side);
            return !(mda.AutoFitHasRun);
        }

        public void SetDeviceBit(Side side)
        {
            SetDeviceBit(side, true);
        }

        public void ClearAutoFitHasRun(Side side)
        {
            SetDeviceBit(side, false);
        }

        private void SetDeviceBit(Side side, bool autoFitHasRun)
        {
            if (side == Side.Binaural)
            {
                SetDeviceBit(Side.Right, autoFitHasRun);
                SetDeviceBit(Side.Left, autoFitHasRun);
                return;
            }

            if (side == Side.Simulator) //can't do this for simulator.
                return;

            // The flag is written only when the fitting MDA exists and implements IFittingMdaV1;
            // otherwise the call does nothing for that side.
            IFittingMdaV1 mda = GetMDA(side);
            if (mda != null)
                mda.AutoFitHasRun = autoFitHasRun;
        }

        private IFittingMdaV1 GetMDA(Side side)
        {
            // The null-conditional chain yields null when the instrument or its MDA is missing or
            // is of another type, but an unmapped side still throws inside GetFittingInstrument.
            return GetFittingInstrument(side)?.Instrument?.FittingMDA as IFittingMdaV1;            
        }
    }
}
