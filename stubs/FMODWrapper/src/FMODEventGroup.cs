// Stand-in for FMODWrapper's FMODEventGroup (the wrapper over the FMOD sound engine), which no registry serves: a group of the event project is a folder, its events are the folder's .wav files and its child groups the subfolders, in name order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FMODWrapper
{
    public class FMODEventGroup
    {
        private readonly string _folder;
        private readonly string _locale;
        private readonly string[] _eventNames;
        private readonly string[] _childFolders;
        private readonly Dictionary<string, FMODEvent> _events = new Dictionary<string, FMODEvent>();
        private readonly Dictionary<int, FMODEventGroup> _children = new Dictionary<int, FMODEventGroup>();

        /// <summary>
        /// A group named "&lt;name&gt;_&lt;locale&gt;" holds the events of that locale.
        /// </summary>
        internal FMODEventGroup(string folder)
        {
            _folder = folder;
            string name = Path.GetFileName(folder);
            int underscore = name.LastIndexOf('_');
            _locale = underscore < 0 ? string.Empty : name.Substring(underscore + 1);
            _eventNames = Directory.GetFiles(folder, "*.wav").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            _childFolders = Directory.GetDirectories(folder).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public int NumEvents
        {
            get { return _eventNames.Length; }
        }

        public int NumChildGroups
        {
            get { return _childFolders.Length; }
        }

        public bool EventExists(string name)
        {
            return Array.IndexOf(_eventNames, name) >= 0;
        }

        public FMODEvent GetEvent(string name)
        {
            if (!EventExists(name))
            {
                throw new FMODException("Event not found: " + name);
            }
            FMODEvent evt;
            if (!_events.TryGetValue(name, out evt) || evt.IsDisposed)
            {
                evt = new FMODEvent(name, Path.Combine(_folder, name + ".wav"), _locale);
                _events[name] = evt;
            }
            return evt;
        }

        public FMODEvent GetEvent(int index)
        {
            if (index < 0 || index >= _eventNames.Length)
            {
                throw new FMODException("Event index out of range: " + index);
            }
            return GetEvent(_eventNames[index]);
        }

        public FMODEventGroup GetChildGroup(int index)
        {
            if (index < 0 || index >= _childFolders.Length)
            {
                throw new FMODException("Child group index out of range: " + index);
            }
            FMODEventGroup group;
            if (!_children.TryGetValue(index, out group))
            {
                group = new FMODEventGroup(_childFolders[index]);
                _children[index] = group;
            }
            return group;
        }

        /// <summary>
        /// Reads the sound data of every event of the group now rather than at its first start.
        /// </summary>
        public void LoadEventData()
        {
            for (int i = 0; i < _eventNames.Length; i++)
            {
                _ = GetEvent(i).Duration;
            }
        }
    }
}
