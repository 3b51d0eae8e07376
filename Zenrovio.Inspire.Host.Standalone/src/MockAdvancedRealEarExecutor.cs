/*
 * Stands in for a real-ear measurement command executor. Begin raises PreFeatureCommandInitiated,
 * sets InProgress and raises FeatureCommandInitiated. The command then ends either through
 * CompleteCommand with statuses per side or through Cancel, both via FeatureCommandCompleted.
 * CommandSupportedSide decides availability by intersecting it with a requested side. Successful
 * statuses are checked against the instrument that the injected delegate resolves for that side.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Host.Standalone
{
    public class MockAdvancedRealEarExecutor : IFeatureCommandExecutor
    {
        /// <summary>
        /// Supplied by the constructor and called only when a side completes with Success.
        /// </summary>
        private Func<Side, FittingInstrument> GetInstrument;
        /// <summary>
        /// Its Side is the side reported in completion args, and its intersections decide command
        /// availability.
        /// </summary>
        internal SideHelper CommandSupportedSide { get; set; } = new SideHelper();

        public MockAdvancedRealEarExecutor(Func<Side, FittingInstrument> getInstrument)
        {
            this.GetInstrument = getInstrument;
            InProgress = false;

        }

        /// <summary>
        /// A side not included in side is reported as None whatever status is passed. For example,
        /// side Left with Success, Success yields Left Success and Right None.
        /// </summary>
        public void CompleteCommand(Side side, FeatureCommandCompletedStatus leftStatus, FeatureCommandCompletedStatus rightStatus)
        {
            FeatureCommandCompleted?.Invoke(this, new RealEarMeasurementCompletedEventArgs(this.CommandSupportedSide.Side, 
                this.GetStatusAndGenCurvesForSuccess(Side.Left, (side.IsSideIncluded(Side.Left) ? leftStatus : FeatureCommandCompletedStatus.None)), 
                this.GetStatusAndGenCurvesForSuccess(Side.Right, (side.IsSideIncluded(Side.Right) ? rightStatus : FeatureCommandCompletedStatus.None))));
        }

        /// <summary>
        /// Success stays Success only if the resolved instrument has an Instrument; otherwise it
        /// becomes None. Other statuses pass through unchanged, and the flag is false in every
        /// branch.
        /// </summary>
        private OneSideREMCompletionStatus GetStatusAndGenCurvesForSuccess(Side side, FeatureCommandCompletedStatus status)
        {
            if (status == FeatureCommandCompletedStatus.Success)
            {
                FittingInstrument hearingInstrument = GetInstrument(side);
                if (hearingInstrument.Instrument == null)
                {
                    return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.None, false);
                }

                // Acoustic output is read for channel argument 0 at input values 50, 70 and 90 for
                // soft, average and loud.
                var measuredCurves = new Dictionary<InputLevel, Curve>(3);
                measuredCurves.Add(InputLevel.Soft, hearingInstrument.Instrument.Model.GetAcousticOutput(0, ModelConsumerType.Normal, 50));
                measuredCurves.Add(InputLevel.Average, hearingInstrument.Instrument.Model.GetAcousticOutput(0, ModelConsumerType.Normal, 70));
                measuredCurves.Add(InputLevel.Loud, hearingInstrument.Instrument.Model.GetAcousticOutput(0, ModelConsumerType.Normal, 90));

                return new OneSideREMCompletionStatus(FeatureCommandCompletedStatus.Success, false);
            }
            else
            {
                return new OneSideREMCompletionStatus(status, false);
            }
        }

        /// <summary>
        /// Clones first so that SubtractCurve acts on a copy rather than on the passed curve.
        /// </summary>
        private Curve GetOffsetCurve(Curve curve, int dbOffset)
        {
            var clonedCurve = (Curve)curve.Clone();
            return clonedCurve.SubtractCurve(dbOffset);
        }

        public event EventHandler<FeatureCommandCompletedEventArgs> FeatureCommandCompleted;
        public event EventHandler<SideEventArgs> FeatureCommandInitiated;
        public event EventHandler<SideEventArgs> PreFeatureCommandInitiated;
        public event FeatureCommandProgressEventHandler FeatureCommandProgress;
        public event UnexpectedExceptionEatenEventHandler UnexpectedExceptionEaten;


        /// <summary>
        /// False after construction and after Cancel, and true after Begin.
        /// </summary>
        public bool InProgress { get; private set; }

        public bool IsCommandAvailable(Side side)
        {
            return this.CommandSupportedSide.DoesSideIntersect(side);
        }

        public Side DetermineValidSideForFeature(Side side)
        {
            return this.CommandSupportedSide.GetIntersection(side);
        }

        public void Begin(Side side)
        {
            // Fires before InProgress is set, while FeatureCommandInitiated fires after it, so
            // handlers of each event see a different state.
            this.PreFeatureCommandInitiated?.Invoke(this, new SideEventArgs(side));
            InProgress = true;
            FeatureCommandInitiated?.Invoke(this, new SideEventArgs(side));
        }

        public void Cancel()
        {
            // Reports Canceled with a message instead of statuses per side.
            InProgress = false;
            FeatureCommandCompleted?.Invoke(this, new FeatureCommandCompletedEventArgs(FeatureCommandCompletedStatus.Canceled, "ARE Command Completed"));
        }

        public void SetFeatureParameter(object featureParameter)
        {
            throw new NotImplementedException();
        }
    }
}
