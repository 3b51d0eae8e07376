namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// Product catalog filter sections by ID (FilterSection.ID, the catalog's PFSPRODFILTERSECTION rows),
    /// as the simulate-products view looks them up, numbered after the
    /// section IDs that the selection manager names (style 1, wireability 2, battery 6).
    /// </summary>
    public enum FilterID : uint
    {
        VisualExpectations = 7
    }

    /// <summary>
    /// Filter items of the visual-expectations section by ID (FilterItem.ID, the catalog's
    /// PFSPRODFILTERITEM rows), numbered after the item IDs
    /// that the selection manager names (custom style 4, US marketing category 23).
    /// </summary>
    public enum KnownFilterVisualExpectationOptions : uint
    {
        CanBeSeenInEar = 24
    }
}
