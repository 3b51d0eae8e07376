/*
 * Combines up to two monaural fitting conditions into one binaural condition. Each per-side query
 * is forwarded to the condition bound to that side, with the side fixed to Right or Left, and
 * falls back to a default (null, Undefined, CreateNew or false) when that side has no condition or
 * the side is neither Right nor Left; dirty-state and originally-live queries throw instead.
 * Whole-fitting operations such as conflict checks, post-initialization and cleanup run on each
 * present condition, right first. Conditions can be swapped per side after construction through
 * BindToFittingCondition.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class BinauralFittingCondition : FittingCondition
    {
        /// <summary>
        /// Either field may be null when only one side is fitted, so every member checks before
        /// use.
        /// </summary>
        private MonauralFittingCondition _RightCondition;
        private MonauralFittingCondition _LeftCondition;

        /// <summary>
        /// At least one condition must be non-null: the base takes the right condition's audiogram
        /// composer when present, otherwise the left's, and with both null reading
        /// leftCondition.AudiogramComposer throws NullReferenceException.
        /// </summary>
        public BinauralFittingCondition(MonauralFittingCondition rightCondition, MonauralFittingCondition leftCondition)
            : base(rightCondition != null ? rightCondition.AudiogramComposer : leftCondition.AudiogramComposer)
        {
            _RightCondition = rightCondition;
            _LeftCondition = leftCondition;
        }

        /// <summary>
        /// Overrides the base no-op by running the per-side conflict check for each present side,
        /// right first, with the same resolution.
        /// </summary>
        public override void CheckForAudiogramConflict(AudiogramConflictResolution? resolutionToApply)
        {
            if (_RightCondition != null)
            {
                _RightCondition.CheckForAudiogramConflict(Side.Right, resolutionToApply);
            }
            if (_LeftCondition != null)
            {
                _LeftCondition.CheckForAudiogramConflict(Side.Left, resolutionToApply);
            }
        }

        public override IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    // A Right request with no right condition breaks out and returns null;
                    // Side.Binaural matches no case and also returns null.
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetAudiologyInstrument(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetAudiologyInstrument(Side.Left);
                    }
                    break;
            }
            return null;
        }

        public override IDataLog GetDataLog(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetDataLog(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetDataLog(Side.Left);
                    }
                    break;
            }
            return null;
        }

        public override FittingFormula GetFittingFormula(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetFittingFormula(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetFittingFormula(Side.Left);
                    }
                    break;
            }
            // Undefined is returned for a missing condition or for a side other than Right or
            // Left.
            return FittingFormula.Undefined;
        }

        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetContextInitializeCondition(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetContextInitializeCondition(Side.Left);
                    }
                    break;
            }
            // With no condition for the side, CreateNew is reported.
            return FittingInstrumentSource.CreateNew;
        }

        /// <summary>
        /// The same formula is passed to each present condition, right first.
        /// </summary>
        public override void DoPostInitialization(FittingFormula fittingFormula)
        {
            if (_RightCondition != null)
            {
                _RightCondition.DoPostInitialization(fittingFormula);
            }
            if (_LeftCondition != null)
            {
                _LeftCondition.DoPostInitialization(fittingFormula);
            }
        }

        public override bool IsBinaural
        {
            get
            {
                // True only when both conditions exist and each supports fitting its own side; one
                // side missing or unsupported makes the fitting non-binaural.
                return (_RightCondition != null  && _RightCondition.IsSideSupportedForFitting(Side.Right) &&
                        _LeftCondition != null && _LeftCondition.IsSideSupportedForFitting(Side.Left));
            }
        }

        /// <summary>
        /// Rebinds only the slot matching the condition's own Side; the base keeps the audiogram
        /// composer chosen at construction. A null argument throws NullReferenceException at the
        /// side check.
        /// </summary>
        public void BindToFittingCondition(MonauralFittingCondition fittingCondition)
        {
            MonauralFittingCondition mc = fittingCondition;
            if (mc.Side != Side.Left && mc.Side != Side.Right)
            {
                // Sides other than Right or Left are rejected here, so the switch below needs no
                // default.
                throw new Exception("Cannot use BindToFittingCondition with invalid side");
            }

            switch (fittingCondition.Side)
            {
                case Side.Right:
                    _RightCondition = fittingCondition;
                    break;
                case Side.Left:
                    _LeftCondition = fittingCondition;
                    break;
            }
        }

        public override bool IsSideSupportedForFitting(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.IsSideSupportedForFitting(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.IsSideSupportedForFitting(Side.Left);
                    }
                    break;
            }
            return false;
        }

        public override FittingStateSerializer GetFittingStateSerializer(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetFittingStateSerializer(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetFittingStateSerializer(Side.Left);
                    }
                    break;
            }
            return null;
        }

        public override bool GetInitialDirtyState(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.GetInitialDirtyState(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.GetInitialDirtyState(Side.Left);
                    }
                    break;
                // Sides other than Right or Left throw here, while a Right or Left side with no
                // condition breaks out of the switch and reaches the throw below; there is no
                // false fallback as in the other per-side queries.
                default:
                    throw new Exception(String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "Unable to GetInitialDirtyState for Invalid Side {0}", side));
            }
            throw new Exception(String.Format(
              System.Globalization.CultureInfo.InvariantCulture,
              "GetInitialDirtyState dropped through due to an internal issue for the {0} side", side));
        }

        /// <summary>
        /// Cleanup is delegated to each present condition, right first.
        /// </summary>
        public override void Cleanup()
        {
            if (_RightCondition != null)
            {
                _RightCondition.Cleanup();
            }
            if (_LeftCondition != null)
            {
                _LeftCondition.Cleanup();
            }
        }

        public override bool WasSideOriginallyLive(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    if (_RightCondition != null)
                    {
                        return _RightCondition.WasSideOriginallyLive(Side.Right);
                    }
                    break;
                case Side.Left:
                    if (_LeftCondition != null)
                    {
                        return _LeftCondition.WasSideOriginallyLive(Side.Left);
                    }
                    break;
                // As with dirty state, invalid sides throw here and a missing condition falls
                // through to the throw below.
                default:
                    throw new Exception(String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "Unable to get WasSideOriginallyLive for Invalid Side {0}", side));
            }
            throw new Exception(String.Format(
              System.Globalization.CultureInfo.InvariantCulture,
              "GetInitialDirtyState dropped through due to an internal issue for the {0} side", side));
        }

        // Returns true if Audiometer is NOT Disabled OR Null for EITHER or BOTH sides
        // We want to know if we are to allow the users default view preference
        // to be set to Audiometer if ONE or BOTH sides are not Disabled
        public override bool IsAudiometerAllowedAsDefaultView
        {
            // Returns false in three cases: only right present and it disallows, only left present
            // and it disallows, or both present and both disallow. Example: right allows and left
            // disallows gives true; neither condition present also gives true.
            get
            {
                // If we have a right but no left and Right is not allowed, we do not allow Audiometer
                if (_RightCondition != null && _LeftCondition == null)
                {
                    if (!_RightCondition.IsAudiometerAllowedAsDefaultView)
                    {
                        return false;
                    }
                }

                // If we have a left but no right and Left is not allowed, we do not allow Audiometer
                if (_LeftCondition != null && _RightCondition == null)
                {
                    if (!_LeftCondition.IsAudiometerAllowedAsDefaultView)
                    {
                        return false;
                    }
                }

                // If we have both left and right but neither are allowed, we do not allow Audiometer
                if (_LeftCondition != null && _RightCondition != null)
                {
                    if (!_LeftCondition.IsAudiometerAllowedAsDefaultView &&
                        !_RightCondition.IsAudiometerAllowedAsDefaultView)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The side argument is ignored: the right condition's data is returned whenever it exists,
        /// and the left's only when there is no right condition.
        /// </summary>
        public override RealTimeCaptureCollection GetCapturedRealTimedata(Side side)
        {
            if (_RightCondition != null)
            {
                return _RightCondition.GetCapturedRealTimedata(Side.Right);
            }
            else if (_LeftCondition != null)
            {
                return _LeftCondition.GetCapturedRealTimedata(Side.Left);
            }
            return null;
        }

        public override string FittingComments
        {
            get
            {
                // Right's comment wins unless it is null; an empty string from the right is still
                // returned and hides the left's comment.
                string fitComment = null;
                if (_RightCondition != null)
                {
                    fitComment = _RightCondition.FittingComments;
                }
                if (fitComment == null && _LeftCondition != null)
                {
                    fitComment = _LeftCondition.FittingComments;
                }
                return fitComment;
            }
        }

        /// <summary>
        /// Null when no right condition is bound.
        /// </summary>
        public MonauralFittingCondition RightCondition
        {
            get
            {
                return _RightCondition;
            }
        }

        public MonauralFittingCondition LeftCondition
        {
            get
            {
                return _LeftCondition;
            }
        }
    }
}
