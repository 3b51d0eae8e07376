/*
 * None is zero, so a default value means no override.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum InputStimulusOverride
    {
        None,
        Speech,
        Sinusoid
    }
}
