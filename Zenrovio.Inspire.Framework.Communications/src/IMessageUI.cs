namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// IMessageUI interface is used to implement UI code, define MessageHandler Class and connect to Communications Object.  
    /// It allows a type substition and provides a method for the communications layer to send information to a UI.
    /// </summary>
    public interface IMessageUI
    {
        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <returns>a string indicating the selection.</returns>
        string Show();

        /// <summary>
        /// Closes the MessageBox.
        /// </summary>
        void Close();

        /// <summary>
        /// Force an error message box closed 
        /// </summary>
        void ForceClose();

        /// <summary>
        /// Sets the text.
        /// </summary>
        string Text { set;  }
    }
}
