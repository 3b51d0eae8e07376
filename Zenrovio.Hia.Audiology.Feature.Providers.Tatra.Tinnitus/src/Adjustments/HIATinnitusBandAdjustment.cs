namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// This is the class for tinnitus band adjustments.
    /// </summary>
    internal class HIATinnitusBandAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Supplies the base taper for this band; OnParentSet and SetMaxBandValues each build a
        /// fresh Taper from it with a different offset.
        /// </summary>
        private ITaperLookup<HIATinnitusBandAdjustment> _taperLookup;
        private double[] _defaultMaxValuesFromProductCatalog;
        /// <summary>
        /// True only while a sync pushes device values back through the position handlers, so the
        /// telephone-memory lock does not reject them.
        /// </summary>
        private bool _syncingAdjustment = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="HIATinnitusBandAdjustment" /> class.
        /// </summary>
        /// <param name="bandIndex">The band index.</param>
        /// <param name="frequency">The band frequency.</param>
        /// <param name="taperLookup">The taper lookup.</param>
        public HIATinnitusBandAdjustment(int bandIndex, int frequency, ITaperLookup<HIATinnitusBandAdjustment> taperLookup)
            : base()
        {
            // The name carries the band index, so each band yields a distinct adjustment name such
            // as "TinnitusBand3".
            this.m_name = "TinnitusBand" + bandIndex.ToString(CultureInfo.InvariantCulture);
            this._taperLookup = taperLookup;
            this.BandIndex = bandIndex;
            this.Frequency = frequency;
        }

        /// <summary>
        /// Gets the frequency.
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        public int Frequency { get; private set; }

        /// <summary>
        /// Gets the index of the band.
        /// </summary>
        /// <value>
        /// The index of the band.
        /// </value>
        public int BandIndex { get; private set; }

        /// <summary>
        /// Gets the instrument band reference.
        /// </summary>
        /// <value>
        /// The band.
        /// </value>
        public Instrument.IBand Band { get; private set; }

        /// <summary>
        /// Sets the instrument band reference.
        /// </summary>
        /// <remarks>
        /// Set internally by the instrument memory.
        /// </remarks>
        /// <param name="band">The band.</param>
        internal void SetBand(Instrument.IBand band)
        {
            this.Band = band;
        }

        /// <summary>
        /// Gets the type of the adjustment. (built in or external).
        /// </summary>
        /// <value>
        /// The type of the adjustment.
        /// </value>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.External; }
        }

        /// <summary>
        /// This function is called when the adjustment is changed
        /// internally so the parameter values can be changed
        /// accordingly.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionInternally(Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This function is called when the adjustment is changed
        /// externally due to some setting in the memory that changes
        /// this adjustment.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionExternally(Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// This function should be overridden in order to let the adjustment
        /// update its position from parameter values that get changed externally
        /// to the adjustment such as in a device reset operation.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The parent instrument is cast to HIAInstrument to read firmware parameters and to
            // reach the shared reserve-output adjustment.
            var memory = (HIAInstrument)this.ParentMemory.ParentInstrument;
            var memoryIdx = memory.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex));

            double currentAdjustmentValue = this.Value;

            // Get the param value from the device
            double reserveOutput = memory.GetParamValue(memoryIdx, Engineering.Firmware.ParamIdentifier.TinnitusOutput, this.BandIndex);

            int position = this.Position;

            // The on-screen value is the device band output plus the shared reserve output.
            // Setting subtracts that addend, so syncing adds it back before matching a taper
            // position.
            var reserveOutputAdjustment = memory.Adjustments["TinnitusLevelControlReserveOutput"];
            double addend = reserveOutputAdjustment.Value;
            // Example: device output -10 with reserve 5 looks up the taper position nearest to -5.
            int nearestPos = this.Taper.FindNearestPositionForValue(reserveOutput + addend);

            // Same position but not trusted: the handler is still run so the device parameter is
            // rewritten from the taper value.
            if (position == nearestPos)
            {
                if (!trusted)
                {
                    // The flag is reset in finally so an exception cannot leave the telephone lock
                    // bypassed.
                    this._syncingAdjustment = true;
                    try
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, nearestPos, nearestPos));
                    }
                    finally
                    {
                        this._syncingAdjustment = false;
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    // A trusted sync only moves the position and never writes parameters back to
                    // the device.
                    this.SetPositionInternallyWithoutParameterChanges(nearestPos);
                }
                else
                {
                    this._syncingAdjustment = true;
                    try
                    {
                        this.SetPositionInternally(nearestPos);
                    }
                    finally
                    {
                        this._syncingAdjustment = false;
                    }
                }
            }
        }

        protected override void OnParentSet()
        {
            // The default taper is shifted down by 41.75 from the lookup values. SetMaxBandValues
            // later replaces it with a catalog-based offset.
            var taperValues = _taperLookup.GetAdjustmentTaper(this).Select(n => n - 41.75);
            this.m_taper = new Taper(taperValues);
        }

        /// <summary>
        /// Rebuilds the taper as lookup values plus the catalog maximum for the band. The array
        /// must have an entry at bandIndex.
        /// </summary>
        internal void SetMaxBandValues(double[] defaultMaxValuesFromProductCatalog, int bandIndex)
        {
            this._defaultMaxValuesFromProductCatalog = defaultMaxValuesFromProductCatalog;
            // Example: a lookup value of -20 with a catalog maximum of 110 gives 90.
            var taperValues = _taperLookup.GetAdjustmentTaper(this).Select(n => n + defaultMaxValuesFromProductCatalog[bandIndex]);
            this.m_taper = new Taper(taperValues);
        }

        /// <summary>
        /// Changes things that affect myself.
        /// </summary>
        private void ChangeThingsThatAffectMyself(Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Disallow change between this adjustment and telephone outputs
            if (!_syncingAdjustment
                && this.ParentMemory.MemoryEnvironment.IsTelephoneRelatedEnvironment()
                && this.ParentMemory.ParentInstrument.Memories.LinkedMemories.Contains(this.ParentMemory))
            {
                // Don't let anything leak out, and don't allow the change
                e.NewPosition = e.OldPosition;
                // The position is reverted only when the memory is telephone-related and also
                // linked; unlinked telephone memories still accept changes.
                return;
            }

            var memory = (HIAInstrument)this.ParentMemory.ParentInstrument;
            var engineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)memory;
            var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
            var linkedFirmwareMemory = memory.GetMemoryType(firmwareMemory);

            var levelAdj = memory.Adjustments["TinnitusLevelControlReserveOutput"];
            var addendValue = levelAdj.Value;
            // The device receives the displayed value minus the reserve output, which is the
            // inverse of the sync step. Example: a taper value of 90 with reserve 5 writes 85.
            var valueToSet = this.Taper[e.NewPosition] - addendValue;

            // Check the value is in range before setting it
            var parameter = engineeringInstrument.FirmwareData.GetParamDefinition(linkedFirmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.TinnitusOutput, this.BandIndex);
            // An out-of-range result reverts the position instead of clamping it, so the screen
            // never shows a value the device did not get.
            if (valueToSet < parameter.MinValue || valueToSet > parameter.MaxValue)
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            memory.SetParamValue(linkedFirmwareMemory, Engineering.Firmware.ParamIdentifier.TinnitusOutput, this.BandIndex, valueToSet);
        }

        /// <summary>
        /// Changes things that affect other adjustments.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Disables the adjustment from the feature provider.
        /// </summary>
        public void DisableFromFeatureProvider()
        {
            this.SetEnabled(false);
        }

        /// <summary>
        /// Enables the adjustment from the feature provider.
        /// </summary>
        public void EnableFromFeatureProvider()
        {
            this.SetEnabled(true);
        }
    }
}
