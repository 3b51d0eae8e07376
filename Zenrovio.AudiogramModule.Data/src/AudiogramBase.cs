using System;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Base for one audiogram curve; forwards changes of its measuring condition as this object's
    /// own event and reports empty when that condition is empty.
    /// </summary>
    public abstract class AudiogramBase : IAudiogram, IDisposable
    {
        #region Private fields
        private MeasuringCondition m_measCond;
        #endregion

        #region Public methods
        /// <summary>
        /// Adds a point (if it is valid) to the measured points collection.
    /// </summary>
        /// <param name="point"></param>
        public abstract void AddPoint(object point);

        /// <summary>
        /// Returns a node element consisting of the elements with the audiogram XML representation. 
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public abstract XmlElement CurveAsXml(XmlDocument doc);

        public event EventHandler MeasuringConditionsChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiogramBase"/> class.
        /// </summary>
        public AudiogramBase()
        {
            m_measCond = new MeasuringCondition();
            // The handler keeps this object reachable from the condition until Dispose detaches
            // it.
            m_measCond.MeasuringConditionChanged += new EventHandler(m_measCond_MeasuringConditionChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiogramBase"/> class.
        /// </summary>
        /// <param name="measCond"></param>
        public AudiogramBase(MeasuringCondition measCond)
        {
            // The given condition is shared, not copied, so changes made through other holders
            // also raise this object's event.
            m_measCond = measCond;
            m_measCond.MeasuringConditionChanged += new EventHandler(m_measCond_MeasuringConditionChanged);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the measuring condition.
        /// </summary>
        public MeasuringCondition MeasCond
        {
            get { return m_measCond; }
        }

        #endregion

        #region Event handlers
        private void m_measCond_MeasuringConditionChanged(object sender, EventArgs e)
        {
            OnMeasuringConditionsChanged();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Copies the delegate check inline; subscribers are called with this audiogram as sender,
        /// not the condition.
        /// </summary>
        protected virtual void OnMeasuringConditionsChanged()
        {
            if (MeasuringConditionsChanged != null)
                MeasuringConditionsChanged(this, EventArgs.Empty);
        }
        #endregion

        #region IAudiogram Members

        public bool IsEmpty
        {
            get
            {
                return m_measCond.IsEmpty;
            }
        }

        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            m_measCond.MeasuringConditionChanged -= new EventHandler(m_measCond_MeasuringConditionChanged);
        }

        #endregion
    }
}
