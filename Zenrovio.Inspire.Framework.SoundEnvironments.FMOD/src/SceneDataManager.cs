/*
 * Reads listener definitions from the XML file at DataFile into a dictionary keyed by listener
 * name. Load must run before GetSceneListenerData. It reads every BufferData/Listeners/Listener
 * element and parses each through SceneListenerData.Load. A missing file throws
 * FileNotFoundException before any parsing. A file without the Listeners element leaves the
 * dictionary unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal class SceneDataManager
    {
        Dictionary<string, SceneListenerData> m_listeners = new Dictionary<string, SceneListenerData>();
        
        private String m_dataFile = String.Empty; 

        public SceneDataManager(String path) {
            m_dataFile = path;
        }
        /// <summary>
        /// Only empties the dictionary, so the same manager can be loaded again.
        /// </summary>
        public void Dispose()
        {
            m_listeners.Clear();
        }

        #region Properties

        public String DataFile {
            get { return m_dataFile; }
            set { m_dataFile = value; }
        }

        public Dictionary<String, SceneListenerData> SceneListeners
        {
            get { return m_listeners; }
        }

        #endregion

        #region Load Methods

        public void Load()
        {
            XmlDocument doc = null;

            if (!File.Exists(m_dataFile))
            {
                throw new FileNotFoundException("The buffer data file could not be located.", m_dataFile);
            }

            doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            doc.XmlResolver = null;

            try
            {
                doc.Load(m_dataFile);

                XmlNode listenersNode = doc.SelectSingleNode("BufferData/Listeners");
                if (listenersNode != null)
                {
                    XmlNodeList listenerNodes = listenersNode.SelectNodes("Listener");
                    foreach (XmlNode node in listenerNodes)
                    {
                        // The dictionary is created with the manager,
                        // so SceneListeners is not null even without Listener nodes.
                        if (m_listeners == null)
                        {
                            m_listeners = new Dictionary<string, SceneListenerData>();
                        }
                        var data = new SceneListenerData();
                        data.Load(node);
                        // Load does not clear earlier entries, so loading twice, or a file with
                        // two listeners of the same name, throws ArgumentException here.
                        m_listeners.Add(data.Name, data);
                    }
                }
            }
            catch (XmlException xex)
            {
                throw xex;
            }
        }

        #endregion

        /// <summary>
        /// position is a listener name. An unknown name throws KeyNotFoundException.
        /// </summary>
        public SceneListenerData GetSceneListenerData(String position)
        {
            return m_listeners[position];
        }
    }
}
