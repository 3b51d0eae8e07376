/*
 * Callers enqueue feature records and instrument XML under one lock and signal an AutoResetEvent,
 * and a background worker wakes on that signal. Flush copies and clears both queues, then writes
 * the copies outside the lock: all pending features go into one .log file, one line per record,
 * and each instrument goes into its own .xml file. Before StartProcessing, queued items only
 * accumulate. StopProcessing ends the worker and then flushes the rest on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Holds the tracked records and instruments until a background thread writes them to the data tracking
    /// files. Records given with skipQueue are written at once, also before processing starts; the others wait
    /// for StartProcessing. StopProcessing writes what is still waiting.
    /// </summary>
    internal sealed class DataTrackingQueue : IDisposable
    {
        private readonly object _lock = new object();
        private readonly Queue<List<string>> _features = new Queue<List<string>>();
        private readonly Queue<DataTrackingQueueInstrument> _instruments = new Queue<DataTrackingQueueInstrument>();
        /// <summary>
        /// Auto-reset: several Sets before the worker waits merge into one wake-up, which is enough
        /// because Flush drains everything queued.
        /// </summary>
        private readonly AutoResetEvent _itemAdded = new AutoResetEvent(false);
        private Thread _worker;
        private bool _processing;
        private int _fileCount;

        public void AddDataTrackingItem(List<string> featureData, bool skipQueue)
        {
            // Written at once on the caller's thread as a one-record file; unlike Flush, this path
            // lets exceptions from the write reach the caller.
            if (skipQueue)
            {
                WriteFeatures(new List<List<string>> { featureData });
                return;
            }
            lock (_lock)
            {
                _features.Enqueue(featureData);
            }
            _itemAdded.Set();
        }

        public void AddInstrument(string xml, bool isFittingStart, bool isLeftSide)
        {
            lock (_lock)
            {
                _instruments.Enqueue(new DataTrackingQueueInstrument { XML = xml, IsFittingStart = isFittingStart, IsLeftSide = isLeftSide });
            }
            _itemAdded.Set();
        }

        public void StartProcessing()
        {
            lock (_lock)
            {
                // A second call starts no second worker and raises no error.
                if (_processing)
                {
                    return;
                }
                _processing = true;
                _worker = new Thread(Process) { IsBackground = true, Name = "DataTrackingQueue" };
                _worker.Start();
            }
        }

        public void StopProcessing()
        {
            Thread worker;
            lock (_lock)
            {
                if (!_processing)
                {
                    return;
                }
                // The flag is cleared before the wake-up so the worker returns instead of
                // flushing; Join runs outside the lock because the worker needs that lock to read
                // the flag.
                _processing = false;
                worker = _worker;
                _worker = null;
            }
            _itemAdded.Set();
            worker.Join();
            // Runs after Join, so this final write never overlaps a worker Flush.
            Flush();
        }

        private void Process()
        {
            while (true)
            {
                _itemAdded.WaitOne();
                lock (_lock)
                {
                    if (!_processing)
                    {
                        return;
                    }
                }
                Flush();
            }
        }

        private void Flush()
        {
            List<List<string>> features;
            List<DataTrackingQueueInstrument> instruments;
            lock (_lock)
            {
                // Copy and clear under the lock, then write without it, so producers never wait on
                // disk I/O.
                features = new List<List<string>>(_features);
                instruments = new List<DataTrackingQueueInstrument>(_instruments);
                _features.Clear();
                _instruments.Clear();
            }
            try
            {
                if (features.Count > 0)
                {
                    WriteFeatures(features);
                }
                foreach (DataTrackingQueueInstrument instrument in instruments)
                {
                    DataTrackingFileOperations.WriteFile(string.Format(CultureInfo.InvariantCulture, "Instrument_{0}_{1}_{2}.xml",
                        instrument.IsFittingStart ? "Start" : "End", instrument.IsLeftSide ? "Left" : "Right", NextFileStamp()), instrument.XML);
                }
            }
            catch (Exception ex)
            {
                // The snapshot is already cleared, so items from a failed write are reported but
                // not queued again.
                TrackData.ExceptionOccured(ex);
            }
        }

        private void WriteFeatures(List<List<string>> features)
        {
            StringBuilder text = new StringBuilder();
            foreach (List<string> feature in features)
            {
                text.AppendLine(string.Concat(feature));
            }
            DataTrackingFileOperations.WriteFile(string.Format(CultureInfo.InvariantCulture, "DataTracking_{0}.log", NextFileStamp()), text.ToString());
        }

        private string NextFileStamp()
        {
            // Millisecond time plus a running counter (the third file ends in "_3") keeps names
            // apart when the worker and a skipQueue caller write within the same millisecond.
            return DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) + "_" + Interlocked.Increment(ref _fileCount).ToString(CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            // StopProcessing signals the event, so it must run before the event is disposed.
            StopProcessing();
            _itemAdded.Dispose();
        }
    }
}
