/*
 * Carries the Y values of a real-time capture as up to three parallel double arrays (average,
 * minimum, maximum) and serializes them by hand, so any array left null is left out of the stream
 * and comes back null. The arrays are stored and returned by reference, not copied, so changing an
 * array passed in or read out changes this object's data.
 */
using Zenrovio.Inspire.Framework.Remoting;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    [Serializable]
    public class RealTimeCaptureYDataPoints : ISerializable
    {
        double[] _YAveragePoints;
        double[] _YMinimumPoints;
        double[] _YMaximumPoints;

        public RealTimeCaptureYDataPoints()
        {            
        }

        /// <summary>
        /// Only the average series is set; minimum and maximum stay null, so GetObjectData writes
        /// just one entry.
        /// </summary>
        public RealTimeCaptureYDataPoints(double[] yAveragePoints)
        {
            _YAveragePoints = yAveragePoints;
        }

        public RealTimeCaptureYDataPoints(double[] yAveragePoints, double[] yMinimumPoints, double[] yMaximumPoints)
        {
            // All three series must have the same length; for example, 10 average points with 9
            // minimum points is rejected.
            if (yAveragePoints.Length != yMinimumPoints.Length || yAveragePoints.Length != yMaximumPoints.Length)
                throw new ArgumentException("Count of data points not equal to existing Y data points count", "YDataPoints");

            _YAveragePoints = yAveragePoints;
            _YMinimumPoints = yMinimumPoints;
            _YMaximumPoints = yMaximumPoints;
        }

        private RealTimeCaptureYDataPoints(SerializationInfo info, StreamingContext c)
        {
            _YAveragePoints = GetYDataPointsFromSerialization(info, "YAveragePoints");
            _YMinimumPoints = GetYDataPointsFromSerialization(info, "YMinimumPoints");
            _YMaximumPoints = GetYDataPointsFromSerialization(info, "YMaximumPoints");
        }

        /// <summary>
        /// A name missing from the stream, as when GetObjectData skipped a null array, makes
        /// GetValue throw SerializationException; returning null here restores that array as null
        /// instead of failing the whole object.
        /// </summary>
        private double[] GetYDataPointsFromSerialization(SerializationInfo info, string name)
        {
            try
            {
                return (double[])(info.GetValue(name, typeof(double[])));
            }
            catch(SerializationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Null arrays are skipped rather than written, which is why the reading side must tolerate
        /// missing names.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (_YAveragePoints != null)
                info.AddValue("YAveragePoints", _YAveragePoints, _YAveragePoints.GetType());
            if (_YMinimumPoints != null)
                info.AddValue("YMinimumPoints", _YMinimumPoints, _YMinimumPoints.GetType());
            if (_YMaximumPoints != null)
                info.AddValue("YMaximumPoints", _YMaximumPoints, _YMaximumPoints.GetType());
        }
                

        public double[] YAveragePoints
        {
            get
            {
                return _YAveragePoints;
            }
        }
        public double[] YMinimumPoints
        {
            get
            {
                return _YMinimumPoints;
            }
        }
        public double[] YMaximumPoints
        {
            get
            {
                return _YMaximumPoints;
            }
        }
        
    }
}
