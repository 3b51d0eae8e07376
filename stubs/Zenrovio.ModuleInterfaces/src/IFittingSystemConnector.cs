// Stand-in for the ProHear.NET host program's plugin interface, which no registry serves: the host reaches a fitting
// module's connector over IPC remoting and drives it through these members; no ProHear.NET host runs here.
namespace Zenrovio.ModuleInterfaces
{
    public interface IFittingSystemConnector
    {
        bool Executing { get; }
        void Execute(IOfficeSystemProxy officeSystemProxy, int ModuleID, int SessionID, int ActionID);
        bool Shutdown(bool force);
        void Show();
        void Hide();
    }
}
