using System;
using System.ServiceModel;
using Inspire.Utility.FittingDataService;
using Xunit;

// The service builds the requested device through the instrument factory and the family builder that
// AudiologyInstrument.Config names; a family builder makes an instrument only from the product catalog
// database and the firmware definitions, which the program does not ship, so only the request checks
// that come before the build are tested here.
public class FittingDataServiceTests
{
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
}
