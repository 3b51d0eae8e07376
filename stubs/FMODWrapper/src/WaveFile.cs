// Stand-in for the FMOD sound engine's file loading (inside FMODWrapper), which no registry serves: reads PCM .wav files only, for their length and waveform.
using System;
using System.IO;
using System.Text;
using Zenrovio.Inspire.Framework.WaveForm;

namespace FMODWrapper
{
    internal sealed class WaveFile
    {
        private int _sampleRate;
        private int _channels;
        private int _bitsPerSample;
        private byte[] _data;

        private int Frames
        {
            get { return _data.Length / (_channels * _bitsPerSample / 8); }
        }

        public int DurationMs
        {
            get { return (int)(Frames * 1000L / _sampleRate); }
        }

        public static WaveFile Read(string path)
        {
            if (!File.Exists(path))
            {
                throw new FMODException("File not found: " + path);
            }
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                try
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    {
                        throw new FMODException("Unsupported file or audio format: " + path);
                    }
                    reader.ReadInt32();
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                    {
                        throw new FMODException("Unsupported file or audio format: " + path);
                    }
                    var wave = new WaveFile();
                    while (wave._data == null)
                    {
                        string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        int size = reader.ReadInt32();
                        if (chunk == "fmt ")
                        {
                            short format = reader.ReadInt16();
                            wave._channels = reader.ReadInt16();
                            wave._sampleRate = reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt16();
                            wave._bitsPerSample = reader.ReadInt16();
                            reader.ReadBytes(size - 16);
                            if (format != 1 || (wave._bitsPerSample != 8 && wave._bitsPerSample != 16) || wave._channels < 1 || wave._sampleRate < 1)
                            {
                                throw new FMODException("Unsupported file or audio format: " + path);
                            }
                        }
                        else if (chunk == "data" && wave._channels > 0)
                        {
                            wave._data = reader.ReadBytes(size);
                        }
                        else
                        {
                            reader.ReadBytes(size + (size & 1));
                        }
                    }
                    return wave;
                }
                catch (EndOfStreamException)
                {
                    throw new FMODException("File is truncated or corrupt: " + path);
                }
            }
        }

        /// <summary>
        /// Lowest and highest sample (over all channels) of each 10 ms window, and over the file.
        /// </summary>
        public WFMData GetWaveformData()
        {
            int framesPerPoint = Math.Max(1, _sampleRate / 100);
            int points = (Frames + framesPerPoint - 1) / framesPerPoint;
            var wfm = new WFMData { MinimumData = new int[points], MaximumData = new int[points], Minimum = int.MaxValue, Maximum = int.MinValue };
            for (int p = 0; p < points; p++)
            {
                int min = int.MaxValue, max = int.MinValue;
                int end = Math.Min(Frames, (p + 1) * framesPerPoint) * _channels;
                for (int s = p * framesPerPoint * _channels; s < end; s++)
                {
                    int value = _bitsPerSample == 16 ? BitConverter.ToInt16(_data, s * 2) : _data[s] - 128;
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
                wfm.MinimumData[p] = min;
                wfm.MaximumData[p] = max;
                wfm.Minimum = Math.Min(wfm.Minimum, min);
                wfm.Maximum = Math.Max(wfm.Maximum, max);
            }
            if (points == 0)
            {
                wfm.Minimum = wfm.Maximum = 0;
            }
            return wfm;
        }
    }
}
