/*
 * Builds one row per visible memory for the mid-frequency management setting. Each row wraps a
 * binaural boolean view model over both instruments' FeedbackCancellationMidFrequencyManagement
 * adjustment. A row marks itself dirty on any property change from either side, and the dialog
 * view model reports dirty when any row is. Disposing the dialog disposes every row, which
 * detaches its handlers and disposes its side view models.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   public class MidFrequencyManagementAdjustment: IDisposable
   {
      public string AdjustmentName { get; }
      public BinauralBooleanAdjustmentCompositeViewModel Adjustments { get; }
      /// <summary>
      /// Set on the first property change from either side and never cleared, so it means touched
      /// since creation, not different from the starting value.
      /// </summary>
      public bool IsDirty { get; private set; }
      public MidFrequencyManagementAdjustment(string adjustmentName, BinauralBooleanAdjustmentCompositeViewModel adjustments)
      {
         AdjustmentName = adjustmentName;
         Adjustments = adjustments;
         if (adjustments?.LeftAdjustment != null)
         {
            ((INotifyPropertyChanged)adjustments.LeftAdjustment).PropertyChanged += Adjustment_PropertyChanged;
         }
         if (adjustments?.RightAdjustment != null)
         {
            ((INotifyPropertyChanged)adjustments.RightAdjustment).PropertyChanged += Adjustment_PropertyChanged;
         }
      }

      private void Adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         IsDirty = true;
      }

      public void Dispose()
      {
         if (Adjustments?.LeftAdjustment != null)
         {
            ((INotifyPropertyChanged)Adjustments.LeftAdjustment).PropertyChanged -= Adjustment_PropertyChanged;
         }
         if (Adjustments?.RightAdjustment != null)
         {
            ((INotifyPropertyChanged)Adjustments.RightAdjustment).PropertyChanged -= Adjustment_PropertyChanged;
         }

         // Null checks at every step let a row built with a null composite or a missing side
         // dispose without error.
         Adjustments?.LeftAdjustment?.Dispose();
         Adjustments?.RightAdjustment?.Dispose();
      }
   }
   
   public class FeedbackCancellerMidFrequencyManagementViewModel : SupportedSideAdjustmentFittingViewModel, IDisposable
   {
      readonly List<MidFrequencyManagementAdjustment> _viewModels = new List<MidFrequencyManagementAdjustment>();
      public ICommand CloseCommand { get; }
      public IEnumerable<MidFrequencyManagementAdjustment> MemoryViewModels
      {
         get { return _viewModels; }
      }

      public bool IsDirty => _viewModels.Any(vm => vm.IsDirty);

      public FeedbackCancellerMidFrequencyManagementViewModel(IFittingViewModelContext context, Action<object> closeDialog) : base(context)
      {
         // The caller supplies the close action; the command passes its parameter straight to it.
         CloseCommand = new DelegateCommand(closeDialog);

         var leftInstrument = GetAudiologyInstrument(Side.Left);
         var rightInstrument = GetAudiologyInstrument(Side.Right);
         foreach (var memoryIndex in MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(leftInstrument, rightInstrument))
         {
            var vm = CreateBinauralAdjustmentViewModel(
               new BooleanAdjustmentViewModelFactory(),
               fi => fi.Instrument.GetMemory(memoryIndex).Adjustments["FeedbackCancellationMidFrequencyManagement"]
            );

            // Memories for which no view model is made get no row, so there can be fewer rows than
            // visible memories.
            if (vm != null)
            {
               // The name comes from the left memory when there is one, otherwise from the right
               // instrument's memory at the same index.
               var memory = leftInstrument?.GetMemory(memoryIndex) ?? rightInstrument.GetMemory(memoryIndex);
               _viewModels.Add(new MidFrequencyManagementAdjustment(
                  FeedbackCancellerViewModel.GetMemoryName(memory.ParentInstrument, memory, memoryIndex),
                  vm));
            }
         }
      }

      public void Dispose()
      {
         foreach (var vm in _viewModels)
         {
            vm.Dispose();
         }
      }

   }
}
