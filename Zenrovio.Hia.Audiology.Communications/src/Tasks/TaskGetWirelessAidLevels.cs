using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Get the battery and wireless signal strengths.
    /// </summary>
#if !NON_INJECTED
    [Obfuscation(Exclude = true)]
#endif
    public class TaskGetWirelessAidLevels : CommunicationAgent.Task
    {
        WirelessAidLevels m_aidLevels;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Left, Right, or Both Audiology side</param>
        public TaskGetWirelessAidLevels(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
            : base(userCallback, stateObject, commAgent, side)
        {
            m_aidLevels = new WirelessAidLevels();
            m_aidLevels.Side = Side;
        }

        public override bool IsWriteTask => false;

        public override bool AbortOnWriteFailure => false;

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle,
                                                        IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            byte signalLevel;
            byte noiseLevel;
            byte batteryPercent;
            double batteryLevel;
            ushort wirelessChannel;
            byte antenna;

            // get aid levels
            programmingService.GetWirelessAidLevels(
                Side, out signalLevel, out noiseLevel, out batteryLevel, out batteryPercent, out wirelessChannel,
                out antenna);

            // store results
            lock (m_aidLevels)
            {
                m_aidLevels.SignalLevel = signalLevel;
                m_aidLevels.NoiseLevel = noiseLevel;
                m_aidLevels.BatteryLevel = batteryLevel;
                m_aidLevels.BatteryPercent = batteryPercent;
                m_aidLevels.WirelessChannel = wirelessChannel;
                m_aidLevels.Antenna = antenna;
            }
        }
        /// <summary>
        /// Gets the levels.
        /// </summary>
        public WirelessAidLevels GetLevels()
        {
            var levels = new WirelessAidLevels();

            lock (m_aidLevels)
            {
                levels.Side = m_aidLevels.Side;
                levels.SignalLevel = m_aidLevels.SignalLevel;
                levels.NoiseLevel = m_aidLevels.NoiseLevel;
                levels.BatteryLevel = m_aidLevels.BatteryLevel;
                levels.BatteryPercent = m_aidLevels.BatteryPercent;
                levels.WirelessChannel = m_aidLevels.WirelessChannel;
                levels.Antenna = m_aidLevels.Antenna;
            }

            return levels;
        }
    }
}
