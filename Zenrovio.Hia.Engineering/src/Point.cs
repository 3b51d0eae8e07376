using System;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Point object for use with Curves.
    /// 
    /// Engineering SDK
    /// </summary>
    public class Point : IComparable
    {
        //****************************************************************************
        //Private Fields
        //****************************************************************************

        private bool m_blnOverrideCurveSettings;
        /// <summary>
        /// These fields are floats despite the dbl prefix, so x keys are single precision.
        /// </summary>
        private float m_dblSymbolSize;
        private float m_dblY;
        private float m_dblX;

        //****************************************************************************
        //Properties
        //****************************************************************************
        /// <summary>
        /// This property determines whether or not the graph settings of the parent curve are overridden by the graph connection settings of this point.
        /// </summary>
        public bool OverrideCurveSettings
        {
            get { return m_blnOverrideCurveSettings; }
            set { m_blnOverrideCurveSettings = value; }
        }

        public float SymbolSize
        {
            get { return m_dblSymbolSize; }
            set { m_dblSymbolSize = value; }
        }

        /// <summary>
        /// X is the value on the horizontal axis.
        /// </summary>
        public float x
        {
            get { return m_dblX; }
            set { m_dblX = value; }
        }

        /// <summary>
        /// Y is the value on the vertical axis.
        /// </summary>
        public float y
        {
            get { return m_dblY; }
            set { m_dblY = value; }
        }

        //****************************************************************************
        //Constructors
        //****************************************************************************
        public Point(float x, float y)
        {
            m_dblX = x;
            m_dblY = y;
        }

        //****************************************************************************
        //Public Methods
        //****************************************************************************
        /// <summary>
        /// Compares one object of type point to another.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Compares only x; two points with the same x and different y compare as equal.
            if (obj == null)
                throw new ArgumentNullException("object was null in Point");
			
            // Casts directly, so a non-Point argument throws InvalidCastException.
            return CompareX((Point)obj);
        }

        //****************************************************************************
        //Private Methods
        //****************************************************************************
        ///<summary>
        ///Compares the X of two Points.
        ///</summary>	
        private int CompareX(Point objB)
        {
            // With NaN, every comparison is false and 0 is returned, so NaN x values break sort
            // order.
            if (m_dblX < objB.x)
            {
                return -1;
            }
            else if(m_dblX > objB.x)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
