using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// One value per ear. A side whose value is the type's default (null for objects) counts as
    /// empty: it is skipped when the pair is enumerated and left out of NonDefaultSide.
    /// </summary>
    public class GenericPair<T> : IEnumerable<T>
    {
        private T _left;
        private T _right;

        public GenericPair(T left, T right)
        {
            _left = left;
            _right = right;
        }

        /// <summary>
        /// Left or Right only; any other side throws ArgumentOutOfRangeException.
        /// </summary>
        public T GetValue(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return _left;
                case Side.Right:
                    return _right;
                default:
                    throw new ArgumentOutOfRangeException(nameof(side), side, "A pair holds one value for Left and one for Right.");
            }
        }

        /// <summary>
        /// The value of Left or Right, as GetValue gives it (the form the fitting views index by).
        /// </summary>
        public T this[Side side]
        {
            get { return GetValue(side); }
        }

        /// <summary>
        /// Binaural sets both values; None, Undefined or another side throws.
        /// </summary>
        public void SetValue(Side side, T value)
        {
            switch (side)
            {
                case Side.Left:
                    _left = value;
                    break;
                case Side.Right:
                    _right = value;
                    break;
                case Side.Binaural:
                    _left = value;
                    _right = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(side), side, "A pair holds one value for Left and one for Right.");
            }
        }

        public void SetValues(T left, T right)
        {
            _left = left;
            _right = right;
        }

        /// <summary>
        /// The sides whose value is not the default: Left, Right, Binaural or None.
        /// </summary>
        public Side NonDefaultSide
        {
            get { return GetTrueSide((value, side) => !IsDefault(value)); }
        }

        /// <summary>
        /// The sides for which the condition holds: Left, Right, Binaural or None.
        /// </summary>
        public Side GetTrueSide(Func<T, Side, bool> condition)
        {
            SideHelper sides = new SideHelper(Side.None);
            if (condition(_left, Side.Left))
            {
                sides.Add(Side.Left);
            }
            if (condition(_right, Side.Right))
            {
                sides.Add(Side.Right);
            }
            return sides.Side;
        }

        public bool Either(Func<T, Side, bool> condition)
        {
            return condition(_left, Side.Left) || condition(_right, Side.Right);
        }

        public bool Both(Func<T, Side, bool> condition)
        {
            return condition(_left, Side.Left) && condition(_right, Side.Right);
        }

        /// <summary>
        /// The non-default values, left first.
        /// </summary>
        public IEnumerable<T> Enumerate()
        {
            if (!IsDefault(_left))
            {
                yield return _left;
            }
            if (!IsDefault(_right))
            {
                yield return _right;
            }
        }

        public IEnumerable<T> GetObjects()
        {
            return Enumerate();
        }

        public void ForEach(Action<T> action)
        {
            foreach (T value in Enumerate())
            {
                action(value);
            }
        }

        /// <summary>
        /// A pair of converted values; both sides are converted, empty ones included.
        /// </summary>
        public GenericPair<TResult> Convert<TResult>(Func<T, TResult> converter)
        {
            return new GenericPair<TResult>(converter(_left), converter(_right));
        }

        public GenericPair<TResult> Convert<TResult>(Func<T, Side, TResult> converter)
        {
            return new GenericPair<TResult>(converter(_left, Side.Left), converter(_right, Side.Right));
        }

        /// <summary>
        /// A copy that keeps only the sides included in the given side; the others are empty.
        /// </summary>
        public GenericPair<T> ViewFrom(Side side)
        {
            SideHelper sides = new SideHelper(side);
            return new GenericPair<T>(sides.IsSideIncluded(Side.Left) ? _left : default(T),
                                      sides.IsSideIncluded(Side.Right) ? _right : default(T));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static bool IsDefault(T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }
    }
}
