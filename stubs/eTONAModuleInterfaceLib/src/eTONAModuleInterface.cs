// Stand-in for the NOAH 3 eTONA module COM type library, which no registry serves: the interfaces the office-system
// module calls. No eTONA module is attached here (no NOAH 3 host), so nothing implements them.
namespace eTONAModuleInterfaceLib
{
    public enum eTONAUser
    {
        ElectronicUser = 1
    }

    public interface eTONAModuleInterface
    {
        int IseTONAenabled { get; }
        eTONAUser CurrentUserType { get; }
        string DatabaseID { get; }
        int IsSendReceiveEnabled { get; }
        void SendReceive();
        IeTONATransactionObject GetTransaction(int transactionID);
        IeTONATransactionObject CreateTransaction(int unbound, int transactionType, string description);
    }

    public interface IeTONATransactionObject
    {
        int ID { get; }
        int State { get; }
        void ChangeState(int newState);
        object ConnectionInfo { set; }
        object AttachFileItem(string pathAndFilename);
        void AttachActionItem(object action);
        object GetItems();
        object GetAction();
        object CreateProductOrder(string description);
    }
}
