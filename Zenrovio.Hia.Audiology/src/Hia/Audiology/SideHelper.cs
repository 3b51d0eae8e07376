using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Holds one Side value and treats Left, Right and Binaural as a set of ears, Binaural being
    /// both and None being empty.
    /// </summary>
    public class SideHelper
    {
        Side _Side;
        public SideHelper()
            : this(Side.None)
        {
        }
        
        public SideHelper(Side side)
        {
            Side = side;
        }

        /// <summary>
        /// Gets or sets the side of the SideHelper object
        /// </summary>
        public Side Side
        {
            get { return (_Side); }
            set { _Side = value; }
        }

        /// <summary>
        /// whether the side passed in is included in our side 
        /// </summary>
        public bool IsSideIncluded(Side side)
        {
            // None on either side is never included, so a None helper includes nothing; Binaural
            // includes Left, Right and Binaural.
            return (!IsNone && side != Side.None && ((Side == side) || (Side == Side.Binaural)));
        }

        /// <summary>
        /// Adds the specified side to our side
        /// </summary>
        public void Add(Side side)
        {
            // Adding Binaural always yields Binaural, whatever was held before.
            if (side == Side.Binaural)
            {
                Side = side;
            }
            else if (side == Side.Right || side == Side.Left)
            {
                // Undefined is treated like None here, so adding Left to Undefined gives Left.
                if (Side == Side.None || Side == Side.Undefined)
                {
                    Side = side;
                }
                else
                {
                    // Adding the side already held leaves it unchanged, so repeated adds are
                    // harmless.
                    if (side != Side)
                    {
                        // Side is already one right or left so adding the other side makes it binaural.
                        Side = Side.Binaural;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the specified side from the SideHelper
        /// </summary>
        public void Remove(Side side)
        {
            // Removing Binaural clears both ears; removing None or any other value changes
            // nothing.
            if (side == Side.Binaural)
            {
                Side = Side.None;
            }
            else if (side == Side.Left)
            {
                if (Side == Side.Binaural)
                {
                    Side = Side.Right;
                }
                else if (Side == Side.Left)
                {
                    Side = Side.None;
                }
            }
            else if (side == Side.Right)
            {
                if (Side == Side.Binaural)
                {
                    Side = Side.Left;
                }
                else if (Side == Side.Right)
                {
                    Side = Side.None;
                }
            }
        }

        /// <summary>
        /// Gets the intersection.
        /// </summary>
        /// <param name="side">The side.</param>
        public Side GetIntersection(Side side)
        {
            // Undefined, None or any other held value falls through and yields None.
            switch (Side)
            {
                case Side.Left:
                case Side.Right:
                    // Left with Binaural gives Left; Left with Right gives None.
                    if ((side == Side) || (side == Side.Binaural))
                    {
                        return (Side);
                    }
                    break;
                case Side.Binaural:
                    switch (side)
                    {
                        case Side.Left:
                        case Side.Right:
                        case Side.Binaural:
                            return (side);
                    }
                    break;
            }
            return (Side.None);
        }

        /// <summary>
        /// Gets the complement.
        /// </summary>
        /// <param name="side">The side.</param>
        public Side GetComplement(Side side)
        {
            // Works on a copy so our own Side is not changed, e.g. Binaural minus Left gives
            // Right.
            var helper = new SideHelper(Side);
            //Complement is the side removed from our side.
            helper.Remove(GetIntersection(side));
            return helper.Side;
        }

        public bool DoesSideIntersect(Side side)
        {
            return GetIntersection(side) != Side.None;
        }

        public bool IsSingleSide
        {
            get { return (Side == Side.Left || Side == Side.Right); }
        }


        /// <summary>
        /// Yields Right before Left; Binaural gives both, None or Undefined gives nothing.
        /// </summary>
        public IEnumerable<Side> SingleSideIterator
        {
            get
            {
                if (IsSideIncluded(Side.Right))
                {
                    yield return Side.Right;
                }

                if (IsSideIncluded(Side.Left))
                {
                    yield return Side.Left;
                }
            }
        }


        /// <summary>
        /// Whether our side is none.
        /// </summary>
        public bool IsNone
        {
            get { return (Side == Side.None); }
        }


        /// <summary>
        /// A user interface/implementation generic collection of the
        /// individual, unary side selections from Left to Right.
        /// To be used in collections which should enumerate the unique individual
        /// sides and their side-strings as tags; specifically in user interface.
        /// </summary>
        public static IEnumerable BinauralSingleSideIterator
        {
            // Fixed order Left then Right, independent of any instance's Side.
            get
            {
                yield return Side.Left;
                yield return Side.Right;
            }
        }


        /// <summary>
        /// A GENERIC user interface/implementation collection of the individual, 
        /// unary side selections from Left to Right.
        /// To be used in collections which should enumerate the unique individual
        /// sides and their side-strings as tags; specifically in user interface.
        /// </summary>
        public static IEnumerable<Side> GenericBinauralSingleSideIterator
        {
            get
            {
                yield return Side.Left;
                yield return Side.Right;
            }
        }
    }
}
