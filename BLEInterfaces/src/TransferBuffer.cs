/*
 * Owns a fixed 2052-byte unmanaged block, freed by Dispose or by the finalizer; TransferSize is a
 * plain field that callers set separately.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class TransferBuffer : IDisposable
    {
        public int BufferSize { get; private set; }

        public IntPtr Buffer { get; private set; }

        public int TransferSize;

        public TransferBuffer()
        {
            this.BufferSize = 2052;

            Buffer = Marshal.AllocHGlobal(BufferSize);
        }

        public void Dispose()
        {
            if (this.Buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.Buffer);

                // Zeroing the pointer makes a second Dispose call do nothing.
                this.Buffer = IntPtr.Zero;
                GC.SuppressFinalize(this);
            }
        }

        ~TransferBuffer()
        {
            Dispose();
        }

    }
}
