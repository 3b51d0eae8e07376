#region Usings

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// The steps of disposing, copying a fitting and undoing that the HIA families (Tatra, Tesla,
    /// Roxo...) take part in through overridable hooks, and the feature and firmware data
    /// shortcuts their code uses.
    /// </summary>
    public abstract partial class HIAInstrument
    {
        #region Feature and firmware data shortcuts

        /// <summary>
        /// True when the definition of this instrument supports the feature.
        /// </summary>
        public bool Has(AudiologyFeature feature)
        {
            return Definition.SupportsAudiologyFeature(feature);
        }

        /// <summary>
        /// The firmware data of the engineering instrument; null before one is attached.
        /// </summary>
        public IFirmwareData FirmwareData
        {
            get { return m_engineeringInstrument == null ? null : m_engineeringInstrument.FirmwareData; }
        }

        /// <summary>
        /// True when the instrument offers the advanced adaptive feedback intercept, as its
        /// definition says.
        /// </summary>
        public virtual bool SupportsAdvancedAFI
        {
            get { return Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedAFI); }
        }

        #endregion

        #region Dispose, user controls, accessories

        /// <summary>
        /// Releases what a family keeps beside the HIA base; called first when the instrument is
        /// disposed. The HIA base keeps nothing of its own here.
        /// </summary>
        protected virtual void ChildDispose()
        {
        }

        /// <summary>
        /// Makes the user control manager of the instrument on first use; a family with user
        /// controls of its own returns its manager.
        /// </summary>
        protected virtual IUserControlManager CreateAppropriateUserControlManager()
        {
            return new UserControlManager(this);
        }

        /// <summary>
        /// Makes the accessory pairing manager of the instrument on first use. The HIA base pairs
        /// no accessories (null); a family with accessory pairing returns its manager.
        /// </summary>
        protected virtual IAccessoryPairingManager CreateAccessoryPairingManager()
        {
            return null;
        }

        #endregion

        #region Copy fitting and undo

        /// <summary>
        /// Copies the fitting of the source instrument: what the copy fitting aspect keeps of
        /// this instrument is taken before and put back after, around the pre-copy step, the
        /// writing of the fitting and the post-copy step.
        /// </summary>
        public override void CopyFitting(IAudiologyInstrument instrument)
        {
            CopyFittingMementoAspect aspect = GetCopyFittingAspect(instrument);
            aspect.TakePreCopySnapshot(instrument);
            DoPreCopyFitting(instrument);
            WriteFittingFrom(instrument);
            DoPostCopyFitting(instrument);
            aspect.RestoreSnapshotData();
        }

        /// <summary>
        /// Writes the fitting of the source into this instrument: the source's undo serialization
        /// is read in, keeping the data this aid owns. A family whose firmware versions differ
        /// chooses another way.
        /// </summary>
        protected virtual void WriteFittingFrom(IAudiologyInstrument sourceInstrument)
        {
            DeserializeIntoForUndo(sourceInstrument.SerializeForUndo(), true);
        }

        /// <summary>
        /// An undo (or redo) reads the stored state back, then the family brings what follows
        /// from it up to date.
        /// </summary>
        public override void DeserializeIntoForUndo(byte[] serializedData)
        {
            base.DeserializeIntoForUndo(serializedData);
            PostUndoDeserializeActions(serializedData);
        }

        /// <summary>
        /// Runs after an undo has read <paramref name="blobState"/> back into the instrument. The
        /// HIA base has nothing to bring up to date.
        /// </summary>
        protected virtual void PostUndoDeserializeActions(byte[] blobState)
        {
        }

        #endregion
    }
}
