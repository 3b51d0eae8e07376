/*
 * Checks two rules of the audio file categories: sorting puts the list-all category first and
 * orders the rest by name, and a category holds one audio file per ID, keeping the first one
 * added.
 */
using System.Linq;
using Xunit;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore.Tests
{
    public class CategoriesTests
    {
        /// <summary>
        /// Fixes the second constructor argument to "Custom", so each test varies only the ID and
        /// the name.
        /// </summary>
        private static Category Custom(string id, string name)
        {
            return new Category(id, "Custom", name);
        }

        [Fact]
        public void ListAllComesFirstAndTheRestSortByNameIgnoringCase()
        {
            var categories = new Categories
            {
                Custom("2", "music"),
                Custom(AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL, "Zz all"),
                Custom("3", "Birds"),
            };

            categories.Sort();

            // "Zz all" would sort last by name, so its first place comes from the list-all ID
            // alone.
            Assert.Equal(new[] { AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL, "3", "2" }, categories.ToArray().Select(c => c.ID));
        }

        [Fact]
        public void ACategoryHoldsAFileOnceByItsId()
        {
            var category = Custom("1", "Voices");

            category.AddAudioFile(new AudioFile("f1", "Custom", "Voice", "voice.wav", "0"));
            // The same ID with another path: this second add changes nothing, as the path
            // assertion below shows.
            category.AddAudioFile(new AudioFile("f1", "Custom", "Voice again", "other.wav", "0"));

            Assert.Single(category.AudioFiles);
            Assert.Equal("voice.wav", category.AudioFiles.Single().AudioFilePath);
        }
    }
}
