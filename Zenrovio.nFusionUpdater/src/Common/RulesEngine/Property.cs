/*
 * Case-insensitive indexer over a list of application properties: it returns the value of the
 * first property whose name matches, or null for an empty name or no match. It keeps the caller's
 * list by reference, so later changes to that list are visible through it.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public class Property : IProperty
    {
        public Property(IList<ApplicationProperty> properties)
        {
            this._properties = properties;
        }

        public string this[string propertyName]
        {
            get
            {
                if (string.IsNullOrEmpty(propertyName)) return null;

                foreach (var property in _properties)
                {
                    if (string.Compare(property.Name, propertyName,
                            StringComparison.InvariantCultureIgnoreCase) == 0)
                        return property.Value;
                }

                return null;
            }
        }

        private IList<ApplicationProperty> _properties;
    }
}
