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
        // Names that Zenrovio.Inspire.Main uses, numbered after every other member.
        Alert = 11,
        Attention = 12,
        Inform = 13,
        NotAllowed = 14,
        x32_Error = 15,
        // Names that Zenrovio.Inspire.OfficeSystem.PatientBase.UI uses; no member above has their meaning.
        Success = 9,
        Domain = 10,
    }
}
