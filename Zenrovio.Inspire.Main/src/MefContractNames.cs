/*
 * Holds MEF contract name strings; InnerSideProvider's value equals its own name.
 */
namespace Zenrovio.Inspire.Main
{
    public static class MefContractNames
    {
        public const string InnerSideProvider = "InnerSideProvider";
    }
}
