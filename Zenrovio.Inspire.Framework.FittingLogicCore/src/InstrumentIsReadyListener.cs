/*
 * Waits until the initial read of one or more instrument sides has finished, then invokes a
 * callback. InstrumentIsReadyListener subscribes to connection-status events. On each relevant
 * event it re-evaluates every single side. A side counts as ready when no instrument is attached
 * (by default), or when a ReadCompleteState built from that side's read flags and instrument
 * reports the read completely finished. ReadCompleteState turns the bit set of content types read
 * so far into readiness answers. Each answer asks whether every bit of some mask is present, and
 * feature checks on the instrument decide which masks apply.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class InstrumentIsReadyListener
    {
        /// <summary>
        /// Callback run with the originally requested side once every single side within it is
        /// ready.
        /// </summary>
        private readonly SideOperation _InstrumentReadyOperation;
        /// <summary>
        /// May cover more than one side; events and checks use SideHelper to test membership or to
        /// split it into single sides.
        /// </summary>
        private readonly Side _SideWaitingForReadComplete;
        private readonly ICommunicationsServiceProvider _CommServices;

        /// <summary>
        /// Binding comes before the first check so that a read-complete change arriving between
        /// them is not lost. If everything is already ready, the callback runs inside the
        /// constructor and the events are released again.
        /// </summary>
        public InstrumentIsReadyListener( Side side, ICommunicationsServiceProvider commServices, SideOperation instrumentReady ) {
            _SideWaitingForReadComplete = side;
            _InstrumentReadyOperation = instrumentReady;
            _CommServices = commServices;

            BindToCommEvents();

            CheckInstrumentReady();
        }

        private void BindToCommEvents() {
            OnBindToCommEvents();

            // Both handlers stay attached until readiness is reached or a watched side leaves the
            // Connected state.
            _CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged += InstrumentIsReadyListener_InitialReadCompleteChanged;
            _CommServices.GetInterface<IConnectionStatusServices>().InstrumentConnectionStatusChanged += CommunicationsMgr_InstrumentConnectionStatusChanged;
        }

        /// <summary>
        /// Events for sides outside the awaited side are ignored; any other change re-checks all
        /// awaited sides, not only the one reported.
        /// </summary>
        private void InstrumentIsReadyListener_InitialReadCompleteChanged( Side side ) {
            if( new SideHelper( _SideWaitingForReadComplete ).IsSideIncluded( side ) ) {
                CheckInstrumentReady();
            }
        }

        private void UnbindFromCommEvents() {
            _CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged -= InstrumentIsReadyListener_InitialReadCompleteChanged;
            _CommServices.GetInterface<IConnectionStatusServices>().InstrumentConnectionStatusChanged -= CommunicationsMgr_InstrumentConnectionStatusChanged;

            OnUnbindFromCommEvents();
        }

        /// <summary>
        /// Hooks for subclasses: OnBindToCommEvents runs before the built-in subscriptions are
        /// added and OnUnbindFromCommEvents after they are removed, so subclass work brackets them.
        /// </summary>
        protected virtual void OnBindToCommEvents() {
        }

        protected virtual void OnUnbindFromCommEvents() {
        }

        private void CommunicationsMgr_InstrumentConnectionStatusChanged( Side side, InstrumentConnectionStatus status ) {
            // Any status other than Connected on a watched side stops listening first and then
            // makes one last check. If that check finds a side not ready, nothing calls it again
            // and the callback is not invoked.
            if( new SideHelper( _SideWaitingForReadComplete ).IsSideIncluded( side ) && status != InstrumentConnectionStatus.Connected ) {
                UnbindFromCommEvents();
                CheckInstrumentReady();
            }
        }

        private void CheckInstrumentReady() {
            // Stops at the first single side that is not ready and leaves the subscriptions in
            // place for a later event. Example: waiting on both sides with the left ready and the
            // right still reading returns here without calling back.
            foreach( Side side in new SideHelper( _SideWaitingForReadComplete ).SingleSideIterator ) {
                if( !CheckInstrumentReady( side ) ) {
                    return;
                }
            }

            // Unsubscribing before invoking keeps later events from triggering the callback a
            // second time.
            UnbindFromCommEvents();

            _InstrumentReadyOperation( _SideWaitingForReadComplete );
        }

        private bool CheckInstrumentReady( Side side ) {
            // A side with no connected instrument skips the flag check entirely and uses
            // TreatNullInstrumentAsReady.
            Hia.Audiology.Instrument.IAudiologyInstrument instrument = _CommServices.GetSideInterface<ISideConnectionServices>( side ).AudiologyInstrumentConnected;
            if( instrument == null ) {
                return TreatNullInstrumentAsReady;
            }

            InstrumentContentTypes instrumentContent = _CommServices.GetSideInterface<ISideConnectionStatusServices>( side ).GetInitialReadComplete;
            ReadCompleteState readCompleteState = new ReadCompleteState( instrumentContent, instrument );
            return readCompleteState.IsReadCompletelyFinished;
        }

        /// <summary>
        /// The default of true lets a missing instrument count as ready; a subclass can return
        /// false to keep waiting on that side.
        /// </summary>
        protected virtual bool TreatNullInstrumentAsReady {
            get {
                return true;
            }
        }
    }

    /// <summary>
    /// Snapshot of which content types had been read when it was built; _Type is never updated
    /// afterwards, so seeing further progress needs a new instance.
    /// </summary>
    public class ReadCompleteState : IReadCompleteState {
        private Hia.Audiology.Communications.InstrumentContentTypes _Type;
        private Hia.Audiology.Instrument.IAudiologyInstrument _instrument;
        /// <summary>
        /// Memory indexes the instrument reports; stays empty when no instrument is given, which
        /// makes IsInstrumentReady fall back to indexes 0 to 3.
        /// </summary>
        private IEnumerable<int> _MemoryIndexes = new int[0];

        public ReadCompleteState( Hia.Audiology.Communications.InstrumentContentTypes type, Hia.Audiology.Instrument.IAudiologyInstrument instrument ) {
            if( instrument == null ) {
                _Type = type;
                _MemoryIndexes = new int[] { };
                _instrument = null;
            }
            else {
                _Type = type;
                // ToArray fixes the memory list as it was at construction, so later checks do not
                // re-query the instrument.
                _MemoryIndexes = instrument.GetAllMemories().Select( m => m.MemoryIndex ).ToArray();
                _instrument = instrument;
            }
        }

        /// <summary>
        /// Instruments without the DataLogging feature need no data-log read; with no instrument
        /// the DataLogParameters flag is still required.
        /// </summary>
        public bool IsDataLogReady {
            get {
                if( FWUpgradeIsHalfBaked || NotProcessedDueToFactoryReset ) {
                    //if fw upgrade is done on hearbaked attach, we can skip memory check
                    return true;
                }
                if( _instrument != null &&
                    !_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.DataLogging ) ) {
                    return true;
                }

                return AreFlagsSet( InstrumentContentTypes.DataLogParameters );
            }
        }

        private bool AreCommonInstrumentReadFlagsSet( IEnumerable<int> memoryIndexes ) {
            // FittingMda and GlobalParameters are always required, plus VoiceNotificationWaveData
            // when the instrument has VoiceNotificationVolume. Only if all of them are present are
            // the memories checked, and the loop fails on the first memory whose flag is missing.
            var flags = InstrumentContentTypes.FittingMda | InstrumentContentTypes.GlobalParameters;

            // With no instrument, voice notification data is not required.
            if( _instrument != null && _instrument.Has( Hia.Audiology.Definition.AudiologyFeature.VoiceNotificationVolume ) ) {
                flags |= InstrumentContentTypes.VoiceNotificationWaveData;
            }

            if( AreFlagsSet( flags ) ) {
                foreach( int memoryIndex in memoryIndexes ) {
                    if( !IsMemoryReadInternal( memoryIndex ) ) {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private bool AreRealEarMeasurementFlagsSet() {
            // && binds tighter than ||, so this reads as (neither REM feature supported) || REM
            // data read. An instrument with either feature therefore waits for
            // RealEarMeasurementData.
            return !_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.RealEarMeasurement ) && !_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AdvancedRealEarMeasurement ) ||
                AreFlagsSet( InstrumentContentTypes.RealEarMeasurementData );
        }

        private bool AreSelfDiagnosisFlagsSet() {
            return !_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SelfDiagnostics ) ||
                AreFlagsSet( InstrumentContentTypes.SelfDiagnosisData );
        }

        private bool AreReminderDateFlagsSet() {
            // True with no instrument, or when the adjustments hold no ReminderDateInterval entry;
            // otherwise FollowUpTimeData must have been read.
            return _instrument == null || !_instrument.Adjustments.ContainsKey( "ReminderDateInterval" ) ||
                AreFlagsSet( InstrumentContentTypes.FollowUpTimeData );
        }

        private bool FWUpgradeIsHalfBaked {
            get {
                // The explicit cast throws InvalidCastException if FittingMDA does not implement
                // IFittingMdaV1.
                if( _instrument != null && ( (Hia.Audiology.Instrument.IFittingMdaV1)_instrument.FittingMDA ).HAFirmwareUpgradeInProgress ) {
                    //if fw upgrade is done on hearbaked attach, we can skip memory check
                    return true;
                }
                return false;
            }
        }

        private bool NotProcessedDueToFactoryReset {
            get {
                return _instrument != null && _instrument.NotProcessedDueToFactoryReset;
            }
        }

        public bool IsReadCompletelyFinished {
            get {
                // All three must hold; each one short-circuits to true during an in-progress
                // firmware upgrade or the factory-reset skip.
                return IsInstrumentReady && IsDataLogReady && AreBeepTonesReady;
            }
        }

        public bool AreBeepTonesReady {
            get {
                if( FWUpgradeIsHalfBaked || NotProcessedDueToFactoryReset ) {//if fw upgrade is done on hearbaked attach, we can skip memory check
                    return true;
                }

                // Beep tones count as ready once AlgorithmControlArea_A has been read.
                return ( _Type & Hia.Audiology.Communications.InstrumentContentTypes.AlgorithmControlArea_A ) == Hia.Audiology.Communications.InstrumentContentTypes.AlgorithmControlArea_A;
            }
        }
        public bool IsInstrumentReady {
            get {
                if( FWUpgradeIsHalfBaked || NotProcessedDueToFactoryReset ) {//if fw upgrade is done on hearbaked attach, we can skip memory check
                    return true;
                }
                IEnumerable<int> memoryIndexes = new[] { 0, 1, 2, 3 };//all memories

                if( _MemoryIndexes.Any() ) {//if this has a value that means some memories have been removed since the fw exists. 
                    memoryIndexes = _MemoryIndexes;
                }

                // With no instrument only the common flags and memories are checked; the REM,
                // self-diagnosis and reminder checks read _instrument and run only when one
                // exists.
                if( _instrument == null ) {
                    return AreCommonInstrumentReadFlagsSet( memoryIndexes );
                }
                else {
                    return AreCommonInstrumentReadFlagsSet( memoryIndexes ) && AreRealEarMeasurementFlagsSet() && AreSelfDiagnosisFlagsSet() && AreReminderDateFlagsSet();
                }
            }
        }

        public bool CanStartCheckForAFIBug {
            get {
                // Same AlgorithmControlArea_A test as AreBeepTonesReady, but without the
                // firmware-upgrade and factory-reset shortcut.
                return ( _Type & Hia.Audiology.Communications.InstrumentContentTypes.AlgorithmControlArea_A ) == Hia.Audiology.Communications.InstrumentContentTypes.AlgorithmControlArea_A;
            }
        }

        public bool AreAllMemoriesReady {
            get {
                // Only the highest memory index is checked, through IsMemoryReady. Example:
                // memories 0, 1 and 4 check index 4 only; no memories gives -1, which maps to the
                // None mask and so reports ready.
                return IsMemoryReady( _MemoryIndexes.DefaultIfEmpty( -1 ).Max() );
            }
        }

        public bool CanBestFit {
            // Both checks read the instrument's definition; only the basic RealEarMeasurement
            // feature is tested here, not AdvancedRealEarMeasurement.
            get {
                // Best Fit requires all memories to be loaded
                if(!AreAllMemoriesReady)
                {
                    return false;
                }
                // Best Fit requires REM, so we have to check to see if the instrument supports REM
                if( _instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.RealEarMeasurement ) && 
                    !AreFlagsSet( InstrumentContentTypes.RealEarMeasurementData ) )
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsMemoryReady( int index ) {
            if( IsInstrumentReady ) {//if instrument is ready, every thing else is ready.  This triggers the check for memory if it exists.
                return true;
            }

            // Reached only while the full instrument read is incomplete, so a single memory can
            // report ready earlier than the whole instrument.
            return IsMemoryReadInternal( index );
        }

        private bool IsMemoryReadInternal( int index ) {
            // Maps a memory index to its content flag. Indexes outside 0 to 5 leave the mask at
            // None, and since None & _Type equals None, they report ready.
            var flags = InstrumentContentTypes.None;
            switch( index ) {
                case 0:
                    flags = InstrumentContentTypes.Memory1Parameters;
                    break;
                case 1:
                    flags = InstrumentContentTypes.Memory2Parameters;
                    break;
                case 2:
                    flags = InstrumentContentTypes.Memory3Parameters;
                    break;
                case 3:
                    flags = InstrumentContentTypes.Memory4Parameters;
                    break;
                case 4:
                    // Index 4 is the streaming bank when AutoStreamingMemory2 is supported without
                    // SupportsAutoStreamingMemory, or when the instrument has SupportsStreaming;
                    // otherwise it is the fifth parameter memory.
                    if((_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.AutoStreamingMemory2 ) && !_instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SupportsAutoStreamingMemory ) ) ||
                        _instrument.Has( AudiologyFeature.SupportsStreaming ) )
                    {
                        flags = InstrumentContentTypes.AutoStreamingMemoryBank;
                    }
                    else
                    {
                        flags = InstrumentContentTypes.Memory5Parameters;
                    }  
                    break;
                    // Blizzard 69643 - Whether a Durango-E has Memory5 or AS bank is determined by what FW has been uploaded.  So here we have to check both.
                case 5:                    
                    flags = InstrumentContentTypes.AutoStreamingMemoryBank;
                    break;
            }

            return ( flags & _Type ) == flags;
        }

        public bool GetIsInstrumentContentTypeReady(InstrumentContentTypes type)
        {
            // Public form of the same all-bits test; passing several flags combined requires all
            // of them.
            return (type & _Type) == type;
        }

        public bool IsRealEarMeasurementReady {
            get {
                // With REM supported, the answer waits on the full instrument read rather than on
                // the REM flag alone.
                if( _instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.RealEarMeasurement ) ) {
                    return IsInstrumentReady;
                }
                return AreRealEarMeasurementFlagsSet();
            }
        }

        public bool IsSelfDiagnosisReady {
            get {
                return IsInstrumentReady;
            }
        }

        private bool AreFlagsSet( Hia.Audiology.Communications.InstrumentContentTypes instrumentContentTypes ) {
            // True only when every bit of the mask is in _Type. Example: the mask FittingMda |
            // GlobalParameters against a _Type holding only FittingMda gives FittingMda, which
            // differs from the mask, so the result is false.
            return ( instrumentContentTypes & _Type ) == instrumentContentTypes;
        }
    }
}
