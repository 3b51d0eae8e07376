using System.IO;
using Zenrovio.PatientBase.Config;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Tests
{
    /// <summary>
    /// The machine's patient-database settings file, with the defaults: without it the first read
    /// of a setting creates one with Windows permissions, which Mono cannot set.
    /// </summary>
    internal static class PatientBaseSettingsFile
    {
        internal static void Ensure()
        {
            string file = PatientBaseConfig.PatientBaseConfigFolder + @"\PatientBaseSettings.xml";
            try
            {
                Directory.CreateDirectory(PatientBaseConfig.PatientBaseConfigFolder);
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, "<?xml version=\"1.0\"?><PatientBaseSettings><Version>2</Version></PatientBaseSettings>");
                }
            }
            catch (IOException)
            {
                // another test run is writing the same file
            }
        }
    }
}
