/*
 * Status update kinds numbered from zero in declaration order, so Transmitted is 0 and
 * Modification_Request is 17. Reordering the members changes their values.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public enum eTONAStatusUpdateType
    {
        Transmitted,

        Order_Received,

        Accepted,

        Declined,

        Manufacturer_Request,

        Modified,

        Canceled,

        ProductionStatus,

        Back_Order,

        Back_Order_Fulfilled,

        Received_Product,

        Shipped,

        Partial_Shipped,

        Memo_Update,

        Order_Placed_Via_Printer,

        Request_Cancel,

        Transmission_Issue,

        Modification_Request
    }
}
