/*
 * Selects a memory environment for one side or both inside one undo transaction, collecting
 * failures and follow-up cleanup requests that the side adjustments raise while the change runs.
 * SetSelected opens the transaction, subscribes to each side's IFittingAdjustment events, calls
 * the subclass's SetSelectedEnvironment and then unsubscribes. It then takes one of three paths:
 * show the collected error and end the transaction; queue the cleanup providers on the dispatcher,
 * which end or roll back the transaction by their result; or end it directly.
 * GetMediatedNameFromOptionAdjustment builds the display name and joins the left and right names
 * when they differ.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
	public abstract class MemoryEnvironmentOptionAdjustmentMediatorBase : OptionAdjustmentMediator
	{
		// Fields

		private delegate void Function();
		private readonly IServiceProvider _ServiceProvider;

		/// <summary>
		/// Failure collected during the current SetSelected call. Null means no side reported a
		/// failure.
		/// </summary>
		private AdjustmentErrorDefinition _AdjustmentErrorMapping;
		/// <summary>
		/// Holds one cleanup provider per change type and keeps the first one reported. It is
		/// emptied at the start of each SetSelected call.
		/// </summary>
		private Dictionary<PostAdjustmentPositionChangeType, IPostAdjustmentPositionChangeProvider> _PostAdjustmentPositionChangeProviders = new Dictionary<PostAdjustmentPositionChangeType, IPostAdjustmentPositionChangeProvider>();

		// Properties

		internal bool IsNameMediated { get; set; }

		// Methods

		public MemoryEnvironmentOptionAdjustmentMediatorBase(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager, IServiceProvider serviceProvider) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
		{
			_ServiceProvider = serviceProvider;
			IsNameMediated = true;
		}

		/// <summary>
		/// Subclasses can veto binaural application for a given side and choice. The default of
		/// true leaves the decision to ApplyChangesBinaurally alone.
		/// </summary>
		protected virtual bool EnvironmentDependentApplyChangesBinaurally(Side side, object id)
		{
			return true;
		}

		/// <summary>
		/// Returns null when no service provider was given or when the service is missing or not a
		/// T.
		/// </summary>
		public T GetService<T>() where T : class
		{
			if (_ServiceProvider == null)
			{
				return null;
			}
			return _ServiceProvider.GetService(typeof(T)) as T;
		}

		internal override void SetSelected(Side side, object id)
		{
			// Reset both collectors so that results from an earlier selection cannot leak into
			// this one.
			_AdjustmentErrorMapping = null;
			_PostAdjustmentPositionChangeProviders.Clear();

			// For example, with ApplyChangesBinaurally true and the hook true, both sides change.
			// If either is false, only the initiating side changes.
			var tempSideHelper = new SideHelper(ApplyChangesBinaurally() && EnvironmentDependentApplyChangesBinaurally(side, id) ? Side.Both : side);

			// The transaction is opened before any adjustment changes. Each branch below must end
			// or roll it back.
			GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoDescription_MA_EnvChanged), tempSideHelper.Side);
			foreach (Side currSide in tempSideHelper.SingleSideIterator)
			{
				var fittingAdjustment = OptionAdjustments.GetValue(currSide) as IFittingAdjustment;
				if (fittingAdjustment != null)
				{
					// The handlers stay subscribed only while SetSelectedEnvironment runs, so only
					// failures from this change are recorded.
					fittingAdjustment.AdjustmentPositionChangeFailed += adjustment_AdjustmentPositionChangeFailed;
					fittingAdjustment.PostAdjustmentPositionChangeCleanupRequired += adjustment_PostAdjustmentPositionChangeCleanupRequired;
				}
			}

			// Receives both the initiating side and the side set actually being changed, which can
			// be Side.Both.
			SetSelectedEnvironment(side, tempSideHelper.Side, id);

			foreach (Side currSide in tempSideHelper.SingleSideIterator)
			{
				var fittingAdjustment = OptionAdjustments.GetValue(currSide) as IFittingAdjustment;
				if (fittingAdjustment != null)
				{
					// Unsubscribe so that later changes don't write into the collectors and the
					// next call doesn't subscribe twice.
					fittingAdjustment.AdjustmentPositionChangeFailed -= adjustment_AdjustmentPositionChangeFailed;
					fittingAdjustment.PostAdjustmentPositionChangeCleanupRequired -= adjustment_PostAdjustmentPositionChangeCleanupRequired;
				}
			}

			//If there have been errors while executing NVO, notify user
			if (_AdjustmentErrorMapping != null)
			{
				var displayServices = GetService<IDisplayServices>();
				// When an error was collected, the transaction is still ended rather than rolled
				// back, and any queued cleanup providers are skipped.
				displayServices.DisplayAdjustmentPositionChangeError(_AdjustmentErrorMapping);

				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
			}

			else if (_PostAdjustmentPositionChangeProviders.Count > 0)
			{
				// Cleanup runs later on the current dispatcher, so the undo transaction stays open
				// until the queued callback runs.
				Dispatcher.CurrentDispatcher.BeginInvoke(new Function(() =>
				{
					foreach (var provider in _PostAdjustmentPositionChangeProviders.Values)
					{
						// The first provider that fails rolls back the whole transaction, and the
						// remaining providers are not run.
						if (!provider.PerformPostAdjustmentPositionChangeCleanup())
						{
							GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
							return;
						}
					}

					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
				}));
			}
			else
			{
				//Commit Undo transaction
				GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
			}
		}
		
		protected abstract void SetSelectedEnvironment(Side initiatedSide, Side changingSide, object id);

		internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
		{
			string rightEnvString;
			string leftEnvString;

			// With name mediation off, the base naming is used unchanged.
			if (!IsNameMediated)
			{
				return base.GetMediatedNameFromOptionAdjustment(side, i);
			}

			// Only index 0 of a binaural or both-sided view can get a combined name.
			if ((ApplyChangesBinaurally() || side == Side.Both) && i == 0)
			{
				OptionAdjustmentViewModel left = this.AdjustmentViewModels.GetValue(Side.Left);
				OptionAdjustmentViewModel right = this.AdjustmentViewModels.GetValue(Side.Right);

				if (left != null && right != null && left.SelectedChoice != null && right.SelectedChoice != null && left.SelectedChoice.Name != right.SelectedChoice.Name)
				{
					// If the sides share an ID but show different names, the result is
					// "Left/Right", for example "A/B". If the IDs differ, the requested side's own
					// name is used.
					if (object.Equals(left.SelectedChoice.ID, right.SelectedChoice.ID))
					{
						rightEnvString = right.SelectedChoice.Name;
						leftEnvString = left.SelectedChoice.Name;
						return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}/{1}", leftEnvString, rightEnvString);
					}
					return AdjustmentViewModels.GetValue(side).SelectedChoice.Name;
				}
			}
			// Otherwise the name is read from the adjustment's performance string list at index i,
			// or is empty when that side has no adjustment.
			if (OptionAdjustments.GetValue(side) != null)
			{
				return OptionAdjustments.GetValue(side).PerformanceStringList[i];
			}
			return string.Empty;
		}

		private void adjustment_PostAdjustmentPositionChangeCleanupRequired(object sender, PostAdjustmentPositionChangeCleanupRequiredEventArgs e)
		{
			// Reports of a change type already seen are ignored.
			if (!_PostAdjustmentPositionChangeProviders.ContainsKey(e.PostAdjustmentPositionChangeProvider.ChangeType))
			{
				_PostAdjustmentPositionChangeProviders.Add(e.PostAdjustmentPositionChangeProvider.ChangeType, e.PostAdjustmentPositionChangeProvider);
			}
		}

		private void adjustment_AdjustmentPositionChangeFailed(object sender, AdjustmentPositionChangeFailedEventArgs e)
		{
			if (_AdjustmentErrorMapping == null)
			{
				_AdjustmentErrorMapping = new AdjustmentErrorDefinition(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Error_MemoryEnvironmentOptionAdjustmentMediatorBase_MD1));
			}

			// Every message is stored under Side.None, so a later failure overwrites an earlier
			// one and only the last message is shown.
			_AdjustmentErrorMapping.SideError[Side.None] = e.ErrorMessage;
		}

	}
}
