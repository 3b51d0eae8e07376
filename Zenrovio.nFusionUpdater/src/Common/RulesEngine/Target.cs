/*
 * Object that rule expressions run against: the client id plus the application's properties. The
 * constructor stores a synthetic ClientId property first, then every named property it is given.
 * It also parses the Version and InspireVersion properties into Version values, raising unset
 * components to zero. Expressions then call HasProperty, GetProperty and PropertyMatch by name,
 * and VersionMatch and PropertyVersionMatch for version ranges.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public class Target : ITarget
    {
        public Target(Guid clientId, ApplicationProperty[] properties)
        {
            ClientId = clientId;

            _properties = new List<ApplicationProperty>(properties?.Length ?? 0);

            // Added first, so if the caller also passes a ClientId property, name lookups return
            // this synthetic one because they stop at the first match.
            _properties.Add(new ApplicationProperty("ClientId",
                "System.Guid", clientId.ToString()));

            // A null or empty array skips the loop and leaves only the ClientId property.
            if (properties is {Length: > 0})
            {
                foreach (var property in properties)
                {
                    // Unnamed properties are dropped; named ones are kept, including Version and
                    // InspireVersion.
                    if (!string.IsNullOrEmpty(property.Name))
                    {
                        // This name check is exact and case-sensitive, unlike the lookups below,
                        // which ignore case; a property named "version" is stored but never parsed
                        // into Version.
                        if (property.Name == "Version")
                        {
                            // A value that is not a valid version string makes this constructor
                            // throw.
                            Version = new Version(property.Value);
                            if (Version.Minor < 0 || Version.Build < 0 || Version.Revision < 0)
                            {
                                int minor = Version.Minor;
                                if(minor < 0)
                                {
                                    minor = 0;
                                }

                                int build = Version.Build;
                                if(build < 0)
                                {
                                    build = 0;
                                }

                                int revision = Version.Revision;
                                if(revision < 0)
                                {
                                    revision = 0;
                                }

                                Version = new Version(Version.Major, minor, build, revision);
                            }
                        }
                        else if (property.Name == "InspireVersion")
                        {
                            // Same parsing and zero-filling as for Version, applied to the
                            // InspireVersion property.
                            InspireVersion = new Version(property.Value);
                            if (InspireVersion.Minor < 0 || InspireVersion.Build < 0 || InspireVersion.Revision < 0)
                            {
                                int minor = InspireVersion.Minor;
                                if (minor < 0)
                                {
                                    minor = 0;
                                }

                                int build = InspireVersion.Build;
                                if (build < 0)
                                {
                                    build = 0;
                                }

                                int revision = InspireVersion.Revision;
                                if (revision < 0)
                                {
                                    revision = 0;
                                }

                                InspireVersion = new Version(InspireVersion.Major, minor, build, revision);
                            }
                        }

                        _properties.Add(property);
                    }
                }
            }

            Property = new Property(_properties);
        }

        public Guid ClientId { get; private set; }

        public Version Version { get; private set; }
        
        public Version InspireVersion { get; private set; } 

        public IProperty Property { get; private set; }

        public bool HasProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)) return false;

            foreach (var property in _properties)
            {
                if (string.Compare(property.Name, propertyName,
                        StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;
            }

            return false;
        }

        public IApplicationProperty GetProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)) return null;

            foreach (var property in _properties)
            {
                if (string.Compare(property.Name, propertyName,
                        StringComparison.InvariantCultureIgnoreCase) == 0)
                    return property;
            }

            return null;
        }

        public bool PropertyMatch(string propertyName, string value)
        {
            return PropertyMatch(propertyName, value, false);
        }

        public bool PropertyMatch(string propertyName, string[] values)
        {
            return PropertyMatch(propertyName, values, false);
        }

        public bool PropertyMatch(string propertyName, string value, bool ignoreCase)
        {
            return PropertyMatch(propertyName, new[] {value}, ignoreCase);
        }

        public bool PropertyMatch(string propertyName, string[] values, bool ignoreCase)
        {
            // The name lookup ignores case even when ignoreCase is false; that flag applies only
            // to comparing values.
            var property = GetProperty(propertyName);
            if (property == null) return false;

            // Returns true on the first value equal to the property's value, compared with the
            // invariant culture; for example, values {"US","CA"} match a property value of "CA".
            foreach (var value in values)
            {
                if (string.Compare(property.Value, value, ignoreCase,
                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An empty or null bound means no limit on that side; a non-empty but malformed bound
        /// throws.
        /// </summary>
        public bool VersionMatch(string minimum, string maximum)
        {
            Version minV = null, maxV = null;
            if (!string.IsNullOrEmpty(minimum)) minV = new Version(minimum);
            if (!string.IsNullOrEmpty(maximum)) maxV = new Version(maximum);
            return VersionMatch(minV, maxV);
        }

        public bool VersionMatch(Version minimum, Version maximum)
        {
            if (Version == null) return false;
            if (minimum != null && Version < minimum) return false;
            if (maximum != null && Version >= maximum) return false;
            return true;
        }
        
        public bool PropertyVersionMatch(string propertyName, string minimum, string maximum)
        {
            Version minV = null, maxV = null;
            if (!string.IsNullOrEmpty(minimum)) minV = new Version(minimum);
            if (!string.IsNullOrEmpty(maximum)) maxV = new Version(maximum);
            return PropertyVersionMatch(propertyName, minV, maxV);
        }

        public bool PropertyVersionMatch(string propertyName, Version minimum, Version maximum)
        {
            if (InspireVersion == null) return false;
            if (minimum != null && InspireVersion < minimum) return false;
            if (maximum != null && InspireVersion > maximum) return false;
            return true;
        }

        private IList<ApplicationProperty> _properties;
    }
}
