#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.Instrument {
    using System;
    using System.Reflection;
    using System.Xml;

    using Zenrovio.Framework.IO;
    using Zenrovio.Hia.Audiology.Definition;

    /// <summary>
    /// This abstract class is the base class for all versions of the AudiologyIdentityMda.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class AudiologyIdentityMdaBase : ManufacturerDataAreaBase, IAudiologyIdentityMda {
        /// <summary>
        /// Name of the class without version extension. i.e. returns "AudiologyIdentityMdaV" 
        /// for Class = AudiologyIdentityMdaV1
        /// </summary>
        private static readonly string _classBaseName = "AudiologyIdentityMdaV";

        protected BitMaskField _releaseVersionField;

        protected BitMaskField _developmentVersionField;

        private BitMaskField _checksum;

        /// <summary>
        /// Converts inBuffer into an AudiologyIdentityMda instance.
        /// </summary>
        /// <param name="byteBuffer">Byte buffer.</param>
        /// <returns>Mda instance.</returns>
        public static IAudiologyIdentityMda CreateFromBuffer(IByteBuffer byteBuffer) {
            if (null == byteBuffer) {
                throw new ArgumentNullException("byteBuffer");
            }

            IAudiologyIdentityMda mda = null;
            // The version fields are read straight from the raw buffer because no instance exists
            // yet to bind them.
            BitMaskField devVersionField = GetDevelopmentVersionField(byteBuffer);
            BitMaskField relVersionField = GetReleaseVersionField(byteBuffer);
            // A zero in either version field makes the record unusable, so it is rejected before
            // any class lookup is tried.
            if (relVersionField.ValueAsUInt == 0 || devVersionField.ValueAsUInt == 0) {
                throw new NotImplementedException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Release Version: {0} or Development Version: {1} is invalid. Please re-brand your Hearing Aid using a valid Release or Development Version.", relVersionField.ValueAsUInt, devVersionField.ValueAsUInt));
            } 

            // The release version is appended to this base name to pick the class. For example,
            // release 1 gives "Zenrovio.Hia.Audiology.Instrument.AudiologyIdentityMdaV1".
            string baseTypeName = GetFullyQualifiedBaseTypeName();
            if (relVersionField.ValueAsUInt == 0) {
                mda = (IAudiologyIdentityMda)ManufacturerDataAreaBase.CreateFromBuffer(Assembly.GetExecutingAssembly(), baseTypeName, byteBuffer, 1);
            } else {
                mda = (IAudiologyIdentityMda)ManufacturerDataAreaBase.CreateFromBuffer(Assembly.GetExecutingAssembly(), baseTypeName, byteBuffer, relVersionField.ValueAsUInt);
            }

            return mda;
        }

        /// <summary>
        /// Converts xmlElement into an AudiologyIdentityMda instance.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        public static IAudiologyIdentityMda CreateFromXml(XmlReader reader) {
            IAudiologyIdentityMda mda = CreateFromXml(reader, null);
            return mda;
        }

        /// <summary>
        /// Converts xmlElement into an AudiologyIdentityMda instance.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="byteBuffer">Byte buffer.</param>
        public static IAudiologyIdentityMda CreateFromXml(XmlReader reader, IByteBuffer byteBuffer) {
            // The whole reader is loaded into a document, and only its root element is passed on.
            // The byte buffer may be null.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(reader);
            XmlElement rootXMLElement = xmlDoc.DocumentElement;
            string baseTypeName = GetFullyQualifiedBaseTypeName();
            IAudiologyIdentityMda mda = (IAudiologyIdentityMda)ManufacturerDataAreaBase.CreateFromXml(Assembly.GetExecutingAssembly(), baseTypeName, rootXMLElement, byteBuffer);
            return mda;
        }

        /// <summary>
        /// Writes nothing here. Each versioned subclass writes its own elements.
        /// </summary>
        public override void WriteXml(XmlWriter writer) {
        }

        #region IManufacturerDataArea Members

        public override uint DevelopmentVersion {
            get {
                return _developmentVersionField.ValueAsUInt;
            }
        }

        /// <summary>
        /// The record size is looked up from the development version, not from the release version.
        /// </summary>
        public override uint MdaByteLength {
            get {
                return (uint)GetMdaSizeInstance(_developmentVersionField.ValueAsUInt);
            }
        }

        public override uint ReleaseVersion {
            get {
                return _releaseVersionField.ValueAsUInt;
            }
        }

        #endregion

        private AudiologyIdentityMdaAccessMode _audiologyIdentityMdaAccessMode = AudiologyIdentityMdaAccessMode.Instrument;
        /// <summary>
        /// Gets or sets the access mode.
        /// </summary>
        /// <value>The access mode.</value>
        public AudiologyIdentityMdaAccessMode AccessMode {
            get { 
                return this._audiologyIdentityMdaAccessMode; 
            }
            set {
                this._audiologyIdentityMdaAccessMode = value;

                // Let anyone who's paying attention know.
                OnChanged();
            }
        }

        public bool IsInstrumentAdjustmentCompatible(IAudiologyIdentityMda otherInstrumentMda) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Isn catalog compatible.
        /// </summary>
        /// <param name="otherInstrumentMda">Other instrument mda.</param>
        /// <returns>True if compatible; False if not.</returns>
        public bool IsIdentityCompatible(IAudiologyIdentityMda otherInstrumentMda) {
            IAudiologyIdentityMdaV1 mda1 = (IAudiologyIdentityMdaV1)this;
            IAudiologyIdentityMdaV1 mda2 = (IAudiologyIdentityMdaV1)otherInstrumentMda;

            bool returnValue = false;
            if ((null != mda1) && (null != mda2)) {
                // is catalog identical?
                if (mda1.ProductFamilyId == mda2.ProductFamilyId &&
                     mda1.StyleId == mda2.StyleId &&
                     mda1.FitDepthId == mda2.FitDepthId &&
                     mda1.MatrixPeakOutput == mda2.MatrixPeakOutput &&
                     mda1.MatrixGain == mda2.MatrixGain) {
                    // If the design group ids are the same then they are if the instrument
                    // is a software upgrade for the other aids.
                    if (mda1.DesignGroupId == mda2.DesignGroupId &&
                        mda1.CircuitFeaturePackageId == mda2.CircuitFeaturePackageId) {
                        returnValue = true;
                    } else {
                        // These conditions are true for Aalto 312 and FSD 30X in Corvid chipset
                        bool isIncomingProduct_AaltoOrCorvid = (((mda1.CircuitFeaturePackageId == (int)CircuitFeaturePackageID.Audier1P0_Corvid1P0_4mAMin) ||
                                                                 (mda1.CircuitFeaturePackageId == (int)CircuitFeaturePackageID.Audier1P0_Corvid1P0_1P3mAMin)));
                        // This also requires the other record to carry one of the two matching
                        // chip packages without the Corvid part.
                        bool isIncomingProduct_AutodetectV2 = (isIncomingProduct_AaltoOrCorvid &&
                                                                ((mda2.CircuitFeaturePackageId == (int)CircuitFeaturePackageID.Audier1P0_4mAMin) ||
                                                                 (mda2.CircuitFeaturePackageId == (int)CircuitFeaturePackageID.Audier1P0_1P3mAMin)));
                        ProductFamily productFamily = (ProductFamily)mda1.ProductFamilyId;
                        bool is312Or30X = ((productFamily.GetProductFamilyGroup() == ProductFamilyGroup.V2_TriLevel_Autodetect) ||
                                           (productFamily.GetProductFamilyGroup() == ProductFamilyGroup.V2_BiLevel_Autodetect));

                        bool USBMini = (((Style)mda1.StyleId).StyleToShellCode() == ShellCode.USBMini);
                        // IF Lilium check for Lilium only 
                        bool isIncomingProduct_LiliumOrCorvidCL = (mda1.ProductFamilyId == (int)ProductFamily.Lilium || mda1.ProductFamilyId == (int)ProductFamily.CorvidCL);
                        // The argument order matters here: the other record's package comes first
                        // and this record's package second.
                        bool isCircuitFeaturePackageCompatibile = CommonFunctions.ConvertandCompareCircuitFeaturePackages(
                                                                        (ProductFamily)mda1.ProductFamilyId,
                                                                        (CircuitFeaturePackageID)mda2.CircuitFeaturePackageId,
                                                                        (CircuitFeaturePackageID)mda1.CircuitFeaturePackageId);

                        // For the autodetect groups, a RigelMicO style on this record is accepted
                        // even when the chip packages differ.
                        bool isRigelToRigelCompatible = is312Or30X && (mda1.StyleId == (int)Style.RigelMicO);

                        if (((isIncomingProduct_AutodetectV2 && is312Or30X && USBMini) || (isIncomingProduct_LiliumOrCorvidCL && isCircuitFeaturePackageCompatibile)) ||
                            isRigelToRigelCompatible) {
                            returnValue = true;
                        }
                    }
                }

                // check for upgrade
                bool isProductFamilyCompatible = CommonFunctions.CompareProductFamiliesForProductUpgrade((ProductFamily)mda1.ProductFamilyId, (ProductFamily)mda2.ProductFamilyId);
                if (isProductFamilyCompatible && mda1.StyleId == mda2.StyleId && mda1.FitDepthId == mda2.FitDepthId && mda1.MatrixPeakOutput == mda2.MatrixPeakOutput && mda1.MatrixGain == mda2.MatrixGain) {
                    returnValue = true;
                }
            }
            return returnValue;
        }
        #region IReadable members

        /// <summary>
        /// Get field obj for DevelopmentVersion field.
        /// </summary>
        /// <param name="byteBuffer">Byte buffer.</param>
        /// <returns>BitMaskField object.</returns>
        protected static BitMaskField GetDevelopmentVersionField(IByteBuffer byteBuffer) {
            // This must match GetDevelopmentVersionFieldInstance exactly, or static and instance
            // reads would see different bits.
            return new BitMaskField("DevelopmentVersion", 0, 6, 6, true, byteBuffer);
        }

        /// <summary>
        /// Get field obj for ReleaseVersion field.
        /// </summary>
        /// <param name="byteBuffer">Byte buffer.</param>
        /// <returns>BitMaskField object.</returns>
        protected static BitMaskField GetReleaseVersionField(IByteBuffer byteBuffer) {
            // This must match GetReleaseVersionFieldInstance exactly. It shares buffer position 0
            // with the development version field.
            return new BitMaskField("ReleaseVersion", 0, 0, 6, true, byteBuffer);
        }
        #endregion

        /// <summary>
        /// Get the fully qualified name of the base class.
        /// </summary>
        /// <returns></returns>
        protected static string GetFullyQualifiedBaseTypeName() {
            // The class name carries no version digit here. CreateFromBuffer and CreateFromXml
            // resolve the versioned class from it.
            return typeof(AudiologyIdentityMdaBase).Namespace + "." + _classBaseName;
        }

        /// <summary>
        /// The version argument is ignored, because the version fields sit at the same position for
        /// every layout.
        /// </summary>
        protected override void BindFields(uint developmentVersion) {
            // NOTE: we do some extra work here because we don't want callers to have to
            // deal with the version governing field...
            this._developmentVersionField = GetDevelopmentVersionField(this.ByteBuffer);
            this._releaseVersionField = GetReleaseVersionField(this.ByteBuffer);
        }

        protected override int Checksum {
            get {
                return (int)this._checksum.ValueAsUInt;
            }
        }

        protected override BitMaskField GetDevelopmentVersionFieldInstance(IByteBuffer byteBuffer) {
            return new BitMaskField("DevelopmentVersion", 0, 6, 6, true, byteBuffer);
        }

        protected override BitMaskField GetReleaseVersionFieldInstance(IByteBuffer byteBuffer) {
            return new BitMaskField("ReleaseVersion", 0, 0, 6, true, byteBuffer);
        }

        protected override void LoadDefaultValues() {
            base.LoadDefaultValues();
        }

        protected override void ReadXml(XmlElement mdaElement) {
            base.ReadXml(mdaElement);
        }

        protected override void SetDevelopmentVersion(uint developmentVersion) {
            this._developmentVersionField.ValueAsUInt = developmentVersion;
        }

        protected override void SetReleaseVersion(uint releaseVersion) {
            this._releaseVersionField.ValueAsUInt = releaseVersion;
        }
    }
}
#pragma warning restore 1591
