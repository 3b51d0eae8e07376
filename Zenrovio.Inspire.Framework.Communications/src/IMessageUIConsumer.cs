namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Interface to define the functionality of objects that need to consume a message UI object and use 
    /// it to communicate message display and responses back to the user.
    /// Commands are issued via the communication workflow where the specific communication strings can 
    /// be manipulated before that finally directed to the UI.
    /// </summary>
    public interface IMessageUIConsumer
    {
        /// <summary>
        /// Sets the message UI provider (I.E. MVC View) which supplies UI services.
        /// The workflow execution context maintains this object.
        /// </summary>
        IMessageUIProvider MessageUIProvider { set; }
    }
}
