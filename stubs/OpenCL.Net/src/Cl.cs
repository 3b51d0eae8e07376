// Stand-in for the OpenCL.Net binding library, which no registry serves: Cl.Pin pins a managed array so its address can be handed to native code, and releases it on Dispose.
using System;
using System.Runtime.InteropServices;

namespace OpenCL.Net
{
    public static class Cl
    {
        public static PinnedObject Pin<T>(T[] array) where T : struct
        {
            return new PinnedObject(array);
        }

        public sealed class PinnedObject : IDisposable
        {
            private GCHandle _handle;

            internal PinnedObject(object array)
            {
                _handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            }

            public static implicit operator IntPtr(PinnedObject pinned)
            {
                return pinned._handle.AddrOfPinnedObject();
            }

            public void Dispose()
            {
                if (_handle.IsAllocated)
                {
                    _handle.Free();
                }
            }
        }
    }
}
