using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Groups several position adjustments so that they step together. Callers must dispose it.
    /// </summary>
    public interface IMultiAdjustment : IDisposable, IUpDownAdjustment
    {
        #region Properties
        /// <summary>
        /// The name of this multi adjustment.
        /// </summary>
        string Name
        {
            // Display name of the multi adjustment.
            get;
        }

        /// <summary>
        /// Center frequency of the frequency range this multi adjustment covers.
        /// </summary>
        int ModelCenterFrequency { get; }
        /// <summary>
        /// Upper edge of the covered frequency range.
        /// </summary>
        int HighFrequency { get; }
        /// <summary>
        /// Lower edge of the covered frequency range.
        /// </summary>
        int LowFrequency { get; }

        /// <summary>
        /// Display text of the multi adjustment.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The adjustments that this multi adjustment uses to adjust its corresponding bands.
        /// </summary>
        Adjustments<IPositionAdjustment> Adjustments
        {
            // The position adjustments that are stepped together by Increment and Decrement.
            get;
        }

        #endregion Properties

        /// <summary>
        /// Attempts to increment the adjustment(s) that
        /// make up the multi adjustment.
        /// </summary>
        /// <param name="incrementCount">The number of positions to
        /// increment the adjustment(s).
        /// </param>
        /// <returns>True if the multi adjustment was not at
        /// maximum when the method was called, otherwise false.
        /// </returns>
        bool Increment(int incrementCount);

        /// <summary>
        /// Attempts to decrement the adjustment(s) that
        /// make up the multi adjustment.
        /// </summary>
        /// <param name="decrementCount">The number of positions to
        /// decrement the adjustment(s).
        /// </param>
        /// <returns>True if the multi adjustment was not at
        /// minimum when the method was called, otherwise false.
        /// </returns>
        bool Decrement(int decrementCount);
    }
}
