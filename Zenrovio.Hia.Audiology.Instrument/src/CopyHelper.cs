using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
   public sealed partial class CopyHelper
    {
       /// <summary>
       /// Copies the fitting from one instrument to the other using the smart copy method.
       /// This method is used in sharing devices feature.
       /// </summary>
       /// <param name="sourceInstrument">Instrument from which to copy the fitting</param>
       /// <param name="destinationInstrument">Instrument to apply the fitting to</param>
       /// <param name="side">The side for the destination instrument</param>
       /// <param name="isDirty">When this method returns, set to true.</param>
       /// <param name="pairingAddressWasSet">When this method returns, set to True if the pairing address was set otherwise set to False.</param>
        public static void DoSmartCopyFitting(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, Side side, out bool isDirty, out bool pairingAddressWasSet)
       {
           pairingAddressWasSet = false;

           // Everything captured from here to the copy belongs to the destination's identity,
           // calibration or pairing and is restored after CopyFitting overwrites the fitting.
           bool isNfmiDevice = destinationInstrument.IsNFMICrosDevice();
           var fitting = (IFittingMdaV1)destinationInstrument.FittingMDA;

           DateTime inUtc = fitting.DataLogClearedTimeInUTC;
           Audiogram audiogram = fitting.GetAudiogramCopy(true);
           bool isRealEarCapable = fitting.IsRealEarCapable;
           bool receiverChangeInProgress = fitting.ReceiverChangeInProgress;
           // An NFMI device keeps its partner in PairedNFMIInstrumentAddress, any other device in
           // PairAddress; the same variable holds whichever applies and is written back to the
           // same property.
           string nfmiPairingAddress = isNfmiDevice ? destinationInstrument.PairedNFMIInstrumentAddress: destinationInstrument.PairAddress;
           bool allowedToBeRead = fitting.AllowedToBeReadByAnyZenrovioInspire;
           Definition.CrosBiCrosDeviceType crosType = destinationInstrument.CrosBiCrosDeviceType;
           int ventId = fitting.VentID; //just for axiom designs which may be paired to a non master
           // Picks the audiogram side that holds valid data for the current formula: both ears
           // first, then left, else right.
           Side sideToUse = Side.Right;
           if (audiogram.Valid(Side.Binaural, fitting.FittingFormula))
           {
               sideToUse = Side.Binaural;
           }
           else if (audiogram.Valid(Side.Left, fitting.FittingFormula))
           {
               sideToUse = Side.Left;
           }

           // When the valid data sits on a side other than the destination's side, the audiogram
           // is mirrored so it lands on the destination's ear.
           if (sideToUse != side && sideToUse != Side.Binaural)
           {
               audiogram.SwapSides();
           }

           // MSG curves are kept only when both instruments share a hybrid id; otherwise the
           // copied curves stay.
           bool same = destinationInstrument.HasSameHybridId(sourceInstrument);
           Curve[] msgcurves = new Curve[sourceInstrument.Model.MSGCurves.Length];

           if (same) //store our commutator curves
           {
               Curve[] msgs = null;

                // This piece of code answers following questions:
                // Who has better and latest MSG curves?
                // Target Gen of Destination Device or Source Device?
               if (destinationInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasMsgCurvesBasedOnMartTablesV1_6AndLater))
               {
                   msgs = destinationInstrument.Model.MSGCurves;
               }
               else
               {
                   msgs = sourceInstrument.Model.MSGCurves;
               }

               // Curves are cloned so the later CopyFitting cannot change the saved copies; null
               // entries stay null.
               for (int i = 0; i < msgcurves.Length; i++)
               {
                   msgcurves[i] = (msgs[i] != null) ? (Curve)msgs[i].Clone() : null;
               }
           }

            //Receiver identity (create AID?) cannot be changed
            var identity = (IAudiologyIdentityMdaV1)destinationInstrument.IdentityMDA;
            string serialNumber = identity.SerialNumber;

            //Restore NFMI address after copy so NFMI devices will maintain the correct indentity.  Only valid for NFMI equipped devices

            string nfmiAddress = destinationInstrument.NFMIInstrumentAddress;
            // TFS 469092 - Stop overwriting the paired device's pairing address
            bool allowCopyAddress = !AllowedToCopyPairingAddress(sourceInstrument, destinationInstrument);

           // Task: DE2707 Unable to shut hearing aid off after smart copy
           // Validate ATL Curve in Master Audiogram to avoid no shut-off issue.
            Audiogram sourceAudiogram = ((IFittingMdaV1)sourceInstrument.FittingMDA).GetAudiogramCopy(true);
           // The ATL curve is written into the destination fitting before the copy, and only when
           // the source has valid ATL points and the destination has none.
           if (sourceAudiogram != null)
           {
               // Check if the source device contains valid ATL values
               AudiogramCurve validAtlCurveInSource = sourceAudiogram.GetATLCurve(side);
                if (validAtlCurveInSource != null && validAtlCurveInSource.CountOfValid > 0)
               {
                   // Check if the destination device does not contain valid ATL values
                   AudiogramCurve destinationAtlCurve = fitting.GetAudiogramCopy(true).GetATLCurve(side);
                   if (destinationAtlCurve != null && destinationAtlCurve.CountOfValid == 0)
                   {
                       // Set ATL curve from source to destination before copying fitting
                       Audiogram audiogramCopy = fitting.GetAudiogramCopy(true);
                       
                       audiogramCopy.SetATLCurve(side, validAtlCurveInSource);
                       fitting.PutAudiogramIntoMDA(audiogramCopy, side);
                       audiogram.SetATLCurve(side, validAtlCurveInSource);
                   }
               }
           }

           // Voice phrase pointers are read before the copy and restored after it, so the copy
           // does not replace them.
           Dictionary<IndicatorID, int> disabledVoicePhrases = destinationInstrument.GetIndicatorVoicePhrasePointers();


           // The copy runs inside this transaction so StreamBoost memory updates are suppressed
           // until it is disposed.
           using (destinationInstrument.BeginSuppressUpdatesToStreamBoostMemoryTransaction())
           {
               destinationInstrument.CopyFitting(sourceInstrument);
           }

           isDirty = true;

           if (same)
           {
               // Restored after the copy, because CopyFitting replaces the destination model's
               // curves.
               destinationInstrument.Model.MSGCurves = msgcurves;
               destinationInstrument.Model.AreMSGCurvesDirectlyFromAid = true;
           }

            destinationInstrument.RestoreSerialNumber(serialNumber);
            if (destinationInstrument.Has(Definition.AudiologyFeature.NFMISupported))
            {
                destinationInstrument.RestoreNFMIInstrumentAddress(nfmiAddress);
            }

           destinationInstrument.RestoreDisabledIndicatorVoicePhrasePointers(disabledVoicePhrases);

           // Read again because the copy may replace the fitting object read at the start.
           fitting = (IFittingMdaV1)destinationInstrument.FittingMDA;
           fitting.DataLogClearedTimeInUTC = inUtc;
           // Audiogram-changed events are held back while the saved audiogram is written.
           fitting.SuspendAudiogramChangedEvent();
           fitting.PutAudiogramIntoMDA(audiogram, side);
           fitting.ResumeAudiogramChangedEvent();
           fitting.IsRealEarCapable = isRealEarCapable;
           fitting.ReceiverChangeInProgress = receiverChangeInProgress;
           // VentID is restored only for Prism products.
           if (destinationInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Prism)
           {
               fitting.VentID = ventId;
           }

           destinationInstrument.CrosBiCrosDeviceType = crosType;

           // allowCopyAddress is the negation of AllowedToCopyPairingAddress, so the saved address
           // is written back only when that call returns false.
           if (allowCopyAddress)
           {
               if (isNfmiDevice)
               {
                   destinationInstrument.PairedNFMIInstrumentAddress = nfmiPairingAddress;
               }
               else
               {
                   destinationInstrument.PairAddress = nfmiPairingAddress;
                   // For the Livio Lite family, writing a regular pair address also invalidates
                   // the NFMI pair address.
                   if (destinationInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
                   {
                       destinationInstrument.InvalidateNFMIPairAddress();
                   }
               }
           }
           else
           {
               pairingAddressWasSet = true;
               var logger = BasicLogManager.GetLogger(typeof(CopyHelper));
               // Convert.ToInt32 throws when PairAddress is not valid hex; the catch logs a
               // message without the address instead.
               try
               {
                   logger.Info(string.Format(CultureInfo.InvariantCulture, "The pairing address is pushed into the {0} hearing aid during a session connect [PairAddress = hex:{1};dec:{2}]", side.ToString(), destinationInstrument.PairAddress, Convert.ToInt32(destinationInstrument.PairAddress, 16).ToString(CultureInfo.InvariantCulture)));
               }
               catch (Exception)
               {
                   logger.Info("The pairing address is pushed into the hearing aid during a session connect");
               }
           }

           fitting.AllowedToBeReadByAnyZenrovioInspire = allowedToBeRead;
           fitting.CheckForFittingFormulaConflict = false;
           fitting.ShouldShowExperienceManagerDialog = false;

           // Test-mode flags come from the source, not the destination.
           fitting.AidInTestMode = ((IFittingMdaV1)sourceInstrument.FittingMDA).AidInTestMode;
           fitting.UserTestMode = ((IFittingMdaV1)sourceInstrument.FittingMDA).UserTestMode;

           // Task 24911: Copying fittings and backing up a Sync RIC aid which had SC fittings - shows an SC Default Board in Analyze Fitting screen
           destinationInstrument.LoadSelfCheckBaselineBrandingParameters();
           
           // Copy, backups, etc may reset the AutoSleep Setting so take it back to default (Enabled) to match other tests.
           var autoSleepEnabled = destinationInstrument.Adjustments["AutoSleepEnabled"];
           if (autoSleepEnabled != null)
           {
               // Position 0 is taken as AutoSleep enabled, the default.
               autoSleepEnabled.Position = 0;
           }
       }
    }
}
