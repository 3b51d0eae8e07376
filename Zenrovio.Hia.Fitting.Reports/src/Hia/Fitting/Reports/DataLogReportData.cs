using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Data-log report inputs. Every per-ear reference may be null, and the builder receives the
    /// left and right values paired by array index.
    /// </summary>
    public struct DataLogReportData
    {
        public CommonReportData CommonReportData;
        /// <summary>
        /// Reference to the Audiology LEFT instrument's DataLog.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IDataLogV1 LeftDataLog;
        /// <summary>
        /// Reference to the Audiology RIGHT instrument's DataLog.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IDataLogV1 RightDataLog;

        /// <summary>
        /// Reference to the Audiology LEFT instrument's Tinnitus Feature.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public ITinnitusFeature LeftTinnitusFeature;
        /// <summary>
        /// Reference to the Audiology RIGHT instrument's Tinnitus Feature.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public ITinnitusFeature RightTinnitusFeature;

        /// <summary>
        /// Reference to the Audiology LEFT instrument's Tinnitus Level Controller Feature.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public ITinnitusLevelController LeftTinnitusLevelController;
        /// <summary>
        /// Reference to the Audiology RIGHT instrument's Tinnitus Level Controller Feature.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public ITinnitusLevelController RightTinnitusLevelController;

        /// <summary>
        /// Reference to the Audiology LEFT instrument's Recommendations.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IRecommendationsManager LeftRecommendations;
        /// <summary>
        /// Reference to the Audiology RIGHT instrument's Recommendations.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IRecommendationsManager RightRecommendations;

        /// <summary>
        /// Indicates whether the employee user has access to the Recommendation features.
        /// </summary>
        public bool EnableRecommendations;
        /// <summary>
        /// Indicates whether the employee user has access to the T2 Remote Programming features
        /// </summary>
        public bool EnableT2RemoteProgramming;
        /// <summary>
        /// Indicates whether the employee user has access to the T2 Self-Check Initiation features
        /// </summary>
        public bool EnableT2InitiatedSelfCheck;

        /// <summary>
        /// The image provider to obtain dataLog images for troubleshooting actions.
        /// </summary>
        public IDataLogReportImageProvider DataLogImageProvider;

        /// <summary>
        /// Each array is always built with left at index 0 and right at index 1, because the
        /// builder matches ears by position. The last flag is true when either ear is Opal or
        /// Topaz.
        /// </summary>
        internal string CreateXml()
        {
            XmlStringBuilders.DataLogXmlStringBuilder builder = new XmlStringBuilders.DataLogXmlStringBuilder();

            return builder.CreateDataLogReportXmlString(
                new IAudiologyInstrument[] { this.CommonReportData.LeftInstrument, this.CommonReportData.RightInstrument },
                new IDataLogV1[] { this.LeftDataLog, this.RightDataLog },
                new IRecommendationsManager[] { this.LeftRecommendations, this.RightRecommendations },
                new ITinnitusFeature[] { this.LeftTinnitusFeature, this.RightTinnitusFeature },
                new ITinnitusLevelController[] { this.LeftTinnitusLevelController, this.RightTinnitusLevelController },
                this.CommonReportData.ClientFirstName,
                this.CommonReportData.ClientLastName,
                this.CommonReportData.ClientBirthdate,
                this.CommonReportData.SoftwareVersion,
                this.EnableRecommendations,
                this.EnableT2RemoteProgramming,
                this.EnableT2InitiatedSelfCheck,
                this.CommonReportData.IsOpal() || this.CommonReportData.IsTopaz()
                );
        }
    }
}
