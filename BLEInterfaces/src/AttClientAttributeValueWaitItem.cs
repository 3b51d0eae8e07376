namespace BLEInterfaces
{
    /// <summary>
    /// Waits for the value that answers a read of one attribute, or of any attribute when the
    /// handle given is 0, and keeps the first one.
    /// </summary>
    public class AttClientAttributeValueWaitItem : AttributeValueWaitItem
    {
        private readonly ushort _attributeHandle;

        public AttClientAttributeValueWaitItem(byte connectionHandle, ushort attributeHandle)
            : base(connectionHandle, true)
        {
            _attributeHandle = attributeHandle;
        }

        public ushort AttributeHandle { get; private set; }

        public byte[] Data { get; private set; }

        protected override void HandleValue(ushort attributeHandle, byte[] value)
        {
            if (_attributeHandle == 0 || attributeHandle == _attributeHandle)
            {
                AttributeHandle = attributeHandle;
                Data = value;
                SetComplete();
            }
        }
    }
}
