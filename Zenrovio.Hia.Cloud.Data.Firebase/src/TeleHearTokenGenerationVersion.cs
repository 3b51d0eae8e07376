namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    /// <summary>
    /// Version of the data behind a generated remote programming code, sent to the cloud core as
    /// an integer so it knows which backend the code's data lives in.
    /// </summary>
    public enum TeleHearTokenGenerationVersion
    {
        GoogleFirebase = 2
    }
}
