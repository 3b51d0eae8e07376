using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// Couples the tinnitus level controls (step size and reserve output) of the two ears of a fitting. While the
    /// sides are linked, or E2E level control is on, a setting changed on one ear is copied to the other. A reserve
    /// output change that would flatten curves is put to the user once, with the memories it changes on each ear;
    /// <see cref="ValidateReserveOutputLevelChange"/> returns true when the user cancelled it, which stops the change.
    /// </summary>
    internal class ReserveOutputStepSizeBinauralController : IReserveOutputStepSizeBinauralController
    {
        private ITinnitusUserControlFeature _leftUserControlFeature;
        private ITinnitusUserControlFeature _rightUserControlFeature;

        /// <summary>
        /// True while one ear's settings are copied to the other, so the copy raises no prompt or copy of its own.
        /// </summary>
        private bool _synchronizing;

        public event EventHandler<CancelBinauralReserveOutputArgs> CancelReserveOutputSettingChange;

        public ITinnitusUserControlFeature LeftUserControlFeature
        {
            get => _leftUserControlFeature;
            set => _leftUserControlFeature = Replace(_leftUserControlFeature, value);
        }

        public ITinnitusUserControlFeature RightUserControlFeature
        {
            get => _rightUserControlFeature;
            set => _rightUserControlFeature = Replace(_rightUserControlFeature, value);
        }

        public ITinnitusE2EFeature LeftE2EFeature { get; set; }

        public ITinnitusE2EFeature RightE2EFeature { get; set; }

        public bool SidesLinked { get; set; }

        /// <summary>
        /// Both ears are in the fitting and E2E level control is on for one of them.
        /// </summary>
        public bool IsE2ELevelControlOn => LeftE2EFeature != null && RightE2EFeature != null && IsE2ELevelControlOnEitherSide;

        public bool IsE2ELevelControlOnEitherSide => IsE2EOn(LeftE2EFeature) || IsE2EOn(RightE2EFeature);

        private bool SidesCoupled => SidesLinked || IsE2ELevelControlOn;

        public bool ValidateReserveOutputLevelChange(ITinnitusUserControlFeature initiatingUserControlFeature, int requestedLevel)
        {
            if (_synchronizing)
            {
                return false;
            }

            var side = initiatingUserControlFeature == _leftUserControlFeature ? Side.Left : Side.Right;
            // The other ear counts only when it follows this one.
            var left = side == Side.Left || SidesCoupled ? AffectedMemories(_leftUserControlFeature, requestedLevel) : new int[0];
            var right = side == Side.Right || SidesCoupled ? AffectedMemories(_rightUserControlFeature, requestedLevel) : new int[0];
            var handler = CancelReserveOutputSettingChange;
            if ((!left.Any() && !right.Any()) || handler == null)
            {
                return false;
            }

            var args = new CancelBinauralReserveOutputArgs(side, left, right);
            handler(this, args);
            return args.Cancel;
        }

        /// <summary>
        /// Copies the level controls from the ear where E2E level control is on (the right one when both are).
        /// </summary>
        public void E2EBinauralSynchronize()
        {
            if (IsE2EOn(RightE2EFeature))
            {
                SetLevelControlsOnOtherSide(Side.Right);
            }
            else if (IsE2EOn(LeftE2EFeature))
            {
                SetLevelControlsOnOtherSide(Side.Left);
            }
        }

        /// <summary>
        /// Copies the level controls of <paramref name="side"/> to the other ear, when both ears are present.
        /// </summary>
        public void SetLevelControlsOnOtherSide(Side side)
        {
            var source = side == Side.Left ? _leftUserControlFeature : _rightUserControlFeature;
            var target = side == Side.Left ? _rightUserControlFeature : _leftUserControlFeature;
            if (_synchronizing || source == null || target == null)
            {
                return;
            }

            _synchronizing = true;
            try
            {
                CopyLevelControls(source.GetLevelController(), target.GetLevelController());
            }
            finally
            {
                _synchronizing = false;
            }
        }

        public void Dispose()
        {
            LeftUserControlFeature = null;
            RightUserControlFeature = null;
        }

        /// <summary>
        /// Step size goes first, because it rebuilds the reserve output options of the target.
        /// </summary>
        protected virtual void CopyLevelControls(ITinnitusLevelController source, ITinnitusLevelController target)
        {
            if (target.LevelControlStepSizePosition != source.LevelControlStepSizePosition)
            {
                target.SetLevelControlStepSizeToPosition(source.LevelControlStepSizePosition);
            }

            target.SetReserveOutputToClosestAllowedLevel(source.LevelControlReserveOutputIndB);
        }

        protected virtual void Attach(ITinnitusLevelController levelController)
        {
            levelController.SetBinauralController(this);
            levelController.ReserveOutputBinauralSyncRequired += LevelControllerSyncRequired;
            levelController.StepSizeBinauralSyncRequired += LevelControllerSyncRequired;
        }

        protected virtual void Detach(ITinnitusLevelController levelController)
        {
            levelController.ReserveOutputBinauralSyncRequired -= LevelControllerSyncRequired;
            levelController.StepSizeBinauralSyncRequired -= LevelControllerSyncRequired;
            levelController.SetBinauralController(null);
        }

        /// <summary>
        /// A level controller asks for its ear to be copied to the other one; ignored while the ears are not coupled.
        /// </summary>
        protected void LevelControllerSyncRequired(object sender, EventArgs e)
        {
            if (SidesCoupled)
            {
                SetLevelControlsOnOtherSide(sender == _leftUserControlFeature?.GetLevelController() ? Side.Left : Side.Right);
            }
        }

        private ITinnitusUserControlFeature Replace(ITinnitusUserControlFeature oldFeature, ITinnitusUserControlFeature newFeature)
        {
            if (oldFeature != newFeature)
            {
                if (oldFeature != null)
                {
                    Detach(oldFeature.GetLevelController());
                }

                if (newFeature != null)
                {
                    Attach(newFeature.GetLevelController());
                }
            }

            return newFeature;
        }

        private static bool IsE2EOn(ITinnitusE2EFeature feature) => feature != null && feature.GetE2EController().IsE2EStimulusLevelControlOn;

        private static IEnumerable<int> AffectedMemories(ITinnitusUserControlFeature feature, int requestedLevel)
        {
            if (feature == null)
            {
                return new int[0];
            }

            feature.GetLevelController().DoesReserveOutputSettingRequireCurveFlatten(requestedLevel, out var affectedMemories);
            return affectedMemories ?? new int[0];
        }
    }
}
