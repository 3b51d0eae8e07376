using System;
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
            string temp = file + "." + Guid.NewGuid().ToString("N");
            try
            {
                Directory.CreateDirectory(PatientBaseConfig.PatientBaseConfigFolder);
                if (!File.Exists(file))
                {
                    // Written beside it and moved into place, so a test run in another process never reads it half-written.
                    File.WriteAllText(temp, "<?xml version=\"1.0\"?><PatientBaseSettings><Version>2</Version></PatientBaseSettings>");
                    File.Move(temp, file);
                }
            }
            catch (IOException)
            {
                // another test run put the file in place first
                File.Delete(temp);
            }
        }
    }
}
