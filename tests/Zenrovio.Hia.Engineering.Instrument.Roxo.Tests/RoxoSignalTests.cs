/*
 * Checks that linear interpolation of the old points gives 1.5 at x 15, between 10 and 20, and
 * holds the last old y, 2, at x 25 beyond the old range.
 */
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Roxo;

public class RoxoSignalTests
{
    [Fact]
    public void InterpolatingAboveTheLastOldPointHoldsTheLastValue()
    {
        Vecfun xOld = new Vecfun(2, new float[] { 10f, 20f });
        Vecfun yOld = new Vecfun(2, new float[] { 1f, 2f });
        Vecfun xNew = new Vecfun(2, new float[] { 15f, 25f });
        Vecfun yNew = new Vecfun(2);

        yNew.FloatLinearInterpolate(xOld, yOld, 2, xNew, 2);

        Assert.Equal(new float[] { 1.5f, 2f }, yNew.array);
    }
}
