/*
 * Checks the static conversions in Corrections and in the response calculation factory: level
 * names and level classes, the acoustic transform for each measurement, and the style and date
 * formats each prescription library takes. Each assertion fixes one mapping, so a change to any
 * table shows up as one failed line.
 */
using System;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class CorrectionsTests
    {
        [Fact]
        public void ResponseCalculationsAreNamedByTheirInputLevel()
        {
            // The description depends on the input level alone: 50 is soft, 65 is moderate, and 90
            // is treated as maximum output.
            Assert.Equal("Moderate Response", CurveCalculation.CreateResponseCalculation(65, InputStimulus.Speech).StaticDescription);
            Assert.Equal("Soft Response", CurveCalculation.CreateResponseCalculation(50, InputStimulus.Speech).StaticDescription);
            Assert.Equal("Max Output", CurveCalculation.CreateResponseCalculation(90, InputStimulus.Speech).StaticDescription);
        }

        [Fact]
        public void InputLevelsBelongToTheNearestSpeechLevel()
        {
            // 72.5 still counts as average while 73 is loud, so the average/loud boundary lies
            // between them, and 200 falls into headroom.
            Assert.Equal(InputLevel.Soft, Corrections.DetermineInputLevel(57.5));
            Assert.Equal(InputLevel.Average, Corrections.DetermineInputLevel(72.5));
            Assert.Equal(InputLevel.Loud, Corrections.DetermineInputLevel(73));
            Assert.Equal(InputLevel.HeadRoom, Corrections.DetermineInputLevel(200));
        }

        [Fact]
        public void AcousticTransformProceduresFollowTheMeasurement()
        {
            Assert.Equal(Acoustic_Transform_Procedures.HA1_TIP, Corrections.GetAcousticTransformProcedure(Recd_Type.HA1_FoamPlug));
            Assert.Equal(Acoustic_Transform_Procedures.HA2_MOLD, Corrections.GetAcousticTransformProcedure(Recd_Type.HA2_EarMold));
            Assert.Equal(Acoustic_Transform_Procedures.SF45, Corrections.GetAcousticTransformProcedure(Reug_Type.Soundfield45));
            // An undefined RECD value has no transform procedure and throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Corrections.GetAcousticTransformProcedure((Recd_Type)1));
        }

        [Fact]
        public void PrescriptionLibrariesGetTheirOwnStyleAndAgeTerms()
        {
            Assert.Equal("CIC_DEEP", Corrections.GetDSLHearingAidStyle(Style.IIC));
            Assert.Equal("BTE", Corrections.GetDSLHearingAidStyle(Style.RIC312));
            Assert.Equal(NalStyle.ITC, Corrections.ConvertAudiologyStyleToNalStyle(Style.HalfShell));
            // The NAL birth date is year x 10000 + month x 100 + day, so 2015-03-02 becomes
            // 20150302. DateTime.MinValue stands for no date and gives 0.
            Assert.Equal(20150302, Corrections.GetNALBirthDate(new DateTime(2015, 3, 2)));
            Assert.Equal(0, Corrections.GetNALBirthDate(DateTime.MinValue));
            // The age is taken in months from the second date to the first: two years give 24.
            // Swapping the dates gives 0 rather than a negative age.
            Assert.Equal(24.0, Corrections.GetDSLIOAge(new DateTime(2017, 3, 2), new DateTime(2015, 3, 2)), 1);
            Assert.Equal(0.0, Corrections.GetDSLIOAge(new DateTime(2015, 3, 2), new DateTime(2017, 3, 2)));
        }
    }
}
