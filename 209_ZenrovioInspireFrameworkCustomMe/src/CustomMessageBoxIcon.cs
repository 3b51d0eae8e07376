using System.Reflection;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    [Obfuscation(Exclude=true)]
    public enum CustomMessageBoxIcon
    {
        None = 0,
        Asterisk,
        Error,
        Exclamation,
        Hand ,
        Information,
        Question,
        Stop,
        Warning,
        // Other-version names that 063 uses; no file gives their meaning or values.
        Alert = 1,
        Attention = 2,
        Inform = 3,
        NoIcon = 4,
        NotAllowed = 5,
        x32_Error = 6,
        // Other-version names that 056 uses; no member has their meaning and no file gives their values.
        Success = 9,
        Domain = 10,
    }
}
