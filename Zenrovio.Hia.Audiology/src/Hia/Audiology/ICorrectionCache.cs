/*
 * Maps a correction name and a Curve-producing callback to a fixed-frequency curve.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   public interface ICorrectionCache
   {
      FixedFrequencySetCurve GetAndCacheCorrectionCurve(string correctionName, Func<Curve> getCurveIfNotAlreadyCached);
   }
}
