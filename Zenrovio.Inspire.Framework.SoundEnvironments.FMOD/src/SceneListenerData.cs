/*
 * One listener read from XML: a name plus position, forward and top vectors, all exposed through
 * read-only properties. Load expects a Listener element whose Position and Orientation children
 * hold X, Y and Z attributes. Orientation holds Front and Top. A missing Position, Front or Top
 * element, or a number that does not parse, gives 0 for those components through the base helpers.
 * Load assigns no velocity, so VelocityX, VelocityY and VelocityZ read 0.
 */
using System;
using System.Xml;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    public class SceneListenerData : SceneDataBase
    {
        private float m_positionX;
        private float m_positionY;
        private float m_positionZ;

        private float m_forwardX;
        private float m_forwardY;
        private float m_forwardZ;

        private float m_topX;
        private float m_topY;
        private float m_topZ;

        private float m_velocityX;
        private float m_velocityY;
        private float m_velocityZ;

        /// <summary>
        /// Backs a Name that hides the base class property. Code typed as SceneListenerData, such
        /// as SceneDataManager, reads this field. Code typed as SceneDataBase reads the base field,
        /// which Load does not set.
        /// </summary>
        private String m_name;

        #region Constructors

        public SceneListenerData() { }

        #endregion

        #region Properties

        public String Name
        {
            get { return m_name; }
        }

        public float PositionX
        {
            get { return m_positionX; }
        }

        public float PositionY
        {
            get { return m_positionY; }
        }

        public float PositionZ
        {
            get { return m_positionZ; }
        }

        public float ForwardX
        {
            get { return m_forwardX; }
        }

        public float ForwardY
        {
            get { return m_forwardY; }
        }

        public float ForwardZ
        {
            get { return m_forwardZ; }
        }

        public float TopX
        {
            get { return m_topX; }
        }

        public float TopY
        {
            get { return m_topY; }
        }

        public float TopZ
        {
            get { return m_topZ; }
        }

        public float VelocityX
        {
            get { return m_velocityX; }
        }

        public float VelocityY
        {
            get { return m_velocityY; }
        }

        public float VelocityZ
        {
            get { return m_velocityZ; }
        }

        #endregion

        #region Load Methods

        public override void Load(XmlNode node)
        {
            if (node == null)
            {
                // A null node throws ArgumentException rather than NullReferenceException.
                throw new ArgumentException("The SceneListenerData node data cannot be null.");
            }

            // A missing name attribute gives an empty string, which then becomes the dictionary
            // key in SceneDataManager.
            m_name = GetStringFromAttribute(node, "name", String.Empty);

            // If Position is absent this is null, and each helper below returns 0.
            XmlNode TempNode = node.SelectSingleNode("Position");
            m_positionX = GetFloatFromAttribute(TempNode, "X", 0);
            m_positionY = GetFloatFromAttribute(TempNode, "Y", 0);
            m_positionZ = GetFloatFromAttribute(TempNode, "Z", 0);

            XmlNode TempOrientationNode = node.SelectSingleNode("Orientation");

            // Unlike Position, Orientation is required: when it is absent, TempOrientationNode is
            // null and this call throws NullReferenceException.
            XmlNode TempForwardNode = TempOrientationNode.SelectSingleNode("Front");
            m_forwardX = GetFloatFromAttribute(TempForwardNode, "X", 0);
            m_forwardY = GetFloatFromAttribute(TempForwardNode, "Y", 0);
            m_forwardZ = GetFloatFromAttribute(TempForwardNode, "Z", 0);

            XmlNode TopNode = TempOrientationNode.SelectSingleNode("Top");
            m_topX = GetFloatFromAttribute(TopNode, "X", 0);
            m_topY = GetFloatFromAttribute(TopNode, "Y", 0);
            m_topZ = GetFloatFromAttribute(TopNode, "Z", 0);
        }

        #endregion
    }
}
