/*
 * Holds UndefInt16 and UndefInt32, both cast unchecked from one shared hex literal.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.IMC
{
    static class Constants
    {
        internal const short UndefInt16 = unchecked((short)0xFFFF8001);

        internal const int UndefInt32 = unchecked((int)0xFFFF8001);
    }
}
