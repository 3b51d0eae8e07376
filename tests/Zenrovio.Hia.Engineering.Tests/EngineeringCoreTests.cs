/*
 * Covers small engineering types. Curve is a collection of points keyed by x that enumerates in x
 * order, replaces duplicates, and invalidates enumerators when it changes. FirmwareVersion orders
 * by version and then by group. The Complex tests cover division, including division by zero, and
 * the angle in degrees. AudiologicalNumber converts a linear value to dB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xunit;
using Zenrovio.Hia.Engineering;

public class EngineeringCoreTests
{
    [Fact]
    public void CurveEnumeratesByAscendingXAndReplacesADuplicateX()
    {
        var curve = new Curve();
        curve.Add(2000f, 1f);
        curve.Add(500f, 2f);
        curve.Add(1000f, 3f);
        // A second point at x 500 replaces the y of the first, so 2 becomes 9. The curve still has
        // three points.
        curve.Add(500f, 9f);

        var xs = new List<float>();
        var ys = new List<float>();
        foreach (Point p in curve)
        {
            xs.Add(p.x);
            ys.Add(p.y);
        }

        Assert.Equal(new[] { 500f, 1000f, 2000f }, xs);
        Assert.Equal(new[] { 9f, 3f, 1f }, ys);
        // A curve built with true starts with 83 points.
        Assert.Equal(83, new Curve(true).Count);
    }

    [Fact]
    public void CurveRejectsChangesDuringEnumerationAndBadKeys()
    {
        var curve = new Curve();
        curve.Add(100f, 1f);
        curve.Add(200f, 2f);
        IEnumerator it = curve.GetEnumerator();
        Assert.True(it.MoveNext());
        curve.Add(300f, 3f);
        // Adding a point after MoveNext invalidates the enumerator, and its next MoveNext throws.
        Assert.Throws<InvalidOperationException>(() => it.MoveNext());

        // An int key is rejected. A float key must also equal the point's x, so key 400 with a
        // point at 500 fails.
        Assert.Throws<ArgumentException>(() => curve.Add((object)400, new Point(400f, 0f)));
        Assert.Throws<ArgumentException>(() => curve.Add((object)400f, new Point(500f, 0f)));
    }

    [Fact]
    public void FirmwareVersionOrdersByVersionThenGroup()
    {
        // 1.2.0 with group 5 is still below 1.3.0 with group 0. The group only decides between
        // equal versions, which is why c is greater than b.
        var a = new FirmwareVersion(new Version(1, 2, 0), 5);
        var b = new FirmwareVersion(new Version(1, 3, 0), 0);
        var c = new FirmwareVersion(new Version(1, 3, 0), 2);

        Assert.True(a < b);
        Assert.True(c > b);
        Assert.True(b <= new FirmwareVersion(new Version(1, 3, 0), 0));
        // The string is the version, then "g", then the group.
        Assert.Equal("1.3.0g2", c.ToStringWithGroup());
    }

    [Fact]
    public void ComplexArithmeticAndDivisionByZero()
    {
        // (1 + 2i)(3 - 4i) / 25 = (11 + 2i) / 25 = 0.44 + 0.08i.
        Complex q = new Complex(1, 2) / new Complex(3, 4);
        Assert.Equal(0.44, q.re, 10);
        Assert.Equal(0.08, q.im, 10);
        // Dividing by zero gives 0 + 0i instead of infinity or NaN.
        Complex z = new Complex(1, 2) / new Complex(0, 0);
        Assert.Equal(0.0, z.re);
        Assert.Equal(0.0, z.im);
        // 20 × log10(10) = 20 dB.
        Assert.Equal(20.0, AudiologicalNumber.ConvertLinearToLogarithmic(10), 10);
    }

    [Fact]
    public void ComplexArgKeepsTheQuadrant()
    {
        // The angle is in degrees and keeps the quadrant. (-1, -1) gives -135, not 45, and (0, 2)
        // gives 90.
        Assert.Equal(-135.0, new Complex(-1, -1).Arg(), 10);
        Assert.Equal(90.0, new Complex(0, 2).Arg(), 10);
    }

    [Fact]
    public void EnumeratingACurveLeavesNoChangeHandlerBehind()
    {
        var curve = new Curve();
        curve.Add(100f, 1f);
        foreach (Point p in curve) { }
        // The collection's change event holds every enumerator that is still listening.
        var handlers = typeof(Points).GetField("OnCollectionChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(curve);
        Assert.Null(handlers);
    }
}
