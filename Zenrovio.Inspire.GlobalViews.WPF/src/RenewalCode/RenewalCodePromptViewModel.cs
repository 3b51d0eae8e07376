/*
 * View model for the renewal-code dialog, where the user picks a bill-to account and enters a
 * code. OK validates through the RenewalCodeManager singleton and installs only on success; on
 * failure it shows an error whose text is chosen from the WhyInvalid value that same validation
 * just set. Cancel picks Abort or Ignore depending on whether a license exists and whether its
 * renewal date or the grace period has passed. The host must set PerformClose before either
 * command runs, and reads DialogResult once the dialog has closed.
 */
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.RenewalCode
{
    public class RenewalCodePromptViewModel : PropertyChangedViewModel
    {
        public Action PerformClose { get; set; }
        public DialogResult DialogResult { get; private set; }

        private DelegateCommand _okCommand;
        public ICommand OKCommand
        {
            // Created once on first read, so bindings always get the same command instance.
            get { return _okCommand ?? (_okCommand = new DelegateCommand((parameter) => { ExecuteOK(parameter); })); }
        }

        private void ExecuteOK( object parameter )
        {
            // Validation records WhyInvalid before anything else reads it; the raw text is
            // validated here, while the setter below normalizes it before installing.
            if( RenewalCodeManager.Instance.IsValidRenewalCode(RenewalCode, AccountNumber ) )
            {
                RenewalCodeManager.Instance.RenewalCode = RenewalCode;
                IsErrorMessageVisible = false;
                DialogResult = DialogResult.OK;
                // PerformClose is supplied by the host and has no null check.
                PerformClose();
            }
            else
            {
                // Setting this also raises a change for ErrorMessage, so the text reflects the
                // reason just recorded.
                IsErrorMessageVisible = true;
            }
        }

        private DelegateCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand((parameter) => { ExecuteCancel(parameter); })); }
        }

        private void ExecuteCancel( object parameter )
        {
            // Four outcomes: license past its renewal date gives a warning and Abort; license
            // still in date gives Ignore; no license and past grace gives a warning and Abort; no
            // license within grace gives Ignore.
            if (RenewalCodeManager.Instance.HasLicense)
            {
                if (!RenewalCodeManager.Instance.IsWithinRenewalDate)
                {
                    SimpleCustomWpfMessageBox.Show(
                                String.Format(CultureInfo.InvariantCulture,
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RegistrationExpiredShouldClose_L1),
                                ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString()),
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCode_Title),
                                MessageBoxButtons.OK,
                                CustomMessageBoxIcon.Warning);
                    DialogResult = DialogResult.Abort;
                }
                else
                {
                    // This means you are killing Inspire before confirming account settings
                    DialogResult = DialogResult.Ignore;
                }
            }
            else
            {
                if (!RenewalCodeManager.Instance.IsInGracePeriod)
                {
                    SimpleCustomWpfMessageBox.Show(
                                String.Format(CultureInfo.InvariantCulture,
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RegistrationExpiredMustEnterRenewalCode_L1),
                                ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString()),
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCode_Title),
                                MessageBoxButtons.OK,
                                CustomMessageBoxIcon.Warning);
                    DialogResult = DialogResult.Abort;
                }
                else
                {
                    // This means you are killing Inspire before confirming account settings
                    DialogResult = DialogResult.Ignore;
                }
            }
            // Reached in every branch, so cancel always closes the dialog.
            PerformClose();
        }

        public string Title
        {
            get { return Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCode_Title); }
        }

        public string InstructionsText
        {
            // Formats with ManufacturerName, whereas the warning and error messages format with
            // Manufacturer.ToString().
            get { return string.Format(CultureInfo.InvariantCulture,Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnterRenewalCode_L2), ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerName); }
        }

        public string DaysRemainingText
        {
            // Can show a negative count once the renewal date has passed, or 0 if computing it
            // throws.
            get { return string.Format(CultureInfo.InvariantCulture,Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Default_DaysRemaining_L1), RenewalCodeManager.Instance.DaysRemaining); }
        }

        public bool RegistrationHasExpired
        {
            // True under the same two conditions that make ExecuteCancel return Abort.
            get { return ( RenewalCodeManager.Instance.HasLicense && !RenewalCodeManager.Instance.IsWithinRenewalDate ) ||
                         ( !RenewalCodeManager.Instance.HasLicense && !RenewalCodeManager.Instance.IsInGracePeriod ); }
        }

        private string _accountNumber;
        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
                _accountNumber = value;
                RaisePropertyChanged(( () => AccountNumber ));
            }
        }

        private string _renewalCode;
        public string RenewalCode
        {
            get { return _renewalCode; }
            set
            {
                _renewalCode = value;
                RaisePropertyChanged(( () => RenewalCode ));
            }
        }

        /// <summary>
        /// Each read builds a new facade and collects the "value" column of every row. When at
        /// least one row exists, it also sets AccountNumber to the stored bill-to account, which
        /// raises PropertyChanged. A null or empty table returns an empty list and leaves
        /// AccountNumber untouched.
        /// </summary>
        public IEnumerable<string> BillToAccountList
        {
            get
            {
                List<string> accountNumberStrings = new List<string>();

                ShippingAccessUserPreferencesFacade shippingAccessFacade = new ShippingAccessUserPreferencesFacade();
                DataTable accountNumbers = shippingAccessFacade.BillToAccountNumberOptions;
                if( accountNumbers != null )
                {
                    foreach( DataRow row in accountNumbers.Rows )
                    {
                        accountNumberStrings.Add(row["value"].ToString());
                    }
                }

                if( accountNumberStrings.Count > 0 )
                {
                    AccountNumber = shippingAccessFacade.BillToAccountNumber;
                }

                return accountNumberStrings;
            }
        }

        private bool _isErrorMessageVisible;
        public bool IsErrorMessageVisible
        {
            get { return _isErrorMessageVisible; }
            set
            {
                _isErrorMessageVisible = value;
                RaisePropertyChanged(( () => IsErrorMessageVisible ));
                // ErrorMessage is computed, not stored, so it must be raised by hand whenever the
                // error becomes visible.
                RaisePropertyChanged(( () => ErrorMessage ));
            }
        }

        public string ErrorMessage
        {
            get
            {
                // InvalidCode and AccountDoesNotMatch share one message; None and any other value
                // produce no text.
                switch( RenewalCodeManager.Instance.WhyInvalid )
                {
                    case InvalidState.InvalidCode:
                    case InvalidState.AccountDoesNotMatch:
                        return string.Format(CultureInfo.InvariantCulture,Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCode_Invalid_l1),
                            ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString());
                    case InvalidState.Expired:
                        return string.Format(CultureInfo.InvariantCulture,Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RenewalCode_Expired_l1), 
                            ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString());
                    case InvalidState.None:
                        return string.Empty;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
