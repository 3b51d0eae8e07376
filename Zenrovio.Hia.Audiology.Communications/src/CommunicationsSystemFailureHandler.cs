namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Handler for a communications system failure notification
    /// </summary>
    public delegate void CommunicationsSystemFailureHandler(object sender, CommunicationsSystemFailureEventArgs e);
}
