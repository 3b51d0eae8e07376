using System;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// A container for an Animation, which describes how to modify an object
    /// in a time-dependent manner.
    /// </summary>
    public class AnimationState<T>
    {
        /// <summary>
        /// Describes how to calculate a new in-between value, when given a "from" value
        /// and a "to" value, as well as a double between 0 and 1 indicating the
        /// percentage of change between the two values.
        /// </summary>
        /// <param name="initial">The initial value</param>
        /// <param name="final">The final value</param>
        /// <param name="ratioComplete">A double between 0 and 1 indicating the completion percentage</param>
        public delegate T Interpolater(T initial, T final, double ratioComplete);

        /// <summary>
        /// Total duration; a zero span counts as complete at once, ratio 1.
        /// </summary>
        readonly TimeSpan timeSpan;
        DateTime lastAnimationTick = DateTime.Now;
        DateTime startTime;

		T initialValue;
		public T FinalValue
		{
			get { return finalValue; }
		}
		T finalValue;
		readonly Interpolater interpolater;

        public AnimationState(T initialValue, T finalValue, Interpolater interpolater, TimeSpan timeSpan)
        {
            this.initialValue = initialValue;
            this.finalValue = finalValue;
            this.interpolater = interpolater;
            this.timeSpan = timeSpan;
            startTime = DateTime.Now;
        }

        public bool Complete
        {
            get { return GetRatioComplete() >= 1; }
        }

		public T GetCurrentValue(DateTime animationTick)
		{
			// Progress is measured up to the tick passed in, not the current clock, so one pass
			// sees the same time for every animation.
			lastAnimationTick = animationTick;
			return interpolater(this.initialValue, this.finalValue, GetRatioComplete());
		}

        public virtual void Reverse()
        {
            T oldInitialValue = initialValue;
            initialValue = finalValue;
            finalValue = oldInitialValue;
            // Remaining time of the forward run becomes elapsed time of the reverse run. Example:
            // 250 ms total, 100 ms elapsed, so the start is set 150 ms before the last tick.
            TimeSpan elapsedSinceLastTick = timeSpan.Subtract(GetTimeSpanSinceStart());
            startTime = lastAnimationTick.Subtract(elapsedSinceLastTick);
        }

        double GetRatioComplete()
        {
            if (timeSpan.TotalMilliseconds == 0)
                return 1;
            TimeSpan timeSpanSinceStart = GetTimeSpanSinceStart();
            // Example: 100 ms elapsed of 250 ms gives 0.4; the ratio is capped at 1 and Complete
            // becomes true there.
            double ratioComplete = (double)timeSpanSinceStart.TotalMilliseconds / (double)timeSpan.TotalMilliseconds;
            if (ratioComplete > 1)
                ratioComplete = 1;
            return ratioComplete;
        }

        TimeSpan GetTimeSpanSinceStart()
        {
            return lastAnimationTick.Subtract(startTime);
        }
    }
}
