/*
 * Three directionality-mode enums and a start/stop animation contract. The enums share some member
 * names but are separate types, so their values do not convert without a cast.
 */
namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    public enum DirectionalityMode
    {
        Omni,
        Directional,
        Dynamic
    }

    /// <summary>
    /// Has Disabled where the other two enums have Dynamic.
    /// </summary>
    public enum DestinyDirectionalityMode
    {
        Omni,
        Directional,
        Disabled,
        // Names that Zenrovio.Inspire.Main uses.
        OmniDirectional,
        StrongDirectionality,
    }

    public enum SMNRDirectionalityMode
    {
        Omni,
        Directional,
        Dynamic,
        AutomaticAdaptiveDirectionality,
        AutomaticAdaptiveDirectionalityPlus
    }

    public interface IWpfAnimation
    {
        void Start();
        void Stop();
    }
}
