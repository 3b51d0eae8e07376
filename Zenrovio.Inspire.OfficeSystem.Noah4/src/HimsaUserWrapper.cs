/*
 * Presents a Noah user through IUser. Name and the setup data methods call the Noah user directly,
 * so they need IsSet to be true, which holds only when a user was passed in.
 */
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaUserWrapper : IUser
    {
        Himsa.Noah.Modules.User _user;
        
        public HimsaUserWrapper(Himsa.Noah.Modules.User user)
        {
            _user = user;
        }

        public string Name
        {
            get
            {
                return _user.Name;
            }
        }

        public byte[] GetSetupData()
        {
            return _user.GetSetupData();
        }

        public void SetSetupData(byte[] data)
        {
            _user.SetSetupData(data);
        }

        public bool IsSet()
        {
            return this._user != null;
        }
    }
}
