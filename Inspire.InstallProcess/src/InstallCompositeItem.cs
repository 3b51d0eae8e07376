using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// A feature with child Feature elements: the item itself followed by the items of its children.
    /// </summary>
    public class InstallCompositeItem : InstallItem
    {
        public InstallCompositeItem(XElement element) : base(element)
        {
        }

        public override IEnumerable<InstallItem> GetInstallItems()
        {
            yield return this;
            foreach (var child in _element.Elements("Feature"))
            {
                var item = child.Elements("Feature").Any() ? new InstallCompositeItem(child) : new InstallItem(child);
                item.InstallLocation = InstallLocation;
                foreach (var i in item.GetInstallItems())
                {
                    yield return i;
                }
            }
        }
    }
}
