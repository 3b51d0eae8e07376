using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a read transaction that has been applied.
    /// </summary>
    /// <param name="side">The side of the read transaction.</param>
    public delegate void ReadTransactionAppliedHandler(Side side);
}
