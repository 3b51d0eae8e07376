using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;
using Cursors = System.Windows.Input.Cursors;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// This is currently used by REM.  We handle styling our form in here rather
	/// than the RealEarMeasurementDialog constructor
	/// </summary>
	public class RealEarMeasurementDirector : FittingDirector
	{
		private SideButtonDecorator _SideButtonDecorator;

		public RealEarMeasurementDirector(ShellFormView parentForm, GraphicToggleButton rightSideButton, GraphicToggleButton binauralSideButton, GraphicToggleButton leftSideButton)
			: base(parentForm)
		{
			// Initialization must run before the side buttons are built, and the guard below keeps
			// it to a single run.
			InitializeDirector();

			_SideButtonDecorator = new SideButtonDecorator(this, rightSideButton, binauralSideButton, leftSideButton);

			// Don't want to allow changing an unsupported side in REM
			SideHelper sideToShow = GetSideToShowInDialog();
			// If the side that can show REM is not the one the state supports, the buttons are
			// locked to emulate that side so it cannot be changed.
			if (sideToShow.Side != State.SupportedSide)
				_SideButtonDecorator.DisableButEmulateSideActive(sideToShow.Side);
		}

		protected override void InitializeDirector()
		{
			if (Initialized)
				return;

			base.InitializeDirector();

			Initialized = true;
		}

		public override void Show()
		{
			base.Show();

			if (_SideButtonDecorator != null)
				_SideButtonDecorator.Decorate();
		}

		public override void Hide()
		{
			base.Hide();

			if (_SideButtonDecorator != null)
				_SideButtonDecorator.UnDecorate();
		}

		/// <summary>
		/// Collects every side whose instrument reports any support for probe tone control.
		/// </summary>
		private SideHelper GetSideToShowInDialog()
		{
			SideHelper result = new SideHelper();

			//be sure to select a side for display that is supported by 
			//both the instrument and inspire firmware support (i.e. protocol) level
			foreach (Side side in SideHelper.BinauralSingleSideIterator)
			{
				bool show;
				var status =
					State.FittingDataManager.GetInstrument(side).RemSideManager.
					GetSupportedStatus(AudiologyFeature.ProbeToneControl);

				show =  (status != RemSideManager.SupportedStatuses.None);
									 
				if (show)
					result.Add(side);
			}

			return result;
		}
	
		public SideButtonDecorator SideButtonDecorator
		{
			get { return _SideButtonDecorator; }
		}
	}
}
