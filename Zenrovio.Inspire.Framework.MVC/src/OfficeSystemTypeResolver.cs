using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection.Options;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Fitting.ProductSelection;

namespace Zenrovio.Inspire.Framework.MVC
{
    internal class OfficeSystemTypeResolver
    {
        private static bool _called = false;

        public static void ResolveTypeMappings()
        {
            if (_called)
            {
                // ok - only needs to happen once
                return;
            }

            #region Zenrovio.OfficeSystem (20070802 Release and preceeding)

            /// Zenrovio.OfficeSystem (20070802 Release and preceeding)
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemToken", typeof(OfficeSystemToken));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemInfo", typeof(OfficeSystemInfo));

            XmlTextSerializer.AddTypeResolution("Zenrovio.PFS.UI.Shell", "Zenrovio.PFS.UI.Shell.FittingStateSerializer", typeof(FittingStateSerializer));
            XmlTextSerializer.AddTypeResolution("Zenrovio.Inspire.Main", "Zenrovio.Inspire.Main.FittingStateSerializer", typeof(FittingStateSerializer));

            //illegal do not edit:
            XmlTextSerializer.AddTypeResolution("Zenrovio.PFS.UI.Shell", "Zenrovio.PFS.UI.Shell.DataLoggingSerializer", typeof(NexusSerializer));
            XmlTextSerializer.AddTypeResolution("Zenrovio.Inspire.Main", "Zenrovio.Inspire.Main.DataLoggingSerializer", typeof(NexusSerializer));

            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemDataLogger", typeof(OfficeSystemDataLogger));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.Noah3", "Zenrovio.OfficeSystemIntegration.Noah3.Noah3DataLogger", typeof(OfficeSystemDataLogger));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHear32", "Zenrovio.OfficeSystemIntegration.ProHear32.ProHear32DataLogger", typeof(OfficeSystemDataLogger));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHearNet", "Zenrovio.OfficeSystemIntegration.ProHearNet.ProHearNetDataLogger", typeof(OfficeSystemDataLogger));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.StandAlone", "Zenrovio.OfficeSystemIntegration.StandAlone.SADataLogger", typeof(OfficeSystemDataLogger));

            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemFitting", typeof(OfficeSystemFitting));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.Noah3", "Zenrovio.OfficeSystemIntegration.Noah3.Noah3Fitting", typeof(OfficeSystemFitting));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHear32", "Zenrovio.OfficeSystemIntegration.ProHear32.ProHear32Fitting", typeof(OfficeSystemFitting));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHearNet", "Zenrovio.OfficeSystemIntegration.ProHearNet.ProHearNetFitting", typeof(OfficeSystemFitting));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.StandAlone", "Zenrovio.OfficeSystemIntegration.StandAlone.SAFitting", typeof(OfficeSystemFitting));

            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemHearingAid", typeof(OfficeSystemHearingAid));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.Noah3", "Zenrovio.OfficeSystemIntegration.Noah3.Noah3HearingAid", typeof(OfficeSystemHearingAid));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHear32", "Zenrovio.OfficeSystemIntegration.ProHear32.ProHear32HearingAid", typeof(OfficeSystemHearingAid));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHearNet", "Zenrovio.OfficeSystemIntegration.ProHearNet.ProHearNetHearingAid", typeof(OfficeSystemHearingAid));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.StandAlone", "Zenrovio.OfficeSystemIntegration.StandAlone.SAHearingAid", typeof(OfficeSystemHearingAid));

            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemOrder", typeof(OfficeSystemOrder));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem", "Zenrovio.OfficeSystemIntegration.OfficeSystemPaperOrder", typeof(OfficeSystemOrder));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.Noah3", "Zenrovio.OfficeSystemIntegration.Noah3.Noah3PaperOrder", typeof(OfficeSystemOrder));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHear32", "Zenrovio.OfficeSystemIntegration.ProHear32.ProHear32PaperOrder", typeof(OfficeSystemOrder));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.ProHearNet", "Zenrovio.OfficeSystemIntegration.ProHearNet.ProHearNetPaperOrder", typeof(OfficeSystemOrder));
            XmlTextSerializer.AddTypeResolution("Zenrovio.OfficeSystem.StandAlone", "Zenrovio.OfficeSystemIntegration.StandAlone.SAPaperOrder", typeof(OfficeSystemOrder));

            /// Roxo 1 -- Zenrovio.Hia.Audiology.InstrumentBase.Roxo100 (accidentally made into Roxo1 -- dll is changed, 
            /// so this is incorrect both in the DataLogging and in possibly in the Inspire)
            XmlTextSerializer.AddTypeResolution("Zenrovio.Hia.Audiology.InstrumentBase.Roxo100", "Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog.Roxo1DataLogV1", typeof(RoxoDataLogV1));
            #endregion Zenrovio.OfficeSystem (20070802 Release)

            /// Option Manager
            XmlTextSerializer.AddTypeResolution("Inspire.ILMerge", "Zenrovio.Hia.Fitting.ProductSelection.Options.OptionManager", typeof(OptionManager));

            /// Warranty
            XmlTextSerializer.AddTypeResolution("Inspire.ILMerge", "Zenrovio.Hia.Fitting.ProductSelection.Warranty", typeof(Warranty));
            
            _called = true;
        }

    }

}
