using System;
using System.IO;
using System.ServiceModel;
using Inspire.Utility.FittingDataService;
using Moq;
using Xunit;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

public class FittingDataServiceTests
{
    /// <summary>
    /// The instrument builder the test's AudiologyInstrument.Config names for its family; its
    /// instrument serializes the configuration it was built from and its side.
    /// </summary>
    public class ConfigEchoBuilder : IInstrumentBuilder
    {
        public IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig config)
        {
            var instrument = new Mock<IAudiologyInstrument>();
            instrument.SetupProperty(i => i.Side);
            instrument.Setup(i => i.Serialize()).Returns(() => string.Join("|", config.ProductFamilyID, config.CircuitFeaturePackageID,
                config.StyleID, config.Matrix, config.FitDepthID, instrument.Object.Side));
            return instrument.Object;
        }

        public IAudiologyInstrument CreateInstrumentWithFirmwareData(AudiologyInstrumentConfig config) => throw new NotSupportedException();
        public IAudiologyInstrument CreateInstrument(AudiologyInstrumentConfig config, IFirmwareConfiguration firmwareConfig) => throw new NotSupportedException();
        public IAudiologyInstrument CreateInstrumentFromRead(AudiologyInstrumentConfig config, IAudiologyIdentityMda identity, object innerInstrument) => throw new NotSupportedException();
        public IAudiologyInstrument CreateInstrument(IAudiologyIdentityMda identity, IFittingMda fittingMda, AudiologyInstrumentConfig config, IFirmwareConfiguration firmwareConfig) => throw new NotSupportedException();
        public IAudiologyIdentityMda DeserializeIdentityMDA(string serializedData) => throw new NotSupportedException();
        public IFittingMda DeserializeFittingMDA(string serializedData) => throw new NotSupportedException();
        public IFirmwareConfiguration DeserializeFirmwareConfig(string serializedData) => throw new NotSupportedException();
        public IAudiologyInstrument DeserializeInstrument(string serializedData, FirmwareDefinitionType type) => throw new NotSupportedException();
        public IAudiologyInstrument DeserializeInstrument(byte[] serializedData) => throw new NotSupportedException();
        public IAudiologyInstrument DeserializeInstrument(string serializedData, IFirmwareConfiguration fwConfig, FirmwareDefinitionType type) => throw new NotSupportedException();
        public void ChangeInstrument(IAudiologyInstrument ai, IAudiologyIdentityMda newIdentity, IEngineeringIdentityMda newEngineeringIdentity) => throw new NotSupportedException();
    }

    static FittingDataServiceTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, "AudiologyInstrument.Config"),
            "<AudiologyInstrumentAssemblies><AudiologyInstrumentAssembly ProductFamilyID=\"575\" Assembly=\"" +
            Path.GetFileName(typeof(ConfigEchoBuilder).Assembly.Location) + "\" Class=\"FittingDataServiceTests+ConfigEchoBuilder\" /></AudiologyInstrumentAssemblies>");
    }

    [Fact]
    public void ServesTheSerializationOfTheRequestedDevice()
    {
        string serialized = new FittingDataService().GetDeviceSerialization((int)ProductFamily.UnauFlagship, "itc", 110, 50,
            (int)CircuitFeaturePackageID.One_Memory_AV, "right", "FirstBend");

        Assert.Equal("575|102|2|" + new Matrix(110, 50) + "|1|Right", serialized);
    }

    [Fact]
    public void EachInvalidArgumentIsATypedFaultNamingIt()
    {
        var service = new FittingDataService();
        Func<Action, string> fault = call => Assert.Throws<FaultException<ArgumentException>>(call).Detail.ParamName;

        Assert.Equal("productFamilyId", fault(() => service.GetDeviceSerialization(-1, "ITC", 110, 50, 102)));
        Assert.Equal("styleEnum", fault(() => service.GetDeviceSerialization(575, "Elbow", 110, 50, 102)));
        Assert.Equal("circuitFeaturePackageId", fault(() => service.GetDeviceSerialization(575, "ITC", 110, 50, 99999)));
        Assert.Equal("sideEnum", fault(() => service.GetDeviceSerialization(575, "ITC", 110, 50, 102, "Up")));
        Assert.Equal("fitDepthEnum", fault(() => service.GetDeviceSerialization(575, "ITC", 110, 50, 102, "Left", "Elbow")));
    }

    [Fact]
    public void NumericStyleIsAcceptedAndTheDefaultIsALeftAidAtTheAperture()
    {
        string serialized = new FittingDataService().GetDeviceSerialization(575, "4", 110, 50, 102);

        Assert.Equal("575|102|4|" + new Matrix(110, 50) + "|0|Left", serialized);
    }
}
