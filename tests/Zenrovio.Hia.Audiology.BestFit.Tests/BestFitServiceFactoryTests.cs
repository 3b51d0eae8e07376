using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.BestFit.Tests
{
    /// <summary>
    /// A product family best fit as the program loads it from BestFit.Config.
    /// </summary>
    public class FamilyBestFit : BestFitBase
    {
        public override void BestFitMemory(IAudiologyInstrument instrument, Target target, int memoryIndex, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogram = null)
        {
            throw new NotSupportedException();
        }

        public override void ExecuteInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting)
        {
            throw new NotSupportedException();
        }
    }

    public class NotABestFit
    {
    }

    public class BestFitServiceFactoryTests
    {
        private const int FamilyId = 4242;
        private const int WrongClassFamilyId = 4243;

        // Written once: the config loader leaves the file open after reading it (its reader is never closed).
        static BestFitServiceFactoryTests()
        {
            // SDKAppSettings cuts "file:///" from the code base, which leaves a path relative to "/" under Mono.
            Directory.SetCurrentDirectory("/");
            string assembly = typeof(FamilyBestFit).Assembly.GetName().Name + ".dll";
            File.WriteAllText(Path.Combine(Path.GetFullPath(SDKAppSettings.ConfigPath), BestFitConfigLoader.CONFIG_FILE),
                "<BestFitAssemblies>" +
                "<BestFitAssembly ProductFamilyID=\"" + FamilyId + "\" Assembly=\"" + assembly + "\" Class=\"" + typeof(FamilyBestFit).FullName + "\" />" +
                "<BestFitAssembly ProductFamilyID=\"" + WrongClassFamilyId + "\" Assembly=\"" + assembly + "\" Class=\"" + typeof(NotABestFit).FullName + "\" />" +
                "</BestFitAssemblies>");
        }

        [Fact]
        public void FamilyServiceFromTheConfigRatesTheFitOfResponseToTarget()
        {
            IBestFit bestFit = BestFitServiceFactory.Create(FamilyId);
            Assert.IsType<FamilyBestFit>(bestFit);

            Curve response = new Curve(new[] { 500, 1000, 2000 }, new[] { 20.0, 25.0, 30.0 });
            Curve target = new Curve(new[] { 500, 1000, 2000 }, new[] { 22.0, 29.0, 30.0 });
            double[] rms;
            new BestFitService().CalculateRMSError(new[] { response }, new[] { target }, out rms);

            // sqrt((2^2 + 4^2 + 0^2) / 3)
            Assert.Equal(Math.Sqrt(20.0 / 3.0), rms[0], 6);
        }

        [Fact]
        public void RmsSkipsPointsWithoutDataAndReportsPairsWithNothingToCompare()
        {
            Curve response = new Curve(new[] { 500, 1000 }, new[] { 20.0, Constants.NO_DATA });
            Curve target = new Curve(new[] { 500, 1000 }, new[] { 23.0, 40.0 });
            Curve empty = new Curve(new[] { 500 }, new double[] { Constants.NO_DATA });
            double[] rms;
            new BestFitService().CalculateRMSError(new[] { response, empty }, new[] { target, target }, out rms);

            Assert.Equal(3.0, rms[0], 6);
            Assert.Equal(-1.0, rms[1]);
        }

        [Fact]
        public void UnknownFamilyAndClassWithoutIBestFitAreReported()
        {
            AudiologyException unknown = Assert.Throws<AudiologyException>(() => BestFitServiceFactory.Create(1));
            Assert.Contains("was not found in the BestFit.config", unknown.Message);

            AudiologyException wrongClass = Assert.Throws<AudiologyException>(() => BestFitServiceFactory.Create(WrongClassFamilyId));
            Assert.Contains("does NOT support the IBestFit interface", wrongClass.Message);
        }
    }
}
