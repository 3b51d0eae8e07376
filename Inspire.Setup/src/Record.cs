/*
 * Saves the chosen install location followed by the installer's XML settings into a file in the
 * common application data folder. Now writes SilentInstall.ini and then shows the user its path in
 * a translated message box. InstallOnDemand writes InstallOnDemand.xml with the current directory
 * as the location, only when the user is not modifying an existing install, and shows nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Inspire.InstallProcess;
using Inspire.Setup.Translation;
using InspireStringEnums;


[ExcludeFromCodeCoverage]
public static class Record
{
    internal static void Now(string installLocation, XDocument xml)
    {
        TellUser(Save("SilentInstall.ini", installLocation, xml));
    }

    internal static void InstallOnDemand(XDocument xml)
    {
        if (ProgramArgumentMode.Instance.UserIsModifyingTheInstall() == false)
        {
            // App.OnStartup sets the current directory to the executable's folder.
            string installLocation = Environment.CurrentDirectory;
            Save("InstallOnDemand.xml", installLocation, xml);
        }
    }

    static string Save(string file, string location, XDocument xml)
    {
        // GetUsersAppDataDirectory returns the machine-wide common application data folder, not a
        // per-user one.
        string path = Path.Combine(GetUsersAppDataDirectory(), file);
        string value = CreateStringFromXml(location, xml);
        Save(path, value);
        return path;
    }

    public static string GetUsersAppDataDirectory()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    }

    /// <summary>
    /// Produces two parts, each ending in a newline: the location line, then the whole XML text.
    /// </summary>
    static string CreateStringFromXml(string location, XDocument xml)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(location);
        sb.AppendLine(xml.ToString());
        return sb.ToString();
    }

    public static void Save(string filePath, string contents)
    {
        // StreamWriter replaces any existing file; the using block closes it even if Write throws.
        using (TextWriter textWriter = new StreamWriter(filePath))
        {
            textWriter.Write(contents);
        }
    }

    static void TellUser(string userAppDataDirectory)
    {
        string format = UITranslator.GetString(InspireInstallerStringKeys.RecordInUse);
        // The translated format is filled with the saved file's full path using the invariant
        // culture.
        string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, format, userAppDataDirectory);
        string appName = UITranslator.GetString(InspireInstallerStringKeys.Setup);
        MessageBox.Show(msg, appName);
    }
}
