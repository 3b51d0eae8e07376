/*
 * Builds and runs the binaural advanced volume control page: a three-column grid with right-ear
 * checkboxes and reserve gain, a central binaural volume slider with per-ear labels, and the
 * matching left-ear column. Show builds the page on first use, but only when both ears agree on
 * volume-control support. It fills the parent's control panel and lays an AFI initialize button
 * and indicator over it. With physical volume control, per-ear enable and beep-tone checkboxes are
 * paired by lockstep coordinators, which Show enables, Hide disables and Dispose unbinds.
 * Otherwise the slider binds to a memory adjustment and no checkboxes or coordinators exist.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Inspire.Controls.General;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{

	#region FittingAdvancedVolumeControlFormBinauralDirector

	/// <summary>
	/// This is the AdvancedVolume Control director for the binaural fitting mode.
	/// 
	/// If the instrument already has volume control, use it.
	/// If the instrument has memory controls, create a virtual volume control that uses linear memories.
	/// 
	/// </summary>
	public class FittingAdvancedVolumeControlFormBinauralDirector : FittingBinauralDirector
	{

		#region Members

		/// <summary>
		/// Three-column grid; InitializeMainLayoutContainer adds the right column, the volume
		/// control and the left column in that order, matching its Auto, Stretch, Auto column
		/// modes.
		/// </summary>
		private GridLayout mainLayout;

		private LayoutControl mainLayoutContainer;

		/// <summary>
		/// Right-ear column; holds four rows when volume control is supported, otherwise only the
		/// reserve gain row.
		/// </summary>
		private GridLayout volumeControlAdjustmentsRightLayout;
		private LayoutControl volumeControlAdjustmentsRightLayoutContainer;

		private GridLayout volumeControlAdjustmentsLeftLayout;
		private LayoutControl volumeControlAdjustmentsLeftLayoutContainer;

		/// <summary>
		/// Both column builders overwrite this pair, right first and then left, so after
		/// initialization they refer to the left ear's reserve gain grid.
		/// </summary>
		private GridLayout reserveGainLayout;
		private LayoutControl reserveGainLayoutContainer;

		/// <summary>
		/// Result of an `as` cast, so it is null when the parent is some other FittingDirector
		/// type; InitializeVolumeControl calls CreateVolumeControlLabels on it.
		/// </summary>
		private FittingAdvancedVolumeControlFormDirector parentDirector;

		private AFIInitializeButton AFIInitializeButton;

		/// <summary>
		/// Created in InitializeDirector; Show registers it with Controller as a memory-bound
		/// entity and Hide removes it again.
		/// </summary>
		private AFIInitializedIndicatorControlManager AFIInitializedIndicatorControlManager;

		/// <summary>
		/// Set only when volume control is supported; otherwise they stay null, and then the
		/// lockstep coordinators are never created.
		/// </summary>
		private MonauralCheckBoxAdjustmentControl rightVolumeControlCheckbox;
		private MonauralCheckBoxAdjustmentControl leftVolumeControlCheckbox;
		private MonauralCheckBoxAdjustmentControl rightBeepToneEnabledCheckbox;
		private MonauralCheckBoxAdjustmentControl leftBeepToneEnabledCheckbox;

		/// <summary>
		/// Each pairs the left and right checkbox adjustments; they are created at the end of
		/// InitializeMainLayoutContainer, switched on and off by Show and Hide, and unbound in
		/// Dispose.
		/// </summary>
		private MonauralAdjustmentLockstepCoordinator lockstepCoordinatorForVolumeControl;
		private MonauralAdjustmentLockstepCoordinator lockstepCoordinatorForBeepToneEnabled;
		#endregion  //Members

		public FittingAdvancedVolumeControlFormBinauralDirector(FittingDirector parent) : base(parent)
		{
			// Kept separately because InitializeVolumeControl needs the parent's label-building
			// method.
			parentDirector = parent as FittingAdvancedVolumeControlFormDirector;
		}

		#region Override Methods

		public override void Show()
		{
			// The base runs first so that State and the incompatibility flags are current before
			// anything is built.
			base.Show();

			// When the ears disagree, nothing is built or enabled, and the page stays empty.
			if ( !State.BinauralCircuitsIncompatible &&
				 !CustomCircuitsIncompatible )
			{
				if ( !Initialized )
				{
					// The build happens lazily on the first compatible Show; InitializeDirector
					// sets _Initialized at its end so later Shows skip it.
					InitializeDirector();
				}

				// Refreshed on every Show, not just the first, because AFI state can change while
				// the page is hidden.
				AFIInitializeButton.RefreshEnabledAndVisibility();
				AFIInitializedIndicatorControlManager.RefreshVisibility();
				
				// Registration is checked first because Show can run repeatedly, and Hide is the
				// only place that removes the entity.
				if (!Controller.DoesManagedMemoryBoundEntityExist(AFIInitializedIndicatorControlManager ))
				{
					Controller.ManageMemoryBoundEntity( AFIInitializedIndicatorControlManager );
				}

				// The null checks cover the virtual volume case, where no coordinators were
				// created.
				if ( lockstepCoordinatorForVolumeControl != null )
				{
					lockstepCoordinatorForVolumeControl.LockStepEnabled = true;
				}
				
				if ( lockstepCoordinatorForBeepToneEnabled != null )
				{
					lockstepCoordinatorForBeepToneEnabled.LockStepEnabled = true;
				}
			}
		}

		public override void Hide()
		{
			// Unregisters the indicator so it stops tracking memory changes while the page is
			// hidden.
			Controller.RemoveManagedMemoryBoundEntity( this.AFIInitializedIndicatorControlManager );
			// Lockstep is switched off before base.Hide so that the paired adjustments stop
			// mirroring each other while the page is away.
			if ( lockstepCoordinatorForVolumeControl != null )
			{
				lockstepCoordinatorForVolumeControl.LockStepEnabled = false;
			}

			if ( lockstepCoordinatorForBeepToneEnabled != null )
			{
				lockstepCoordinatorForBeepToneEnabled.LockStepEnabled = false;
			}     
			base.Hide();
		}

		public override Boolean CustomCircuitsIncompatible
		{
			get
			{
				// Both flags start true, so if either context is invalid they stay equal and the
				// property reports false.
				var rightContextUsesVolumeControl = true;
				var leftContextUsesVolumeControl  = true;

				//Check if right and left contexts valid, else return false
				if ( State.RightContext.IsValidContext &&
					 State.LeftContext.IsValidContext )
				{
					rightContextUsesVolumeControl = State.RightContext.Instrument.Definition.SupportsCircuitFeature( CircuitFeatures.VolumeControl );
					leftContextUsesVolumeControl  = State.LeftContext.Instrument.Definition.SupportsCircuitFeature( CircuitFeatures.VolumeControl );
				}

				// True only when exactly one ear supports volume control. For example, right
				// supports and left does not, which gives true != false, so Show builds nothing.
				return rightContextUsesVolumeControl != leftContextUsesVolumeControl;
				
			}
		}
		#endregion //Override Methods
		#region Initialize Methods

		protected override void InitializeDirector()
		{
			// Records the side that was current when the page was first built.
			Side = State.CurrentSide;
			AFIInitializedIndicatorControlManager = new AFIInitializedIndicatorControlManager( State );
			// May be null when the parent is not a FittingMainDirector or its panel is not a
			// DoubleBufferedPanel.
			DoubleBufferedPanel adjustmentPanel = GetAdjustmentPanel();
			InitializeMainLayoutContainer( adjustmentPanel );
			
			// Set last, so a build that throws part-way will be retried on the next Show.
			_Initialized = true;
		}
		
		public override void Dispose()
		{
			// Both coordinators are unbound before base.Dispose so they release their hold on the
			// two adjustments while those still exist.
			if ( lockstepCoordinatorForBeepToneEnabled != null )
			{
				lockstepCoordinatorForBeepToneEnabled.Unbind();
			}
			
			if ( lockstepCoordinatorForVolumeControl != null )
			{
				lockstepCoordinatorForVolumeControl.Unbind();
			}
			
			base.Dispose();
		}
		
		//////////////////////////////////////////////////////////////////////////
		//
		//	Returns the control panel typed as a DoubleBufferedPanel
		//
		//////////////////////////////////////////////////////////////////////////
		private DoubleBufferedPanel GetAdjustmentPanel()
		{
			// Stays null unless both type checks below pass.
			DoubleBufferedPanel adjustmentPanel = null;

			if ( Parent is FittingMainDirector )
			{
				FittingMainDirector p = (FittingMainDirector) Parent;

				if ( p.ControlPanel is DoubleBufferedPanel )
				{
					adjustmentPanel = (DoubleBufferedPanel) p.ControlPanel;
				}
			}

			return adjustmentPanel;
		}

		private void InitializeMainLayoutContainer( Control parentControl )
		{
			using ( new LayoutSentry( parentControl, true ) )
			{
				// Main layout contains three columns...
				mainLayout          = new GridLayout( 1, 3,
													  GridLayout.LayoutStyle.MinMax, GridLayout.LayoutStyle.MinMax );
				mainLayout.TableStyle.TopPadding		= 3;
				mainLayout.TableStyle.LeftPadding		= 3;
				mainLayout.TableStyle.RightPadding      = 3;
				mainLayout.TableStyle.BottomPadding     = 3;

				mainLayoutContainer = new LayoutControl( mainLayout );

				using ( new LayoutSentry( mainLayoutContainer, false ) )
				{
					mainLayoutContainer.BackColor = System.Drawing.Color.Transparent;

					// Only the right ear is queried and the result drives all three columns; Show
					// builds only after CustomCircuitsIncompatible is false, so both ears agree
					// here when both contexts are valid.
					bool volumeControlIsSupported = State.RightContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl);
					InitializeVolumeControlAdjustmentsRightLayoutContainer( mainLayoutContainer, mainLayout, volumeControlIsSupported );
					InitializeVolumeControl( mainLayoutContainer, mainLayout, volumeControlIsSupported );
					InitializeVolumeControlAdjustmentsLeftLayoutContainer( mainLayoutContainer, mainLayout, volumeControlIsSupported );
					// Side columns size to their content with a base of 50, and the center column
					// stretches from 120 to take up the remaining width.
					mainLayout.SetColumnResizeMode( 0, GridLayout.ResizeMode.Auto, 50 );
					mainLayout.SetColumnResizeMode( 1, GridLayout.ResizeMode.Stretch, 120 );
					mainLayout.SetColumnResizeMode( 2, GridLayout.ResizeMode.Auto, 50 );
				} // mainLayoutContainer

				// Fills the panel; the button and indicator added below sit on top of it.
				mainLayoutContainer.Dock = DockStyle.Fill;
				parentControl.Controls.Add( mainLayoutContainer );
				DirectedControls.Add( "mainLayoutContainer", mainLayoutContainer );
				
				AFIInitializeButton           = new AFIInitializeButton( Controller );
				AFIInitializeButton.Name      = "AFIInitializeButton";
				AFIInitializeButton.Top       = 5;
				// Right-aligns the button with a 25-pixel gap, for example a client width of 800
				// and a button width of 100 gives Left = 675; the Top|Right anchor keeps that gap
				// when the panel resizes.
				AFIInitializeButton.Left      = parentControl.ClientSize.Width - AFIInitializeButton.Width - 25;
				AFIInitializeButton.Margin    = new Padding(0);
				AFIInitializeButton.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
				AFIInitializeButton.Click    += AFIInitializeButton_Click;

				ToolTip.SetToolTip( AFIInitializeButton, UITranslator.GetString( InspireStringKeys.AFIInitializeTooltip ) );
				
				parentControl.Controls.Add( AFIInitializeButton );
				// Child index 0 is the front of the WinForms z-order, so the button draws above
				// the fill-docked layout container.
				parentControl.Controls.SetChildIndex( AFIInitializeButton, 0 );
				DirectedControls.Add( AFIInitializeButton.Name, AFIInitializeButton );
				
				
				TextWithEarIconIndicatorControl AFIInitializedIndicator = AFIInitializedIndicatorControlManager.AFIInitializedIndicatorControl;
				AFIInitializedIndicator.Anchor                          = AnchorStyles.Top | AnchorStyles.Right;
				// Stacks the indicator directly under the button, using the same 25-pixel right
				// gap.
				AFIInitializedIndicator.Top                             = AFIInitializeButton.Bottom;
				AFIInitializedIndicator.Left                            = parentControl.ClientSize.Width - AFIInitializedIndicator.Width - 25;
				
				parentControl.Controls.Add( AFIInitializedIndicator );
				parentControl.Controls.SetChildIndex( AFIInitializedIndicator, 0 );
				DirectedControls.Add( AFIInitializedIndicator.Name, AFIInitializedIndicator );

				// Coordinate volume control for instrument pairs relationship...
				if ( rightVolumeControlCheckbox != null &&
					 leftVolumeControlCheckbox != null )
				{
					// The coordinators are built only after both columns exist, because they need
					// each side's checkbox Adjustment.
					lockstepCoordinatorForVolumeControl = new MonauralAdjustmentLockstepCoordinator( leftVolumeControlCheckbox.Adjustment, rightVolumeControlCheckbox.Adjustment, true );
				}

				// Coordinate beep control for instrument pairs relationship...
				if ( rightBeepToneEnabledCheckbox != null &&
					 leftBeepToneEnabledCheckbox != null )
				{
					// Same pairing for the beep-tone checkboxes; with virtual volume control both
					// checkboxes are null and this is skipped.
					lockstepCoordinatorForBeepToneEnabled = new MonauralAdjustmentLockstepCoordinator( leftBeepToneEnabledCheckbox.Adjustment, rightBeepToneEnabledCheckbox.Adjustment, true );
				}
			}
		}

		private void InitializeVolumeControl( Control parentControl, GridLayout parentLayout, Boolean volumeControlIsSupported )
		{
			// The control
			ExpandingBinauralAdjustmentControl volumeControl = new ExpandingBinauralAdjustmentControl();
			volumeControl.Name                       = "volumeControl";
			volumeControl.Width                      = 50;
			volumeControl.Height                     = 100;
			volumeControl.Orientation                = Orientation.Vertical;
			volumeControl.Font                       = FontTheme.GetFont(ThemeFont.Heading3);
			volumeControl.ForeColor                  = ColorTheme.GetColor(ThemeColor.BlueFont);

			volumeControl.Font                       = FontTheme.GetFont(ThemeFont.Heading3);
			volumeControl.ForeColor                  = ColorTheme.GetColor(ThemeColor.BlueFont);
			
			if ( volumeControlIsSupported )
			{
				// With physical volume control, the slider binds to the instrument adjustment and
				// the controller's volume-specific UI management.
				volumeControl.Adjustment                 = (IMultiAdjustment) State.BinauralContext.GetInstrumentAdjustment( "PhysicalVolumeControl" );
				Controller.ManageBinauralVolumeControlAdjustmentUI( volumeControl );
			}
			else
			{
				// Without it, the slider drives a virtual control through a memory adjustment and
				// uses the generic binaural UI management.
				volumeControl.Adjustment                 = (IMultiAdjustment) State.BinauralContext.GetMemoryAdjustment( "VirtualVolumeControl" );
				Controller.ManageBinauralAdjustmentUI( volumeControl );
			}

			// The corresponding labels
			GridLayout subLayout = new GridLayout( 1, 3,	GridLayout.LayoutStyle.Min, GridLayout.LayoutStyle.Min);
			// Sub-grid of three cells: right-ear labels, slider, left-ear labels.
			subLayout.SetRowResizeMode( 0, GridLayout.ResizeMode.Fixed );

			LayoutControl subControl = new LayoutControl( subLayout );
			// Label heights come from the themed up-icon and separator images, so the labels line
			// up with the slider's button artwork.
			int labelHeight              = ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.FittingAdvancedVolumeUpIcon, ButtonImageType.Normal ).Height;
			int spaceBetweenLabelsHeight = ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.FittingAdvancedVolumeUpButtonSeparator, ButtonImageType.Normal ).Height;

			using ( new LayoutSentry( subControl, true ) )
			{
				//// The up label...

				ProductType rightSideProductType = State.RightContext.Instrument.Definition.AudiologyInstrumentConfig.ProductType;
				// Right-ear labels are built from the right instrument's product type; the
				// left-ear labels below use the left type, so they can differ.
				Control rightLabels              = parentDirector.CreateVolumeControlLabels( rightSideProductType, labelHeight, spaceBetweenLabelsHeight, volumeControlIsSupported );
				subControl.Controls.Add( rightLabels );
				subLayout.SetCellStyle( rightLabels, GridLayout.HAlign.Right, GridLayout.VAlign.Top );

				//// The volume control...
				subControl.Controls.Add( volumeControl );
				subLayout.SetCellStyle( volumeControl, GridLayout.HAlign.Left, GridLayout.VAlign.Top );

				//// The down label...

				ProductType leftSideProductType = State.LeftContext.Instrument.Definition.AudiologyInstrumentConfig.ProductType;
				Control leftLabels              = parentDirector.CreateVolumeControlLabels( leftSideProductType, labelHeight, spaceBetweenLabelsHeight, volumeControlIsSupported );
				subControl.Controls.Add( leftLabels );
				subLayout.SetCellStyle( leftLabels, GridLayout.HAlign.Center, GridLayout.VAlign.Top );

				// ensure proper labels width
				if (rightLabels.Width > leftLabels.Width)
				{
					leftLabels.Width = rightLabels.Width;
				}
				else if (rightLabels.Width < leftLabels.Width)
				{
					rightLabels.Width = leftLabels.Width;
				}

				// Sized after equalizing so the sub-control's width includes the widened label.
				subControl.Width = subLayout.MinimumLayoutSize.Width;
			}

			parentLayout.SetCellStyle( subControl, GridLayout.HAlign.Left, GridLayout.VAlign.Top );
			parentControl.Controls.Add( subControl );
		}

		private void InitializeVolumeControlAdjustmentsRightLayoutContainer( Control parentControl, GridLayout parentLayout, Boolean volumeControlIsSupported )
		{
			// Four rows hold the enable checkbox, the beep-tone checkbox, the blank spacer and
			// reserve gain; one row holds only reserve gain.
			int rowCount = volumeControlIsSupported ? 4 : 1;
			volumeControlAdjustmentsRightLayout                          = new GridLayout( rowCount, 1, GridLayout.LayoutStyle.MinMax, GridLayout.LayoutStyle.MinMax );
			volumeControlAdjustmentsRightLayout.AutoSize                 = true;
			volumeControlAdjustmentsRightLayoutContainer                 = new LayoutControl( volumeControlAdjustmentsRightLayout );

			using ( new LayoutSentry( volumeControlAdjustmentsRightLayoutContainer, true ) )
			{
				volumeControlAdjustmentsRightLayoutContainer.BackColor   = System.Drawing.Color.Transparent;

				if ( volumeControlIsSupported == true )
				{
					// The returned checkboxes are kept in fields so InitializeMainLayoutContainer
					// can pair them with the left ear's later.
					rightVolumeControlCheckbox = InitializeVolumeControlEnabledControl(volumeControlAdjustmentsRightLayoutContainer, volumeControlAdjustmentsRightLayout, true);
					rightBeepToneEnabledCheckbox = InitializeVolumeControlBeepTonesEnabledControl(volumeControlAdjustmentsRightLayoutContainer, volumeControlAdjustmentsRightLayout, true );
					InitializeBlankSpaceAfterCheckBoxes( volumeControlAdjustmentsRightLayoutContainer, volumeControlAdjustmentsRightLayout );
				}
				
				// Reserve gain is always added, as the last row, whether or not the checkboxes
				// exist.
				InitializeReserveGainLayoutContainer( volumeControlAdjustmentsRightLayoutContainer, volumeControlAdjustmentsRightLayout, true );
			}

			parentLayout.SetCellStyle( volumeControlAdjustmentsRightLayoutContainer, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( volumeControlAdjustmentsRightLayoutContainer );
		}

		private void InitializeVolumeControlAdjustmentsLeftLayoutContainer( Control parentControl, GridLayout parentLayout, Boolean volumeControlIsSupported )
		{
			// Mirrors the right-ear builder, passing false so every per-side lookup uses the left
			// context.
			int rowCount = volumeControlIsSupported ? 4 : 1;
			volumeControlAdjustmentsLeftLayout                           = new GridLayout(rowCount, 1, GridLayout.LayoutStyle.MinMax, GridLayout.LayoutStyle.MinMax);
			volumeControlAdjustmentsLeftLayout.AutoSize                  = true;
			volumeControlAdjustmentsLeftLayoutContainer                  = new LayoutControl(volumeControlAdjustmentsLeftLayout);

			using ( new LayoutSentry( volumeControlAdjustmentsLeftLayoutContainer, true ) )
			{
				volumeControlAdjustmentsLeftLayoutContainer.BackColor    = System.Drawing.Color.Transparent;

				if ( volumeControlIsSupported == true )
				{
					leftVolumeControlCheckbox = InitializeVolumeControlEnabledControl(volumeControlAdjustmentsLeftLayoutContainer, volumeControlAdjustmentsLeftLayout, false);
					leftBeepToneEnabledCheckbox = InitializeVolumeControlBeepTonesEnabledControl(volumeControlAdjustmentsLeftLayoutContainer, volumeControlAdjustmentsLeftLayout, false );
					InitializeBlankSpaceAfterCheckBoxes(volumeControlAdjustmentsLeftLayoutContainer, volumeControlAdjustmentsLeftLayout);
				}
				
				InitializeReserveGainLayoutContainer( volumeControlAdjustmentsLeftLayoutContainer, volumeControlAdjustmentsLeftLayout, false );
			}

			parentLayout.SetCellStyle( volumeControlAdjustmentsLeftLayoutContainer, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( volumeControlAdjustmentsLeftLayoutContainer );
		}

		private MonauralCheckBoxAdjustmentControl InitializeVolumeControlEnabledControl( Control parentControl, GridLayout parentLayout, Boolean rightSide )
		{
			MonauralCheckBoxAdjustmentControl volumeControlEnabled = new MonauralCheckBoxAdjustmentControl();
			// The name depends on the side so both checkboxes can live on one page with distinct
			// names.
			volumeControlEnabled.Name                                    = rightSide ? "rightVolumeControlEnabledControl" : "leftVolumeControlEnabledControl";
			volumeControlEnabled.Width                                   = 250;
			volumeControlEnabled.Height                                  = 20;
			volumeControlEnabled.Text                                    = UITranslator.GetString( InspireStringKeys.VolumeControlCaption );
			volumeControlEnabled.InvertCheckValue                        = true;

			volumeControlEnabled.Font                                    = FontTheme.GetFont( ThemeFont.Heading3 );
			volumeControlEnabled.ForeColor                               = ColorTheme.GetColor( ThemeColor.BlueFont );
			
			SideContext sideContext										 = rightSide ? State.RightContext : State.LeftContext;
			// Binds to the chosen ear's own instrument adjustment, so each checkbox changes only
			// one ear unless lockstep is on.
			volumeControlEnabled.Adjustment                              = (IAdjustment) sideContext.Instrument.Adjustments[ "PhysicalVolumeControlEnabled" ];
			// Registers the checkbox with the controller for its ear.
			Controller.ManageVolumeControlAdjustmentUI( rightSide ? Side.Right : Side.Left, volumeControlEnabled );

			parentLayout.SetCellStyle( volumeControlEnabled, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( volumeControlEnabled );
			return volumeControlEnabled;
		}
		
		private MonauralCheckBoxAdjustmentControl InitializeVolumeControlBeepTonesEnabledControl( Control parentControl, GridLayout parentLayout, Boolean rightSide )
		{
			MonauralCheckBoxAdjustmentControl volumeControlBeepTonesEnabled = new MonauralCheckBoxAdjustmentControl();
			volumeControlBeepTonesEnabled.Name                                    = rightSide ? "rightVolumeControlBeepTonesEnabledControl" : "leftVolumeControlBeepTonesEnabledControl";
			volumeControlBeepTonesEnabled.Width                                   = 250;
			volumeControlBeepTonesEnabled.Height                                  = 20;
			volumeControlBeepTonesEnabled.Text                                    = UITranslator.GetString( InspireStringKeys.VolumeControlBeepTonesEnabledCaption );
			// Set the same way as the enable checkbox, so both rows behave alike.
			volumeControlBeepTonesEnabled.InvertCheckValue                       = true;

			volumeControlBeepTonesEnabled.Font                                    = FontTheme.GetFont( ThemeFont.Heading3 );
			volumeControlBeepTonesEnabled.ForeColor                               = ColorTheme.GetColor( ThemeColor.BlueFont );
			
			SideContext sideContext										 = rightSide ? State.RightContext : State.LeftContext;
			// Looked up from the same per-side instrument adjustments as the enable checkbox,
			// under its own key.
			volumeControlBeepTonesEnabled.Adjustment                              = (IAdjustment) sideContext.Instrument.Adjustments[ "VolumeControlBeepTonesEnabled" ];
			Controller.ManageVolumeControlAdjustmentUI( rightSide ? Side.Right : Side.Left, volumeControlBeepTonesEnabled );

			parentLayout.SetCellStyle( volumeControlBeepTonesEnabled, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( volumeControlBeepTonesEnabled );
			return volumeControlBeepTonesEnabled;
		}

		private void InitializeBlankSpaceAfterCheckBoxes( Control parentControl, GridLayout parentLayout )
		{
			// the space is added merely to compliment right_reserveGainLayoutContainer so that they have the same width...
			Control space		= new Control( "", 0, 0, 160, 20 );
			space.Name			= "BlankSpacePlaceholder";
			// Hidden, yet still added to the layout, so the row stays in place even though nothing
			// is drawn.
			space.Visible		= false;
			parentLayout.SetCellStyle( space, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( space );
		}

		private void InitializeReserveGainLayoutContainer( Control parentControl, GridLayout parentLayout, Boolean rightSide )
		{
			// Two cells: the caption and the ear's reserve gain value.
			reserveGainLayout                          = new GridLayout( 1, 2, GridLayout.LayoutStyle.Min, GridLayout.LayoutStyle.Min );
			reserveGainLayoutContainer                 = new LayoutControl( reserveGainLayout );
			reserveGainLayoutContainer.Font            = FontTheme.GetFont( ThemeFont.Heading3 );
			reserveGainLayoutContainer.ForeColor       = ColorTheme.GetColor( ThemeColor.BlueFont );

			using ( new LayoutSentry( reserveGainLayoutContainer, false ) )
			{
				reserveGainLayoutContainer.BackColor   = System.Drawing.Color.Transparent;

				InitializeReserveGainLabel( reserveGainLayoutContainer, reserveGainLayout );
				InitializeReserveGainPerformanceStringLabel( reserveGainLayoutContainer, reserveGainLayout, rightSide );
			}

			// Width fixed at 200, height taken from the grid's minimum after both labels are
			// added.
			reserveGainLayoutContainer.Size = new System.Drawing.Size( 200, reserveGainLayout.MinimumLayoutSize.Height );
			parentLayout.SetCellStyle( reserveGainLayoutContainer, GridLayout.HAlign.Center, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( reserveGainLayoutContainer );
		}

		private void InitializeReserveGainLabel( Control parentControl, GridLayout parentLayout )
		{
			AntiAliasLabel reserveGainLabel  = new AntiAliasLabel();
			reserveGainLabel.Name            = "reserveGainLabel";
			// Caption text only; the value comes from the neighbouring label.
			reserveGainLabel.Text            = UITranslator.GetString( InspireStringKeys.ReserveGainCaption );
			reserveGainLabel.AutoSize        = true;
			reserveGainLabel.BackColor       = System.Drawing.Color.Transparent;
			reserveGainLabel.TextAlign       = System.Drawing.ContentAlignment.MiddleCenter;
			parentLayout.SetCellStyle( reserveGainLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( reserveGainLabel );
		}

		private void InitializeReserveGainPerformanceStringLabel( Control parentControl, GridLayout parentLayout, Boolean rightSide )
		{
			AntiAliasLabel reserveGainLabel = new AntiAliasLabel();
			reserveGainLabel.Name            = rightSide ? "rightReserveGainPerformanceStringLabel" : "leftReserveGainPerformanceStringLabel";
			
			SideContext sideContext = rightSide ? State.RightContext : State.LeftContext;
			// Formatted with the current culture from the ear's reserve gain when the page is
			// built.
			reserveGainLabel.Text            = sideContext.GetReserveGain().ToString( System.Globalization.CultureInfo.CurrentCulture );
			reserveGainLabel.AutoSize        = true;
			reserveGainLabel.BackColor       = System.Drawing.Color.Transparent;
			reserveGainLabel.TextAlign       = System.Drawing.ContentAlignment.MiddleCenter;

			// Handed to the controller for its ear after the initial text is set.
			Controller.ManageReserveGainUI( rightSide ? Side.Right : Side.Left, reserveGainLabel );

			parentLayout.SetCellStyle( reserveGainLabel, GridLayout.HAlign.Center, GridLayout.VAlign.Bottom );
			parentControl.Controls.Add( reserveGainLabel );
		}
		#endregion //Initialize Methods

		//////////////////////////////////////////////////////////////////////////
		//
		//	Events...
		//
		//////////////////////////////////////////////////////////////////////////

		private void AFIInitializeButton_Click(object sender, EventArgs e)
		{
			// Opens the AFI initialize dialog with a wait cursor, passing the button as the source
			// control.
			InspireController.Instance.View.PerformNavigationWithWaitCursor( FittingViewType.AFIInitializeDialog, AFIInitializeButton );
		}
	}
	#endregion  //FittingAdvancedVolumeControlFormBinauralDirector
}
