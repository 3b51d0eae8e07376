using System.ComponentModel;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
// ReSharper disable HeapView.BoxingAllocation

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
/// <summary>
/// Property whose selection state is stored as a boolean user preference.
/// </summary>
public class AdvancedRealEarPropertyInfo : PropertyInfo
{
    #region Constructor
    /// <summary>
    /// Creates a new property initialized from its user preference.
    /// </summary>
    /// <param name="name">Name of the property</param>
    /// <param name="isVisible">true to display the property in the context menu</param>
    /// <param name="isEnabled">true to enable changes to the property</param>
    /// <param name="userPreference">User preference to reference</param>
    public AdvancedRealEarPropertyInfo(string name, bool isVisible, bool isEnabled, UserPreference userPreference) : base(name, isVisible, isEnabled, UserPreferencesManagerProxy.Manager.GetBoolPreference(userPreference))
    {
        // Kept so later refreshes and change writes use the same preference the initial value came
        // from.
        _UserPreference = userPreference;
        // Subscribed after the base constructor has set the initial value, so that value is not
        // written back as a pending change.
        PropertyChanged += AdvancedRealEarPropertyInfo_PropertyChanged;
    }

    #endregion

    #region Methods

    private readonly UserPreference _UserPreference;

    /// <summary>
    /// Reloads the selection state from the user preference.
    /// </summary>
    public void RefreshFromUserPreference() => IsSelected = UserPreferencesManagerProxy.Manager.GetBoolPreference(_UserPreference);

    /// <summary>
    /// Other property changes are ignored; only the selection state is persisted.
    /// </summary>
    private void AdvancedRealEarPropertyInfo_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // make sure the change notification is for the IsSelected property
        if (e.PropertyName == nameof(IsSelected))
        {
            // The change is stored as pending rather than as a saved preference.
            UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(_UserPreference, IsSelected);
        }
    }
    #endregion
}
