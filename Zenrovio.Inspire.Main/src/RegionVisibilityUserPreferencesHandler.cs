/*
 * Makes the curve regions follow a single general preference, DisplayShadingOnSplGraph, so shading
 * for loud, soft, average, max output and threshold regions is switched on or off together. The
 * multicurve input stimulus is never shaded by this handler. The constructor subscribes to that
 * preference's change event, which raises VisibleChanged so listeners re-read the properties, and
 * Dispose detaches it.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main
{
    public class RegionVisibilityUserPreferencesHandler : CurveVisibilityHandler
    {
        /// <summary>
        /// Created per handler; the subscription made on it in the constructor is the one removed
        /// in Dispose.
        /// </summary>
        private GeneralTabUserPreferencesFacade m_generalPrefsFacade = new GeneralTabUserPreferencesFacade();

        #region Constructors

        public RegionVisibilityUserPreferencesHandler()
        {
            m_generalPrefsFacade.DisplayShadingOnSplGraphChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(m_generalPrefsFacade_DisplayShadingOnSplGraphChanged);
        }

        #endregion Constructors

        #region Overridden Properties

        public override bool LoudVisible
        {
            get
            {
                return m_generalPrefsFacade.DisplayShadingOnSplGraph;
            }
        }

        public override bool SoftVisible
        {
            get
            {
                return m_generalPrefsFacade.DisplayShadingOnSplGraph;
            }
        }

        public override bool AverageVisible
        {
            get
            {
                return m_generalPrefsFacade.DisplayShadingOnSplGraph;
            }
        }

        public override bool MaxOutputVisible
        {
            get { return m_generalPrefsFacade.DisplayShadingOnSplGraph; }
        }

        public override bool ThresholdVisible
        {
            get
            {
                return m_generalPrefsFacade.DisplayShadingOnSplGraph;
            }
        }

        public override bool MulticurveInputStimulusVisible
        {
            // Always false, so no shading is drawn for the multicurve input stimulus.
            get { return false; }
        }

        #endregion Overridden Properties

        #region Event Handlers

        private void m_generalPrefsFacade_DisplayShadingOnSplGraphChanged()
        {
            FireVisibleChanged();
        }

        #endregion Event Handlers

        public override void Dispose()
        {
            m_generalPrefsFacade.DisplayShadingOnSplGraphChanged -= m_generalPrefsFacade_DisplayShadingOnSplGraphChanged;
        }
    }
}
