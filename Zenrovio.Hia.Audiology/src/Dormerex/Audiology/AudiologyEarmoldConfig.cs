namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// AudiologyEarmoldConfig struct.
    /// </summary>
    /// <remarks>
    /// Struct must regenerate Equals, GetHashCode methods when adding new fields.
    /// </remarks>
    public struct AudiologyEarmoldConfig
    {
        /// <summary>
        /// Static representation of an empty AudiologyEarmoldConfig
        /// </summary>
        public static readonly AudiologyEarmoldConfig Empty = new AudiologyEarmoldConfig();

        /// <summary>
        /// Product level option IDs.
        /// </summary>
        public int[] OptionIDs;

        /// <summary>
        /// Product family ID.
        /// </summary>
        public int ProductFamilyID;

        /// <summary>
        /// Product line, include ID.
        /// </summary>
        public int ProductLineIncludeID;

        /// <summary>
        /// Style ID.
        /// </summary>
        public int StyleID;

        /// <summary>
        /// Operator equals.
        /// </summary>
        /// <param name="a">AudiologyEarmoldConfig.</param>
        /// <param name="b">AudiologyEarmoldConfig.</param>
        /// <returns>True if Equal</returns>
        public static bool operator ==(AudiologyEarmoldConfig a, AudiologyEarmoldConfig b)
        {
            // OptionIDs is compared by reference. Two configs holding separate arrays with the
            // same IDs are not equal, and Empty has null OptionIDs.
            return a.ProductFamilyID == b.ProductFamilyID &&
                a.ProductLineIncludeID == b.ProductLineIncludeID &&
                a.StyleID == b.StyleID &&
                a.OptionIDs == b.OptionIDs;
        }

        /// <summary>
        /// Operator != (not equals).
        /// </summary>
        /// <param name="a">AudiologyEarmoldConfig.</param>
        /// <param name="b">AudiologyEarmoldConfig.</param>
        /// <returns>True if NOT Equal</returns>
        public static bool operator !=(AudiologyEarmoldConfig a, AudiologyEarmoldConfig b)
        {
            return !(a == b);
        }

        /// <summary>
        /// check equals.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The type check rejects null and boxed values of other types before the unboxing
            // cast, which would otherwise throw.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            return this == (AudiologyEarmoldConfig)obj;
        }

        /// <summary>
        /// get hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses the default value-type hash, not a hash built from the fields that == compares.
            return base.GetHashCode();
        }
    }
}
