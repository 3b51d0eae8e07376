/*
 * Kinds of visual effect; None comes first, so it is the enum's default value.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    public enum EffectType
    {
        None,
        Explosion,
        Transporter
    }
}
