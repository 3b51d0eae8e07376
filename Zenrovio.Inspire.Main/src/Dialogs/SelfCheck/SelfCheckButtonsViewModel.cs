/*
 * Backs the self-check dialog's two buttons: a single Begin/Cancel button and a Close button, each
 * exposed as a DelegateCommand. The Begin/Cancel command raises ExecuteSelfCheckClicked or
 * CancelSelfCheckClicked depending on IsCancelButton, and the Close command raises
 * CloseSelfCheckClicked. The owning view model drives state through the Handle_ methods: an
 * initiated command switches to cancel mode and blocks Close, and completion reverses both.
 * CanRunSelfDiagnosisCommand gates the run command, and each change to it makes the command
 * re-query CanExecute.
 */
using System;
using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Dialogs.SelfCheck
{
	public class SelfCheckButtonsViewModel : PropertyChangedViewModel
	{
		public event EventHandler CloseSelfCheckClicked;

		public event EventHandler ExecuteSelfCheckClicked;

		public event EventHandler CancelSelfCheckClicked;

		/// <summary>
		/// Only stored and announced for binding; the run command's CanExecute reads
		/// _CanRunSelfDiagnosisCommand, not this field.
		/// </summary>
		private bool _BeginCancelEnabled;
		private bool _IsCancelButton;
		private bool _CloseEnabled;
		private DelegateCommand _RunSelfCheckCommand;
		private DelegateCommand _CloseSelfCheckCommand;
		private string _BeginCancelButtonText;
		private bool _CanRunSelfDiagnosisCommand;
		private Visibility _ButtonsVisibile;

		/// <summary>
		/// Commands are created before the flags are set because the CloseSelfCheckEnabled and
		/// CanRunSelfDiagnosisCommand setters call FireCanExecuteChanged on them; in the other
		/// order those setters would throw NullReferenceException.
		/// </summary>
		public SelfCheckButtonsViewModel()
		{
			this.RunSelfCheckCommand = new DelegateCommand(this.ExecuteSelfCheck, this.CanExecuteSelfCheck);
			this.CloseSelfCheckCommand = new DelegateCommand(this.ExecuteCloseSelfCheck, this.CanCloseSelfCheck);
			this.CloseSelfCheckEnabled = true;
			this.CanRunSelfDiagnosisCommand = true;
			this.IsCancelButton = false;
		}

		/// <summary>
		/// Same as the default constructor, except that isLiveFitting sets whether the run command
		/// starts enabled.
		/// </summary>
		public SelfCheckButtonsViewModel(bool isLiveFitting)
		{
			this.RunSelfCheckCommand = new DelegateCommand(this.ExecuteSelfCheck, this.CanExecuteSelfCheck);
			this.CloseSelfCheckCommand = new DelegateCommand(this.ExecuteCloseSelfCheck, this.CanCloseSelfCheck);
			this.CloseSelfCheckEnabled = true;
			this.CanRunSelfDiagnosisCommand = isLiveFitting;
			this.IsCancelButton = false;
		}

		private bool CanCloseSelfCheck(Object arg)
		{
			return this._CloseEnabled;
		}

		private void ExecuteCloseSelfCheck(Object obj)
		{
			this.OnCloseSelfCheckClicked();
		}

		private bool CanExecuteSelfCheck(Object arg)
		{
			return this.CanRunSelfDiagnosisCommand;
		}

		/// <summary>
		/// One command serves both actions; the current mode picks which event is raised.
		/// </summary>
		private void ExecuteSelfCheck(Object obj)
		{
			if (this.IsCancelButton == true)
			{
				this.OnCancelSelfCheckClicked();
			}
			else
			{
				this.OnExecuteSelfCheckClicked();
			}
		}

		public bool BeginCancelEnabled
		{
			get { return this._BeginCancelEnabled; }
			set
			{
				this._BeginCancelEnabled = value;
				this.RaisePropertyChanged(() => this.BeginCancelEnabled);
			}
		}

		/// <summary>
		/// Setting the mode also swaps the translated button label, so the text always matches the
		/// action ExecuteSelfCheck will take.
		/// </summary>
		public bool IsCancelButton
		{
			get { return this._IsCancelButton; }
			set
			{
				this._IsCancelButton = value;

				if (this._IsCancelButton)
				{
					this.BeginCancelButtonText = UITranslator.GetString(InspireStringKeys.Cancel); //Cancel
				}
				else
				{
					this.BeginCancelButtonText = UITranslator.GetString(InspireStringKeys.Execute); //Execute
				}

				this.RaisePropertyChanged(() => this.IsCancelButton);
				this.RaisePropertyChanged(() => BeginCancelButtonText);
			}
		}

		/// <summary>
		/// Raises no PropertyChanged; the view learns of the change through the Close command's
		/// CanExecuteChanged, which re-reads _CloseEnabled.
		/// </summary>
		public bool CloseSelfCheckEnabled
		{
			get { return this._CloseEnabled; }
			set
			{
				this._CloseEnabled = value;
				this.CloseSelfCheckCommand.FireCanExecuteChanged();
			}
		}

		public DelegateCommand RunSelfCheckCommand
		{
			get { return this._RunSelfCheckCommand; }
			set
			{
				this._RunSelfCheckCommand = value;
				this.RaisePropertyChanged(() => this.RunSelfCheckCommand);
			}
		}

		public DelegateCommand CloseSelfCheckCommand
		{
			get { return this._CloseSelfCheckCommand; }
			set
			{
				this._CloseSelfCheckCommand = value;
				this.RaisePropertyChanged(() => this.CloseSelfCheckCommand);
			}
		}

		public string BeginCancelButtonText
		{
			get { return this._BeginCancelButtonText; }
			set
			{
				this._BeginCancelButtonText = value;
				this.RaisePropertyChanged(() => this.BeginCancelButtonText);
			}
		}

		/// <summary>
		/// While a routine runs, the button becomes Cancel and the Close command reports that it
		/// cannot execute.
		/// </summary>
		public virtual void Handle_SelfDiagnosisManager_FeatureCommandInitiated()
		{
			this.IsCancelButton = true;
			this.CloseSelfCheckEnabled = false;
		}

		/// <summary>
		/// Restores the idle state: the button becomes Execute and Close is allowed again.
		/// </summary>
		public virtual void Handle_SelfDiagnosisManager_FeatureCommandCompleted()
		{
			this.IsCancelButton = false;
			this.CloseSelfCheckEnabled = true;
		}

		/// <summary>
		/// The owner computes the flag; this class only stores it and refreshes the run command.
		/// </summary>
		public virtual void Handle_FittingInstrument_SameInstrumentConnectedChanged(
			bool canRunSelfDiagnosisCommand)
		{
			this.CanRunSelfDiagnosisCommand = canRunSelfDiagnosisCommand;
		}

		public virtual void Handle_SelfDiagnosisPanel_SelfCheckRoutineChanged(
			bool canRunSelfDiagnosisCommand)
		{
			this.CanRunSelfDiagnosisCommand = canRunSelfDiagnosisCommand;
		}

		/// <summary>
		/// Setter re-queries the run command's CanExecute so bound buttons enable or disable
		/// immediately.
		/// </summary>
		protected bool CanRunSelfDiagnosisCommand
		{
			get { return this._CanRunSelfDiagnosisCommand; }
			set
			{
				this._CanRunSelfDiagnosisCommand = value;
				this.RunSelfCheckCommand.FireCanExecuteChanged();
			}
		}

		public Visibility ButtonsVisible
		{
			get { return this._ButtonsVisibile; }
			set
			{
				this._ButtonsVisibile = value;
				this.RaisePropertyChanged(() => this.ButtonsVisible);
			}
		}

		/// <summary>
		/// Each raiser fires only when there are subscribers and passes a new EventArgs.
		/// </summary>
		private void OnCloseSelfCheckClicked()
		{
			if (this.CloseSelfCheckClicked != null)
			{
				this.CloseSelfCheckClicked(this, new EventArgs());
			}
		}

		private void OnExecuteSelfCheckClicked()
		{
			if (this.ExecuteSelfCheckClicked != null)
			{
				this.ExecuteSelfCheckClicked(this, new EventArgs());
			}
		}

		private void OnCancelSelfCheckClicked()
		{
			if (this.CancelSelfCheckClicked != null)
			{
				this.CancelSelfCheckClicked(this, new EventArgs());
			}
		}
	}
}
