using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This class takes a static approach, so the controls only need to call one function ( Undo() or Redo() ) and it will perform the
	/// appropriate action.  Normally, the way this works in Inspire is that each individual control (such as Slider1) calls addUndoItem(),
	/// and this collects everything into a "Binaural Event".  That event is confirmed later, such as when the slider is let go or when the
	/// mouse is released, etc.  Very specific calls must be made during these events in order to properly confirm the event.  VELOCITOR does not
	/// have that luxury.  For the most part, we just datalog an event (we have no need to track individual Undo calls).  So we can't use
	/// the addUndoItem, confirmUndo() calls because they require to know ahead of time what happens during specific events.  This class
	/// uses a simplified approach that keeps a list of changes that have been made, then writes those pieces of information directly to
	/// the UndoRedoMgr.  Because of this, it is necessary for the classes that call this one to tell the class what the previous information 
	/// was.  Because we are no longer using addUndoItem and confirmUndoItem, there is no need to call logEvents at the end of the transaction
	/// because that is already done when writing manually to the Undomgr.  This approach has resulted in better performance and better
	/// solution that can be worked with.  The reason for not calling GlobalFittingData.Instance.UndoMgr.UndoChanges() directly in this
	/// class is that there are comments of the form "Don't call UndoChanges directly - this call should be done through ...."
	/// </summary>
	public class UndoRedoManager
	{
		/// <summary>
		/// Boolean flag to determine if there are any items in the UndoStack.
		/// <TFS Defect# 3169>
		/// Added as part of #TD11987;
		/// </summary>
		public static bool UndoItemsExist
		{
			get { return GlobalFittingData.Instance.UndoMgr.UndoStack.Count() > 0; }
		}

		/// <summary>
		/// Boolean flag to determine if there are any items in the RedoStack.
		/// <TFS Defect# 3169>
		/// Added as part of #TD11987
		/// </summary>
		public static bool RedoItemsExist
		{
			get { return GlobalFittingData.Instance.UndoMgr.RedoStack.Count() > 0; }
		}

		/// <summary>
		/// flag to determine whether an undo change is in process
		/// </summary>
		private static bool _IsUndoInProcess = false;

		/// <summary>
		/// Public property exposing _IsUndoInProcess
		/// </summary>
		public static bool IsUndoInProcess
		{
			get { return _IsUndoInProcess; }
		}

		/// <summary>
		/// flag to determine whether a redo change is in process
		/// </summary>
		private static bool _IsRedoInProcess = false;

		/// <summary>
		/// Public property exposing _IsRedoInProcess
		/// </summary>
		public static bool IsRedoInProcess
		{
			get { return _IsRedoInProcess; }
		}

		/// <summary>
		/// This static function calls the UndoMgr to perform an Undo.  This function is called by the UndoButton.
		/// </summary>
		public static void Undo(int IndexOfItemToUndo)
		{
			// #TD12894; Added this IF loop so that Undo does not do any operation if the UndoStack is empty;
			// #TD12894; This will ensure that the event does not get datalogged, giving an impression that we have done Undo;
			if (UndoItemsExist)
			{
			InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
			_IsUndoInProcess = true;

			try
			{
				// The undo and its tracking run inside one binaural event transaction, so both
				// ears change as one event.
				using( CurrentViewManager.Instance.BoundFittingState.FittingDataManager.CreateBinauralEventTransaction( String.Empty))
				{
					// The stack texts are captured before the undo, since undoing moves items
					// between the stacks.
					IList<string> undoTexts = new  List<string>();
					foreach(UndoRedoStackItem item in UndoStack)
						undoTexts.Add(item.UndoRedoText);

					DataTracking.TrackData.UndoFittingAdjustment(IndexOfItemToUndo, undoTexts);
					GlobalFittingData.Instance.UndoMgr.Undo(IndexOfItemToUndo);
				}
			}
				catch (UndoFileMissingException) //#TD12894; Added an IF loop to display a specific message relevant to the Undo operation being performed.
			{
					DisplayUndoFileMissingMessage(UndoRedoEnum.Undo);
			}
			finally
			{
				// The flag is cleared in finally so a failed undo cannot leave IsUndoInProcess
				// stuck true.
				_IsUndoInProcess = false;
				InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
			}
			}
		}

		public static UndoRedoStack UndoStack
		{
			get { return GlobalFittingData.Instance.UndoMgr.UndoStack; }
		}

		/// <summary>
		/// This static function calls the UndoMgr to perform a Redo.  This function is called by the RedoButton.
		/// </summary>
		public static void Redo(int IndexOfItemToRedo)
		{
			// #TD12894; Added this IF loop so that Redo does not do any operation if the RedoStack is empty;
			// #TD12894; This will ensure that the event does not get datalogged, giving an impression that we have done Redo;
			if (RedoItemsExist)
			{
			InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
			_IsRedoInProcess = true;

			try
			{
				using( CurrentViewManager.Instance.BoundFittingState.FittingDataManager.CreateBinauralEventTransaction( String.Empty))
				{
					IList<string> redoTexts = new  List<string>();
					// Redo texts are taken before the redo changes the stacks.
					foreach(UndoRedoStackItem item in RedoStack)
						redoTexts.Add(item.UndoRedoText);

					DataTracking.TrackData.RedoFittingAdjustment(IndexOfItemToRedo, redoTexts);
					GlobalFittingData.Instance.UndoMgr.Redo(IndexOfItemToRedo);
				}
			}
				catch (UndoFileMissingException) //#TD12894; Added an IF loop to display a specific message relevant to the Redo operation being performed.
			{
					DisplayUndoFileMissingMessage(UndoRedoEnum.Redo);
			}
			finally
			{
				_IsRedoInProcess = false;
				InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
			}
			}
		}

		public static UndoRedoStack RedoStack
		{
			get { return GlobalFittingData.Instance.UndoMgr.RedoStack; }
		}

		/// <summary>
		/// Thils Function displays a simple error message, indicating which undo file is missing.
		/// Implements Localised String for message and caption
		/// </summary>
		/// <param name="undoOrRedo">The undoOrRedo<see cref="UndoRedoEnum" /></param>
		private static void DisplayUndoFileMissingMessage(UndoRedoEnum undoOrRedo)
		{
			// #TD12894;
			string undoRedoFileName = (undoOrRedo == UndoRedoEnum.Undo) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Undo) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Redo);
			string messageText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoRedoFileMissing);
			string captionText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Error);
			// The localized message must contain a {0} placeholder, which receives the Undo or
			// Redo word.
			SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, messageText, undoRedoFileName), captionText, MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
		}

		/// <summary>
		/// Defines the <see cref="UndoRedoEnum" />
		/// This private enum is used to indicate the operation that is being performed.
		/// </summary>
		private enum UndoRedoEnum
		{
			Undo,
			Redo,
		}
	}
}
