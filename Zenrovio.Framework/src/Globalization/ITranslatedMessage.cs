namespace Zenrovio.Framework.Globalization
{
    /// <summary>
    /// This interface is used to support an aggregated approach to building a universally
    /// translated exception, or a method to return a translated result.
    /// </summary>
    public interface ITranslatedMessage
    {
        /// <summary>
        /// A read only proeprty of the suggested translation.
        /// </summary>
        string TranlatedMessage
        {
            // Holds the message text that is already translated.
            get;
        }
    }
}
