using System;

namespace Zenrovio.Translation
{
    /// <summary>
    /// The string set whose keys an assembly uses.
    /// </summary>
    public enum InspireTranslationCategory
    {
        Audiology,
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class InspireTranslationCategoryAttribute : Attribute
    {
        public InspireTranslationCategoryAttribute(InspireTranslationCategory category)
        {
            Category = category;
        }

        public InspireTranslationCategory Category { get; }
    }
}
