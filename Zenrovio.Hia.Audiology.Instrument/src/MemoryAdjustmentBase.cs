namespace Zenrovio.Hia.Audiology.Instrument
{
    public abstract class MemoryAdjustmentBase : AdjustmentBase, IMemoryAdjustment
    {
        /// <summary>
        /// Expected to be assigned by derived classes, since this base class never sets it.
        /// </summary>
        protected IMemory m_parentMemory;

        public IMemory ParentMemory
        {
            get { return this.m_parentMemory; }
        }
    }
}
