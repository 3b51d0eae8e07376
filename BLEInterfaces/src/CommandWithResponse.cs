/*
 * Generic base that copies the reply's fields into a caller-chosen fixed-layout struct.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandWithResponse<ResponseType> : BluegigaCommandBase
    {
        public ResponseType response;

        protected CommandWithResponse(ClassEnum messageClassId, byte messageId, object payload1, object payload2 = null )
            : base(messageClassId, messageId, payload1, payload2)
        {
        }

        /// <summary>
        /// Marshals from offset 4, past the header, using the runtime type of the response field.
        /// For a struct type argument, that is the struct's own type.
        /// </summary>
        public override void SetResponse(IntPtr pMessage)
        {
            response = (ResponseType)Marshal.PtrToStructure(pMessage + 2 + 2, response.GetType());
        }
    }

}
