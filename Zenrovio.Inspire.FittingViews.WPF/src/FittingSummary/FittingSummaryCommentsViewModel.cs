/*
 * Edit model for the fitting comments dialog. It loads the stored comments at construction, and
 * the view edits the local Comments copy. OK writes that copy back to the storage service and
 * raises CloseCommandExecuted, while Cancel only raises the event. UseGhostText is derived from
 * Comments, so the view can show placeholder text while the comments are empty.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
	[Export]
	public class FittingSummaryCommentsViewModel : ViewModelBase
	{
		private readonly IFittingCommentsStorageService _fittingCommentsStorageService;

		public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

		private ICommand _cancelCommand;
		private ICommand _okCommand;

		private string _comments;

		[ImportingConstructor]
		public FittingSummaryCommentsViewModel(IFittingCommentsStorageService fittingCommentsStorageService)
			: base()
		{
			_fittingCommentsStorageService = fittingCommentsStorageService;

			// Starts from the stored comments; edits stay local until OkCommand runs.
			Comments = _fittingCommentsStorageService.FittingComments;
		}

		public ICommand CancelCommand
		{
			// Created lazily on first access and reused on later gets.
			get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(ExecuteCancel)); }
		}

		public ICommand OkCommand
		{
			get { return _okCommand ?? (_okCommand = new DelegateCommand(ExecuteOk)); }
		}

		private void ExecuteOk(object obj)
		{
			if (_fittingCommentsStorageService != null)
			{
				// Only this path writes back to storage, so cancelling leaves the stored comments
				// unchanged.
				_fittingCommentsStorageService.FittingComments = Comments;
			}

			FireCloseCommandExecuted(true);
		}

		public string Comments
		{
			get
			{
				return _comments;
			}

			set
			{
				_comments = value;
				RaisePropertyChanged(() => Comments);
				// UseGhostText has no field of its own, so it must be re-announced whenever
				// Comments changes.
				RaisePropertyChanged(() => UseGhostText);
			}
		}

		public bool UseGhostText
		{
			get { return string.IsNullOrEmpty(Comments); }
		}

		private void ExecuteCancel(object obj)
		{
			FireCloseCommandExecuted(true);
		}

		private void FireCloseCommandExecuted(bool isCanceled)
		{
			if (CloseCommandExecuted != null)
			{
				// Raised only when there is a subscriber; both ExecuteOk and ExecuteCancel pass
				// true.
				CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
			}
		}
	}
}
