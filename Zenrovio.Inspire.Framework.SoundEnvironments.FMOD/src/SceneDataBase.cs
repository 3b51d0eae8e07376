/*
 * Base for scene objects read from XML. Subclasses implement Load and read attributes through the
 * helpers. Each helper returns the caller's default when the node is null, the attribute is
 * absent, or reading or parsing throws, so a malformed value gives a default instead of an
 * exception.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    public abstract class SceneDataBase
    {
        /// <summary>
        /// Set only through the Name setter. A subclass may declare its own Name that hides this
        /// one.
        /// </summary>
        private String m_name = String.Empty;

        #region Constructors

        public SceneDataBase() { }

        #endregion

        #region Properties

        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        #endregion

        #region Abstract Methods

        public abstract void Load(XmlNode node);

        #endregion

        #region Convenience Methods

        protected String GetStringFromAttribute(XmlNode node, String attrName, String defaultValue)
        {
            // The empty catch below swallows every exception type, so the default is returned on
            // any failure.
            String retVal = defaultValue;
            try
            {
                if (node != null && node.Attributes[attrName] != null)
                {
                    retVal = node.Attributes[attrName].Value;
                }
            }
            catch { }
            return retVal;
        }

        protected Boolean GetBoolFromAttribute(XmlNode node, String attrName, Boolean defaultValue)
        {
            Boolean retVal = defaultValue;
            try
            {
                if (node != null && node.Attributes[attrName] != null)
                {
                    // Boolean.Parse accepts "true" or "false" in any case with surrounding
                    // whitespace. Values such as "1" or "yes" throw and fall back to the default.
                    retVal = Boolean.Parse(node.Attributes[attrName].Value);
                }
            }
            catch { }
            return retVal;
        }

        protected float GetFloatFromAttribute(XmlNode node, String attrName, float defaultValue)
        {
            float retVal = defaultValue;
            try
            {
                if (node != null && node.Attributes[attrName] != null)
                {
                    // Invariant culture means '.' is the decimal separator whatever the system
                    // locale.
                    retVal = float.Parse(node.Attributes[attrName].Value, CultureInfo.InvariantCulture);
                }
            }
            catch { }
            return retVal;
        }

        protected int GetIntFromAttribute(XmlNode node, String attrName, int defaultValue)
        {
            int retVal = defaultValue;
            try
            {
                if (node != null && node.Attributes[attrName] != null)
                {
                    // Text such as "3.0", or a number outside the Int32 range, throws and returns
                    // the default.
                    retVal = Int32.Parse(node.Attributes[attrName].Value, CultureInfo.InvariantCulture);
                }
            }
            catch { }
            return retVal;
        }

        #endregion
    }
}
