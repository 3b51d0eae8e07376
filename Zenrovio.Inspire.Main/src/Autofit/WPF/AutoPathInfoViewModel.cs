/*
 * Backs the AutoPath info view. It exposes the step information as a list of string lists, and a
 * close command that runs the action the dialog passes in.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    internal class AutoPathInfoViewModel
    {
        #region Fields
        private Action _closeAction;
        #endregion

        #region Properties
        public IEnumerable<IEnumerable<string>> StepInfoList { get; private set; }


        public AutoPathInfoViewModel(IEnumerable<IEnumerable<string>> stepInfoList, Action closeAction)
        {
            this.StepInfoList = stepInfoList;
            _closeAction = closeAction;
        }

        #endregion

        #region Commands

        private DelegateCommand _closeButtonCommand = null;
        public DelegateCommand CloseButtonCommand
        {
            get
            {
                // The command is created on first read and reused after that; it can always
                // execute, and executing it just invokes the stored close action.
                if (_closeButtonCommand == null)
                    _closeButtonCommand = new DelegateCommand(obj => _closeAction(),
                        obj => { return true; });
                return _closeButtonCommand;
            }
        }
        #endregion
    }
}
