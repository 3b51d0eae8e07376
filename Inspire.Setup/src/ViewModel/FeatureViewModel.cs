/*
 * Works out the install folder and builds the tree of installable features for the features page.
 * The constructor reads the install directory from the registry and falls back to a Program Files
 * path. Setting InstallLocation pushes the new path into the shared Applications object.
 * FeatureList builds the tree from the XML document on its first read and caches it, and
 * DisplayFeatureList filters the top level of that tree for the view.
 */
using Inspire.InstallProcess;
using Inspire.Setup.Model;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Inspire.Setup;
using Microsoft.Win32;

namespace Inspire.Setup.ViewModel
{
    public class FeatureViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Feature XML whose root's Feature children become the top-level items; it is read only
        /// when FeatureList is first built.
        /// </summary>
        private XDocument _xDoc;
        private string _installLocation;
        /// <summary>
        /// Receives InstallLocation changes and is handed to every FeatureItemViewModel that is
        /// built.
        /// </summary>
        private Applications _app;
        /// <summary>
        /// Cached feature tree; it stays null until FeatureList is first read.
        /// </summary>
        private List<FeatureItemViewModel> _list;

        public event PropertyChangedEventHandler PropertyChanged;

        public SetupViewModel setupViewModel { get; set; }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public FeatureViewModel(XDocument xDoc, Applications app, SetupViewModel svm)
        {
            setupViewModel = svm;

            string theKeyName = string.Empty;
            string idirectory = @"InstallDir";
            _xDoc = xDoc;
            _app = app;

            string programFilesDir = string.Empty;

            // On a 64-bit system the x86 Program Files folder and the Wow6432Node registry view
            // are used, so both the default and the stored path refer to the 32-bit location.
            if(ProgramArgumentMode.Is64Bit())
            {
                programFilesDir = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                theKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Zenrovio Laboratories\PFS.NET";
            }
            else
            {
                programFilesDir = Environment.GetEnvironmentVariable("ProgramFiles");
                theKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\Zenrovio Laboratories\PFS.NET";
            }

            var appDefaultPath = Path.Combine(programFilesDir, @"Zenrovio Laboratories\Inspire OS");
            try
            {
                // Registry.GetValue returns appDefaultPath when the key exists without an
                // InstallDir value, and null when the key itself is missing. A non-string value
                // makes the cast throw, which lands in the catch.
                _installLocation = (string)Microsoft.Win32.Registry.GetValue(theKeyName, idirectory, appDefaultPath);
            }
            catch // can fail if PFS.NET does not exist
            {
                _installLocation = appDefaultPath;
            }

            // Covers the null returned for a missing key and an empty stored value; for example,
            // InstallDir = "" gives the default path.
            if(string.IsNullOrWhiteSpace(_installLocation))
            {
                _installLocation = appDefaultPath;
            }

        }

        public string InstallLocation 
        {
            get
            {
                 return _installLocation;
            }
            set
            {
                _installLocation = value;
                // Keeps the Applications object in step with the chosen path before the view is
                // notified.
                _app.InstallLocation = _installLocation;
                NotifyPropertyChanged("InstallLocation");

            }
        }

        /// <summary>
        /// Returns a new list on each read, holding the top-level items whose IsVisable is not
        /// "Collapsed" (ignoring case). Children are not filtered here, and the setter discards any
        /// value.
        /// </summary>
        public List<FeatureItemViewModel> DisplayFeatureList
        {
            get
            {
                var completeList = FeatureList;
                var displayList = new List<FeatureItemViewModel>();
                foreach (var fivm in completeList)
                {
                    if (!fivm.IsVisable.Equals("Collapsed", StringComparison.InvariantCultureIgnoreCase))
                    {
                        displayList.Add(fivm);
                    }
                }
                return displayList;
            }
            set
            {
            }
        }

        public List<FeatureItemViewModel> FeatureList
        {
            get 
            {
                if (_list == null)
                {
                    _list = new List<FeatureItemViewModel>();
                    // The XML is walked only on this first read; later reads return the cached
                    // list.
                    BuildList(_xDoc.Root, _list, null);
                }
                return _list;
            }
            set
            {
            }
        }

        /// <summary>
        /// Recursivly traverse the Feature*.xml document to build the UI feature list
        /// </summary>
        /// <param name="element">Current document element</param>
        /// <param name="list">Current view model feature list object.</param>
        /// <param name="parentFivm">Parent feature item.  The initial call needs to send null.</param>
        private void BuildList(XElement element, List<FeatureItemViewModel> list, FeatureItemViewModel parentFivm)
        {
            // Only direct Feature children are visited. An element without InstallCandidate="true"
            // is skipped together with its whole subtree. Nested items go into the new item's own
            // FeatureList, so the tree follows the XML nesting.
            foreach (XElement xe in element.Elements("Feature"))
            {
                if (GetBoolAttribute(xe, "InstallCandidate"))
                {
                    FeatureItemViewModel fvm = new FeatureItemViewModel(xe, parentFivm, _app);
                    list.Add(fvm);
                    BuildList(xe, fvm.FeatureList, fvm);
                }
            }
        }

        private bool GetBoolAttribute(XElement element, string attributeName)
        {
            // A missing attribute gives false. The comparison ignores case, so "True" and "TRUE"
            // both count.
            return element.Attribute(attributeName) != null && 
                    element.Attribute(attributeName).Value.Equals("true", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
