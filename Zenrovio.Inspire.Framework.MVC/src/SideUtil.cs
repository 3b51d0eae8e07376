/*
 * Converts a hearing-aid side between the audiology Side enum, the office system side enum and
 * HASelectionSide, so a side can be handed from one layer to another. Each converter maps only
 * Left and Right. They differ on any other value: GetOppositeSide and GetHASelectionSide throw
 * ArgumentException, GetAudiologySide throws only for Unknown and returns Side.Undefined for the
 * rest, and GetOfficeSystemSide returns Unknown. GetAudiologySide and GetOfficeSystemSide are
 * extension methods.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.OrderSchema;
using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Provides utility functions for detecting sides
    /// </summary>
    public static class SideUtil
    {
        /// <summary>
        /// Returns the other side
        /// </summary>
        /// <param name="side">Audiology Side</param>
        /// <returns>Audiology Side</returns>
        public static Side GetOppositeSide(Side side)
        {
            // Only Left and Right have an opposite; Both, None and any other value fall through to
            // the throw.
            switch (side)
            {
                case Side.Right:
                    return Side.Left;
                case Side.Left:
                    return Side.Right;
            }

            throw new ArgumentException("Invalid Side");
        }

        /// <summary>
        /// Returns the audiology side
        /// </summary>
        /// <param name="side">Office system side</param>
        /// <returns>Audiology Side</returns>
        public static Side GetAudiologySide(this OfficeSystemSide side)
        {
            // Starts as Undefined, so an office system side other than Unknown, Left or Right
            // comes back as Undefined instead of throwing.
            Side returnValue = Side.Undefined;
            switch (side)
            {
                case OfficeSystemSide.Unknown:
                {
                    // GetOfficeSystemSide returns Unknown for Both or None, so converting such a
                    // side there and back ends in this exception.
                    throw new ArgumentException("The side specified cannot be unknown", "side");
                }

                case OfficeSystemSide.Left:
                {
                    returnValue = Side.Left;
                    break;
                }

                case OfficeSystemSide.Right:
                {
                    returnValue = Side.Right;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the office system side
        /// </summary>
        /// <param name="side">Audiology Side</param>
        /// <returns>Office system side</returns>
        public static OfficeSystemSide GetOfficeSystemSide(this Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return OfficeSystemSide.Left;
                case Side.Right:
                    return OfficeSystemSide.Right;
            }

            // Both, None and Undefined all become Unknown, so this direction never throws.
            return OfficeSystemSide.Unknown;
        }

        /// <summary>
        /// Returns the HASelectionSide
        /// </summary>
        /// <param name="officeSystemSide">OfficeSystemSide</param>
        /// <returns>HASelectionSide</returns>
        public static HASelectionSide GetHASelectionSide(OfficeSystemSide officeSystemSide)
        {
            switch (officeSystemSide)
            {
                case OfficeSystemSide.Left:
                    return HASelectionSide.Left;
                case OfficeSystemSide.Right:
                    return HASelectionSide.Right;
                default:
                    throw new System.ArgumentException("Invalid side");
            }
        }
    }
}
