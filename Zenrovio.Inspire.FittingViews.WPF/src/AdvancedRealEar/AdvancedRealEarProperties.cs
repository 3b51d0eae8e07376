using System.Collections.Generic;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Collection of display properties backed by user preferences.
/// </summary>
public class AdvancedRealEarProperties
{
    #region Private Variables

    /// <summary>
    /// Every property made by CreateProperty is kept here so one refresh can reload them all.
    /// </summary>
    private readonly List<AdvancedRealEarPropertyInfo> _Properties = new List<AdvancedRealEarPropertyInfo>();

    #endregion

    #region Constructor

    public AdvancedRealEarProperties()
    {
    }
    #endregion Constructor

    #region Methods

    /// <summary>
    /// Creates a property and adds it to the collection.
    /// </summary>
    /// <param name="name">Name of the property</param>
    /// <param name="isVisible">true to display the property</param>
    /// <param name="isEnabled">true to enable changes to the property</param>
    /// <param name="userPreference">User preference to reference</param>
    /// <returns>The created property</returns>
    protected AdvancedRealEarPropertyInfo CreateProperty(string name, bool isVisible, bool isEnabled, UserPreference userPreference)
    {
        // Only properties created through this method are refreshed from user preferences.
        var property = new AdvancedRealEarPropertyInfo(name, isVisible, isEnabled, userPreference);
        _Properties.Add(property);
        return property;
    }

    /// <summary>
    /// Reloads every property from its user preference.
    /// </summary>
    public virtual void RefreshFromUserPreferences()
    {
        // Refresh all the existing properties
        foreach (var property in _Properties)
        {
            // Each reload sets IsSelected, which can write the value back as a pending preference
            // through the property's change handler.
            property.RefreshFromUserPreference();
        }
    }
    #endregion Methods
}
