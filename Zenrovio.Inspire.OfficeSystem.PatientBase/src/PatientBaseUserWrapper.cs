/*
 * Wraps an IPatientBaseUser as Common.IUser. The wrapped user only decides whether a call goes
 * through, while setup data is read and written by the office system that PatientBaseRoot holds.
 */
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System.Xml;

    public class PatientBaseUserWrapper : Common.IUser
    {
        #region private fields
        Common.IPatientBaseUser _user;
        #endregion

        #region public constructors

        public PatientBaseUserWrapper(Common.IPatientBaseUser user)
        {
            _user = user;
        }

        #endregion

        #region public properties
        public string Name
        {
            get
            {
                if (!IsSet())
                {
                    return string.Empty;
                }
                // Returns the user's ID as a GUID string, not a user name, and an empty string
                // when no user is wrapped.
                return _user.Id.ToString();
            }
            
        }
        #endregion

        public byte[] GetSetupData()
        {
            // Null when no user is wrapped.
            return IsSet() == false ? null : PatientBaseRoot.Instance.PatientBaseOfficeSystem.GetSetupData();
        }

        public void SetSetupData(XmlDocument preferencesDocument)
        {
            if (!IsSet())
            {
                return;
            }
            PatientBaseRoot.Instance.PatientBaseOfficeSystem.SetSetupData(preferencesDocument);
        }


        public bool IsSet()
        {
            return _user != null;
        }
    }
}
