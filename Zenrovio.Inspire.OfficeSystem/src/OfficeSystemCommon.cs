/*
 * Root of the item hierarchy, which makes every item supply Initialize and its own Equals,
 * GetHashCode and ToString.
 */
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract class OfficeSystemCommon : IOfficeSystemCommon
    {
        protected abstract void Initialize();

        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();

        public abstract override string ToString();
    }
}
