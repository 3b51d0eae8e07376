/*
 * Asks the user to confirm an acoustic option change that will discard fitting data, and passes
 * the answer back to the options view model. Initialize hooks the handler to the view model's
 * ConfirmClearingData event. Dispose, or a later Initialize, unhooks it, so only the latest view
 * model is served. The handler turns each affected feature into a pair of localized process names
 * and lets the nested list class join them into singular, plural or comma-separated sentences. It
 * then adds a fine-tuning note, shows a modal message box, and sets e.Cancel only when Cancel was
 * chosen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Forms;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    /// <summary>
    /// Owns only the event subscription; Dispose detaches the handler but leaves the view model and
    /// data manager alone.
    /// </summary>
    public class AcousticOptionChangingMediator : IDisposable
    {
        /// <summary>
        /// Source of the translated synonym that names the current noise process in the warning
        /// text.
        /// </summary>
        private FittingDataManager _FittingDataManager;

        /// <summary>
        /// View model currently subscribed to, kept so UnbindFromEvents can detach from it later.
        /// </summary>
        AcousticOptionsViewModel _ViewModel;

        public AcousticOptionChangingMediator( FittingDataManager fittingDataManager)
        {
            _FittingDataManager = fittingDataManager;
        }

        public void Dispose()
        {
            UnbindFromEvents();
        }

        /// <summary>
        /// Unbinding first means a second call with another view model leaves only the new one
        /// subscribed, so one change never raises two dialogs from this mediator.
        /// </summary>
        public void Initialize( Side side, AcousticOptionsViewModel vm )
        {
            //
            // get rid of event binding if something was bound.
            //
            UnbindFromEvents();
            //
            // Bind the event handlers.
            //
            _ViewModel = vm;
            _ViewModel.ConfirmClearingData += _ViewModel_ConfirmClearingData;
        }
        #region Clear Options / Fine Tuning
        #region Private classes for creating dialog text.
        /// <summary>
        /// Holds the display names for one affected feature, keyed by role: the process in use, the
        /// recommended one, or one that is not supported. A role that was never set reads as an
        /// empty string, which the list class treats as absent.
        /// </summary>
        private class RedoProcessWarningText
        {
            public enum ProcessType
            {
                Current,
                Recommended,
                NotSupported                                                                                               
            }
            private System.Collections.Generic.Dictionary<ProcessType, string> _ProcessNames = new System.Collections.Generic.Dictionary<ProcessType, string>();
            /// <summary>
            /// Every entry the handler builds comes through this constructor, so each has both a
            /// Current and a Recommended name.
            /// </summary>
            public RedoProcessWarningText( string currentProcessName, string recommendedProcessName )
            {
                _ProcessNames.Add(ProcessType.Current, currentProcessName);
                _ProcessNames.Add(ProcessType.Recommended, recommendedProcessName);
            }
            /// <summary>
            /// Fills the Current and NotSupported entries.
            /// </summary>
            public RedoProcessWarningText(string currentProcessName, string recommendedProcessName, string notSupportedProcessName)
            {
                _ProcessNames.Add(ProcessType.Current, currentProcessName);
                _ProcessNames.Add(ProcessType.NotSupported, notSupportedProcessName);
            }
            public string GetProcessName( ProcessType processType )
            {
                if( _ProcessNames.ContainsKey( processType) )
                    return _ProcessNames[processType];
                return string.Empty;
            }
            /// <summary>
            /// Fixed order in which CreateProcessWarning emits its sentences: current processes
            /// first, then unsupported ones, then recommendations.
            /// </summary>
            public static IEnumerable<ProcessType> GetEnumerator()
            {
                yield return ProcessType.Current;
                yield return ProcessType.NotSupported;
                yield return ProcessType.Recommended;
            }
        }
        private class RedoProcessWarningList : List<RedoProcessWarningText>
        {
            /// <summary>
            /// Counts entries whose name for the role is non-empty; this count picks the singular
            /// or plural format and the number of format arguments.
            /// </summary>
            public int GetProcessTypeCount(RedoProcessWarningText.ProcessType processType)
            {
                int count = 0;
                foreach( RedoProcessWarningText item in this )
                {
                    if( item.GetProcessName(processType).Length > 0 )
                        count ++;
                }
                return count;
            }
            /// <summary>
            /// An empty result makes CreateProcessWarning skip the role; the Recommended text has a
            /// single form for any count.
            /// </summary>
            private string GetProcessWarningFormatString(RedoProcessWarningText.ProcessType processType)
            {
                int count = GetProcessTypeCount(processType);
                if ( count == 0 )
                    return string.Empty;
                switch (processType)
                {
                    case RedoProcessWarningText.ProcessType.Current:
                        if (count == 1)
                            return UITranslator.GetString(InspireStringKeys.INmsgFittingRequiresProcessRedo_CurrentSingular);
                        else
                            return UITranslator.GetString(InspireStringKeys.INmsgFittingRequiresProcessRedo_CurrentPlural);
                    case RedoProcessWarningText.ProcessType.Recommended:
                        return UITranslator.GetString(InspireStringKeys.INmsgFittingRequiresProcessRedo_Recommended);
                    case RedoProcessWarningText.ProcessType.NotSupported:
                        if (count == 1)
                            return UITranslator.GetString(InspireStringKeys.INmsgFittingRequiresProcessRedo_NotSupportedSingular);
                        else
                            return UITranslator.GetString(InspireStringKeys.INmsgFittingRequiresProcessRedo_NotSupportedPlural);
                    default :
                        return string.Empty;
                }
            }
            /// <summary>
            /// Returns the name from the relativeIndex-th entry that has the role, skipping entries
            /// where it is empty. For example, if the Current names are "", "X", "Y", relativeIndex
            /// 1 yields "Y". Past the last match it returns an empty string.
            /// </summary>
            private string GetProcessName( int relativeIndex, RedoProcessWarningText.ProcessType processType )
            {
                int currentRelativeIndex = 0;
                for (int item = 0; item < this.Count; item++)
                {
                    if (this[item].GetProcessName(processType).Length > 0)
                    {
                        if( currentRelativeIndex == relativeIndex )
                            return this[item].GetProcessName(processType);
                        currentRelativeIndex ++;
                    }
                }
                return string.Empty;
            }
            /// <summary>
            /// Builds one sentence for each role that has names, separated by two spaces, in the
            /// order GetEnumerator gives.
            /// </summary>
            public string CreateProcessWarning()
            {
                string warning = string.Empty;
                foreach( RedoProcessWarningText.ProcessType info in RedoProcessWarningText.GetEnumerator() )
                {
                    string FormatString = GetProcessWarningFormatString(info);
                    if (FormatString.Length > 0)
                    {
                        if (warning.Length > 0)
                            warning += "  ";
                        int count = GetProcessTypeCount(info);
                        switch( count )
                        {
                            case 1 :
                                warning += string.Format( System.Globalization.CultureInfo.InvariantCulture, FormatString, GetProcessName(0, info ));
                                break;
                            case 2 :
                                warning += string.Format(System.Globalization.CultureInfo.InvariantCulture, FormatString, GetProcessName(0, info), GetProcessName(1, info));
                                break;
                            // With three or more names, all but the last are joined with ", " as
                            // the first format argument and the last is the second. For example,
                            // Current names A, B, C give "A, B" and "C".
                            default :
                                string commaSeparated = string.Empty;
                                for( int i = 0; i < this.Count - 1; i ++ )
                                {
                                    if( commaSeparated.Length == 0 )
                                        commaSeparated = GetProcessName(i, info);
                                    else
                                        commaSeparated = string.Format( System.Globalization.CultureInfo.CurrentCulture, "{0}, {1}", commaSeparated, GetProcessName(i, info)  );
                                }
                                warning += string.Format(System.Globalization.CultureInfo.InvariantCulture, FormatString, commaSeparated, GetProcessName(this.Count - 1, info));
                                break;
                        }
                    }
                }
                return warning;
            }
        }
        #endregion
        /// <summary>
        /// The result is read as soon as ShowDialog returns and handed back to the view model
        /// through e.Cancel.
        /// </summary>
        private void _ViewModel_ConfirmClearingData(object sender, AcousticOptionsViewModel.ClearingFeaturesEventArgs e)
        {
            //
            // bring up dialog stating data will be removed if continuing function.
            //

            RedoProcessWarningList warnings  = new RedoProcessWarningList();
            //
            // Does this contain a noise reduction function
            //
            if (e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.Noise))
            {
                // The current noise process is named by whichever synonym the fitting data manager
                // picks, and that same name is inserted into the recommended refit text.
                string current = _FittingDataManager.GetWinningTranslatedSynonym(Synonyms.Audi_NoiseSensitivity);
                warnings.Add( new RedoProcessWarningText( current,
                    string.Format( System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.IN1316524_FittingReDo_Ns_RefitWarning), current)
                    ));
            }
            //
            // Does this contain unwanted sound management function
            //
            if (e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.UnwantedSound))
            {
                warnings.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringKeys.Canvas_Options_Feedback_Text),
                                                        UITranslator.GetString(InspireStringKeys.Canvas_Options_FeedbackSn_Text)));
            }
            //
            // Does this contain amplification function
            //
            if (e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.Amplification))
            {
                warnings.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringKeys.Canvas_Options_Hai_Text),
                                                        UITranslator.GetString(InspireStringKeys.Canvas_Options_HaiSs_Text)));
            }
            //
            // Does this contain Situational Assist
            //
            if (e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.SituationalAssist))
            {
                warnings.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringKeys.ACOCHANGENTFYINGKEEPINGFINETUNINGS), UITranslator.GetString(InspireStringKeys.ACOCHANGENTFYINGKEEPINGFINETUNINGSR)));
            }

            // The process warning block starts on a new line and is left out entirely when no
            // process-related feature is affected.
            StringBuilder displayMessage = new StringBuilder();
            if ( warnings.Count > 0 )
            {
                displayMessage.AppendLine();
                displayMessage.Append(warnings.CreateProcessWarning());
            }
            
            //
            // Add feature specific warnings to end of text.
            //
            if (e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.FineTuning))
            {
                // The fine-tuning note goes after the process warnings, whatever other features
                // are present.
                displayMessage.AppendLine();
                displayMessage.AppendLine(UITranslator.GetString(InspireStringKeys.IN1316754_FittingReDo_FineTuning));
            }

            //
            // Check if the message box should be a "prepare for fitting" dialog box or does it 
            // represent more critical info so Cancel button is displayed to abort the change.
            //
            bool isOnlyPrepareForFitting = e.Features.Count == 1 && e.Features.Contains(AcousticOptionsSideManager.AffectedFeature.FineTuning);
            // Fine tuning alone counts as a prepare-for-fitting notice: it gets its own title and
            // only an OK button, so the change cannot be cancelled. Any other combination also
            // offers Cancel.
            string titleText = isOnlyPrepareForFitting ? 
                                UITranslator.GetString(InspireStringKeys.IN1317096_FittingReDo_PrepareForFittingTitle)
                              : UITranslator.GetString(InspireStringKeys.IN1316399_FittingReDo_MessageBoxTitle);
            List<WPFMessageBoxButton> buttonList = new List<WPFMessageBoxButton>
            {
                new WPFMessageBoxButton { ButtonText = UITranslator.GetString(InspireStringKeys.BTxOK), ButtonReturnValue = System.Windows.Forms.DialogResult.OK, ButtonAutomationId = "Button_Ok", IsDefault = true },
            };
            if( !isOnlyPrepareForFitting)
                buttonList.Add(new WPFMessageBoxButton { ButtonText = UITranslator.GetString(InspireStringKeys.BTxCancel), ButtonAutomationId = "Button_Cancel", ButtonReturnValue = System.Windows.Forms.DialogResult.Cancel });

            //
            // Create message dialog and add it to model
            //
            WPFDialog ClearSessionDataDialog = new WPFDialog
            {
                Name = "ClearSessionDataDialog",
                Title = titleText,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                RequiresForceClose = true,
                ShowSystemMenu = false,
                Content = new WPFMessageBoxView()
            };

            // Result starts as None and is set by the message box view model when a button is
            // pressed.
            WPFMessageBoxViewModel wPFMessageBoxViewModel = new WPFMessageBoxViewModel
            {
                MessageText = displayMessage.ToString(),
                Result = System.Windows.Forms.DialogResult.None,
                ButtonList = buttonList,
                WPFMessageBoxIcon = MessageBoxImage.Exclamation,
            };

            // The dialog is closed through PerformClose when the message box view model signals
            // that its close command ran.
            wPFMessageBoxViewModel.CloseCommandExecuted += (object s, EventArgs a) => { ClearSessionDataDialog.PerformClose(); };
            ClearSessionDataDialog.DataContext = wPFMessageBoxViewModel;

            ClearSessionDataDialog.ShowDialog();

            //
            // Check result code to determine if proceeding with changing of option
            //
            System.Windows.Forms.DialogResult result = (System.Windows.Forms.DialogResult)((WPFMessageBoxViewModel)ClearSessionDataDialog.DataContext).Result;

            // Only an explicit Cancel stops the change; OK or any other result, such as None, lets
            // it proceed.
            if (result == System.Windows.Forms.DialogResult.Cancel)
                e.Cancel = true;
            else
                e.Cancel = false;
        }
        #endregion

        private void UnbindFromEvents()
        {

            // Guards against a call before Initialize, such as from Dispose, when no view model
            // has been set.
            if (_ViewModel != null)
            {
                _ViewModel.ConfirmClearingData -= _ViewModel_ConfirmClearingData;
            }

        }
    }
}
