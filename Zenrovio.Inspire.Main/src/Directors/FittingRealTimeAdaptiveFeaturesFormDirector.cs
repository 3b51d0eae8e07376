/*
 * Hosts the adaptive features form as a main director with left, right and binaural children that
 * are all built with one SelectedFeatureManager, so they work from one selection object. Side
 * directors are created per instrument, and a present instrument whose definition lacks adaptive
 * features gets an unsupported-feature director instead. Show and Hide bracket the base calls with
 * increments and decrements of the incompatible window count; the form also requires compatible
 * firmware and hides streaming, telecoil and simple adjust.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Adaptive Features
    /// </summary>
    public class FittingRealTimeAdaptiveFeaturesFormDirector : FittingMainDirector
    {
        #region Private Variables

        /// <summary>
        /// One instance handed to all three children; its default selection is Quiet.
        /// </summary>
        SelectedFeatureManager _SelectedFeatureManager = new SelectedFeatureManager();

        #endregion Private Variables

        public FittingRealTimeAdaptiveFeaturesFormDirector(InspireFittingController controller)
            : base(controller)
        {
            // Children are created before the director starts listening to instrument changes and
            // before side rules are enforced.
            this.LeftDirector = CreateSideDirector(Side.Left);
            this.RightDirector = CreateSideDirector(Side.Right);
            this.BinauralDirector = new FittingRealTimeAdaptiveFeaturesFormBinauralDirector(this, _SelectedFeatureManager);
            ForceDirectorToListenToInstrumentChanged();
            EnforceSideRules();
        }

        protected override bool RequiresCompatibleFirmware()
        {
            return true;
        }

        public override void Show()
        {
            // The count goes up on every Show and down on every Hide, so the two calls must stay
            // paired.
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            base.Show();
        }

        public override void Hide()
        {
            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            base.Hide();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Streaming, telecoil and simple adjust are never offered on this form; every other
            // feature defers to the base rules.
            if (feature == FittingFeatures.Streaming || feature == FittingFeatures.Telecoil)
            {
                return false;
            }

            if (feature == FittingFeatures.SimpleAdjust)
            {
                return false;
            }

            return base.IsFeatureAvailable(feature);
        }

        public override void Dispose()
        {
            if (this.LeftDirector != null)
            {
                // Only side directors of the adaptive features type are disposed here, but both
                // references are cleared either way.
                if (this.LeftDirector is FittingRealTimeAdaptiveFeaturesSideBase)
                {
                    ((FittingRealTimeAdaptiveFeaturesSideBase)this.LeftDirector).Dispose();
                }
                this.LeftDirector = null;
            }

            if (this.RightDirector != null)
            {
                if (this.RightDirector is FittingRealTimeAdaptiveFeaturesSideBase)
                {
                    ((FittingRealTimeAdaptiveFeaturesSideBase)this.RightDirector).Dispose();
                }
                this.RightDirector = null;
            }

            if (this.BinauralDirector != null)
            {
                // The binaural child is disposed and cleared before base cleanup runs.
                this.BinauralDirector.Dispose();
                this.BinauralDirector = null;
            }

            base.Dispose();
        }

        protected override String GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HA_ADAPTIVE_FEATURES_FORM_TITLE);
        }

        private FittingDirector CreateSideDirector(Side side)
        {
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument = this.Controller.Model.FittingDataManager.GetInstrument(side).Instrument;
            // With no instrument on a side, the adaptive side director is still used; only a
            // present instrument lacking the feature gets the unsupported director.
            if (instrument != null)
            {
                if (!instrument.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.AdaptiveFeatures))
                {
                    return new UnsupportedFeatureFittingDirector(this);
                }
            }

            return new FittingRealTimeAdaptiveFeaturesSideBase(this, _SelectedFeatureManager);
        }
    }
}
