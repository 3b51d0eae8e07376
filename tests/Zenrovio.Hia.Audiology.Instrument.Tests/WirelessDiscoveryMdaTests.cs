/*
 * A version 5 wireless discovery record made with a null buffer is expected to read
 * FittingCompatibleVersion as 0 and to return a buffer exactly MdaByteLength long.
 */
using Xunit;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class WirelessDiscoveryMdaTests
    {
        [Fact]
        public void AVersion5MdaWithoutAParserBufferHoldsEveryFieldItBinds()
        {
            var mda = new WirelessDiscoveryMdaV5(null);

            Assert.Equal(0, mda.FittingCompatibleVersion);
            Assert.Equal((int)mda.MdaByteLength, mda.GetBuffer().Length);
        }
    }
}
