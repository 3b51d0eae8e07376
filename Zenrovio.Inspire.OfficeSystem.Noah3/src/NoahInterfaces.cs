/*
 * Declares the event handler delegate for action changes and the narrow transaction contract
 * through which TransactionWrapper reads and changes an eTONA transaction.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Action = ModuleServer.Action;
using ModuleServer;
using eTONAModuleInterfaceLib;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
    #region Delegates
    public delegate void ActionChangedEventHandler(object sender, ActionChangedEventArgs args);
    #endregion

    interface IPartialeTONATransactionObject : IDisposable
    {
        int ID { get; }
        ElectronicOrderState State { get; }
        /// <summary>
        /// Takes the state as a plain integer; TransactionWrapper casts its ElectronicOrderState
        /// before calling.
        /// </summary>
        void ChangeState(int newState);
        byte[] ConnectionInfo { set; }
        object AttachFileItem(string p);
        void AttachAction(object action);
        object[] GetItems();
    }

}
