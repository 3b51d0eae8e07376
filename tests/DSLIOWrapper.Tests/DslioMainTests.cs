using System.Collections.Generic;
using DSLIOWrapper;
using Xunit;

namespace DSLIOWrapper.Tests
{
    public class DslioMainTests
    {
        [Fact]
        public void CustomRecd_GoesToTheLibraryWithTheZenrovioNullAsBlank_AndComesBackByFrequency()
        {
            var wrapper = new DslioMain();
            wrapper.SetCustomRECDCurve(new SortedList<int, double> { { 1000, 7.5 }, { 250, -32767 }, { 500, 3 } });

            SortedList<int, double> recd = wrapper.GetCustomRecdCurve();

            Assert.Equal(new[] { 250, 500, 1000 }, recd.Keys);
            Assert.Equal(new[] { DslioMain.BLANK, 3, 7.5 }, recd.Values);
        }
    }
}
