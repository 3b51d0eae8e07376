/*
 * Offers events raised before and after a read transaction is applied.
 */
using System;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IReadTransactionServices
    {
        event EventHandler BeforeApplyReadTransaction;
        event EventHandler AfterApplyReadTransaction;
    }
}
