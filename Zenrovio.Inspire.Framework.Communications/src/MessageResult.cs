namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// A description of a message result. Used for Verification.
    /// </summary>
    public class MessageResult
    {
        /// <summary>
        /// Text used to compare a verification result.
        /// </summary>
        public const string Yes = "Yes";
    }
}
