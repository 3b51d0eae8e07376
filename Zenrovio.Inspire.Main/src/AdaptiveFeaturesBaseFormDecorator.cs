/*
 * Builds adjustment controls for a fitting form by delegating support checks and control creation
 * to a control-creation implementor, and keeps one "apply to both instruments" flag. The
 * option-creation methods register any binaural option control they return, and the checkbox from
 * CreateApplyToAllOrPlaceholder changes the flag and pushes it to every registered object.
 * Decorate subscribes to the fitting state's memory events, runs the base decoration, then applies
 * the current flag. UnDecorate unsubscribes and switches every registered object out of combined
 * mode. Memory events are forwarded to virtual hooks that do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using InspireStringEnums;
namespace Zenrovio.Inspire.Main
{
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Definition;
	using Zenrovio.Inspire.Controls.General;
	using Zenrovio.Inspire.Framework.FittingLogicCore;
	using Zenrovio.Inspire.Framework.GlobalResources;
	using Zenrovio.Inspire.Framework.MVC;
	using Zenrovio.Inspire.Main.Directors;
	using Zenrovio.Shared.Controls.LayoutMgr;
	using Zenrovio.Shared.Controls.Widgets;
	using System.Drawing;
	using System.Windows.Forms;
	public class AdaptiveFeaturesBaseFormDecorator: FittingDecoratorBase
	{
		#region Fields
		/// <summary>
		/// Assigned once in the constructor; every support query and control-creation call below
		/// goes through it.
		/// </summary>
		private ControlCreationImplementorBase _ControlCreationImplementorBase;
		/// <summary>
		/// Starts true, so registered objects begin in combined or lockstep mode until the user
		/// clears the checkbox.
		/// </summary>
		private bool _applyBinaurally = true;
		/// <summary>
		/// Untyped so that lockstep coordinators and binaural option controls can share one list;
		/// nothing here ever removes an entry.
		/// </summary>
		private ArrayList _binauralAwareObjects = new ArrayList();
		#endregion Fields
		#region Constructors
		public AdaptiveFeaturesBaseFormDecorator(FittingDirector director, ControlCreationImplementorBase implementor) : base(director)
		{
			this._ControlCreationImplementorBase = implementor;
		}
		#endregion Constructors

		#region Properties
		protected ControlCreationImplementorBase ControlCreationImplementorBase
		{
			get { return _ControlCreationImplementorBase; }
		}
		protected System.Collections.Hashtable DirectedControls
		{
			get { return this.BaseDirector.DirectedControls; }
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Stacks a translated, themed title above the given control in a 2-row, 1-column grid.
		/// AddRange order puts the title in row 0 and the control in row 1, and topPadding spaces
		/// the block from whatever sits above it.
		/// </summary>
		protected LayoutControl CreateControlWithTitle(Control control, InspireStringKeys stringID, int topPadding)
		{
			AntiAliasLabel optionTitle = new AntiAliasLabel();
			optionTitle.AutoSize = true;
			optionTitle.AutoEllipsis = true;
			optionTitle.Text = UITranslator.GetString(stringID);
			optionTitle.BackColor = System.Drawing.Color.Transparent;
			optionTitle.Font = FontTheme.GetFont(ThemeFont.AdjustmentRowTitle);
			optionTitle.ForeColor = ColorTheme.GetColor(ThemeColor.DarkBlueText);
			optionTitle.TabStop = false;
			GridLayout gl = new GridLayout(2, 1, GridLayout.LayoutStyle.AutoFitToChildrenHeight, GridLayout.LayoutStyle.AutoFitToChildrenWidth);
			gl.AutoSize = true;
			gl.TableStyle.TopPadding = topPadding;
			LayoutControl lc = new LayoutControl(gl);
			lc.Controls.AddRange(new System.Windows.Forms.Control[] { optionTitle, control });
			return lc;
		}

		protected virtual bool IsMemoryAdjustmentSupported(string adjustmentName)
		{
			return ControlCreationImplementorBase.IsMemoryAdjustmentSupported(adjustmentName);
		}
		protected virtual bool IsInstrumentAdjustmentSupported(string adjustmentName)
		{
			return ControlCreationImplementorBase.IsInstrumentAdjustmentSupported(adjustmentName);
		}

		protected virtual bool IsAudiologyFeatureSupported(AudiologyFeature audiologyFeature)
		{
			return ControlCreationImplementorBase.IsAudiologyFeatureSupported(audiologyFeature);
		}

		/// <summary>
		/// Checks only valid contexts, and treats a null lookup as meaning the adjustment is
		/// absent. For example, left only gives Left, right only gives Right, both give Both, and
		/// neither gives None.
		/// </summary>
		protected Side GetInstrumentAdjustmentSupportedSide(string adjustmentName)
		{
			Side result = Side.None;

			// The IsValidContext test comes first and short-circuits, so an invalid side's
			// instrument is never read.
			if (State.LeftContext.IsValidContext && State.LeftContext.Instrument.Adjustments[adjustmentName] != null)
			{
				result = Side.Left;
			}

			if (State.RightContext.IsValidContext && State.RightContext.Instrument.Adjustments[adjustmentName] != null)
			{
				if (result == Side.None)
				{
					result = Side.Right;
				}
				else
				{
					result = Side.Both;
				}
			}

			return result;
		}

		protected virtual bool IsFeatureSupported(CircuitFeatures circuitFeature)
		{
			return ControlCreationImplementorBase.IsFeatureSupported(circuitFeature);
		}

		/// <summary>
		/// Binaural option controls are registered here so that later "apply to both" changes reach
		/// them. Any other control type is returned without being tracked.
		/// </summary>
		protected virtual Control CreateOptionMemoryAdjustmentControl(string adjustmentName)
		{
			Control ctrl = this.ControlCreationImplementorBase.CreateOptionMemoryAdjustmentControl(adjustmentName);
			if (ctrl is BinauralOptionAdjustmentControl)
			{
				BinauralAwareObjects.Add(ctrl);
			}
			return ctrl;
		}
		protected virtual Control CreateOptionInstrumentAdjustmentControl(string adjustmentName)
		{
			Control ctrl = this.ControlCreationImplementorBase.CreateOptionInstrumentAdjustmentControl(adjustmentName);
			if (ctrl is BinauralOptionAdjustmentControl)
			{
				BinauralAwareObjects.Add(ctrl);
			}
			return ctrl;
		}

		/// <summary>
		/// Unlike the option variants, this result is never registered in BinauralAwareObjects.
		/// </summary>
		protected virtual Control CreateMemoryAdjustmentControl(string adjustmentName)
		{
			Control control = ControlCreationImplementorBase.CreateMemoryAdjustmentControl(adjustmentName);
			return control;
		}

		public virtual Control CreateInstrumentAdjustmentControl(string adjustmentName, bool showLabels, bool useSideColorInGauge)
		{
			return ControlCreationImplementorBase.CreateInstrumentAdjustmentControl(adjustmentName, showLabels, useSideColorInGauge);
		}


		protected virtual string GetMemoryTabText(int memoryIndex)
		{
			return this.ControlCreationImplementorBase.GetMemoryTabText(memoryIndex);
		}

		protected virtual System.Drawing.Image GetSupplementalMemoryTabImage(int memoryIndex)
		{
			return this.ControlCreationImplementorBase.GetSupplementalMemoryTabImage(memoryIndex);
		}

		protected virtual int MemoryCount
		{
			get
			{
				return ControlCreationImplementorBase.MemoryCount;
			}
		}

		public virtual bool IsMemoryEnabled(int memoryIndex)
		{
			return ControlCreationImplementorBase.IsMemoryEnabled(memoryIndex);
		}

		#endregion Methods

		#region IFittingDecorator Members

		public override void Decorate()
		{
			// Subscribing, then running the base decoration, then pushing the flag means that
			// objects registered during base decoration also receive the current setting.
			this.State.MemoryChanged += new FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
			this.State.CurrentMemoryEnvironmentChanged += new EventHandler(State_CurrentMemoryEnvironmentChanged);

			base.Decorate();

			SetControlsApplyToAll(this.ApplyBinaurally);
		}

		/// <summary>
		/// Removing handlers with new delegate instances works because delegate equality compares
		/// the target and the method. The closing call forces false, while _applyBinaurally itself
		/// is kept, so the next Decorate restores the user's choice.
		/// </summary>
		public override void UnDecorate()
		{
			//remove our event listens
			this.State.MemoryChanged -= new FittingModel.MemoryChangedEventHandler(State_MemoryChanged);
			this.State.CurrentMemoryEnvironmentChanged -= new EventHandler(State_CurrentMemoryEnvironmentChanged);

			//call base undecorate
			base.UnDecorate();

			//set apply undecorate controls such as coordinator to false
			SetControlsApplyToAll(false);
		}
		#endregion

		#region Apply To Both functionality
		protected bool ApplyBinaurally
		{
			get
			{
				return this._applyBinaurally;
			}
		}

		protected ArrayList BinauralAwareObjects
		{
			get
			{
				return this._binauralAwareObjects;
			}
		}

		protected Control CreateApplyToAllOrPlaceholder()
		{
			Control returnControl;

			// The checkbox is offered only when both sides are being fitted. Otherwise a blank
			// transparent label is returned, so callers always get a control to place.
			if (this.State.CurrentSide == Side.Both)
			{
				AntiAliasCheckBox chk = new AntiAliasCheckBox();
				chk.Text = UITranslator.GetString(InspireStringKeys.SFApplyToBothInstruments);
				chk.BackColor = System.Drawing.Color.Transparent;
				// Mirrors the stored flag, so a newly created checkbox shows the current setting.
				chk.Checked = this._applyBinaurally;
				chk.CheckedChanged += new EventHandler(chkApplyToAll_CheckedChanged);
				chk.Cursor = Cursors.Hand;
				returnControl = chk;
			}
			else
			{
				Label lbl = new Label();
				lbl.BackColor = Color.Transparent;
				lbl.Text = string.Empty;
				returnControl = lbl;
			}

			return returnControl;
		}

		void chkApplyToAll_CheckedChanged(object sender, EventArgs e)
		{
			// The cast assumes this handler is attached only to the checkbox created above.
			this._applyBinaurally = ((CheckBox)sender).Checked;
			this.SetControlsApplyToAll(this._applyBinaurally);
		}

		/// <summary>
		/// Coordinators get LockStepEnabled and binaural option controls get CombinedMode. Any
		/// other object type in the list is skipped.
		/// </summary>
		private void SetControlsApplyToAll(bool enableApplyBinaurally)
		{
			foreach (object binauralAwareObject in this.BinauralAwareObjects)
			{
				if (binauralAwareObject is MonauralAdjustmentLockstepCoordinator)
				{
					((MonauralAdjustmentLockstepCoordinator)binauralAwareObject).LockStepEnabled = enableApplyBinaurally;
				}
				else if (binauralAwareObject is BinauralOptionAdjustmentControl)
				{
					((BinauralOptionAdjustmentControl)binauralAwareObject).CombinedMode = enableApplyBinaurally;
				}
			}
		}
		#endregion Apply To Both functionality

		#region Event Listeners
		/// <summary>
		/// Adapts the state event's signature to the virtual hook, so subclasses override
		/// OnMemoryChanged instead of handling the event themselves.
		/// </summary>
		private void State_MemoryChanged(int memoryIndex, Side side)
		{
			this.OnMemoryChanged(memoryIndex, side);
		}
		protected virtual void OnMemoryChanged(int memoryIndex, Side side)
		{
		}

		/// <summary>
		/// Same adapter pattern for environment changes. The hook below is empty, so nothing
		/// happens unless a subclass overrides it.
		/// </summary>
		private void State_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
		{
			this.OnCurrentMemoryEnvironmentChanged();
		}
		protected virtual void OnCurrentMemoryEnvironmentChanged()
		{
		}
		#endregion Event Listeners
	}
}
