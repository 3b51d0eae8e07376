/*
 * Describes what a rule is tested against: a client id, a version and named properties, readable
 * as raw strings through Property or as IApplicationProperty objects. Its predicates test one
 * property or the version against given values or against minimum and maximum bounds, with string
 * and Version overloads.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public interface ITarget
    {
        Guid ClientId { get; }

        Version Version { get; }

        IProperty Property { get; }

        bool HasProperty(string propertyName);

        IApplicationProperty GetProperty(string propertyName);

        bool PropertyMatch(string propertyName, string value);

        bool PropertyMatch(string propertyName, string[] values);

        bool PropertyMatch(string propertyName, string value, bool ignoreCase);

        bool PropertyMatch(string propertyName, string[] values, bool ignoreCase);

        bool VersionMatch(string minimum, string maximum);

        bool VersionMatch(Version minimum, Version maximum);

        bool PropertyVersionMatch(string propertyName, string minimum, string maximum);

        bool PropertyVersionMatch(string propertyName, Version minimum, Version maximum);
    }
}
