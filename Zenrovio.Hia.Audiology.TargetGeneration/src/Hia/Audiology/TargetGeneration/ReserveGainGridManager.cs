using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The reserve gain (dB) to prescribe, by display style, volume control and fitting formula.
    /// One instance serves the program. Every change raises ReserveGainGridValuesChanged; inside
    /// a transaction the changes are collected and the event is raised once, at EndTransaction.
    /// </summary>
    public sealed class ReserveGainGridManager
    {
        private static readonly ReserveGainGridManager s_instance = new ReserveGainGridManager();

        private readonly Dictionary<Tuple<Style, bool, FittingFormula>, int> m_reserveGains = new Dictionary<Tuple<Style, bool, FittingFormula>, int>();
        private bool m_inTransaction;
        private bool m_changedInTransaction;

        private ReserveGainGridManager()
        {
        }

        public static ReserveGainGridManager Instance
        {
            get { return s_instance; }
        }

        public event EventHandler ReserveGainGridValuesChanged;

        public void StartTransaction()
        {
            m_inTransaction = true;
        }

        /// <summary>
        /// Ends the transaction and raises one change event if anything changed in it.
        /// </summary>
        public void EndTransaction()
        {
            m_inTransaction = false;
            if (m_changedInTransaction)
            {
                m_changedInTransaction = false;
                OnReserveGainGridValuesChanged();
            }
        }

        /// <summary>
        /// Removes every reserve gain.
        /// </summary>
        public void Clear()
        {
            m_reserveGains.Clear();
            Changed();
        }

        public void SetReserveGainByDisplayStyle(Style style, bool hasVolumeControl, FittingFormula fittingFormula, int reserveGain)
        {
            m_reserveGains[Tuple.Create(style, hasVolumeControl, fittingFormula)] = reserveGain;
            Changed();
        }

        /// <summary>
        /// The reserve gain set for the style, volume control and formula; 0 when none is set.
        /// </summary>
        public int GetReserveGainByDisplayStyle(Style style, bool hasVolumeControl, FittingFormula fittingFormula)
        {
            int reserveGain;
            return m_reserveGains.TryGetValue(Tuple.Create(style, hasVolumeControl, fittingFormula), out reserveGain) ? reserveGain : 0;
        }

        private void Changed()
        {
            if (m_inTransaction)
            {
                m_changedInTransaction = true;
                return;
            }
            OnReserveGainGridValuesChanged();
        }

        private void OnReserveGainGridValuesChanged()
        {
            EventHandler handler = ReserveGainGridValuesChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
