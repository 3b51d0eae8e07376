/*
 * Covers edge cases in the Tatra signal helpers: linear interpolation below the old x range, an
 * FFT given an input of the wrong length, and a tolerance check whose status is passed by
 * reference through a real-ear response calculation.
 */
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Tatra;

public class TatraSignalTests
{
    [Fact]
    public void InterpolatingBelowTheFirstOldPointHoldsTheFirstValue()
    {
        Vecfun xOld = new Vecfun(2, new float[] { 10f, 20f });
        Vecfun yOld = new Vecfun(2, new float[] { 1f, 2f });
        Vecfun xNew = new Vecfun(3, new float[] { 1f, 2f, 3f });
        Vecfun yNew = new Vecfun(3);

        yNew.FloatLinearInterpolate(xOld, yOld, 2, xNew, 3);

        // New x values 1 to 3 all lie below the first old x of 10, so each output holds the first
        // old y, 1.
        Assert.Equal(new float[] { 1f, 1f, 1f }, yNew.array);
    }

    [Fact]
    public void ComplexInputOfTheWrongLengthIsRejected()
    {
        FFT fft = new FFT(8);
        Vecfun realOut = new Vecfun(8);
        Vecfun imagOut = new Vecfun(8);

        // One input of length 4 given to an 8-point FFT makes ProcessBlock return false.
        Assert.False(fft.ProcessBlock(false, new Vecfun(4), new Vecfun(8), ref realOut, ref imagOut));
    }

    [Fact]
    public void ToleranceCheckAfterAFailedRealEarResponseReportsFalse()
    {
        Rem rem = new Rem();
        double[] response = null;
        bool status = true;

        rem.CalculateRealEarResponse(new double[10], new double[80], new double[10], 16000.0, false, ref response, ref status);
        // The status travels by ref through both calls, and only its final value is checked.
        rem.CheckTolerance(response, new double[81], new double[81], true, ref status);

        Assert.False(status);
    }
}
