/*
 * Holds a login response ID and an error string side by side; the class itself does not enforce
 * that only one of them is set.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public class HimsaLoginResponse
    {
        public HimsaLoginResponse(string loginResponseId, string error)
        {
            this.LoginResponseId = loginResponseId;
            this.Error = error;
        }
        public string LoginResponseId { get; set; }
        public string Error { get; set; }
    }
}
