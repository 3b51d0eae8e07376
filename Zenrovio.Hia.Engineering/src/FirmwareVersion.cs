/*
 * Wraps a System.Version with an integer group and orders instances by version first and group
 * second, so 2.1 group 5 sorts before 2.2 group 0. Equality, the four comparison operators and
 * both CompareTo overloads all route through CompareTo(FirmwareVersion). The version sits in an
 * internal property that only the constructor sets.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Engineering
{
    public class FirmwareVersion : ICloneable, IComparable, IComparable<FirmwareVersion>, IEquatable<FirmwareVersion>
    {
        //Note: cannot have a public Version property because the Version object cannot be serialized to XML
        internal Version Version { get; private set; }

        public FirmwareVersion(Version v, int group)
        {
            this.Version = v;
            this.Group = group;
        }

        public int Group { get; set; }

        public int Major
        {
            get { return Version.Major; }
        }

        public int Minor
        {
            get { return Version.Minor; }
        }

        public int Build
        {
            get { return Version.Build; }
        }

        public int Revision
        {
            // System.Version reports -1 when no revision was given; it is shown as 0 here, while
            // Build passes -1 through unchanged.
            get { return Math.Max(Version.Revision, 0); }
        }

        [Obsolete("Use Group", false)]
        public int FirmwareGroup
        {
            get { return Group; }
            set { Group = value; }
        }

        public object Clone()
        {
            return new FirmwareVersion(Version, Group);
        }

        public int CompareTo(object obj)
        {
            // An argument that is not a FirmwareVersion fails this cast with InvalidCastException.
            return CompareTo((FirmwareVersion)obj);
        }

        public int CompareTo(FirmwareVersion that)
        {
            // Version.CompareTo ranks a missing component below a present one, so 1.0 sorts before
            // 1.0.0 even at equal group.
            int nResult = this.Version.CompareTo(that.Version);
            if (nResult == 0)
                return this.Group.CompareTo(that.Group);
            else
                return nResult;
        }

        public bool Equals(FirmwareVersion other)
        {
            return CompareTo(other) == 0;
        }

        public static bool operator >(FirmwareVersion fv1, FirmwareVersion fv2)
        {
            return fv1.CompareTo(fv2) > 0;
        }

        public static bool operator >=(FirmwareVersion fv1, FirmwareVersion fv2)
        {
            // Both inclusive operators pair a strict comparison with Equals, which is itself
            // CompareTo returning zero.
            return (fv1 > fv2) || fv1.Equals(fv2);
        }

        public static bool operator <(FirmwareVersion fv1, FirmwareVersion fv2)
        {
            return fv1.CompareTo(fv2) < 0;
        }

        public static bool operator <=(FirmwareVersion fv1, FirmwareVersion fv2)
        {
            return (fv1 < fv2) || fv1.Equals(fv2);
        }

        public static explicit operator System.Version(FirmwareVersion fwVer)
        {
            // Callers get a copy of the Version instead of the internal instance.
            return (System.Version)fwVer.Version.Clone();
        }

        public override string ToString()
        {
            return Version.ToString();
        }

        public string ToStringWithGroup()
        {
            // Version 2.1.0 with group 3 gives "2.1.0g3".
            return (this.Version + "g" + this.Group);
        }
    }
}
