using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.SpeechMapping.CalibrationProcess;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of Zenrovio.Inspire.Main's speech-mapping calibration search: BinarySearchCalibrationVisitor halves the sound distance
    // (28 = silent .. 0 = loudest) until the averaged input level of the side meets the target, one position a round,
    // while CalibrationProcess's timer calls Update, the real-time feed hands it levels, and the timer ends the settle
    // wait that follows each move. The search gives up after 30 rounds.
    public class SpeechMappingCalibrationTests
    {
        private const int Target = 65;

        private static BinarySearchCalibrationVisitor NewSearch()
        {
            return new BinarySearchCalibrationVisitor(Side.Right, Target, 28f, 0f, null) { InitialDelayElapsed = true };
        }

        // The level is 1 dB off the target on either side of 14.3, so the search closes in on 14.3 and never meets the
        // target; when every second round gets no reading, the 30th round is one of them.
        [Fact]
        public void ARoundWithoutReadingsAtTheLastIterationStillEndsTheSearch()
        {
            BinarySearchCalibrationVisitor search = NewSearch();

            int round = 0;
            for (int tick = 0; tick < 1000 && !search.EndProcess; tick++)
            {
                // The first round takes 9 ticks, each later one 8; the last tick of a round is the one that judges it.
                round = tick <= 8 ? 1 : (tick + 7) / 8;
                if (round % 2 == 1)
                {
                    search.SetLastRealTimeInputLevelInDbSpl(Side.Right, search.SoundFieldPosition < 14.3f ? Target + 1 : Target - 1);
                }
                search.Update();
                search.DoVolumeLevelWait = false;
            }

            Assert.True(search.EndProcess);
            Assert.True(search.InvalidCalibration);
            Assert.Equal(31, round);
        }

        // After the first round (too loud at 14) the search moves away to 21. Readings that arrive during the settle wait
        // still carry the louder sound; the search has to judge 21 on the readings taken after the wait (too quiet).
        [Fact]
        public void ReadingsDuringTheSettleWaitDoNotCountForTheNewPosition()
        {
            BinarySearchCalibrationVisitor search = NewSearch();
            Assert.Equal(14f, search.SoundFieldPosition);
            while (!search.DoVolumeLevelWait)
            {
                search.SetLastRealTimeInputLevelInDbSpl(Side.Right, Target + 1);
                search.Update();
            }
            Assert.Equal(21f, search.SoundFieldPosition);

            for (int tick = 0; tick < 20; tick++)
            {
                search.SetLastRealTimeInputLevelInDbSpl(Side.Right, Target + 10);
                search.Update();
            }
            search.DoVolumeLevelWait = false;
            for (int tick = 0; tick < 20 && search.SoundFieldPosition == 21f; tick++)
            {
                search.SetLastRealTimeInputLevelInDbSpl(Side.Right, Target - 1);
                search.Update();
            }

            Assert.Equal(21f, search.EndingSoundPosition);
            Assert.Equal(17.5f, search.SoundFieldPosition);
        }
    }
}
