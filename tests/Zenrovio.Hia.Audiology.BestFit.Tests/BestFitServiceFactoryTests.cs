using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.BestFit.Tests
{
    public class BestFitServiceFactoryTests
    {
        private const int FamilyId = 4242;
        private const int WrongClassFamilyId = 4243;

        // Written once: the config loader leaves the file open after reading it (its reader is never closed).
        static BestFitServiceFactoryTests()
        {
            // SDKAppSettings cuts "file:///" from the code base, which leaves a path relative to "/" under Mono.
            Directory.SetCurrentDirectory("/");
            // No BestFit.config ships: the test writes the smallest one, naming the program's Roxo best fit and,
            // for the error path, the program's BestFitService, which is no IBestFit.
            File.WriteAllText(Path.Combine(Path.GetFullPath(SDKAppSettings.ConfigPath), BestFitConfigLoader.CONFIG_FILE),
                "<BestFitAssemblies>" +
                "<BestFitAssembly ProductFamilyID=\"" + FamilyId + "\" Assembly=\"Zenrovio.Hia.Audiology.InstrumentBase.Roxo.dll\" Class=\"" + typeof(RoxoBestFitService).FullName + "\" />" +
                "<BestFitAssembly ProductFamilyID=\"" + WrongClassFamilyId + "\" Assembly=\"Zenrovio.Hia.Audiology.BestFit.dll\" Class=\"" + typeof(BestFitService).FullName + "\" />" +
                "</BestFitAssemblies>");
        }

        [Fact]
        public void TheFamilysBestFitIsTheOneItsConfigNames()
        {
            IBestFit bestFit = BestFitServiceFactory.Create(FamilyId);
            Assert.IsType<RoxoBestFitService>(bestFit);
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
