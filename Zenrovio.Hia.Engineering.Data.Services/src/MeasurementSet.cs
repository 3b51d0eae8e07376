/*
 * Groups measurements under one type and unit, carrying its own ID and name from the item base.
 * The collection starts empty with each set and is handed out live for callers to fill.
 */
using System;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class MeasurementSet : Item
    {
        private MeasurementType m_type;
        private MeasurementUnit m_unit;
        private Measurements m_measurements = new Measurements();

        public MeasurementSet(int ID, string Name, MeasurementType type, MeasurementUnit unit) :
            base(ID, Name)
        {
            m_type = type;
            m_unit = unit;
        }

        #region Properties
        public MeasurementType Type
        {
            get { return m_type; }
        }
        public MeasurementUnit Unit
        {
            get { return m_unit; }
        }

        public Measurements Measurements
        {
            get { return m_measurements; }
        }
        #endregion
    }
}
