using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class MemoryTypeEqualityComparer : IEqualityComparer<MemoryTypeID>
    {
        #region Implementation of IEqualityComparer<in MemoryTypeID>

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        /// <param name="x">The first object to compare.</param><param name="y">The second object to compare.</param>
        public bool Equals(MemoryTypeID x, MemoryTypeID y)
        {
            return x == y;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        public int GetHashCode(MemoryTypeID obj)
        {
            return obj.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Two definitions are equal when both identifier and channel match; the hash uses only the
    /// identifier, so equal items always hash alike while each channel of a parameter lands in the
    /// same bucket.
    /// </summary>
    public class ParameterDefinitionEqualityComparer : IEqualityComparer<IParamDefinition>
    {
        #region Implementation of IEqualityComparer<in IParamDefinition>

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        /// <param name="x">The first object to compare.</param><param name="y">The second object to compare.</param>
        public bool Equals(IParamDefinition x, IParamDefinition y)
        {
            // Null arguments are not handled and will throw.
            return x.ParameterIdentifier == y.ParameterIdentifier && x.Channel == y.Channel;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.NullReferenceException"><paramref name="obj"/> is null.</exception>
        public int GetHashCode(IParamDefinition obj)
        {
            return obj.ParameterIdentifier.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Blocks compare by memory type only, so two data sets for the same block count as duplicates
    /// whatever their contents.
    /// </summary>
    public class BlockEqualityComparer : IEqualityComparer<IMemoryBlockData>
    {
        #region Implementation of IEqualityComparer<in IMemoryBlockData>

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        /// <param name="x">The first object to compare.</param><param name="y">The second object to compare.</param>
        public bool Equals(IMemoryBlockData x, IMemoryBlockData y)
        {
            return x.MemoryBlockSpecification.MemoryType == y.MemoryBlockSpecification.MemoryType;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.NullReferenceException"><paramref name="obj"/> is null.</exception>
        public int GetHashCode(IMemoryBlockData obj)
        {
            return obj.MemoryBlockSpecification.MemoryType.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Same rule as the definition comparer: identifier and channel for equality, identifier alone
    /// for the hash.
    /// </summary>
    public class ParameterEqualityComparer : IEqualityComparer<IParameterSetting>
    {
        #region Implementation of IEqualityComparer<in IParameterSetting>

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        /// <param name="x">The first object to compare.</param><param name="y">The second object to compare.</param>
        public bool Equals(IParameterSetting x, IParameterSetting y)
        {
            return x.ParamIdentifier == y.ParamIdentifier && x.Channel == y.Channel;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.NullReferenceException"><paramref name="obj"/> is null.</exception>
        public int GetHashCode(IParameterSetting obj)
        {
            return obj.ParamIdentifier.GetHashCode();
        }

        #endregion
    }
}
