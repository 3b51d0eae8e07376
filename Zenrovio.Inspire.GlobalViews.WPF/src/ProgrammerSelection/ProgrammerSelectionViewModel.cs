using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Provides command and data providers for the 
    /// group of controls that provide communication services.
    /// </summary>
    public class ProgrammerSelectionViewModel : ProgrammerSelectionViewModelBase
    {
        #region Private Members

        private string _TestText;

        private string _cannotGetAvailableProgrammersErrorMessage = string.Empty;

        #endregion

        #region Constructors

        public ProgrammerSelectionViewModel(IBeginInvoke beginInvoke, IMachineConfigurationData machineConfig, ICommunicationsController communicationsController, IProgrammerSelectionUIProxy UIProxy)
            : base (beginInvoke, communicationsController, UIProxy, machineConfig)
        {
            // The base constructor already assigned this field; it is set again here to the same
            // value.
            _BeginInvoke = beginInvoke;
           
            //Initialize Programmers
            foreach (IDetectedProgrammer detectedProg in MachineConfigurationData.DetectedProgrammers)
            {
                // AddProgrammer drops handles whose remote flag differs from IsRemote, so not
                // every stored programmer shows up in the lists.
                AddProgrammer(detectedProg.Handle);
            }

            //If we've done an auto search then the selections have already been made 
            //so we don't need to waste time running the code (which is loading config
            //data from file).  If we don't select the current programmers here we seem
            //to miss a lot of the current selected ones on first pass.
            if (!_autoSearchRequested)
            {
                // When the base constructor has started an automatic search, the refresh callback
                // does this selection instead.
                SelectCurrentProgrammers();
            }

            // Set after the lists are filled, so bindings see the lists and this text together.
            TestText = "Programmer Selection...";
        }

        #endregion 

        public void SearchProgrammersIfNeeded()
        {
            // Searches only when management is on, nothing is stored yet and no automatic search
            // has been started, so one view model searches at most once through this path.
            if (IsManagementEnabled &&
                MachineConfigurationData.DetectedProgrammers.Count == 0 &&
                !_autoSearchRequested)
            {
                _autoSearchRequested = true;
                RefreshProgrammersCommand.Execute(null);
            }
        }

        #region ProgrammerSelectionViewModelBase Members

        /// <summary>
        /// Check is Communications is enabled
        /// </summary>
        /// <returns>true if communications are not disabled in the application settings; otherwise false</returns>
        protected override bool CanGetAvailableProgrammers()
        {
            // Any value other than exactly "No", including a missing setting, leaves
            // communications enabled.
            bool canGetAvailableProgrammers = ConfigurationManager.AppSettings["EnableCommunications"] != "No";
            if (canGetAvailableProgrammers)
            {
                // The message is recomputed on every check, so a stale message never outlives a
                // change of setting.
                _cannotGetAvailableProgrammersErrorMessage = string.Empty;
            }
            else
            {
                _cannotGetAvailableProgrammersErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommunicationManagerDisabled);
            }

            return canGetAvailableProgrammers;
        }

        /// <summary>
        /// Gets the error message to display when the programmers cannot
        /// be retrieved.
        /// </summary>
        /// <value>The message to display when programmers cannot be retrieved.</value>
        protected override string CannotGetAvailableProgrammersErrorMessage
        {
            get { return _cannotGetAvailableProgrammersErrorMessage; }
        }

        /// <summary>
        /// Get the list of available programmers from the communications managers (serial and COM enabled WirelessUSB).
        /// Programmers that are open and cannot be detected while open are added from the open manager instances.
        /// </summary>
        /// <param name="callback">The callback to pass the available programmers back.</param>
        /// <param name="canRefreshManually">Boolean indicating if the refresh can be performed manually or it must perform automatically.</param>
        protected override void GetAvailableProgrammers(RefreshProgrammersCallback callback, bool canRefreshManually)
        {
            List<string> handles = CommunicationsMgr.GetAvailableProgrammers().ToList();

            // Variable parts of each handle are stripped so an open programmer can be matched to
            // its detected entry even when those parts differ.
            List<string> strippedHandlesToExclude = handles.Select(x => ProgrammerHandleParser.StripVariableHandleProperties(x)).ToList();

            //Add Wireless programmers that are open and don't detect when open.
            foreach (CommunicationsMgr manager in CommunicationsMgr.AllInstances)
            {
                string handle = ProgrammerHandleParser.StripVariableHandleProperties(manager.ProgrammerHandle);
                // Adds only connected managers whose programmer cannot be detected while open and
                // that are not already in the detected list, so no programmer appears twice.
                if (!string.IsNullOrWhiteSpace(handle) &&
                    manager.IsProgrammerConnected() &&
                    !ProgrammerHandleParser.ParseHandle(handle).IsDetectableWhenOpen &&
                    !strippedHandlesToExclude.Contains(handle))
                {
                    // The full handle is added, not the stripped one, so later parsing sees every
                    // property.
                    handles.Add(manager.ProgrammerHandle);
                }
            }

            // The callback runs synchronously here, on the thread that called this method.
            callback(handles.ToArray(), canRefreshManually);
        }

        /// <summary>
        /// Update the detected programmers in the machine config data based on list of available programmers
        /// Block Diagram 7.7
        /// </summary>
        protected override void UpdateDetectedProgrammerConfigData()
        {
            List<IDetectedProgrammer> detectProgrammers = new List<IDetectedProgrammer>();
            // Only programmers available for use are stored; the rest are dropped from the machine
            // settings.
            foreach (DetectedProgrammerViewModel dpvm in _WiredProgrammers.Programmers.Where(prog => prog.AvailableForUse))
            {
                detectProgrammers.Add(new DetectedProgrammer(dpvm.Handle) { IsSelected = dpvm.IsSelected });
            }

            foreach (DetectedProgrammerViewModel dpvm in _WirelessProgrammers.Programmers.Where(prog => prog.AvailableForUse))
            {
                detectProgrammers.Add(new DetectedProgrammer(dpvm.Handle) { IsSelected = dpvm.IsSelected });
            }

            // Replaces the whole stored list, so programmers not found in this search are
            // forgotten.
            MachineConfigurationData.DetectedProgrammers = detectProgrammers;

            // Update the manager instances in the CommunicationsController.
            _CommunicationsController.UpdateManagerCollection();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A value used for testing purposes, this is not
        /// required to be used.
        /// </summary>
        public string TestText
        {
            get
            {
                return _TestText;
            }
            private set
            {
                _TestText = value;
                OnPropertyChanged("TestText");
            }
        }

        #endregion
    }
}
