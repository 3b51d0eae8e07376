namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract partial class OfficeSystemLibrary
    {
        /// <summary>
        /// Creates the item that an info (read from an office-system record) describes, through the
        /// Create factory of its type; that factory returns the item already in memory for the same
        /// token when there is one. Types with no item class (audiograms, clients, users, ...) give null.
        /// </summary>
        public OfficeSystemItem CreateItem(OfficeSystemInfo info)
        {
            switch (info.SpecificType)
            {
                case OfficeSystemType.HearingAid:
                    return OfficeSystemHearingAid.Create(info);
                case OfficeSystemType.Earmold:
                    return OfficeSystemEarmold.Create(info);
                case OfficeSystemType.Fitting:
                    return OfficeSystemFitting.Create(info);
                case OfficeSystemType.Repair:
                    return OfficeSystemRepair.Create(info);
                case OfficeSystemType.Order:
                    return OfficeSystemOrder.Create(info);
                case OfficeSystemType.DataLogger:
                    return OfficeSystemDataLogger.Create(info);
                case OfficeSystemType.ElectronicOrder:
                    return OfficeSystemElectronicOrder.Create(info);
                case OfficeSystemType.ElectronicOrderItem:
                    return OfficeSystemElectronicOrderItem.Create(info);
                case OfficeSystemType.ElectronicUpdate:
                    return OfficeSystemElectronicUpdate.Create(info);
                case OfficeSystemType.DummySelection:
                    return OfficeSystemDummySelection.Create(info);
                default:
                    return null;
            }
        }
    }
}
