using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Version 4 of the audiology identity MDA; it holds the fields of version 3, with the
    /// product line laid out anew.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IAudiologyIdentityMdaV4 : IAudiologyIdentityMdaV3
    {
    }
}
