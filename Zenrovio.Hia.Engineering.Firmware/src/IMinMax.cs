using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Describes a range bounded by a minimum and a maximum value.
    /// </summary>
    /// <typeparam name="T">The comparable type of the bounds.</typeparam>
    public interface IMinMax<T> where T : IComparable<T>
    {
        /// <summary>
        /// The lower bound of the range.
        /// </summary>
        T MinValue { get; }

        /// <summary>
        /// The upper bound of the range.
        /// </summary>
        T MaxValue { get; }
    }
}
