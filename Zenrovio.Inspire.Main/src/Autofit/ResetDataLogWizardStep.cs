/*
 * Clears the data log on hearing instruments that have data logging turned on. The constructor
 * records, once for each side from the generic binaural iterator, that side's data-log manager and
 * whether it is supported. PerformWork, called from UIBlockingWizardStep.Run, narrows the
 * requested side to the supported sides and clears each one. It then reports a translated message
 * carrying today's short date. The step is offered only in full mode, and only when at least one
 * side supports it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

using ZenrovioStrings = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main.Autofit
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ResetDataLogWizardStep : UIBlockingWizardStep
    {
        public ResetDataLogWizardStep(InspireFittingController controller)
            : base(controller)
        {
            FittingModel fittingModel = FittingController.Model;
            isSideSupported = new Dictionary<Side, bool>();
            dataLogSideManagers = new Dictionary<Side, DataLogSideManager>();
            foreach (Side side in SideHelper.GenericBinauralSingleSideIterator)
            {
                FittingInstrument fittingInstrument = fittingModel.FittingDataManager.GetInstrument(side);
                dataLogSideManagers.Add(side, fittingInstrument.DataLogSideManager);
                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai = fittingInstrument.Instrument;
                isSideSupported.Add(side, IsSupported(ai));
            }
        }

        public static bool IsSupported(FittingModel fitting, PediatricGroup pediatricGroup, bool isPreFitting)
        {
            return AppController.Instance.InspireIsInFullMode &&
                   fitting.GetGenericInstrumentPair()
                          .Either((ai, side) => IsSupported(ai));
        }

        /// <summary>
        /// A side is supported when its definition supports the DataLog feature and the
        /// "DataLogEnabled" position is not 0. If that adjustment is not an IPositionAdjustment,
        /// the null-conditional gives null, which differs from 0 and so counts as supported.
        /// </summary>
        private static bool IsSupported(IAudiologyInstrument ai)
        {
            return (ai != null && (ai.Definition as AudiologyInstrumentDefinition)
                    .SupportsAudiologyFeature(AudiologyFeature.DataLog) && (ai.Adjustments["DataLogEnabled"] as IPositionAdjustment)?.Position != 0);
        }

        /// <summary>
        /// Removes every single side whose recorded flag is false. For example, Binaural with Left
        /// unsupported gives Right.
        /// </summary>
        private Side GetSupportedSideFromInitialSide(Side side)
        {
            var sidesToCheck = new SideHelper(side);
            var sidesToRemove = sidesToCheck.SingleSideIterator.Where(x => !isSideSupported[x]);

            foreach (Side single in sidesToRemove)
            {
                sidesToCheck.Remove(single);
            }

            return sidesToCheck.Side;
        }

        protected override void PerformWork(Side side)
        {
            // Support comes from the flags captured in the constructor, not from the instrument's
            // current state.
            var resetSides = new SideHelper(GetSupportedSideFromInitialSide(side));
            foreach (Side subSide in resetSides.SingleSideIterator)
            {
                dataLogSideManagers[subSide].ClearDataLog(true);
            }
            
            // The date uses the current culture's short date format and is reported against the
            // narrowed side, not the requested side.
            UpdateResults(resetSides.Side, string.Format(CultureInfo.CurrentCulture,
                         UITranslator.GetString(ZenrovioStrings.ResetDataLogWizard_ResetsCompletedOnDate),
                         DateTime.Now.ToShortDateString()));
        }

        /// <summary>
        /// Keyed by single side, and filled only in the constructor.
        /// </summary>
        private Dictionary<Side, bool> isSideSupported;
        private Dictionary<Side, DataLogSideManager> dataLogSideManagers;
    }
}
