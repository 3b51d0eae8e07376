/*
 * Checks that the wrapper keeps age as whole months rounded to the nearest (23.4 gives 23, 23.6
 * gives 24), stores years as months (2.5 gives 30), and reads that back as 2 years.
 */
using DSLIOWrapper;
using Xunit;

namespace DSLIOWrapper.Tests
{
    public class DslioMainTests
    {
        [Fact]
        public void AgeIsKeptInWholeMonthsRoundedToTheNearestAndGivenBackInWholeYears()
        {
            var wrapper = new DslioMain();

            wrapper.SetAgeInMonths(23.4);
            Assert.Equal(23, wrapper.GetAgeInMonths());
            wrapper.SetAgeInMonths(23.6);
            Assert.Equal(24, wrapper.GetAgeInMonths());

            wrapper.SetAgeInYears(2.5);
            Assert.Equal(30, wrapper.GetAgeInMonths());
            Assert.Equal(2, wrapper.GetAgeInYears());
        }
    }
}
