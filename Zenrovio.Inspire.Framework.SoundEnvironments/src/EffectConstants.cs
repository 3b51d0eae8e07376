/*
 * Holds one GUID, CLSID_HLSEFFECT, in a static field that is not readonly.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class EffectConstants
    {
        public static Guid CLSID_HLSEFFECT = new Guid("E70FD77F-1E1D-4D1B-A08E-BB57F7BB49DB");
    }
}
