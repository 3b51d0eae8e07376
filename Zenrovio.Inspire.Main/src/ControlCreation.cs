/*
 * Builds the WinForms controls that edit hearing-instrument adjustments, and answers whether an
 * adjustment or feature is available for the fitting being shown. ControlCreationImplementorBase
 * declares the queries and factory methods. ControlCreationImplementorCommon keeps the controller,
 * reads its Model as State, and supplies shared defaults. The binaural implementor checks both the
 * left and right contexts and builds a binaural control only when both sides carry the adjustment;
 * otherwise it builds a monaural control for one side. The side implementor works only on
 * State.CurrentContext. Each control is passed to the controller's ManageMonauralAdjustmentUI or
 * ManageBinauralAdjustmentUI before it is returned, and memory adjustments are read at
 * State.CurrentMemoryIndex as it stands at creation time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Inspire.Controls.General;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
	/// <summary>
	/// Declares what a screen asks of a fitting before and while it builds adjustment controls:
	/// support queries, control factories, and memory-tab data.
	/// </summary>
	public abstract class ControlCreationImplementorBase
	{
		public abstract bool IsMemoryAdjustmentSupported(string adjustmentName);

		public abstract bool IsInstrumentAdjustmentSupported(string adjustmentName);

		public abstract bool IsFeatureSupported(CircuitFeatures circuitFeature);

		public abstract bool IsAudiologyFeatureSupported(AudiologyFeature audiologyFeature);

		public abstract Control CreateOptionMemoryAdjustmentControl(string adjustmentName);

		public abstract Control CreateOptionMemoryAdjustmentControl(string adjustmentName, bool useSmallFonts);

		public abstract Control CreateComboBoxMemoryAdjustmentControl(string adjustmentName, Font font);

		public abstract Control CreateOptionInstrumentAdjustmentControl(string adjustmentName);

		public abstract Control CreateMemoryAdjustmentControl(string adjustmentName);

		public abstract Control CreateInstrumentAdjustmentControl(string adjustmentName, bool showLabels, bool useSideColorInGauge);

		public abstract string GetMemoryTabText(int memoryIndex);

		public abstract System.Drawing.Image GetSupplementalMemoryTabImage(int memoryIndex);

		/// <summary>
		/// Number of memory tabs to show. Implementations return 0 or a context's count rather than
		/// throwing when no fitting is present.
		/// </summary>
		public abstract int MemoryCount { get; }

		public abstract bool IsMemoryEnabled(int memoryIndex);
	}

	/// <summary>
	/// Handles a fitting with two instruments. Support queries return true when either side has the
	/// item, so a control can still be made when only one ear supports it.
	/// </summary>
	public class ControlCreationImplementorBinaural : ControlCreationImplementorCommon
	{
		public ControlCreationImplementorBinaural(InspireFittingController controller) : base(controller) { }

		public override bool IsMemoryAdjustmentSupported(string adjustmentName)
		{
			// A missing adjustment shows up as a null from the Adjustments indexer. Both contexts
			// must have an Instrument, because neither access is guarded.
			if (State.RightContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] != null ||
				State.LeftContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool IsInstrumentAdjustmentSupported(string adjustmentName)
		{
			if (State.RightContext.Instrument.Adjustments[adjustmentName] != null ||
				State.LeftContext.Instrument.Adjustments[adjustmentName] != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool IsFeatureSupported(CircuitFeatures circuitFeature)
		{
			if (State.RightContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature) ||
				State.LeftContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override bool IsAudiologyFeatureSupported(AudiologyFeature audiologyFeature)
		{
			if (State.RightContext.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature) ||
				State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Example: if only the right instrument has "Directionality" in the current memory, the
		/// helper returns the right instrument. The control is then monaural, bound to that
		/// memory's adjustment, and labelled with the right side. If neither side has it, the
		/// helper returns the left instrument, and the monaural path binds whatever the left
		/// indexer returns.
		/// </summary>
		public override Control CreateOptionMemoryAdjustmentControl(string adjustmentName, bool useSmallFonts)
		{
			IAudiologyInstrument onlySide = this.GetOnlySideSupportedOfMemoryAdjustment(adjustmentName);
			if (onlySide != null)
			{
				MonauralOptionAdjustmentControl control = new MonauralOptionAdjustmentControl();
				control.UseSmallFonts = useSmallFonts;
				control.BackColor = Color.Transparent;
				control.Adjustment = (IAdjustment)onlySide.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName];
				control.Name = "option" + adjustmentName;
				control.ShowAdjustmentLabels = true;
				control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
				// RecommendedMinimumSize is read only after the font, adjustment and label
				// settings are assigned.
				control.Size = control.RecommendedMinimumSize;
				
				// The side comes from the instrument's FittingMDA cast to IFittingMdaV1. That cast
				// throws if the MDA is some other type.
				control.Side = ((IFittingMdaV1)onlySide.FittingMDA).Side;

				Controller.ManageMonauralAdjustmentUI(((IFittingMdaV1)onlySide.FittingMDA).Side, control);

				// Only the adjustment named exactly "Directionality" gets the taper override; the
				// string comparison is case-sensitive.
				if (adjustmentName == "Directionality")
				{
					control.OverrideTaperEnabledIfPositionSelected = true;
				}

				return control;
			}
			else
			{
				BinauralOptionAdjustmentControl control = new BinauralOptionAdjustmentControl();
				control.UseSmallFonts = useSmallFonts;
				control.BackColor = Color.Transparent;
				control.Adjustment = State.BinauralContext.GetMemoryAdjustment(adjustmentName);
				control.Name = "option" + adjustmentName;
				control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
				control.Size = control.RecommendedMinimumSize;
				// Binaural option controls run in combined mode and get their adjustment from
				// BinauralContext instead of from either instrument.
				control.CombinedMode = true;

				Controller.ManageBinauralAdjustmentUI(control);

				if (adjustmentName == "Directionality")
				{
					control.OverrideTaperEnabledIfPositionSelected = true;
				}

				return control;
			}
		}

		/// <summary>
		/// Same monaural-or-binaural split as the memory version, but it reads the instrument-level
		/// Adjustments. There is no small-font switch and no Directionality override.
		/// </summary>
		public override Control CreateOptionInstrumentAdjustmentControl(string adjustmentName)
		{
			IAudiologyInstrument onlySide = this.GetOnlySideSupportedOfInstrumentAdjustment(adjustmentName);
			if (onlySide != null)
			{
				MonauralOptionAdjustmentControl control = new MonauralOptionAdjustmentControl();
				control.BackColor = Color.Transparent;
				control.Adjustment = (IAdjustment)onlySide.Adjustments[adjustmentName];
				control.Name = "option" + adjustmentName;
				control.ShowAdjustmentLabels = true;
				control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
				control.Size = control.RecommendedMinimumSize;
				control.Side = ((IFittingMdaV1)onlySide.FittingMDA).Side;

				Controller.ManageMonauralAdjustmentUI(((IFittingMdaV1)onlySide.FittingMDA).Side, control);

				return control;
			}
			else
			{
				BinauralOptionAdjustmentControl control = new BinauralOptionAdjustmentControl();
				control.BackColor = Color.Transparent;
				control.Adjustment = (IMultiAdjustment)State.BinauralContext.GetInstrumentAdjustment(adjustmentName);
				control.Name = "option" + adjustmentName;
				control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
				control.Size = control.RecommendedMinimumSize;
				control.CombinedMode = true;

				Controller.ManageBinauralAdjustmentUI(control);

				return control;
			}
		}

		/// <summary>
		/// Only the binaural expanding control is offered here. Because the helper returns non-null
		/// unless both sides have the adjustment, this throws NotSupportedException whenever either
		/// side lacks it.
		/// </summary>
		public override Control CreateMemoryAdjustmentControl(string adjustmentName)
		{
			IAudiologyInstrument onlySide = this.GetOnlySideSupportedOfMemoryAdjustment(adjustmentName);
			if (onlySide != null) { throw new NotSupportedException("Single-side Adjustment Control not supported"); }

			ExpandingBinauralAdjustmentControl control = new ExpandingBinauralAdjustmentControl();
			control.Adjustment = State.BinauralContext.GetMemoryAdjustment(adjustmentName);
			control.TopLabel.Text = "XXXX XXXX";
			control.Size = new System.Drawing.Size(120, 40);
			control.Orientation = Orientation.Horizontal;
			// The height is set after the label text so it covers the slider plus the top label.
			// For example, a 13-pixel label gives 40 + 13 = 53.
			control.Height = 40 + control.TopLabel.Height;
			control.Name = "binaural" + adjustmentName;

			Controller.ManageBinauralAdjustmentUI(control);

			return control;
		}

		/// <summary>
		/// If only one side has the adjustment, this uses the shared monaural builder. Otherwise
		/// the binaural control's labels and performance string follow showLabels, and its height
		/// grows by the top label only when labels are shown. useSideColorInGauge has effect only
		/// on the monaural path.
		/// </summary>
		public override Control CreateInstrumentAdjustmentControl(string adjustmentName, bool showLabels, bool useSideColorInGauge)
		{
			IAudiologyInstrument onlySide = this.GetOnlySideSupportedOfInstrumentAdjustment(adjustmentName);
			if (onlySide != null) { return this.CreateMonauralInstrumentAdjustmentControl(onlySide, adjustmentName, showLabels, useSideColorInGauge); }

			ExpandingBinauralAdjustmentControl control = new ExpandingBinauralAdjustmentControl();
			BinauralAdjustment adjustment = State.BinauralContext.GetInstrumentAdjustment(adjustmentName);
			control.Adjustment = adjustment;
			control.Size = new System.Drawing.Size(120, 40);
			control.Orientation = Orientation.Horizontal;
			control.TopLabel.Visible = showLabels;
			control.BottomLabel.Visible = showLabels;
			control.ShowPerformanceString = showLabels;
			if (showLabels) { control.Height = 40 + control.TopLabel.Height; }
			control.Name = "binaural" + adjustmentName;

			Controller.ManageBinauralAdjustmentUI(control);

			return control;
		}

		/// <summary>
		/// Gives an arrow image for tabs that only the larger instrument has. Example: left has 4
		/// memories and right has 2, so mismatch becomes Right. Indices 2 and 3 exceed 2 - 1 and
		/// return the left arrow; indices 0 and 1 return null.
		/// </summary>
		public override System.Drawing.Image GetSupplementalMemoryTabImage(int memoryIndex)
		{
			System.Drawing.Image image = null;
			// Binaural stands for "no mismatch". The switch has no case for it, so equal counts or
			// an invalid context return null.
			Hia.Audiology.Side mismatch = Hia.Audiology.Side.Binaural;
            if (State.LeftContext.IsValidContext && State.RightContext.IsValidContext)
            {
                // The mismatch side is chosen by comparing Instrument.Memories.Count, but the
                // index test below uses the context's MemoryCount.
                if (State.LeftContext.Instrument.Memories.Count > State.RightContext.Instrument.Memories.Count) {
					mismatch = Hia.Audiology.Side.Right; }
				else if (State.LeftContext.Instrument.Memories.Count < State.RightContext.Instrument.Memories.Count) {
					mismatch = Hia.Audiology.Side.Left; }
            }
			switch (mismatch)
			{
				case Hia.Audiology.Side.Left:
					if (memoryIndex > State.LeftContext.MemoryCount - 1)
					{
						image = ThemeManager.Instance.GetThemeImage(ThemeImage.ComboBoxGraphicRightArrow);
					}
					break;
				case Hia.Audiology.Side.Right:
					if (memoryIndex > State.RightContext.MemoryCount - 1)
					{
						image = ThemeManager.Instance.GetThemeImage(ThemeImage.ComboBoxGraphicLeftArrow);
					}
					break;
			}
			return image;
		}

		/// <summary>
		/// Uses the common numbering, so index 0 reads "1".
		/// </summary>
		public override string GetMemoryTabText(int memoryIndex)
		{
			string value = base.GetMemoryTabText(memoryIndex);
			return value;
		}

		/// <summary>
		/// Returns 0 unless both contexts are valid. Otherwise it takes the shared count, or the
		/// count of the side whose instrument has more memories. Example: left 4 and right 2 gives
		/// 4, so tabs cover the larger instrument.
		/// </summary>
		public override int MemoryCount
		{
			get
			{
				int count = 0;
				if (State.LeftContext.IsValidContext && State.RightContext.IsValidContext)
				{
					if (State.LeftContext.MemoryCount == State.RightContext.MemoryCount)
					{
						count = State.LeftContext.MemoryCount;
					}
					else
					{
						if (State.LeftContext.Instrument.Memories.Count > State.RightContext.Instrument.Memories.Count)
						{
							count = State.LeftContext.MemoryCount;
						}
						else
						{
							count = State.RightContext.MemoryCount;
						}
					}
				}
				return count;
			}
		}

		/// <summary>
		/// The two sides are checked independently, so a memory counts as enabled if either present
		/// instrument has it enabled. GetMemory is called on each non-null instrument with the same
		/// index.
		/// </summary>
		public override bool IsMemoryEnabled(int memoryIndex)
		{
			bool isEnabled = false;
			if (State.LeftContext.Instrument != null && State.LeftContext.Instrument.GetMemory(memoryIndex).Enabled)
			{
				isEnabled = true;
			}
			if (State.RightContext.Instrument != null && State.RightContext.Instrument.GetMemory(memoryIndex).Enabled)
			{
				isEnabled = true;
			}
			return isEnabled;
		}

		/// <summary>
		/// Returns the instrument of the one side that supports the circuit feature. It returns
		/// null when both sides support it or neither does.
		/// </summary>
		public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument GetOnlySideSupported(CircuitFeatures circuitFeature)
		{
			Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument monauralSupportedInstrument = null;
			if (State.RightContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature) !=
				State.LeftContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature))
			{
				if (State.RightContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature))
				{
					monauralSupportedInstrument = State.RightContext.Instrument;
				}
				else
				{
					monauralSupportedInstrument = State.LeftContext.Instrument;
				}
			}
			return monauralSupportedInstrument;
		}

		/// <summary>
		/// Unlike the feature check, this returns null only when both sides have the adjustment in
		/// the current memory. When neither has it, the left instrument is returned.
		/// </summary>
		public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument GetOnlySideSupportedOfMemoryAdjustment(string adjustmentName)
		{
			Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument monauralSupportedInstrument = null;
			if ((State.RightContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] == null) ||
				(State.LeftContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] == null))
			{
				if (State.RightContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] != null)
				{
					monauralSupportedInstrument = State.RightContext.Instrument;
				}
				else
				{
					monauralSupportedInstrument = State.LeftContext.Instrument;
				}
			}
			return monauralSupportedInstrument;
		}

		/// <summary>
		/// Same rule as the memory variant, using instrument-level adjustments: null only when both
		/// sides have it, right when only right has it, and left in every other case.
		/// </summary>
		public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument GetOnlySideSupportedOfInstrumentAdjustment(string adjustmentName)
		{
			Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument monauralSupportedInstrument = null;
			if ((State.RightContext.Instrument.Adjustments[adjustmentName] == null) ||
				(State.LeftContext.Instrument.Adjustments[adjustmentName] == null))
			{
				if (State.RightContext.Instrument.Adjustments[adjustmentName] != null)
				{
					monauralSupportedInstrument = State.RightContext.Instrument;
				}
				else
				{
					monauralSupportedInstrument = State.LeftContext.Instrument;
				}
			}
			return monauralSupportedInstrument;
		}

		/// <summary>
		/// On the monaural path the font argument is not applied and only the side is set. The
		/// binaural path applies the font and loads the binaural, right and left arrow images from
		/// the theme. Both paths fix the width at 100 and name the control through SetName.
		/// </summary>
		public override Control CreateComboBoxMemoryAdjustmentControl(string adjustmentName, Font font)
		{
			IAudiologyInstrument onlySide = this.GetOnlySideSupportedOfMemoryAdjustment(adjustmentName);
			if (onlySide != null)
			{
				MonauralComboBoxAdjustmentControl control = new MonauralComboBoxAdjustmentControl();
				control.Adjustment = (IAdjustment)onlySide.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName];
				control.SetName("cbo" + adjustmentName);

				control.UseGraphics = true;
				control.Side = ((IFittingMdaV1)onlySide.FittingMDA).Side;

				control.Width = 100;

				Controller.ManageMonauralAdjustmentUI(((IFittingMdaV1)onlySide.FittingMDA).Side, control);
				return control;
			}
			else
			{
				BinauralComboBoxAdjustmentControl control = new BinauralComboBoxAdjustmentControl();
				control.Adjustment = State.BinauralContext.GetMemoryAdjustment(adjustmentName);
				control.SetName("cbo" + adjustmentName);
				control.Font = font;

				control.UseGraphics = true;
				control.BinauralImage = ThemeManager.Instance.GetThemeImage(ThemeImage.ComboBoxGraphicBinauralArrow);
				control.RightImage = ThemeManager.Instance.GetThemeImage(ThemeImage.ComboBoxGraphicRightArrow);
				control.LeftImage = ThemeManager.Instance.GetThemeImage(ThemeImage.ComboBoxGraphicLeftArrow);

				control.Width = 100;
				
				Controller.ManageBinauralAdjustmentUI(control);

				return control;
			}
		}
	}

	/// <summary>
	/// Shared base for both implementors. It keeps the controller given at construction and
	/// implements the defaults and the monaural instrument-control builder.
	/// </summary>
	public abstract class ControlCreationImplementorCommon : ControlCreationImplementorBase
	{
		private readonly InspireFittingController _Controller;

		public ControlCreationImplementorCommon(InspireFittingController controller)
		{
			_Controller = controller;
		}

		/// <summary>
		/// Reads Controller.Model on each access, so callers always see the controller's current
		/// model rather than a copy made at construction.
		/// </summary>
		protected FittingModel State { get { return this.Controller.Model; } }

		protected InspireFittingController Controller { get { return _Controller; } }

		/// <summary>
		/// Builds a 120x40 horizontal slider for one instrument's adjustment. With labels shown,
		/// the height becomes 40 plus the bottom label height. Labels must be configured before the
		/// adjustment is bound and before the control is handed to the controller for that side.
		/// </summary>
		protected Control CreateMonauralInstrumentAdjustmentControl(IAudiologyInstrument instrument, string adjustmentName, bool showLabels, bool useSideColorInGauge)
		{
			Zenrovio.Hia.Audiology.Side side = ((IFittingMdaV1)instrument.FittingMDA).Side;
			MonauralAdjustmentControl control = new MonauralAdjustmentControl();
			control.Size = new System.Drawing.Size(120, 40);
			control.Orientation = Orientation.Horizontal;
			control.TopLabel.Visible = showLabels;
			control.BottomLabel.Visible = showLabels;
			if (showLabels) { control.Height = 40 + control.BottomLabel.Height; }
			if (useSideColorInGauge)
			{
				// Any side other than Left, including Binaural, gets the right-side theme color.
				// The gradient start and end are set to the same color, which gives a solid fill.
				Color gaugeColor = (side == Hia.Audiology.Side.Left) ? ColorTheme.GetColor(GlobalResources.ThemeColor.LeftSide) : ColorTheme.GetColor(GlobalResources.ThemeColor.RightSide);
				control.AdjustmentTrackbar.GaugeFilledGradientStartColor = gaugeColor;
				control.AdjustmentTrackbar.GaugeFilledGradientEndColor = gaugeColor;
			}
			control.Adjustment = (IAdjustment)instrument.Adjustments[adjustmentName];

			Controller.ManageMonauralAdjustmentUI(side, control);

			return control;
		}

		/// <summary>
		/// Tab text is the one-based decimal index, so index 2 gives "3".
		/// </summary>
		public override string GetMemoryTabText(int memoryIndex)
		{
			return System.Convert.ToString((memoryIndex + 1), 10);
		}

		/// <summary>
		/// Null means the tab has no extra image; only the binaural implementor overrides this.
		/// </summary>
		public override System.Drawing.Image GetSupplementalMemoryTabImage(int memoryIndex)
		{
			return null;
		}

		/// <summary>
		/// The one-argument overload always uses normal fonts.
		/// </summary>
		public override Control CreateOptionMemoryAdjustmentControl(string adjustmentName)
		{
			return this.CreateOptionMemoryAdjustmentControl(adjustmentName, false);
		}
	}

	/// <summary>
	/// Handles a fitting with a single active side. Every query and factory goes through
	/// State.CurrentContext, so the current context must be a SideContext with an Instrument.
	/// </summary>
	public class ControlCreationImplementorSide : ControlCreationImplementorCommon
	{
		public ControlCreationImplementorSide(InspireFittingController controller) : base(controller) { }

		/// <summary>
		/// The "as" cast yields null when the current context is not a SideContext. Each member
		/// that uses it would then throw NullReferenceException.
		/// </summary>
		private SideContext SideContext { get { return State.CurrentContext as SideContext; } }

		public override bool IsMemoryAdjustmentSupported(string adjustmentName)
		{
			// Support means the current memory of this one instrument has a non-null adjustment
			// under that name.
			return SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName] != null;
		}

		public override bool IsInstrumentAdjustmentSupported(string adjustmentName)
		{
			return SideContext.Instrument.Adjustments[adjustmentName] != null;
		}

		public override bool IsFeatureSupported(CircuitFeatures circuitFeature)
		{
			return SideContext.Instrument.Definition.SupportsCircuitFeature(circuitFeature);
		}

		public override bool IsAudiologyFeatureSupported(AudiologyFeature audiologyFeature)
		{
			return SideContext.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature);
		}

		/// <summary>
		/// This control sizes itself through AutoSize instead of RecommendedMinimumSize. Its side
		/// is State.CurrentSide, not a side read from the instrument's MDA.
		/// </summary>
		public override Control CreateOptionMemoryAdjustmentControl(string adjustmentName, bool useSmallFonts)
		{
			MonauralOptionAdjustmentControl control = new MonauralOptionAdjustmentControl();
			control.UseSmallFonts = useSmallFonts;
			control.AutoSize = true;
			control.BackColor = Color.Transparent;
			control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
			control.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName];
			control.Name = "option" + adjustmentName;
			control.ShowAdjustmentLabels = true;
			control.Side = State.CurrentSide;

			Controller.ManageMonauralAdjustmentUI(State.CurrentSide, control);

			return control;
		}

		public override Control CreateOptionInstrumentAdjustmentControl(string adjustmentName)
		{
			MonauralOptionAdjustmentControl control = new MonauralOptionAdjustmentControl();
			control.AutoSize = true;
			control.BackColor = Color.Transparent;
			control.Font = FontTheme.GetFont(GlobalResources.ThemeFont.ScreenList);
			control.Adjustment = (IAdjustment)SideContext.Instrument.Adjustments[adjustmentName];
			control.Name = "option" + adjustmentName;
			control.ShowAdjustmentLabels = true;
			control.Side = State.CurrentSide;

			Controller.ManageMonauralAdjustmentUI(State.CurrentSide, control);

			return control;
		}

		/// <summary>
		/// The height is 40 plus the bottom label's height, the same rule the shared builder uses
		/// when labels are shown.
		/// </summary>
		public override Control CreateMemoryAdjustmentControl(string adjustmentName)
		{
			MonauralAdjustmentControl control = new MonauralAdjustmentControl();
			control.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName];
			control.Size = new System.Drawing.Size(120, 40);
			control.Orientation = Orientation.Horizontal;
			control.Height = 40 + control.BottomLabel.Height;
			
			Controller.ManageMonauralAdjustmentUI(State.CurrentSide, control);

			return control;
		}

		public override Control CreateInstrumentAdjustmentControl(string adjustmentName, bool showLabels, bool useSideColorInGauge)
		{
			return this.CreateMonauralInstrumentAdjustmentControl(SideContext.Instrument, adjustmentName, showLabels, useSideColorInGauge);
		}

		public override int MemoryCount
		{
			get
			{
				// The count comes straight from the current side context, with no comparison
				// against another instrument.
				return SideContext.MemoryCount;
			}
		}

		/// <summary>
		/// False when the context has no instrument; otherwise it follows the Enabled flag of the
		/// memory at that index.
		/// </summary>
		public override bool IsMemoryEnabled(int memoryIndex)
		{
			bool isEnabled = false;
			if (SideContext.Instrument != null && SideContext.Instrument.GetMemory(memoryIndex).Enabled)
			{
				isEnabled = true;
			}
			return isEnabled;
		}

		/// <summary>
		/// Unlike the binaural path, this sets Name directly and applies the given font. The
		/// adjustment is bound last, after width and side are set, just before the controller takes
		/// over the control.
		/// </summary>
		public override Control CreateComboBoxMemoryAdjustmentControl(string adjustmentName, Font font)
		{
			MonauralComboBoxAdjustmentControl control = new MonauralComboBoxAdjustmentControl();
			control.Name = "cbo" + adjustmentName;
			control.Font = font;

			control.UseGraphics = true;
			control.Side = State.CurrentSide;

			control.Width = 100;

			control.Adjustment = (IAdjustment)SideContext.Instrument.GetMemory(State.CurrentMemoryIndex).Adjustments[adjustmentName];
			Controller.ManageMonauralAdjustmentUI(State.CurrentSide, control);
			return control;
		}
	}
}
