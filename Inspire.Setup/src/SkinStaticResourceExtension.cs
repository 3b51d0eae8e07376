/*
 * Resolves a keyed XAML resource exactly like StaticResource; both constructors only forward to
 * the base class.
 */
using System.Windows;

namespace Inspire.Setup
{
    public class SkinStaticResourceExtension: StaticResourceExtension
    {
        public SkinStaticResourceExtension()
        {
        }

        public SkinStaticResourceExtension(object resourceKey)
            : base(resourceKey)
        {
        }
    }
}
