namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Interface for objects that can be localized.  The class would be defined in the de file.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Localizes this instance.
        /// </summary>
        void Localize();
    }
}
