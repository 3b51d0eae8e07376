using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// One gain target (preset) of the SoundPoint space: its soft, average and loud gain offsets per model center
    /// frequency, read from the preset file named by <see cref="FileName"/>, and the places on the map where it sits.
    /// The place in use is the active one; positions are kept relative to the map (each axis between 0 and 1).
    /// </summary>
    internal class SoundPointGainTargetData : ISoundPointGainTargetView
    {
        private readonly List<SoundPointPoint> _relativePoints = new List<SoundPointPoint>();
        private int _activeRelativePointIndex;

        public Curve SoftTargetGainOffsets { get; set; }

        public Curve AverageTargetGainOffsets { get; set; }

        public Curve LoudTargetGainOffsets { get; set; }

        /// <summary>
        /// The preset file the target was read from; its name without extension is the <see cref="Title"/>.
        /// </summary>
        public string FileName { get; set; }

        public string Title
        {
            get { return Path.GetFileNameWithoutExtension(FileName ?? string.Empty); }
        }

        /// <summary>
        /// Adds a place on a map of the given size; x and y are in map units and are kept relative to its size.
        /// </summary>
        public void AddSpaceLocation(double canvasWidth, double canvasHeight, double x = 0, double y = 0)
        {
            _relativePoints.Add(new SoundPointPoint
            {
                X = canvasWidth == 0 ? 0 : x / canvasWidth,
                Y = canvasHeight == 0 ? 0 : y / canvasHeight
            });
        }

        public void SetActiveRelativePointIndex(int index)
        {
            if (index < 0 || index >= _relativePoints.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            _activeRelativePointIndex = index;
        }

        public SoundPointPoint RelativePoint
        {
            get { return _relativePoints[_activeRelativePointIndex]; }
        }

        public double RelativePointX
        {
            get { return RelativePoint.X; }
        }

        public double RelativePointY
        {
            get { return RelativePoint.Y; }
        }

        /// <summary>
        /// Distance on the map from this target's active place to the point.
        /// </summary>
        public double DistanceFrom(SoundPointPoint point)
        {
            var xDiff = RelativePoint.X - point.X;
            var yDiff = RelativePoint.Y - point.Y;
            return Math.Sqrt((xDiff * xDiff) + (yDiff * yDiff));
        }

        /// <summary>
        /// Writes the gain positions the target produced in the instrument's memory to the debug output.
        /// </summary>
        [Conditional("DEBUG")]
        public void CaptureInstrumentStates_Debug(HIAInstrument instrument, int memoryIndex)
        {
            foreach (IChannel channel in ((AudiologyInstrumentBase)instrument).GetMemory(memoryIndex).Channels)
            {
                Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} Hz: soft {2}, loud {3}", Title,
                    channel.ModelCenterFrequency, channel.SoftFineTuningAdjustment.Position, channel.LoudFineTuningAdjustment.Position));
            }
        }
    }
}
