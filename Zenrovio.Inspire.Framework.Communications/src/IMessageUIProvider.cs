namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// The MessageUIProvider interface is used by the communications abstraction as a provider of UI services.  The UI
    ///  must provide an implementation of this interface.
    /// </summary>
    public interface IMessageUIProvider
    {
        /// <summary>
        /// Creates an instance of the UI specific message UI object
        /// </summary>
        /// <param name="text">The message.</param>
        /// <param name="caption">The caption of the UI.</param>
        /// <param name="buttons">The MessageButton to display on the UI.</param>
        /// <param name="icon">The MessageIcon to display on the UI.</param>
        /// <returns>An instance of the UI specific message UI</returns>
        IMessageUI GetUIObject(string text, string caption = "", MessageButtons buttons = MessageButtons.OK, MessageIcon icon = MessageIcon.None);
    }
}
