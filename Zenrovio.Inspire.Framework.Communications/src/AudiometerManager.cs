/*
 * Wraps an Audiometer built on the given communication agent and offers tone playback for one ear
 * at a time. Playback and stop reject Binaural. Outside simulation, playback first checks that the
 * caller's instrument is the one connected on that side. Tone events from the audiometer are
 * marshalled onto the communications manager's invoke target and then raised again with this
 * object as sender, while communication failures go to that manager instead of being raised again.
 */
using System;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class AudiometerManager : IAudiometerManager, IDisposable
    {
        private Audiometer                          m_Audiometer;
        private SweepSpeed                          m_sweepingSpeed;
        private CommunicationAgent                  m_comAgent;
        public event TonePresentationEventHandler TonesStarting;
        public event TonePresentationEventHandler TonesFinished;
        public event SingleTonePresentationEventHandler ToneStarting;
        public event SingleTonePresentationEventHandler ToneFinished;

        /// <summary>
        /// Supplies the connected-instrument lookups, the instrument model passed to the
        /// audiometer, the invoke target used to marshal events, and the handling of communication
        /// failures.
        /// </summary>
        private CommunicationsMgr _commMgr;

        internal AudiometerManager(CommunicationAgent comAgent, CommunicationsMgr commMgr)
        {
            m_comAgent = comAgent;
            this.m_Audiometer = new Audiometer(comAgent);
            this._commMgr = commMgr;

            this.m_Audiometer.ToneStarting += OnToneStarting;
            this.m_Audiometer.ToneFinished += OnToneFinished;
            this.m_Audiometer.TonesStarting += OnTonesStarting;
            this.m_Audiometer.TonesFinished += OnTonesFinished;
            this.m_Audiometer.CommunicationFailureOccurred += OnCommunicationFailureOccurred;
        }

        public SweepSpeed SweepSpeed
        {
            get
            {
                return m_sweepingSpeed;
            }
            set
            {
                m_sweepingSpeed = value;
            }
        }

        /// <summary>
        /// For Binaural both ears are queried, and the result is true only when each one reports a
        /// tone-generating instrument (right true and left false gives false); any other side is
        /// passed straight through.
        /// </summary>
        public bool IsInstrumentAttachedWhichGeneratesTones(Side side)
        {
            if (side == Side.Binaural)
            {
                bool right = false;
                bool left = false;
                right = m_Audiometer.IsInstrumentAttachedWhichGeneratesTones(Side.Right);
                left = m_Audiometer.IsInstrumentAttachedWhichGeneratesTones(Side.Left);
                return (right && left);
            }
            else
            {
                return m_Audiometer.IsInstrumentAttachedWhichGeneratesTones(side);
            }
        }

        public bool IsPulsedToneGenerationSupported(Side side)
        {
            // A missing communication agent, or a side with no feature command agent, yields false
            // rather than an exception.
            return m_comAgent?.GetFeatureCommandAgent(side)?.IsCommandSupported(FeatureCommand.PulsedTones) ?? false;
        }

        public bool Simulated { set { m_Audiometer.Simulated = value; } }

        public bool StartPlayingTone(IAudiologyInstrument ai, bool simulated, Side side, int frequency, double level, bool pulse, LevelUnit levelUnit)
        {
            if (side == Side.Binaural) throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");

            // Outside simulation the instrument must match, by hybrid id, the one connected on
            // that side; on a mismatch the side is forced into live disconnected mode and false is
            // returned without playing anything. Simulated calls skip this check.
            if (!simulated && !ai.HasSameHybridId(_commMgr.GetAudiologyInstrumentConnected(side)))
            {
                _commMgr.ForceLiveDisconnectedMode(side);
                return false;
            }
            // The model comes from the instrument connected on that side, and it is looked up even
            // in simulated mode.
            this.m_Audiometer.StartPlayingTone(side, frequency, level, pulse, levelUnit, _commMgr.GetInstrument(side).HostInstrument.Model);
            return true;
        }

        public bool StartPlayingTones(IAudiologyInstrument ai, bool simulated, Side side, int[] frequencies, double[] levels, SweepSpeed sweepSpeed, LevelUnit levelUnit)
        {
            if (side == Side.Binaural) throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");

            if (!simulated && !ai.HasSameHybridId(_commMgr.GetAudiologyInstrumentConnected(side)))
            {
                _commMgr.ForceLiveDisconnectedMode(side);
                return false;
            }
            // Same check and model lookup as StartPlayingTone, with the parallel frequency and
            // level arrays passed through unchanged.
            this.m_Audiometer.StartPlayingTones(side, frequencies, levels, sweepSpeed, levelUnit, _commMgr.GetInstrument(side).HostInstrument.Model);
            return true;
        }

        public void StopTones(Side side)
        {
            if (side == Side.Binaural) throw new ArgumentException("Binaural is not a valid context when working with the Audiometer.");
            // The audiometer's StopTones takes no side argument, so side is checked here only to
            // reject Binaural.
            this.m_Audiometer.StopTones();
        }

        private void OnToneStarting(object sender, SingleTonePresentationEventArgs e)
        {
            // When called off the invoke target's thread, the handler reposts itself with the same
            // arguments and returns. The reposted call needs no invoke and raises ToneStarting
            // with this manager as sender, or does nothing when there are no subscribers.
            IBeginInvoke bi = this._commMgr.BeginInvoke;
            if (bi.InvokeRequired)
                bi.BeginInvoke(new Action<object, SingleTonePresentationEventArgs>(this.OnToneStarting), sender, e);
            else
                this.ToneStarting?.Invoke(this, e);
        }

        private void OnToneFinished(object sender, SingleTonePresentationEventArgs e)
        {
            // Same marshalling as OnToneStarting, for ToneFinished.
            IBeginInvoke bi = this._commMgr.BeginInvoke;
            if (bi.InvokeRequired)
                bi.BeginInvoke(new Action<object, SingleTonePresentationEventArgs>(this.OnToneFinished), sender, e);
            else
                this.ToneFinished?.Invoke(this, e);
        }

        private void OnTonesStarting(object sender, TonePresentationEventArgs e)
        {
            IBeginInvoke bi = this._commMgr.BeginInvoke;
            if (bi.InvokeRequired)
                bi.BeginInvoke(new Action<object, TonePresentationEventArgs>(this.OnTonesStarting), sender, e);
            else
                this.TonesStarting?.Invoke(this, e);
        }

        private void OnTonesFinished(object sender, TonePresentationEventArgs e)
        {
            IBeginInvoke bi = this._commMgr.BeginInvoke;
            if (bi.InvokeRequired)
                bi.BeginInvoke(new Action<object, TonePresentationEventArgs>(this.OnTonesFinished), sender, e);
            else
                this.TonesFinished?.Invoke(this, e);
        }

        public void Dispose()
        {
            this.m_Audiometer.Dispose();
        }

        private void OnCommunicationFailureOccurred(object sender, CommunicationFailureEventArgs e)
        {
            // Failures are marshalled like the tone events, but they are handed to the
            // communications manager with the failing side and exception instead of being raised
            // to listeners.
            IBeginInvoke bi = this._commMgr.BeginInvoke;
            if (bi.InvokeRequired)
                bi.BeginInvoke(new Action<object, CommunicationFailureEventArgs>(this.OnCommunicationFailureOccurred), sender, e);
            else
                this._commMgr.HandleExceptionIfNeeded(e.Side, e.CommunicationException);
        }
        public bool IsSynchronousCloudFitting()
        {
            return false;
        }
    }
}
