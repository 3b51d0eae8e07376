using System.Collections;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.Tests
{
    // The facades read and stage preferences through UserPreferencesManagerProxy.Manager, whose
    // constructor names WPF message boxes (PresentationFramework), which Mono cannot load; so only
    // the logic that stands apart from the manager is tested here.
    public class FittingFormulaComparerTests
    {
        [Fact]
        public void FormulasSortInTheListOrderWithNullsFirst()
        {
            var list = new SortedList(new FittingFormulaComparer());
            list.Add(FittingFormula.Adult, "DSL (NAL)");
            list.Add(FittingFormula.Mild, "DSL");
            list.Add(FittingFormula.Pelvitix, "Pelvitix");

            Assert.Equal(new object[] { FittingFormula.Pelvitix, FittingFormula.Mild, FittingFormula.Adult }, new ArrayList(list.Keys).ToArray());
            Assert.True(new FittingFormulaComparer().Compare(null, FittingFormula.Pelvitix) < 0);
        }
    }
}
