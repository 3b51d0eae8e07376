/*
 * Checks that starting discovery with two non-empty addresses puts the context into targeted mode.
 */
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.Tests
{
    public class SharcDiscoveryStateContextTests
    {
        [Fact]
        public void StartTargetsAPairWhoseAddressesAreBothUsable()
        {
            // The six null collaborators show that Start and IsTargeted need none of them in this
            // case.
            var context = new SharcDiscoveryStateContext(WirelessDiscoveryMethod.CallForAllAids, null, null, null, null, null, null);

            context.Start(new GenericPair<string>("1A2B3C", "4D5E6F"), false, false);

            Assert.True(context.IsTargeted);
        }
    }
}
