namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Invalid makes the system roll back changes that subscribers made to the unconverted target.
    /// Exception marks an unexpected failure.
    /// </summary>
    public enum RequestValidityStatus
    {
        Valid,     // Valid tells the system to continue operation with the new working data
        Invalid,   // Invalid tells the system it should rollback the changes the numerous caller subscribed to the request event made to the unconverted target
        Exception  // Unexpected system or software exception
    }
}
