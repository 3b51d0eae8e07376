namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
    /// <summary>
    /// The memory model indices a model-changed event names: Mem0 to Mem4 are memories 0 to 4,
    /// BothMems the model shared by the memories.
    /// </summary>
    public enum ModelTypes
    {
        Mem0 = 0,
        Mem1 = 1,
        Mem2 = 2,
        Mem3 = 3,
        Mem4 = 4,
        BothMems = 5
    }
}
