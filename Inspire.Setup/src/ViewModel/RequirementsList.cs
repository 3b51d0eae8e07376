/*
 * Builds the rows of install requirements for the requirements page. Each RequirementItem runs its
 * check once, in its constructor, and keeps only the outcome, which picks the message to show and
 * which of its two indicators is visible. For a forced install the list stays empty. Otherwise it
 * holds an office-system row first, unless the install is standalone, with its message chosen by
 * installer name. Operating-system, prior-version and admin rows follow in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Inspire.InstallProcess;
using Inspire.Setup.Translation;
using InspireStringEnums;

namespace Inspire.Setup.ViewModel
{
    public class RequirementsList : INotifyPropertyChanged
    {
        private List<RequirementItem> requirementsDataList_ = new List<RequirementItem>();
        /// <summary>
        /// One instance shared by every row; its methods are passed in as Func&lt;bool&gt;
        /// delegates.
        /// </summary>
        private AllProgramInstallRequirements allProgramRequirements = new AllProgramInstallRequirements();

        public RequirementsList()
        {
            // Forced installs get no rows, just as ProgramInstallRequirements.Met passes them
            // without running any checks.
            if (!ProgramArgumentMode.Instance.IsForced)
            {
                if (!ProgramArgumentMode.Instance.IsStandAlone)
                {
                    // Only the detail text differs between these branches; the check is the same.
                    // The first matching name test wins.
                    if (ProgramArgumentMode.Instance.Name.Contains("AudioSync"))
                    {
                        RequirementsDataList.Add(
                            new RequirementItem(allProgramRequirements.OfficeSystemRequirement,
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSHeaderText),
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSDetailTextASMissingProhear)
                                )
                        );
                    }
                    else if (ProgramArgumentMode.Instance.Name.Contains("Britevo"))
                    {
                        RequirementsDataList.Add(
                            new RequirementItem(allProgramRequirements.OfficeSystemRequirement,
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSHeaderText),
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSDetailTextBritevoMissingProhear)
                                )
                        );
                    }
                    else
                    {
                        RequirementsDataList.Add(
                            new RequirementItem(allProgramRequirements.OfficeSystemRequirement,
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSHeaderText),
                                UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsOSDetailText)
                                )
                        );

                    }
                }

                // Each row's check runs right here during construction. OperatingSystemRequirement
                // also stores the service pack number as a side effect.
                RequirementsDataList.Add(
                    new RequirementItem(allProgramRequirements.OperatingSystemRequirement,
                        UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsWindowsHeaderText),
                        UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsWindowsDetailText)
                        )
                );

                RequirementsDataList.Add(
                    new RequirementItem(allProgramRequirements.VersionRequirement,
                            UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsPriorVersionHeaderText),
                            UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsPriorVersionDetailText)
                        )
                );

                RequirementsDataList.Add(
                    new RequirementItem(allProgramRequirements.IsAdmin,
                            UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsAdminHeaderText),
                            UITranslator.GetString(InspireInstallerStringKeys.InstallRequirementsAdminDetailText)
                        )
                );
            }
        }

        /// <summary>
        /// Returns the backing list itself, so callers can add or remove rows.
        /// </summary>
        public List<RequirementItem> RequirementsDataList { get { return requirementsDataList_; } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    public class RequirementItem : INotifyPropertyChanged
    {
        private bool functionResult_ = false;
        private string msg_;

        /// <summary>
        /// The function runs immediately and exactly once, so later changes are not reflected, and
        /// any exception it throws escapes the constructor. rqmtMet is kept as the message on
        /// success and rqmtNotMet on failure.
        /// </summary>
        public RequirementItem(Func<bool> function, string rqmtMet, string rqmtNotMet)
        {
            functionResult_ = function.Invoke();
            msg_ = functionResult_ ? rqmtMet : rqmtNotMet;
        }

        public string Name { get { return msg_; } }
        /// <summary>
        /// Missing and Available are opposites: exactly one is "Visible" and the other "Hidden",
        /// matching the names of WPF Visibility values.
        /// </summary>
        public string Missing { get { return Select(!functionResult_); } }
        public string Available { get { return Select(functionResult_); } }

        static private string Select(bool selector) 
        {
            if (!selector) { return "Hidden"; } return "Visible";
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }



    }
}
