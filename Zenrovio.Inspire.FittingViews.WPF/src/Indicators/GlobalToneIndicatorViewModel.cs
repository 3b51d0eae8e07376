using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TranslationStringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// GlobalToneIndicatorViewModel for indicator xml.
    /// </summary>
    public class GlobalToneIndicatorViewModel : GlobalIndicatorViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalToneIndicatorViewModel"/> class.
        /// </summary>
        /// <param name="generateToneSequenceProvider">Tone sequence provider</param>
        /// <param name="communicationsServiceProvider">Communication service provider</param>
        /// <param name="attributeContainer">Indicator attribute container</param>
        /// <param name="context">Fitting context</param>
        public GlobalToneIndicatorViewModel(IGenerateToneSequenceProvider generateToneSequenceProvider, ICommunicationsServiceProvider communicationsServiceProvider, IndicatorAttributesContainer attributeContainer, IFittingViewModelContext context)
            : base(generateToneSequenceProvider, communicationsServiceProvider, context)
        {
        }

        /// <summary>
        /// Gets the label of this view model.
        /// </summary>
        public override string Label
        {
            get { return "GlobalTone"; }
        }

        /// <summary>
        /// Handles the commands for this view model.
        /// </summary>
        /// <param name="param">Command parameters</param>
        protected override void ExecuteReset(object param)
        {
            // The base reset runs first, so usage is only tracked once the reset itself has not
            // thrown.
            base.ExecuteReset(param);
            // The second argument is "PureTone", not the "GlobalTone" label, so usage reports
            // group this under the pure-tone name.
            TrackData.TrackIndicatorScreenAction("Indicator Global Reset Clicked", "PureTone");
        }

        /// <summary>
        /// Gets the global indicator of the specified instrument.
        /// </summary>
        /// <param name="ai">Audiology instrument</param>
        /// <returns>GetGlobalIndicator</returns>
        protected override GlobalIndicator GetGlobalIndicator(IAudiologyInstrument ai)
        {
            // With no instrument on a side there is no global indicator for it, and callers get
            // null instead of an exception.
            return ai != null ? ai.IndicatorMgr.GlobalTones : null;
        }

        /// <summary>
        /// Refreshes the context for PresentationLevelAdjustmentContext
        /// </summary>
        protected override void RefreshPresentationLevelAdjustmentContext()
        {
            // Events are unbound before the adjustment context is replaced and bound again after,
            // so handlers never stay attached to the old context or fire while it is half built.
            this.UnbindPresentationViewmodelContextEvents();
            PresentationLevelAdjustmentContext = this.RefreshAdjustmentViewModel(PresentationLevelAdjustmentContext, GetLevelUpDownAdjustment, UITranslator.GetString(TranslationStringKeys.PuretoneLevel), false);
            this.BindPresentationViewModelContextEvents();
        }

        /// <summary>
        /// Gets the visibility.
        /// </summary>
        public override Visibility IndicatorVisible
        {
            get
            {
                // A Halo-family device on either side hides the whole indicator, even if the other
                // side holds a different family.
                return IsDeviceHalo() ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Determines whether the fitting instruments are HALO
        /// </summary>
        /// <returns>true when fitting instruments are HALO, otherwise false</returns>
        private bool IsDeviceHalo()
        {
            bool result = false;
            // Only these three families count; any other product family leaves the indicator
            // visible.
            List<ProductFamily> haloDevices = new List<ProductFamily>() { ProductFamily.Halo, ProductFamily.Halo2, ProductFamily.Halo3 };
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                FittingInstrument fittingInstrument = this.GetInstrument(side);
                // A side with no fitting instrument, or with one but no device attached, is
                // skipped; if both sides are empty the result stays false and the indicator shows.
                if (fittingInstrument == null || fittingInstrument.Instrument == null)
                {
                    continue;
                }

                if (haloDevices.Contains(fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                {
                    result = true;
                    // One match is enough, so the loop stops at the first Halo-family side.
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the undo text for this view model.
        /// </summary>
        /// <returns>Undo text</returns>
        protected override string GetResetUndoText()
        {
            // This translated text is what the undo entry for a reset shows.
            return UITranslator.GetString(TranslationStringKeys.PureTones_Reset);
        }
    }
}
