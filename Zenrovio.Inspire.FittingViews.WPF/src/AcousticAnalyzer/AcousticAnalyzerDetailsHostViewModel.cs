/*
 * Shared view model for the acoustic analyzer details host. It holds the analyzer view model, the
 * current content view model, the memory selector items and a live-fitting flag. The constructor
 * builds the memory items through the factory and subscribes MemoryItem_PropertyChanged to them,
 * so checking an item sends its index to the current-memory provider. When CurrentSide changes,
 * the OnPropertyChanged override recomputes each item's enabled state, tooltip and checked state
 * from the instruments on the included sides. CloseCommand only raises CloseCommandExecuted, and
 * whoever owns the host does the closing.
 */
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// The shared creation policy gives one instance per container, so every importer sees the same
    /// memories and live-fitting state.
    /// </summary>
    [Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class AcousticAnalyzerDetailsHostViewModel : BinauralFittingViewModel
	{
		private readonly ICurrentMemoryIndexProvider _currentMemoryIndexProvider;

		private ICommand _closeCommand;

		private bool _isLiveFitting;

		public AcousticAnalyzerViewModel AcousticAnalyzerViewModel { get; private set; }

		public IAcousticAnalyzerDetailsViewModel ContentViewModel { get; set; }

		/// <summary>
		/// The command is created on first access and then cached.
		/// </summary>
		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteClose));

		public IEnumerable<MemorySelectorViewModel> Memories { get; set; }

		public bool IsLiveFitting
		{
			get => _isLiveFitting;

			set
			{
				if (_isLiveFitting == value)
				{
					return;
				}

				_isLiveFitting = value;
				OnPropertyChanged(nameof(IsLiveFitting));
			}
		}

		public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

		[ImportingConstructor]
		public AcousticAnalyzerDetailsHostViewModel(
			IFittingViewModelContext context,
			ICurrentMemoryIndexProvider currentMemoryIndexProvider,
			IMemorySelectorViewModelFactory memorySelectorViewModelFactory,
			AcousticAnalyzerViewModel acousticAnalyzerViewModel)
			: base(context)
		{
			AcousticAnalyzerViewModel = acousticAnalyzerViewModel;
			_currentMemoryIndexProvider = currentMemoryIndexProvider;

			// With no provider there is no current index, so the memory list stays empty.
			// Otherwise the factory creates binaural items starting from the current index, with
			// the change handler attached.
			Memories = _currentMemoryIndexProvider == null
				? Enumerable.Empty<MemorySelectorViewModel>()
				: memorySelectorViewModelFactory.CreateMemories(_currentMemoryIndexProvider.CurrentMemoryIndex, MemoryItem_PropertyChanged, Side.Binaural, true, false, true);
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			if (propertyName == nameof(CurrentSide))
			{
				// Only sides included in CurrentSide contribute; an excluded side is passed as
				// null. For example, with CurrentSide Left only the left instrument's editable
				// indices are collected.
				var memories = MemoriesUtils.GetAllEditableMemoryIndicesForAllInstruments(
					CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI : null,
					CurrentSide.IsSideIncluded(Side.Right) ? _RightFI : null);

				foreach (var memory in Memories)
				{
					// An item is disabled when its index is not editable on any included side. It
					// is checked only when it matches the provider's current index.
					memory.IsEnabled = memories.Contains(memory.MemoryIndex);
					memory.ToolTip = GetToolTip(memory);
					memory.IsChecked = memory.MemoryIndex == _currentMemoryIndexProvider.CurrentMemoryIndex;
				}
			}

			// The base notification runs after the items are updated, so listeners to CurrentSide
			// already see the refreshed memories.
			base.OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// Builds the tooltip from each single side where the memory is editable. A custom memory
		/// uses the loaded custom memory name, and any other memory uses its environment name. Left
		/// "A" and right "A" give "A"; left "A" and right "B" give "A/B". If the memory is editable
		/// on no side, the result is empty.
		/// </summary>
		private string GetToolTip(MemorySelectorViewModel memoryItem)
		{
			var result = string.Empty;
			foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
			{
				var fittingInstrument = GetInstrument(side);
				var instrument = GetInstrument(side).Instrument;

				if (fittingInstrument.GetAllEditableMemories().Any(x => x.MemoryIndex == memoryItem.MemoryIndex))
				{
					var memory = instrument.GetMemory(memoryItem.MemoryIndex);
					var memoryName = memory.IsCustomMemory ? fittingInstrument.CloudInformation.CurrentlyLoadedCustomMemoryName : memory.CurrentEnvironmentName;

					if (result == string.Empty)
					{
						result = memoryName;
					}
					else if (result != memoryName)
					{
						result = $"{result}/{memoryName}";
					}
				}
			}

			return result;
		}

		private void ExecuteClose(object obj)
		{
			// The event arguments carry true, and the handlers decide how to close.
			CloseCommandExecuted?.Invoke(this, new CloseCommandEventArgs(true));
		}

		private void MemoryItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is MemorySelectorViewModel memory) || e == null)
			{
				return;
			}

			// Only an item becoming checked is acted on. Unchecking an item does not change the
			// current memory index.
			if (string.Equals(e.PropertyName, ExtractPropertyName(() => memory.IsChecked), StringComparison.InvariantCulture) &&
				memory.IsChecked)
			{
				_currentMemoryIndexProvider.SetCurrentMemoryIndexWithMediation(memory.MemoryIndex);
			}
		}
	}
}
