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
        Warning
    }
}
