/*
 * Bit-flag options for instrument writes that can be OR-combined, so one value can ask for several
 * write behaviours at once.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    [Flags]
    public enum InstrumentWriteOptions
    {
        /// <summary>
        /// No member has the value zero, so a value with no bits set matches no name.
        /// </summary>
        Volatile = 0x01,
        NonVolatile = 0x02,
        /// <summary>
        /// Value 3, the union of the two storage bits, so a HasFlag test for Volatile or for
        /// NonVolatile succeeds on it.
        /// </summary>
        VolatileAndNonVolatile = Volatile | NonVolatile,
        ForceAll = 0x04,
        NoMemoryToEEPROMRefresh = 0x08,
        // Options named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia), one flag bit each.
        All = 0x10,
        AllCacheStatesAndActivateFittingMemory = 0x20,
        ApplyModifiedOnly = 0x40,
        ControlForce = 0x80,
        ControlSync = 0x100,
        DeviceConfigurationOnly = 0x200,
        DoNotMakeDeviceWriteable = 0x400,
        DontRefreshActive = 0x800,
        EnableDisableDspRuntime = 0x1000,
        LastVolatile = 0x2000,
        PreWrite = 0x4000,
        RamAndM2EepromRx = 0x8000,
        RamAndM2EepromTxOnly = 0x10000,
        RecalculateDataAfterWrite = 0x20000,
        TypeAllPermanent = 0x40000,
        TypeSole = 0x80000,
        WriteAdjustmentsOnly = 0x100000,
        WriteMemoryAndMasterize = 0x200000,
        WritePending = 0x400000,
        WriteToActiveMemory = 0x800000,
        WriteToDefaultMemory = 0x1000000,
        WriteToProgramMemory = 0x2000000,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        CommitToInstrument = 0x4000000,
        UpdateCacheOnly = 0x8000000,
        // Names that 063 uses.
        ForceWrite = 268435456,
        /// <summary>
        /// 268435456 and 536870912 are 0x10000000 and 0x20000000, the next two single bits after
        /// UpdateCacheOnly, written in decimal.
        /// </summary>
        ReportOnlyInstrumentWriteTransaction = 536870912,

    }
}
