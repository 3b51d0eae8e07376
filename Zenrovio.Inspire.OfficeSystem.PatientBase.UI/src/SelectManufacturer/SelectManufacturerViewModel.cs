/*
 * Holds a list of manufacturer module IDs for display and records the one the user picks through a
 * command. The constructor stores the list and wires MfgSelectCommand to ExecuteMfgSelectCommand,
 * which writes the chosen value to SelectedManufacturer.
 */
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.SelectManufacturer
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// SelectManufacturer View Model
    /// </summary>
    public class SelectManufacturerViewModel : PatientBaseViewModelBase
    {
        
        public SelectManufacturerViewModel(IList<ModuleIDEnum> mfgList)
        {
            this.MfgList = mfgList;
            this.MfgSelectCommand = new DelegateCommand(this.ExecuteMfgSelectCommand);
        }

        private void ExecuteMfgSelectCommand(object commandParameter)
        {
            // Starts at Unknown, so a null or non-ModuleIDEnum command parameter resets the
            // selection to Unknown instead of keeping the previous value.
            var sMfg = ModuleIDEnum.Unknown;
            if (commandParameter is ModuleIDEnum)
            {
                var mfg = (ModuleIDEnum)commandParameter;
                sMfg = mfg;
            }

            // SelectedManufacturer is a plain auto-property, so this assignment raises no change
            // notification.
            this.SelectedManufacturer = sMfg;
        }

        /// <summary>
        /// Gets or sets MfgList
        /// </summary>
        public IList<ModuleIDEnum> MfgList { get; set; }

        /// <summary>
        /// Gets the Select Manufacturer
        /// </summary>
        public ModuleIDEnum SelectedManufacturer { get; set; }

        /// <summary>
        /// Gets MfgSelect Command
        /// </summary>
        public ICommand MfgSelectCommand { get; set; }
    }
}
