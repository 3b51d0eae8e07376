namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Model for Communications
    /// </summary>
    public sealed class CommunicationsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationsModel"/> class.
        /// </summary>
        public CommunicationsModel()
        {
        }
    }
}
