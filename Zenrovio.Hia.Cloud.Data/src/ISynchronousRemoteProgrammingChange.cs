/*
 * One change passed to a real-time session update; only SequenceNumber can be reassigned.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public interface ISynchronousRemoteProgrammingChange
    {
        string SessionId { get; }
        string PatientId { get; }
        string Type { get; }
        string Payload { get; }
        int SequenceNumber { get; set; }
    }
}
