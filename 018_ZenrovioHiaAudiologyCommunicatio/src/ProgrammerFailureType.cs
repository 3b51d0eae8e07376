namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The values are explicit, so changing their order does not change the stored numbers.
    /// </summary>
    public enum ProgrammerFailureType
    {
        Local = 0,
        Remote = 1,
        LocalNotInstalled = 2,
    }
}
