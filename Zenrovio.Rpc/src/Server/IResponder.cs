namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Sends the serialized reply to one incoming request.
    /// </summary>
    public interface IResponder
    {
        bool Responded { get; }

        void Respond(string response);
    }
}
