/*
 * Exposes the part of the Gaes Service that the office system uses, plus registration of the
 * application. One Service is created in the constructor, and every member forwards to it, so all
 * callers of a wrapper share its connection state and event subscriptions. The patient, session,
 * action, language and proxy members first check GaesRoot.Instance.IsConnectedToGaes and, when not
 * connected, return a null-wrapping object, null, -1 or an empty string without calling the
 * service. Registration fills a RegistrationData with fixed manufacturer and application ids and
 * the product version before handing it to the service.
 */
using System;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;
using Microsoft.Win32;
using System.IO;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// This wraps the Gaes Client API with its needed sections
    /// </summary>
    public class GaesModuleAPIWrapper : IModuleAPI
    {
        #region Constants

        /// <summary>
        /// Written into every RegistrationData built by the two registration methods, together with
        /// APPLICATION_ID.
        /// </summary>
        private const int MANUFACTURER_ID = 8;
        private const int APPLICATION_ID = 8;

        #endregion

        #region DataMembers

        /// <summary>
        /// Assigned only in the constructor and never replaced, which is what IsSet reports.
        /// </summary>
        private Service _gaesService;

        #endregion

        #region Constructors 

        public GaesModuleAPIWrapper()
            : base()
        {
            _gaesService = new Service();
        }

        #endregion

        #region IModuleAPI Members

        public IPatient CurrentPatient
        {
            get
            {
                // When not connected a GaesPatientWrapper is still returned, but around null, so
                // the caller gets an object rather than null.
                if (!GaesRoot.Instance.IsConnectedToGaes)
                {
                    return new GaesPatientWrapper(null);
                }
                else
                {
                    return new GaesPatientWrapper(_gaesService.CurrentPatient);
                }
            }
        }

        public ISession CurrentSession
        {
            get
            {
                if (!GaesRoot.Instance.IsConnectedToGaes)
                {
                    return new GaesSessionWrapper(null);
                }
                else
                {
                    // Reads the session through CurrentSession.GetSession(), the same
                    // functions-session object that CurrentFunctionsSession returns unwrapped.
                    return new GaesSessionWrapper(_gaesService.CurrentSession.GetSession());
                }                
            }
        }

        public IGaesFunctionsSession CurrentFunctionsSession
        {
            get
            {
                // Unlike the patient and session getters, this returns plain null when not
                // connected.
                if (!GaesRoot.Instance.IsConnectedToGaes)
                {
                    return null;
                }
                else
                {
                    return _gaesService.CurrentSession;
                }
            }
        }

        public Service.EventActionAddedEventHandler EventActionAdded
        {
            set
            {
                // Set-only: each assignment adds the handler with +=, so assigning the same
                // handler twice subscribes it twice, and nothing in this class removes it.
                _gaesService.EventActionAdded += value;
            }
        }

        public Service.EventActionUpdatedEventHandler EventActionUpdated
        {
            set
            {
                _gaesService.EventActionUpdated += value;
            }
        }

        public IGaesFunctions Data
        {
            get
            {
                if (_gaesService == null)
                {
                    return null;
                }

                return _gaesService.Data;
            }
        }

        public IAction CreateEmptyAction()
        {
            if (!GaesRoot.Instance.IsConnectedToGaes)
            {
                // Wraps null when not connected; CreateEmptyNativeGaesAction returns the raw Gaes
                // action or null instead.
                return new GaesActionWrapper(null);
            }
            else
            {
                return new GaesActionWrapper(_gaesService.CreateEmptyAction());
            }            
        }

        public IGaesService.Action CreateEmptyNativeGaesAction()
        {
            if (!GaesRoot.Instance.IsConnectedToGaes)
            {
                return null;
            }
            else
            {
                return _gaesService.CreateEmptyAction();
            }            
        }

        public int GetLanguageLCID()
        {
            if (!GaesRoot.Instance.IsConnectedToGaes)
            {
                // Returns -1 when not connected, without querying the service.
                return -1;
            }
            else
            {
                return _gaesService.GetLanguageLCID();
            }                        
        }

        public IAction GetLaunchAction()
        {
            if (!GaesRoot.Instance.IsConnectedToGaes)
            {
                return new GaesActionWrapper(null);
            }
            else
            {
                return new GaesActionWrapper(_gaesService.GetLaunchAction());
            }                        
        }

        public string GetProxyState()
        {
            if (!GaesRoot.Instance.IsConnectedToGaes)
            {
                // Returns an empty string when not connected.
                return "";
            }
            else
            {
                return _gaesService.GetProxyState();
            }
        }

        public override string ToString()
        {
            return _gaesService.ToString();
        }
        #endregion

        #region Registration Methods


        
        /// <summary>
        /// Set only by RegisterApplicationIntoGaesHub, so UnRegister calls the service only after
        /// that hub registration has returned true.
        /// </summary>
        private bool _registered = false;

        /// <summary>
        /// Registers through the service's Setup object, using the install directory found in the
        /// registry as the application path, and maps the service's result code to a bool.
        /// </summary>
        public bool RegisterApplicationIntoSystem()
        {
            int result;
            RegistrationData regData = new RegistrationData();
            regData.ManufacturerId = MANUFACTURER_ID;
            regData.Application.Id = APPLICATION_ID;
            regData.Application.Type = ApplicationType.Administrative;
            regData.Application.Description = "";
            //get the version number
            VersionNumberProvider provider = new VersionNumberProvider();
            regData.Application.Version = provider.PFSVersionDisplayShort;
            Object OofficeSystemInstallDir;
            // Tries the 32-bit registry view first and falls back to the 64-bit view only when the
            // value is missing there.
            OofficeSystemInstallDir = WeltelixLibrary.Get32BitRegistryValue(RegistryHive.LocalMachine, "SOFTWARE\\Zenrovio Laboratories\\PFS.NET", "InstallDir");
            if (OofficeSystemInstallDir == null)
            {
                OofficeSystemInstallDir = WeltelixLibrary.Get64BitRegistryValue(RegistryHive.LocalMachine, "SOFTWARE\\Zenrovio Laboratories\\PFS.NET", "InstallDir");                
            }

            if (OofficeSystemInstallDir == null)
            {
                // When neither view has InstallDir, the application path is left empty and
                // registration still proceeds.
                regData.Application.AppPath = "";
            }
            else
            {
                // Appends the executable name with no separator, so a valid path needs the stored
                // InstallDir to end with a backslash already.
                regData.Application.AppPath = (string)OofficeSystemInstallDir + "Zenrovio.Inspire.Host.AlriTo.exe";
            }

            // Make sure the GaesHub data folder has been created here
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\GAES\\GAESHUB");

            // A result of 99 means failure; every other code, including unknown ones, counts as
            // success.
            result = _gaesService.Setup.RegisterApplicationIntoSystem(regData);
            if (result == 99)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Registers application into the GAES Hub
        /// </summary>
        /// <returns>returns true on success, otherwise false</returns>
        public bool RegisterApplicationIntoGaesHub()
        {

            RegistrationData regData = new RegistrationData();
            regData.ManufacturerId = MANUFACTURER_ID;
            regData.Application.Id = APPLICATION_ID;
            regData.Application.Type = ApplicationType.Administrative;
            regData.Application.Description = "";
            //get the version number
            VersionNumberProvider provider = new VersionNumberProvider();
            regData.Application.Version = provider.PFSVersionDisplayShort;
            // Keeps the outcome so UnRegister knows whether there is a hub registration to undo.
            _registered = _gaesService.Register(regData);
            return _registered;
        }

        public void UnRegister()
        {
            if (_registered)
            {
                // Does nothing if hub registration never succeeded on this instance.
                _gaesService.UnRegister();
            }
        }

        public bool IsSet()
        {
            // True for any constructed instance, since the constructor always assigns the service.
            return (_gaesService != null);
        }
        #endregion

    }
}
