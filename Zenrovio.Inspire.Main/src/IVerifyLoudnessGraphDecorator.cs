/*
 * Loudness-verification decorator: prepares tone frequencies and levels passed by reference,
 * restores mute state and links the other side's decorator.
 */
namespace Zenrovio.Inspire.Main
{
    public interface IVerifyLoudnessGraphDecorator : IDecorator
    {
        int ActiveMemoryEnteringVerifyLoudness { get; set; }
        void PrepareToPlayTones(bool isPlayDirectionWest, ref int[] playFrequencies, ref double[] playLevels);
        void RestoreMuteState();
        void SetOtherSideDecorator(IVerifyLoudnessGraphDecorator otherSideDecorator);
    }
}
