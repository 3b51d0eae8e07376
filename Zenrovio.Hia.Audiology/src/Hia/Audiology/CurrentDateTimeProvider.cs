namespace Zenrovio.Hia.Audiology
{
    using System;

    /// <summary>
    /// DI implementation for non-UnitTest usage of DateTime.Now.
    /// </summary>
    public class CurrentDateTimeProvider : ICurrentDateTimeProvider
    {
        public DateTime Now
        {
            get
            {
                // Local machine time, not UTC, so availability follows the machine's clock and
                // time zone.
                return DateTime.Now;
            }
        }
    }

    /// <summary>
    /// The Mock has a default time of the Date.Now at Construction, but it can be overridden.
    /// </summary>
    public class MockCurrentDateTimeProvider : ICurrentDateTimeProvider
    {
        #region Fields

        private DateTime _now;

        #endregion

        #region Constructors

        public MockCurrentDateTimeProvider()
        {
            // Captured once at construction. The value never advances afterwards.
            this._now = DateTime.Now;
        }

        public MockCurrentDateTimeProvider(DateTime currentTime)
        {
            this._now = currentTime;
        }

        #endregion

        #region ICurrentDateTimeProvider Members

        public DateTime Now
        {
            get
            {
                return this._now;
            }
        }

        #endregion
    }
}
