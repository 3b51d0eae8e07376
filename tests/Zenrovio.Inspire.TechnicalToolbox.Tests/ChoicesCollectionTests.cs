/*
 * Checks that both choice collections' indexers return the item at the given position, as its
 * ToString shows.
 */
using Xunit;

namespace Zenrovio.Inspire.TechnicalToolbox.Tests
{
    public class ChoicesCollectionTests
    {
        [Fact]
        public void IndexerReturnsTheChoiceAddedAtThatPosition()
        {
            var targets = (TargetChoicesCollection)TargetChoices.TargetDataChoices;
            // Index 1 of the shared target collection reads as the MAXIMUM text.
            Assert.Equal(TargetChoices.MAXIMUM, targets[1].ToString());

            var adjustments = new AdjustmentChoicesCollection();
            adjustments.AddRange(new[] { new AdjustmentChoice("Low", "LowTable"), new AdjustmentChoice("High", "HighTable") });
            Assert.Equal("High", adjustments[1].ToString());
        }
    }
}
