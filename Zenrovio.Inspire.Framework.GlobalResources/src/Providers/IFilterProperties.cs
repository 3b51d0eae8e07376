using System.Collections;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    // Used to filter properties based on TPFS
    internal interface IFilterProperties
    {
        // Filter properties
        void FilterProperties(IComponent component, IDictionary properties);
    }
}
