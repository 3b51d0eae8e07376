using System;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// FittingAdvancedTKCRFormDirector manages logic to support view.
	/// This director is for the compression tab
	/// including the compression tab panels/controls.
	/// </summary>
	public class FittingAdvancedTKCRFormDirector : FittingMainDirector
	{
		/// <summary>
		/// Initializes a new instance of the FittingAdvancedTKCRFormDirector form.
		/// </summary>
		public FittingAdvancedTKCRFormDirector(InspireFittingController controller)
			: base(controller)
		{
			// Side directors exist only for sides with a valid context at construction;
			// InstrumentChanged creates any that are missing later.
			CreateLeftDirectorIfNecessary();
			CreateRightDirectorIfNecessary();
			CreateBinauralDirectorIfNecessary();

			ForceDirectorToListenToInstrumentChanged();
			EnforceSideRules();
		}

		/// <summary>
		/// This method shows the owned directors of this director, 
		/// and it should also show itself if it has any widgets 
		/// that it owns directly.
		/// </summary>
		public override void Show()
		{
			// Paired with the decrement in Hide; the count must be balanced across Show and Hide.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
		}

		/// <summary>
		/// This method should be overridden if your subclass 
		/// has anything to do after all of the child directors 
		/// are hidden.  
		/// </summary>
		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			base.Hide();
		}

		/// <summary>
		/// Gets the title for this panel.
		/// </summary>
		/// <returns></returns>
		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Compression);
		}

		/// <summary>
		/// Sent after the instrument has changed (hearing loss screen changes, general setting changes, etc.)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void InstrumentChanged(object sender, EventArgs e)
		{
			// A side connected after construction gets its director here, before
			// base.InstrumentChanged passes the change on.
			if ((RightDirector == null) && (State.RightContext.IsValidContext))
			{
				BasicLogManager.GetLogger(GetType()).Info("Creating Right Director in response to an InstrumentChanged - Compression Screen - FittingAdvancedTKCRFormDirector");
				CreateRightDirectorIfNecessary();
			}

			if ((LeftDirector == null) && (State.LeftContext.IsValidContext))
			{
				BasicLogManager.GetLogger(GetType()).Info("Creating Left Director in response to an InstrumentChanged - Compression Screen - FittingAdvancedTKCRFormDirector");
				CreateLeftDirectorIfNecessary();
			}

			if ((BinauralDirector == null) && State.RightContext.IsValidContext && State.LeftContext.IsValidContext)
			{
				BasicLogManager.GetLogger(GetType()).Info("Creating Binaural Director in response to an InstrumentChanged - Compression Screen - FittingAdvancedTKCRFormDirector");
				CreateBinauralDirectorIfNecessary();
			}

			base.InstrumentChanged(sender, e);
		}

		/// <summary>
		/// Create a director for the left side if the context is valid
		/// </summary>
		private void CreateLeftDirectorIfNecessary()
		{
			if (State.LeftContext.IsValidContext)
			{
				// The director class follows the compression adjustment type of that side's
				// instrument. An unknown type throws, which stops the screen from being built.
				switch (CommonFittingDataFunctions.GetCompressionAdjustmentType(State.LeftContext.Instrument))
				{
					case CompressionAdjustmentType.Catena:
						this.LeftDirector = new CatenaFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					case CompressionAdjustmentType.Alias:
						this.LeftDirector = new AliasFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					case CompressionAdjustmentType.Avante:
						this.LeftDirector = new AvanteFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					default:
						throw new Exception("Invalid compression adjustment type. No screen can be shown because adjustment set matches no known compression adjustment configuration");
				}
			}
		}

		/// <summary>
		/// Create a director for the right side if the context is valid
		/// </summary>
		private void CreateRightDirectorIfNecessary()
		{
			if (State.RightContext.IsValidContext)
			{
				switch (CommonFittingDataFunctions.GetCompressionAdjustmentType(State.RightContext.Instrument))
				{
					case CompressionAdjustmentType.Catena:
						this.RightDirector = new CatenaFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					case CompressionAdjustmentType.Alias:
						this.RightDirector = new AliasFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					case CompressionAdjustmentType.Avante:
						this.RightDirector = new AvanteFittingAdvancedTKCRFormDirectorSideBase(this);
						break;
					default:
						throw new Exception("Invalid compression adjustment type. No screen can be shown because adjustment set matches no known compression adjustment configuration");
				}
			}
		}

		/// <summary>
		/// Create a director for the binaural state side if the context is valid
		/// </summary>
		private void CreateBinauralDirectorIfNecessary()
		{
			if(State.RightContext.IsValidContext && State.LeftContext.IsValidContext)
			{
				// The binaural director's type is taken from the right instrument only, so the
				// left's type is not checked here.
				switch (CommonFittingDataFunctions.GetCompressionAdjustmentType(State.RightContext.Instrument))
				{
					case CompressionAdjustmentType.Catena:
						this.BinauralDirector = new CatenaFittingAdvancedTKCRBinauralFormDirector(this);
						break;
					case CompressionAdjustmentType.Alias:
						this.BinauralDirector = new AliasFittingAdvancedTKCRFormBinauralDirector(this);
						break;
					case CompressionAdjustmentType.Avante:
						this.BinauralDirector = new AvanteFittingAdvancedTKCRBinauralFormDirector(this);
						break;
					default:
						throw new Exception("Invalid binaural compression adjustment type. No binaural screen can be shown because adjustment set matches no known compression adjustment configuration");
				}
			}
		}
	}
}
