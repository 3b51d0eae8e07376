namespace Zenrovio.Hia.Audiology.Communications.BatteryHealth
{
    /// <summary>
    /// Class providing battery datalogging characteristics
    /// </summary>
    public class BatteryCharacteristics
    {
        /// <summary>
        /// Whether the battery in the product is rechargeable
        /// </summary>
        public bool IsRechargeable { get; set; }
        /// <summary>
        /// The size of a non-rechargeable battery. If the product is RECHARGEABLE, set to null.
        /// </summary>
        public string NonRechargeableBatterySize { get; set; }
        /// <summary>
        /// Normal battery drain while the product is OFF
        /// </summary>
        public float NormalDrainInMilliAmps { get; set; }
        /// <summary>
        /// Normal battery drain while the product is streaming BLE
        /// </summary>
        public float BleStreamingDrainInMilliAmps { get; set; }
        /// <summary>
        /// Normal battery drain while the product is streaming NFMI
        /// </summary>
        public float NfmiStreamingDrainInMilliAmps { get; set; }
        /// <summary>
        /// Battery capacity in this product's Li-Ion battery
        /// </summary>
        public float BatteryCapacityInMilliAmpHours { get; set; }

        /// <summary>
        /// Key to look up the product's battery's voltage-to-power mapping
        /// </summary>
        /// <remarks>
        /// This key value cannot be null or empty
        /// </remarks>
        public string StateOfChargeTableKey { get; set; }
    }
}
