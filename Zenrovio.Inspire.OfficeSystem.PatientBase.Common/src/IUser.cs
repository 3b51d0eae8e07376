using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The logged-in user with the setup data (preferences) stored for the program.
    /// </summary>
    public interface IUser
    {
        string Name { get; }

        byte[] GetSetupData();

        void SetSetupData(XmlDocument preferencesDocument);

        bool IsSet();
    }
}
