/*
 * Backs a detail screen for simulating a left and a right hearing-instrument selection, keeping
 * the two sides in step and deciding what the view shows. The constructor resolves each side's
 * chosen product into the manager's selected groups, builds one ProductSelectionSideViewModel per
 * side, restores or derives the CROS transmitter side and checks binaural compatibility, and only
 * then subscribes to side and manager events. While the sides are linked, a change of product,
 * style, receiver, matrix or volume control on one side is copied to the other, with handlers
 * detached or guard flags raised so the copy does not echo back. Feature lists are built per side
 * from the selected product item, filtered by product family and UI target audience, then split
 * into shared binaural entries and side-only entries. Dispose detaches the side and manager
 * handlers and disposes both side view models.
 */
using InspireStringEnums;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Properties;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
	public class DetailViewModel : PropertyChangedViewModel, IDisposable
	{
		/// <summary>
		/// Raw CROS side as last assigned; the public getter only exposes it while the selected
		/// instruments support CROS, so a stored Left or Right reappears if support returns.
		/// </summary>
		private Side _crosTransmitterSide;
		/// <summary>
		/// Raised while a manager product-change handler copies products between sides;
		/// UpdateSidesAreLinked returns early while it is true, so the link state is not recomputed
		/// from a half-copied pair.
		/// </summary>
		private bool _sidesAreChanging = false;
		/// <summary>
		/// True only inside the add-device commands; SetSelectedProductLeft and
		/// SetSelectedProductRight check it so they do not clear the opposite side while the pair
		/// is briefly incompatible during the copy.
		/// </summary>
		private bool _addDeviceInProgress = false;
		/// <summary>
		/// Raw preview flag; IsReceiverTypeComboPreviewed reports it only while the sides are
		/// linked.
		/// </summary>
		private bool _isReceiverTypeComboPreviewed = false;
		/// <summary>
		/// Raw preview flag; IsMatrixComboPreviewed reports it only while the sides are linked.
		/// </summary>
		private bool _isMatrixComboPreviewed = false;
		/// <summary>
		/// When true, SidesAreLinked reads false whatever _sidesAreLinked holds; being internal,
		/// other classes in the assembly can set it.
		/// </summary>
		internal bool PreventSideLinking = false;
		/// <summary>
		/// When set and both sides are current, CheckForSideCompatibility resolves an incompatible
		/// pair by selecting the last matrix on each side instead of clearing a side; it is set by
		/// OnProductChangeDueToMatrixChangeOccurred and around the constructor's compatibility
		/// check, and cleared by ResetProductOptionFlags.
		/// </summary>
		private bool _productChangeDueToMatrixChangeOccurred = false;
		/// <summary>
		/// Re-entrancy guard for SetSelectedProductLeft and SetSelectedProductRight: a nested call
		/// made while one of them runs returns at once without choosing a product.
		/// </summary>
		private bool _userInteractionBeingProcessed = false;
		/// <summary>
		/// Static, so it is shared by every instance; the constructor consumes a non-null value
		/// once and resets it to null so a later instance does not apply it again.
		/// </summary>
		public static Side? PreviousCrosTransmitterSide { get; set; }
		/// <summary>
		/// Starts linked; UpdateSidesAreLinked recomputes it from the current side, product items
		/// and styles.
		/// </summary>
		private bool _sidesAreLinked = true;
		/// <summary>
		/// Loaded from an application setting at the end of the constructor.
		/// </summary>
		private bool _showAutomationElements = false;
		private bool _showProductFamilyToolTip = false;

		/// <summary>
		/// Initialisation order matters: groups are resolved before the side view models exist, the
		/// CROS side is set only after both side view models exist because its setter reads them,
		/// and events are attached last so the setup assignments do not run the change handlers.
		/// </summary>
		public DetailViewModel(SelectionModel model)
		{
			ProductSelectionManager = model.SelectionManager;
			Model = model;
			// Starts in binaural mode; UpdateSidesAreLinked requires Side.Both for the sides to
			// count as linked.
			Model.CurrentSide = Side.Both;
			LeftProductSelectionSide = (ProductSelectionSide)ProductSelectionManager.GetSide(Side.Left);
			RightProductSelectionSide = (ProductSelectionSide)ProductSelectionManager.GetSide(Side.Right);

			
			
			//Set correct group info for left and right
			var rightGroupItemAndProductGroupPair = GetProductInfo(ProductGroups, RightProductSelectionSide);
			// GetProductInfo returns null when no product item matches the side's chosen ID, in
			// which case the manager's current right group and item are left unchanged.
			if (rightGroupItemAndProductGroupPair != null)
			{
				ProductSelectionManager.SelectedProductGroupRight = rightGroupItemAndProductGroupPair.Item1;
				ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight = rightGroupItemAndProductGroupPair.Item2;
			}

			// Same lookup for the left side, applied to the manager's left group and the group's
			// left item.
			var leftGroupItemAndProductGroupPair = GetProductInfo(ProductGroups, LeftProductSelectionSide);
			if (leftGroupItemAndProductGroupPair != null)
			{
				ProductSelectionManager.SelectedProductGroupLeft = leftGroupItemAndProductGroupPair.Item1;
				ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft = leftGroupItemAndProductGroupPair.Item2;
			}

			// Each command wraps one private Execute method of this class.
			StartOverCommand = new DelegateCommand(ExecuteStartOver);
			SimulateCommand = new DelegateCommand(ExecuteSimulate);
			RemoveRightDeviceCommand = new DelegateCommand(ExecuteRemoveRightDeviceCommand);			
			RemoveLeftDeviceCommand = new DelegateCommand(ExecuteRemoveLeftDeviceCommand);
			AddRightDeviceCommand = new DelegateCommand(ExecuteAddRightDeviceCommand);
			AddLeftDeviceCommand = new DelegateCommand(ExecuteAddLeftDeviceCommand);
			// Both side view models receive this instance and the manager's side object for their
			// side.
			LeftViewModel = new ProductSelectionSideViewModel(this, (ProductSelectionSide)ProductSelectionManager.GetSide(Side.Left), Side.Left);
			RightViewModel = new ProductSelectionSideViewModel(this, (ProductSelectionSide)ProductSelectionManager.GetSide(Side.Right), Side.Right);
             

            //CrosTransmitter - needs to be done last after LeftViewModel and RightViewModel instantiate
            if (PreviousCrosTransmitterSide != null)
			{
				// A CROS side carried over from a previous instance wins; the setter aligns the
				// receiver and matrix with the other side and flags the product items.
				CrosTransmitterSide = (Side)PreviousCrosTransmitterSide;
				PreviousCrosTransmitterSide = null;
			}
            		else if (ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft.IsCrosDevice
                     || ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemRight.IsCrosDevice)
            		{
				// With no carried-over side, the left group's item flags decide: if either is
				// marked as a CROS device, Left becomes the transmitter side.
				CrosTransmitterSide = Side.Left;
            		}
			else
			{
				// Writes the model directly rather than through CrosTransmitterSide, so no
				// receiver or matrix alignment, flagging or change notification happens.
				Model.CrosTransmitterSide = Side.None;
			}


            //Check for compat as last thing so store will be populated with correct data
            try
			{
				//Turn this on so that if there are no avail styles for left or right that we correct and don't throw issues later when
				//add deivce to auto-selected
				_productChangeDueToMatrixChangeOccurred = true;
				// With the flag raised and Side.Both current, an incompatible pair is resolved by
				// moving both sides to their last matrix; the finally clears the flag even if the
				// check throws.
				CheckForSideCompatibility();
			}
			finally
			{
				_productChangeDueToMatrixChangeOccurred = false;
			}

			// Subscriptions start only now, so none of the assignments above reach these handlers.
			Model.SideChanged += Model_SideChanged;
			ProductSelectionManager.SelectedProductRightChanged += ProductSelectionManager_SelectedProductRightChanged;
			ProductSelectionManager.SelectedProductLeftChanged += ProductSelectionManager_SelectedProductLeftChanged;

			LeftViewModel.SelectedStyleChanged += _SelectedStyleLeftChanged;
			RightViewModel.SelectedStyleChanged += _SelectedStyleRightChanged;
			LeftViewModel.SelectedRicReceiverChanged += _SelectedRicReceiverLeftChanged;
			RightViewModel.SelectedRicReceiverChanged += _SelectedRicReceiverRightChanged;
			LeftViewModel.SelectedMatrixChanged += _SelectedMatrixLeftChanged;
			RightViewModel.SelectedMatrixChanged += _SelectedMatrixRightChanged;
			LeftViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlLeftChanged;
			RightViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlRightChanged;
			// The same handler serves both audiograms because it only re-raises notifications that
			// depend on either side.
			LeftViewModel.AudiogramViewModel.AudiogramUpdated += AudiogramViewModel_AudiogramUpdated;
			RightViewModel.AudiogramViewModel.AudiogramUpdated += AudiogramViewModel_AudiogramUpdated;

			// Computes the first link state once both view models and the CROS side are in place.
			UpdateSidesAreLinked();

			// A missing setting yields null, which is treated as false.
			ShowAutomationElements = SDKAppSettings.GetAppSettingBool("EnableWhiteboxAutomationElements") ?? false;
            ShowProductFamilyToolTip = SDKAppSettings.GetAppSettingBool("ShowProductFamilyToolTipForSimulate") ?? false;
        }


		/// <summary>
		/// Walks the groups in order and returns the first pair of group and product item whose
		/// absolute ID equals the side's chosen product item ID, looking at direct items and one
		/// level into the sub items of header entries; returns null when nothing matches. Example:
		/// a chosen ID of 42 matches an item with ID 42 or -42.
		/// </summary>
		private Tuple<ProductGroup, ProductItem> GetProductInfo(Zenrovio.Hia.Fitting.ProductSelection.ProductGroups ProductGroups, ProductSelectionSide productSelectionSide)
		{
			//leftGroup and left Product Item to get instrument family 
			foreach (var group in ProductGroups)
			{
				//Need to check each product in group
				foreach (var ProductItem in group.ProductItems)
				{
					// Items that are neither ProductItem nor ProductHeader are skipped.
					var individualProductItem = ProductItem as ProductItem;
					// Math.Abs lets an item stored with a negative ID match the positive chosen
					// ID.
					if (individualProductItem != null && Math.Abs(individualProductItem.ID) == productSelectionSide.GetChosenProductItemID())
					{
						return new Tuple<ProductGroup, ProductItem>(group, individualProductItem);
					}

					else
					{
						//need to check sub items as well
						var headerProductItem = ProductItem as ProductHeader;
						if (headerProductItem != null)
						{
							// Only the direct sub items of a header are searched; deeper nesting
							// is not visited.
							foreach (var subProductItem in headerProductItem.SubItems)
							{
								var productSubItem = subProductItem as ProductItem;
								if (productSubItem != null && Math.Abs(productSubItem.ID) == productSelectionSide.GetChosenProductItemID())
								{
									return new Tuple<ProductGroup, ProductItem>(group, productSubItem);
								}
							}
						}
					}
				}
			}

			return null;
		}


		#region CROS/BI-CROS

		/// <summary>
		/// Single source of truth for the CROS transmitter side; the two checkbox properties, the
		/// CIC flags and the audiogram warning all derive from it.
		/// </summary>
		public Side CrosTransmitterSide
		{
			get
			{
				// Reports Side.None whenever the pair does not support CROS, without changing the
				// stored value.
				if (SelectedInstrumentsSupportCros)
				{
					return _crosTransmitterSide;
				}
				else
				{
					return Side.None;
				}
			}

			// Stores the side, pushes it to the model, aligns the transmitter side's receiver and
			// matrix with the other side, marks or clears the product-item CROS flags, then
			// notifies dependent properties and recomputes linking.
			set
			{
				_crosTransmitterSide = value;
				Model.CrosTransmitterSide = value;

				//On switching sides, we want to align the RIC receivers
				if (_crosTransmitterSide == Side.Left)
				{					
					if (LeftViewModel.RicReceiverOptions != null && LeftViewModel.RicReceiverOptions.Count > 0)
					{
						// Requires a left receiver whose text equals the right's selected
						// receiver; First throws when none matches.
						LeftViewModel.SelectedRicReceiver = LeftViewModel.RicReceiverOptions.Where(r => r.Text == RightViewModel.SelectedRicReceiver.Text).First();
					}
					if (LeftViewModel.LeftMatrices.Any())
					{
						// Selects the left matrix whose display text matches the right list's
						// selected item; First throws when there is no such entry.
						LeftViewModel.LeftMatrices.Where(m => m.Value.TextDisplay == RightViewModel.RightMatrices.SelectedItem.Value.TextDisplay).First().Value.Selected = true;
					}

					// For both Left and Right the flags are set on the left group's two items, the
					// same flags the constructor reads to infer a Left transmitter.
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft.IsCrosDevice = true;
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemRight.IsCrosDevice = true;
				}
				if (_crosTransmitterSide == Side.Right)
				{
					if (RightViewModel.RicReceiverOptions != null && RightViewModel.RicReceiverOptions.Count > 0)
					{
						RightViewModel.SelectedRicReceiver = RightViewModel.RicReceiverOptions.Where(r => r.Text == LeftViewModel.SelectedRicReceiver.Text).First();
					}
					if (RightViewModel.RightMatrices.Any())
					{
						// Mirror of the left branch: the right matrix is chosen by the left list's
						// selected display text.
						RightViewModel.RightMatrices.Where(m => m.Value.TextDisplay == LeftViewModel.LeftMatrices.SelectedItem.Value.TextDisplay).First().Value.Selected = true;
					}

					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft.IsCrosDevice = true;
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemRight.IsCrosDevice = true;
				}
				// None clears the flags on the same two items.
				if (_crosTransmitterSide == Side.None)
				{
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft.IsCrosDevice = false;
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemRight.IsCrosDevice = false;
				}


				// Notifications come before UpdateSidesAreLinked so views read the new CIC state;
				// SidesAreLinked is raised again after the recompute.
				RaisePropertyChanged(() => CrosTransmitterSide);
				RaisePropertyChanged(() => LeftSideIsCrosCIC);
				RaisePropertyChanged(() => RightSideIsCrosCIC);
				RaisePropertyChanged(() => EitherSideIsCrosCIC);
				UpdateSidesAreLinked();
				RaisePropertyChanged(() => SidesAreLinked);
			}
		}


		/// <summary>
		/// Checkbox view of CrosTransmitterSide; it reads false whenever CROS is unsupported
		/// because the getter then returns Side.None.
		/// </summary>
		public bool CrosTransmitterRightSideChecked
		{
			get { return CrosTransmitterSide == Side.Right; }
			set
			{
				// The equality test ends the mutual calls between the two checkbox setters:
				// unchecking the opposite side returns at once if it is already unchecked.
				if (value == CrosTransmitterRightSideChecked)
					return;

				if (value)
				{					
					// Unchecks Left first, which may set the side to None and run its own state
					// change, before Right is assigned.
					CrosTransmitterLeftSideChecked = false;					
					CrosTransmitterSide = Side.Right;				   
				}
				else
				{
					CrosTransmitterSide = Side.None;
				}
				
				RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
				RaisePropertyChanged(() => ShowAudiogramWarning);
				// Lets each side re-run its state rules after the CROS choice changes.
				StateChangeForCros();
			}
		}


		/// <summary>
		/// Mirror of CrosTransmitterRightSideChecked for the left checkbox.
		/// </summary>
		public bool CrosTransmitterLeftSideChecked
		{
			get { return CrosTransmitterSide == Side.Left; }
			set
			{
				if (value == CrosTransmitterLeftSideChecked)
					return;

				if (value)
				{					
					// Unchecks Right first; its setter returns early if Right was not checked.
					CrosTransmitterRightSideChecked = false;					
					CrosTransmitterSide = Side.Left;				
				}
				else
				{
					CrosTransmitterSide = Side.None;
				}

				RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
				RaisePropertyChanged(() => ShowAudiogramWarning);
				StateChangeForCros();
			}
		}

		/// <summary>
		/// Calls DoneChangingState on each side that exists and reports OkayToChangeState; a null
		/// side or one that refuses is skipped.
		/// </summary>
		private void StateChangeForCros()
		{
			//Allow state change so Cros Bundle rules are checked
			if (LeftProductSelectionSide != null && LeftProductSelectionSide.OkayToChangeState())
			{
				LeftProductSelectionSide.DoneChangingState();
			}

			if (RightProductSelectionSide != null && RightProductSelectionSide.OkayToChangeState())
			{
				RightProductSelectionSide.DoneChangingState();
			}
		}


		/// <summary>
		/// True when either side is both in a CROS pairing and has the CIC style.
		/// </summary>
		public bool EitherSideIsCrosCIC
		{			
			get
			{
				return LeftSideIsCrosCIC || RightSideIsCrosCIC;
			}
		}

		/// <summary>
		/// True only while a CROS transmitter side is active and the left selected style's key is
		/// "CIC"; a null style gives false.
		/// </summary>
		public bool LeftSideIsCrosCIC
		{
			get
			{
				//Check for Side.Left or Side.Right as Model.CrosTransmitterSide is not yet set before Binaural selected
				if (CrosTransmitterSide == Side.Right || CrosTransmitterSide == Side.Left)
				{
					if (LeftViewModel.SelectedStyle != null)
					{
						return LeftViewModel.SelectedStyle.Key == "CIC";
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Mirror of LeftSideIsCrosCIC for the right style.
		/// </summary>
		public bool RightSideIsCrosCIC
		{
			get
			{
				//Check for Side.Left or Side.Right as Model.CrosTransmitterSide is not yet set before Binaural selected
				if (CrosTransmitterSide == Side.Right || CrosTransmitterSide == Side.Left)
				{
					if (RightViewModel.SelectedStyle != null)
					{
						return RightViewModel.SelectedStyle.Key == "CIC";
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Returns false at the first failed test, in this order: the SimulateCros UI feature, an
		/// instrument on each side, the binaural compatibility check with both devices passed as
		/// hearing aid only, a failure reason of None, and equal product tiers. Example: a
		/// compatible pair with different tiers gives false.
		/// </summary>
		public bool SelectedInstrumentsSupportCros
		{
			get
			{
				//UIConfig

				if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.SimulateCros))
					return false;

				// Initialised because the check below only writes it through its out parameter.
				CompatibilityFailureReason reason = CompatibilityFailureReason.None;

				// Both sides need a selected instrument before their configurations are compared.
				if (!RightProductSelectionSide.HasSelectedInstrument || !LeftProductSelectionSide.HasSelectedInstrument)
				{
					return false;
				}

				bool Supports = CommonFittingDataFunctions.CheckBinauralFittingCompatibility(RightProductSelectionSide.SelectedInstrumentConfig, LeftProductSelectionSide.SelectedInstrumentConfig, out reason, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, true);
				//If this check fails it means the tiers are not the same... both sides require product tiers to match
				bool left_right_have_same_tier = RightProductSelectionSide.SelectedInstrumentConfig.ProductFamily.Tier() == LeftProductSelectionSide.SelectedInstrumentConfig.ProductFamily.Tier();
				// Both the returned flag and the out reason must report success.
				return ((Supports && reason == CompatibilityFailureReason.None) && left_right_have_same_tier);
			}
		}
		#endregion

		#region RIGHT SIDE ONLY and LEFT SIDE ONLY and BINAURAL labels
	
		/// <summary>
		/// Localised format string filled with the left side's product name; read again each time
		/// the property is raised.
		/// </summary>
		public string LeftSideOnlyText
		{
			get
			{
				return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SDK_LEFTSIDEONLYFORMAT), LeftProductSelectionSide.SelectedInstrumentProductName);
			}
		}

		public string RightSideOnlyText
		{
			get
			{
				// Same pattern with the right side's product name.
				return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SDK_RIGHTSIDEONLYFORMAT), RightProductSelectionSide.SelectedInstrumentProductName);
			}
		}

		public string BothSidesText
		{
			get
			{
				// The right product name is the first format argument and the left name the
				// second.
				return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SDK_BOTHSIDESBINAURALFORMAT), RightProductSelectionSide.SelectedInstrumentProductName, LeftProductSelectionSide.SelectedInstrumentProductName);
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// A change of current side can link or unlink the sides, so the link state is recomputed.
		/// </summary>
		private void Model_SideChanged(object sender, EventArgs e)
		{
			UpdateSidesAreLinked();
		}

		/// <summary>
		/// When linked, copies the left style to the right by display text; FirstOrDefault sets the
		/// right style to null if no right style has that text. Then CROS support, compatibility
		/// and linking are re-evaluated before the notifications, so bound views read the settled
		/// state.
		/// </summary>
		private void _SelectedStyleLeftChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked && LeftViewModel.SelectedStyle != null)
			{
				RightViewModel.SelectedStyle = RightViewModel.Styles.FirstOrDefault(s => s.Text == LeftViewModel.SelectedStyle.Text);
			}

			// Runs before the compatibility check so a CROS side the new style no longer supports
			// is cleared first.
			ResetCrosStateIfCrosNotSupported();
			CheckForSideCompatibility();
			UpdateSidesAreLinked();

			RaisePropertyChanged(() => Options);
			RaisePropertyChanged(() => LeftSideOnlyText);
			RaisePropertyChanged(() => RightSideOnlyText);
			RaisePropertyChanged(() => BothSidesText);
			RaisePropertyChanged(() => SelectedInstrumentsSupportCros);
			RaisePropertyChanged(() => LeftSideIsCrosCIC);
			RaisePropertyChanged(() => RightSideIsCrosCIC);
			RaisePropertyChanged(() => EitherSideIsCrosCIC);
			RaisePropertyChanged(() => LeftProductFamilyName);
			RaisePropertyChanged(() => RightProductFamilyName);
			RefreshFeatures();
		}

		/// <summary>
		/// Mirror of _SelectedStyleLeftChanged, copying the right style to the left.
		/// </summary>
		private void _SelectedStyleRightChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked && RightViewModel.SelectedStyle != null)
			{
				LeftViewModel.SelectedStyle = LeftViewModel.Styles.FirstOrDefault(s => s.Text == RightViewModel.SelectedStyle.Text);
			}

			ResetCrosStateIfCrosNotSupported();
			CheckForSideCompatibility();
			UpdateSidesAreLinked();

			RaisePropertyChanged(() => Options);
			RaisePropertyChanged(() => LeftSideOnlyText);
			RaisePropertyChanged(() => RightSideOnlyText);
			RaisePropertyChanged(() => BothSidesText);
			RaisePropertyChanged(() => SelectedInstrumentsSupportCros);
			RaisePropertyChanged(() => LeftSideIsCrosCIC);
			RaisePropertyChanged(() => RightSideIsCrosCIC);
			RaisePropertyChanged(() => EitherSideIsCrosCIC);
			RaisePropertyChanged(() => LeftProductFamilyName);
			RaisePropertyChanged(() => RightProductFamilyName);
			RefreshFeatures();
		}

		/// <summary>
		/// Copies the right receiver to the left only while linked and while the right side is not
		/// on its default receiver; the left handler is detached during the assignment so the copy
		/// does not trigger a copy back, and the left view model's SidesAreChanging flag is raised
		/// and always cleared in the finally.
		/// </summary>
		private void _SelectedRicReceiverRightChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked && !RightProductSelectionSide.IsDefaultReceiverSelected)
			{
				LeftViewModel.SidesAreChanging = true;
				try
				{
					LeftViewModel.SelectedRicReceiverChanged -= _SelectedRicReceiverLeftChanged;
					// Matches by receiver text; FirstOrDefault gives null when the left side has
					// no receiver with that text.
					LeftViewModel.SelectedRicReceiver = LeftViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == RightViewModel.SelectedRicReceiver.Text);
					LeftViewModel.SelectedRicReceiverChanged += _SelectedRicReceiverLeftChanged;
				}
				finally
				{
					LeftViewModel.SidesAreChanging = false;
				}
			}
		}

		/// <summary>
		/// Mirror of _SelectedRicReceiverRightChanged, copying the left receiver to the right.
		/// </summary>
		private void _SelectedRicReceiverLeftChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked && !LeftProductSelectionSide.IsDefaultReceiverSelected)
			{
				RightViewModel.SidesAreChanging = true;
				try
				{
					RightViewModel.SelectedRicReceiverChanged -= _SelectedRicReceiverRightChanged;
					RightViewModel.SelectedRicReceiver = RightViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == LeftViewModel.SelectedRicReceiver.Text);
					RightViewModel.SelectedRicReceiverChanged += _SelectedRicReceiverRightChanged;
				}
				finally
				{
					RightViewModel.SidesAreChanging = false;
				}
			}
		}

		/// <summary>
		/// Detaches its own handler for the whole run, and the left one around the copy, so neither
		/// side's change event re-enters while the selection is copied by key.
		/// </summary>
		private void _SelectedVolumeControlRightChanged(object sender, EventArgs e)
		{
			RightViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlRightChanged;
			if (SidesAreLinked)
			{
				LeftViewModel.SidesAreChanging = true;
				try
				{
					LeftViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlLeftChanged;
					// The left volume control is matched by key; FirstOrDefault gives null when no
					// key matches.
					LeftViewModel.SelectedVolumeControl = LeftViewModel.VolumeControls.FirstOrDefault(vc => vc.Key == RightViewModel.SelectedVolumeControl.Key);
					LeftViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlLeftChanged;
				}
				finally
				{
					LeftViewModel.SidesAreChanging = false;
				}
			}
			// Reattached after the copy so later user changes on the right are handled again.
			RightViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlRightChanged;
		}

		/// <summary>
		/// Mirror of _SelectedVolumeControlRightChanged, copying the left volume control to the
		/// right.
		/// </summary>
		private void _SelectedVolumeControlLeftChanged(object sender, EventArgs e)
		{
			LeftViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlLeftChanged;
			if (SidesAreLinked)
			{
				RightViewModel.SidesAreChanging = true;
				try
				{
					RightViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlRightChanged;
					RightViewModel.SelectedVolumeControl = RightViewModel.VolumeControls.FirstOrDefault(vc => vc.Key == LeftViewModel.SelectedVolumeControl.Key);
					RightViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlRightChanged;
				}
				finally
				{
					RightViewModel.SidesAreChanging = false;
				}
			}
			LeftViewModel.SelectedVolumeControlChanged += _SelectedVolumeControlLeftChanged;
		}

		/// <summary>
		/// When linked, reads the display text of the right matrix marked Selected and selects the
		/// left entry whose key equals that text; First throws if no right matrix is marked
		/// Selected.
		/// </summary>
		private void _SelectedMatrixRightChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked)
			{
				LeftViewModel.SidesAreChanging = true;
				try
				{
					LeftViewModel.SelectedMatrixChanged -= _SelectedMatrixLeftChanged;
					var rightMatrixName = RightViewModel.RightMatrices.First(m => m.Value.Selected).Value.TextDisplay;
					var matrix = LeftViewModel.LeftMatrices.FirstOrDefault(m => m.Key == rightMatrixName);
					// Selection only changes when the entry found has a Value, so a matrix name
					// missing on the left leaves the left selection as it was.
					if (matrix.Value != null)
						matrix.Value.Selected = true;
					LeftViewModel.SelectedMatrixChanged += _SelectedMatrixLeftChanged;
				}
				finally
				{
					LeftViewModel.SidesAreChanging = false;
				}
			}

			// Reads the backing field, so PreventSideLinking does not affect this test.
			if (!_sidesAreLinked)
			{
				// When unlinked, the binaural check is queued on the current thread's dispatcher
				// at DataBind priority instead of run now, so it sees the state after the current
				// handler returns; a failure clears the left side.
				Action SidesChanged = () => { CheckBinauralRules(Side.Right); return; };
				Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, SidesChanged);
			}
		}

		/// <summary>
		/// Mirror of _SelectedMatrixRightChanged; a queued failure here clears the right side.
		/// </summary>
		private void _SelectedMatrixLeftChanged(object sender, EventArgs e)
		{
			if (SidesAreLinked)
			{
				RightViewModel.SidesAreChanging = true;
				try
				{
					RightViewModel.SelectedMatrixChanged -= _SelectedMatrixRightChanged;
					var leftMatrixName = LeftViewModel.LeftMatrices.First(m => m.Value.Selected).Value.TextDisplay;
					var matrix = RightViewModel.RightMatrices.FirstOrDefault(m => m.Key == leftMatrixName);
					if (matrix.Value != null)
						matrix.Value.Selected = true;
					RightViewModel.SelectedMatrixChanged += _SelectedMatrixRightChanged;
				}
				finally
				{
					RightViewModel.SidesAreChanging = false;
				}
			}

			if (!_sidesAreLinked)
			{
				Action SidesChanged = () => { CheckBinauralRules(Side.Left); return; };
				Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind, SidesChanged);
			}
		}

		/// <summary>
		/// The _sidesAreChanging flag suppresses UpdateSidesAreLinked inside the SetSelectedProduct
		/// calls; when linked, the right group and item are copied to the left and applied to the
		/// left first, then the right item is applied.
		/// </summary>
		void ProductSelectionManager_SelectedProductRightChanged(object sender, EventArgs e)
		{
			_sidesAreChanging = true;
			try
			{
				// if Sides are Linked, then force left product to be same as right
				if (SidesAreLinked)
				{
					// The left group becomes the same group object as the right, and its left item
					// is set to the right item.
					ProductSelectionManager.SelectedProductGroupLeft = ProductSelectionManager.SelectedProductGroupRight;
					ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft = ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight;
					SetSelectedProductLeft(ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft);
				}
				SetSelectedProductRight(ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight);

				// Cleared here as well as in the finally so that UpdateSidesAreLinked below
				// actually recomputes.
				_sidesAreChanging = false;

				RefreshFeatures();
				UpdateSidesAreLinked();
				// Runs after relinking so CROS is dropped if the new pair does not support it.
				ResetCrosStateIfCrosNotSupported();
			}
			finally
			{
				_sidesAreChanging = false;
			}
		}

		/// <summary>
		/// Mirror of the right handler, except that when linked the left item is handed straight to
		/// SetSelectedProductRight and the group's right item is not assigned.
		/// </summary>
		void ProductSelectionManager_SelectedProductLeftChanged(object sender, EventArgs e)
		{
			_sidesAreChanging = true;
			try
			{
				// if Sides are Linked, then force right product to be same as left
				if (SidesAreLinked)
				{
					ProductSelectionManager.SelectedProductGroupRight = ProductSelectionManager.SelectedProductGroupLeft;
					SetSelectedProductRight(ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft);
				}
				SetSelectedProductLeft(ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft);

                // Cleared before the refresh so UpdateSidesAreLinked below is not skipped.
                _sidesAreChanging = false;

				RefreshFeatures();
				UpdateSidesAreLinked();
				ResetCrosStateIfCrosNotSupported();
			}
			finally
			{
				_sidesAreChanging = false;
			}

		}

		/// <summary>
		/// An audiogram edit only changes derived values, so this handler raises notifications and
		/// changes no state.
		/// </summary>
		private void AudiogramViewModel_AudiogramUpdated(object sender, EventArgs e)
		{
			RaisePropertyChanged(() => ShowAudiogramWarning);
			RaisePropertyChanged(() => SelectedInstrumentsSupportCros);
			RaisePropertyChanged(() => BinauralFeatures);
			RaisePropertyChanged(() => LeftFeatures);
			RaisePropertyChanged(() => RightFeatures);
			RaisePropertyChanged(() => HasFeatures);
			RaisePropertyChanged(() => SideFeaturesAreDifferent);			
		}

		#endregion

		#region Commands

		public ICommand RemoveRightDeviceCommand { get; private set; }
		public ICommand RemoveLeftDeviceCommand { get; private set; }
		public ICommand AddRightDeviceCommand { get; private set; }
		public ICommand AddLeftDeviceCommand { get; private set; }

		/// <summary>
		/// Clearing the right device drops an active CROS pairing first, but only when the left
		/// side allows a state change; the left side then finishes its state change so its rules
		/// see no transmitter.
		/// </summary>
		private void ExecuteRemoveRightDeviceCommand(object parameter)
		{
			//When removing the right device, the cros transmitter side is set back to None
			if (CrosTransmitterSide != Side.None && LeftProductSelectionSide.OkayToChangeState())
			{
				CrosTransmitterSide = Side.None;
				RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
				RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
				LeftProductSelectionSide.DoneChangingState();
			}

			// The side view model's own command does the clearing; everything after only refreshes
			// derived properties.
			RightViewModel.ClearSelectionCommand.Execute(null);
			RefreshFeatures();
			UpdateSidesAreLinked();
			RaisePropertyChanged(() => Options);
			RaisePropertyChanged(() => LeftSideOnlyText);
			RaisePropertyChanged(() => RightSideOnlyText);
			RaisePropertyChanged(() => BothSidesText);
			RaisePropertyChanged(() => SidesAreLinked);
			RaisePropertyChanged(() => CanSimulate);			
		}

		/// <summary>
		/// Mirror of ExecuteRemoveRightDeviceCommand for the left device, gated by the right side's
		/// permission.
		/// </summary>
		private void ExecuteRemoveLeftDeviceCommand(object parameter)
		{
			//When removing the left device, the cros transmitter side is set back to None
			if (CrosTransmitterSide != Side.None && RightProductSelectionSide.OkayToChangeState())
			{
				CrosTransmitterSide = Side.None;
				RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
				RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
				RightProductSelectionSide.DoneChangingState();
			}

			LeftViewModel.ClearSelectionCommand.Execute(null);
			RefreshFeatures();
			UpdateSidesAreLinked();
			RaisePropertyChanged(() => Options);
			RaisePropertyChanged(() => LeftSideOnlyText);
			RaisePropertyChanged(() => RightSideOnlyText);
			RaisePropertyChanged(() => BothSidesText);
			RaisePropertyChanged(() => SidesAreLinked);
			RaisePropertyChanged(() => CanSimulate);			
		}

		/// <summary>
		/// Adds a right device as a copy of the left one. With no device on either side it behaves
		/// as a right product change and returns; otherwise it snapshots the left settings, copies
		/// the left product to both sides, and restores the snapshot on both.
		/// </summary>
		private void ExecuteAddRightDeviceCommand(object parameter) 
		{
			//Clicking on Add Device (with other device missing) just changes sides
			if (!LeftViewModel.HasDevice && !RightViewModel.HasDevice)
			{
				ProductSelectionManager_SelectedProductRightChanged(this, null);
				return;
			}

			try
			{
				_addDeviceInProgress = true;
				// Manager events are detached so the group and item assignments below do not run
				// the product-change handlers, and _addDeviceInProgress keeps SetSelectedProduct
				// from clearing a side on a transient incompatibility.
				ProductSelectionManager.SelectedProductRightChanged -= ProductSelectionManager_SelectedProductRightChanged;
				ProductSelectionManager.SelectedProductLeftChanged -= ProductSelectionManager_SelectedProductLeftChanged;

				//Hold on to the existing device style, ric receiver, matrix, volume control & circuit settings
				string styleText = this.LeftViewModel.SelectedStyle.Text;
				// An empty text later means no receiver is restored.
				string ricReceiverText = LeftViewModel.SelectedRicReceiver == null ? string.Empty : LeftViewModel.SelectedRicReceiver.Text;
				// Display text of the left matrix marked Selected.
				string matrixText = LeftViewModel.LeftMatrices.FirstOrDefault(m => m.Value.Selected).Value.TextDisplay;

				// An empty key later means no volume control is restored.
				var selectedVolumeControl = LeftViewModel.VolumeControls.FirstOrDefault(vc => vc.Selected);
				string volumeControlKey = string.Empty;
				if (selectedVolumeControl != null)
				{
					volumeControlKey = selectedVolumeControl.Key;
				}

				Dictionary<string, bool> optionsSettings = new Dictionary<string, bool>();
				foreach (var option in LeftViewModel.CircuitOptions)
				{
					// Dictionary.Add throws on a repeated key, so circuit option keys must be
					// unique within a side.
					optionsSettings.Add(option.Key, option.Selected);
				}

				//Add the second device. Do the first five items one way for left then switch the group to right and do it again.
				//This insures that shared left/right features and HASAudicon is preseved.
				ProductSelectionManager.SelectedProductGroupRight = ProductSelectionManager.SelectedProductGroupLeft;
				ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight = ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft;
				SetSelectedProductLeft(ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft);
				SetSelectedProductRight(ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight);

				// Restoring happens after both products are chosen, because choosing a product
				// deselects style and volume control; each side looks up its own entry by the
				// saved text or key.
				LeftViewModel.SelectedStyle = LeftViewModel.Styles.FirstOrDefault(s => s.Text == styleText);
				RightViewModel.SelectedStyle = RightViewModel.Styles.FirstOrDefault(s => s.Text == styleText);

				// Receivers are restored only when the left side had one selected.
				if (!string.IsNullOrEmpty(ricReceiverText))
				{
					LeftViewModel.SelectedRicReceiver = LeftViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == ricReceiverText);
					RightViewModel.SelectedRicReceiver = RightViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == ricReceiverText);
				}

				UpdateCircuitOptions(LeftViewModel, optionsSettings);
				UpdateCircuitOptions(RightViewModel, optionsSettings);

				// A matrix is selected only on a side that offers one with the same display text.
				if (LeftViewModel.LeftMatrices.Any(m => m.Value.TextDisplay == matrixText))
				{
					LeftViewModel.LeftMatrices.First(m => m.Value.TextDisplay == matrixText).Value.Selected = true;
				}
				if (RightViewModel.RightMatrices.Any(m => m.Value.TextDisplay == matrixText))
				{
					RightViewModel.RightMatrices.First(m => m.Value.TextDisplay == matrixText).Value.Selected = true;
				}

				// Selected only when a key was saved and the side offers a volume control with
				// that key.
				if (!string.IsNullOrEmpty(volumeControlKey) && LeftViewModel.VolumeControls.Any(vc => vc.Key == volumeControlKey))
				{
					LeftViewModel.SelectedVolumeControl = LeftViewModel.VolumeControls.First(vc => vc.Key == volumeControlKey);
				}
				if (!string.IsNullOrEmpty(volumeControlKey) && RightViewModel.VolumeControls.Any(vc => vc.Key == volumeControlKey))
				{
					RightViewModel.SelectedVolumeControl = RightViewModel.VolumeControls.First(vc => vc.Key == volumeControlKey);
				}

				RefreshFeatures();
				RaisePropertyChanged(() => Options);
				RaisePropertyChanged(() => LeftSideOnlyText);
				RaisePropertyChanged(() => RightSideOnlyText);
				RaisePropertyChanged(() => BothSidesText);
				RaisePropertyChanged(() => SidesAreLinked);
				RaisePropertyChanged(() => CanSimulate);				
			}
			finally
			{
				// Always runs, so the flag is cleared and both manager handlers are reattached
				// even if a restore step throws.
				_addDeviceInProgress = false;
				ProductSelectionManager.SelectedProductRightChanged += ProductSelectionManager_SelectedProductRightChanged;
				ProductSelectionManager.SelectedProductLeftChanged += ProductSelectionManager_SelectedProductLeftChanged;
			}
		}

		/// <summary>
		/// Mirror of ExecuteAddRightDeviceCommand: the right side is the source, and the right
		/// product is applied before the left.
		/// </summary>
		private void ExecuteAddLeftDeviceCommand(object parameter)
		{
			//Clicking on Add Device (with other device missing) just changes sides
			if (!LeftViewModel.HasDevice && !RightViewModel.HasDevice)
			{
				ProductSelectionManager_SelectedProductLeftChanged(this, null);
				return;
			}

			try
			{
				_addDeviceInProgress = true;
				ProductSelectionManager.SelectedProductRightChanged -= ProductSelectionManager_SelectedProductRightChanged;
				ProductSelectionManager.SelectedProductLeftChanged -= ProductSelectionManager_SelectedProductLeftChanged;

				//Hold on to the existing device style, ric receiver, matrix, volume control & circuit settings
				string styleText = this.RightViewModel.SelectedStyle.Text;
				string ricReceiverText = RightViewModel.SelectedRicReceiver == null ? string.Empty : RightViewModel.SelectedRicReceiver.Text;
				// Display text of the right matrix marked Selected.
				string matrixText = RightViewModel.RightMatrices.FirstOrDefault(m => m.Value.Selected).Value.TextDisplay;

				var selectedVolumeControl = RightViewModel.VolumeControls.FirstOrDefault(vc => vc.Selected);
				string volumeControlKey = string.Empty;
				if (selectedVolumeControl != null)
				{
					volumeControlKey = selectedVolumeControl.Key;
				}

				Dictionary<string, bool> optionsSettings = new Dictionary<string, bool>();
				foreach (var option in RightViewModel.CircuitOptions)
				{
					optionsSettings.Add(option.Key, option.Selected);
				}

				//Add the second device. Do the first five items one way for right then switch the group to left and do it again.
				//This insures that shared left/right features and HASAudicon is preseved.
				ProductSelectionManager.SelectedProductGroupLeft = ProductSelectionManager.SelectedProductGroupRight;
				ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft = ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight;
				SetSelectedProductRight(ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight);
				SetSelectedProductLeft(ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft);

				RightViewModel.SelectedStyle = RightViewModel.Styles.FirstOrDefault(s => s.Text == styleText);
				LeftViewModel.SelectedStyle = LeftViewModel.Styles.FirstOrDefault(s => s.Text == styleText);

				if (!string.IsNullOrEmpty(ricReceiverText))
				{
					RightViewModel.SelectedRicReceiver = RightViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == ricReceiverText);
					LeftViewModel.SelectedRicReceiver = LeftViewModel.RicReceiverOptions.FirstOrDefault(r => r.Text == ricReceiverText);
				}

				UpdateCircuitOptions(RightViewModel, optionsSettings);
				UpdateCircuitOptions(LeftViewModel, optionsSettings);

				if (RightViewModel.RightMatrices.Any(m => m.Value.TextDisplay == matrixText))
				{
					RightViewModel.RightMatrices.First(m => m.Value.TextDisplay == matrixText).Value.Selected = true;
				}
				if (LeftViewModel.LeftMatrices.Any(m => m.Value.TextDisplay == matrixText))
				{
					LeftViewModel.LeftMatrices.First(m => m.Value.TextDisplay == matrixText).Value.Selected = true;
				}

				if (!string.IsNullOrEmpty(volumeControlKey) && RightViewModel.VolumeControls.Any(vc => vc.Key == volumeControlKey))
				{
					RightViewModel.SelectedVolumeControl = RightViewModel.VolumeControls.First(vc => vc.Key == volumeControlKey);
				}
				if (!string.IsNullOrEmpty(volumeControlKey) && LeftViewModel.VolumeControls.Any(vc => vc.Key == volumeControlKey))
				{
					LeftViewModel.SelectedVolumeControl = LeftViewModel.VolumeControls.First(vc => vc.Key == volumeControlKey);
				}

				RefreshFeatures();
				RaisePropertyChanged(() => Options);
				RaisePropertyChanged(() => LeftSideOnlyText);
				RaisePropertyChanged(() => RightSideOnlyText);
				RaisePropertyChanged(() => BothSidesText);
				RaisePropertyChanged(() => SidesAreLinked);
				RaisePropertyChanged(() => CanSimulate);				
			}
			finally
			{
				// Always clears the flag and reattaches both manager handlers.
				_addDeviceInProgress = false;
				ProductSelectionManager.SelectedProductRightChanged += ProductSelectionManager_SelectedProductRightChanged;
				ProductSelectionManager.SelectedProductLeftChanged += ProductSelectionManager_SelectedProductLeftChanged;
			}
		}

		/// <summary>
		/// For each circuit option on the given side whose key was saved, copies the saved Selected
		/// value; options whose key is absent keep their current state.
		/// </summary>
		private void UpdateCircuitOptions(ProductSelectionSideViewModel sideViewModel, Dictionary<string, bool> optionsSettings)
		{
			foreach (var circuitOption in sideViewModel.CircuitOptions)
			{
				var sourceOption = optionsSettings.FirstOrDefault(o => o.Key == circuitOption.Key);
				if (optionsSettings.ContainsKey(circuitOption.Key))
				{
					circuitOption.Selected = optionsSettings[circuitOption.Key];
				}				
			}
		}

		/// <summary>
		/// Starts the simulation timer, shows a wait cursor and navigates to fitting with the
		/// default view type; a CancelException is logged at debug level and swallowed, other
		/// exceptions propagate, and the cursor is restored in every case.
		/// </summary>
		private void ExecuteSimulate (object parameter)
		{
			BenchmarkController.StartSimulationTimer();
			ApplicationCursorManager.SetCursor(CursorType.Wait);

			try
			{
				AppController.Instance.NavigateToFitting(default(FittingViewType));
			}
			catch (CancelException)
			{
				BasicLogManager.GetLogger(GetType()).Debug("Simulate Fitting button click canceled");
			}
			finally
			{
				ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
			}
		}
		/// <summary>
		/// Navigates back to the simulate products selection, then clears CROS and notifies both
		/// checkboxes.
		/// </summary>
		private void ExecuteStartOver(object parameter)
		{
			AppController.Instance.NavigateToSelection(SelectionViewType.SimulateProductsView);
			CrosTransmitterSide = Side.None;
			RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
			RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
		}

		#endregion

		#region public properties

		/// <summary>
		/// While true, CannotDoBinauralFitting returns false, so no side is cleared for
		/// incompatibility.
		/// </summary>
		public bool InitialNavigateInProgress { get; set; }
		public ProductSelectionSideViewModel LeftViewModel { get; private set; }
		public ProductSelectionSideViewModel RightViewModel { get; private set; }

		/// <summary>
		/// A side contributes a warning only when it has a device, is not the CROS transmitter and
		/// its audiogram is invalid. Example: right is the transmitter with an invalid audiogram
		/// and left has a valid one, so the result is false.
		/// </summary>
		public bool ShowAudiogramWarning
		{
			get
			{
				bool showRightWarning = false;
				bool showLeftWarning = false;

				if (RightViewModel.HasDevice)
				{
					showRightWarning = !CrosTransmitterRightSideChecked && RightViewModel.AudiogramViewModel.IsAudiogramInvalid(Side.Right);
				}

				if (LeftViewModel.HasDevice)
				{
					showLeftWarning = !CrosTransmitterLeftSideChecked && LeftViewModel.AudiogramViewModel.IsAudiogramInvalid(Side.Left);
				}

				return showRightWarning || showLeftWarning;
			}
		}

		/// <summary>
		/// The getter reports false while unlinked even if the stored flag is true; the setter
		/// stores the raw value and notifies.
		/// </summary>
		public bool IsReceiverTypeComboPreviewed
		{
			get { return SidesAreLinked && _isReceiverTypeComboPreviewed; }
			set
			{
				_isReceiverTypeComboPreviewed = value;
				this.RaisePropertyChanged(() => IsReceiverTypeComboPreviewed);
			}
		}

		public bool IsMatrixComboPreviewed
		{
			get { return SidesAreLinked && _isMatrixComboPreviewed; }
			set
			{
				_isMatrixComboPreviewed = value;
				this.RaisePropertyChanged(() => IsMatrixComboPreviewed);
			}
		}

		/// <summary>
		/// PreventSideLinking overrides the stored value; the setter raises a notification even
		/// when the value is unchanged.
		/// </summary>
		public bool SidesAreLinked
		{
			get { return !PreventSideLinking && _sidesAreLinked; }
			set
			{
				_sidesAreLinked = value;
				this.RaisePropertyChanged(() => SidesAreLinked);
			}
		}

		/// <summary>
		/// At least one side needs a device.
		/// </summary>
		public bool CanSimulate
		{
			get { return LeftViewModel.HasDevice || RightViewModel.HasDevice; }
		}

		public ProductSelectionManager ProductSelectionManager
		{
			get;
			private set;
		}

		public ProductSelectionSide LeftProductSelectionSide
		{
			get;
			private set;
		}

		public ProductSelectionSide RightProductSelectionSide
		{
			get;
			private set;
		}

		/// <summary>
		/// Passes through to the manager's groups.
		/// </summary>
		public ProductGroups ProductGroups
		{
			get { return ProductSelectionManager.ProductGroups; }
		}

		public DelegateCommand SimulateCommand
		{
			get;
			private set;
		}

		public DelegateCommand StartOverCommand
		{
			get;
			private set;
		}

		public SelectionModel Model
		{
			get;
			private set;
		}

		/// <summary>
		/// Builds a new list of combined circuit-option rows on each read. With devices on both
		/// sides, keys present on both become paired rows and the rest become side-only rows; with
		/// one device, all its options are side-only; with none, the list is empty. Order is
		/// paired, left-only, then right-only. Example: left {A, B} and right {B, C} give rows B
		/// paired, A left, C right.
		/// </summary>
		public List<CircuitOption> Options
		{
			get
			{
				List<CircuitOption> opts = new List<CircuitOption>();
				List<ISelectionInputWrapper> masterOpts = new List<ISelectionInputWrapper>();
				List<ISelectionInputWrapper> leftOpts = new List<ISelectionInputWrapper>();
				List<ISelectionInputWrapper> rightOpts = new List<ISelectionInputWrapper>();

				if (LeftViewModel.HasDevice && RightViewModel.HasDevice)
				{
					masterOpts = LeftViewModel.CircuitOptions.Where(L => RightViewModel.CircuitOptions.Any(R => L.Key == R.Key)).ToList();
					leftOpts = LeftViewModel.CircuitOptions.Where(L => !RightViewModel.CircuitOptions.Any(R => L.Key == R.Key)).ToList();
					rightOpts = RightViewModel.CircuitOptions.Where(R => !LeftViewModel.CircuitOptions.Any(L => L.Key == R.Key)).ToList();
				}
				else
				{
					if (LeftViewModel.HasDevice)
					{
						leftOpts = LeftViewModel.CircuitOptions.ToList();
					}
					if (RightViewModel.HasDevice)
					{
						rightOpts = RightViewModel.CircuitOptions.ToList();
					}
				}

				foreach (var opt in masterOpts)
				{
					// Each row gets a delegate that reads SidesAreLinked when called, not when the
					// row is built.
					opts.Add(new CircuitOption(opt, RightViewModel.CircuitOptions.FirstOrDefault(o => o.Key == opt.Key), Model, () => { return SidesAreLinked; }));
				}
				foreach (var opt in leftOpts)
				{
					opts.Add(new CircuitOption(opt, null, Model, () => { return SidesAreLinked; }));
				}
				foreach (var opt in rightOpts)
				{
					opts.Add(new CircuitOption(null, opt, Model, () => { return SidesAreLinked; }));
				}

				return opts;
			}

		}
		public bool SupportsProductSelectionTier
		{
			get
			{
				// Queried from the UI configuration on every read.
				return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ProductSelectionTier);
			}
		}

		public bool SupportsProductSelectionStyle
		{
			get
			{
				return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ProductSelectionStyle);
			}
		}

		public string LeftProductFamilyName
		{
			get
			{
				// The null-conditional guards only a missing side; the side's selected
				// configuration is read without a null check.
				return LeftProductSelectionSide?.SelectedInstrumentConfig.ProductFamily.ToString();
			}
		}

		public string RightProductFamilyName
		{
			get
			{
				return RightProductSelectionSide?.SelectedInstrumentConfig.ProductFamily.ToString();
			}
		}


		#endregion


		/// <summary>
		/// Linked means the current side is Both, the two groups' selected items compare equal with
		/// ==, and both styles are set with the same text; skipped entirely while a manager
		/// product-change handler is copying.
		/// </summary>
		private void UpdateSidesAreLinked()
		{
			if (_sidesAreChanging)
				return;

			SidesAreLinked = Model.CurrentSide == Side.Both &&
								ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft ==
								ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight &&
								LeftViewModel.SelectedStyle != null &&
								RightViewModel.SelectedStyle != null &&
								LeftViewModel.SelectedStyle.Text == RightViewModel.SelectedStyle.Text;
		}

		/// <summary>
		/// Raises the flag that the next incompatible CheckForSideCompatibility on Side.Both
		/// consumes.
		/// </summary>
		internal void OnProductChangeDueToMatrixChangeOccurred()
		{
			_productChangeDueToMatrixChangeOccurred = true;
		}

		private void ResetProductOptionFlags()
		{
			_productChangeDueToMatrixChangeOccurred = false;
		}

		/// <summary>
		/// Does nothing while the pair is compatible. When incompatible with the flag raised and
		/// Side.Both current, selects the last matrix on each side, clears the flag and checks
		/// again; otherwise clears the right side when Left is current, and the left side when
		/// Right or Both is current.
		/// </summary>
		public void CheckForSideCompatibility()
		{
			if (CannotDoBinauralFitting())
			{
				if (_productChangeDueToMatrixChangeOccurred && Model.CurrentSide == Side.Both)
				{
					// Assumes each side has at least one matrix, since Count - 1 indexes the last
					// entry.
					LeftViewModel.LeftMatrices.SelectedItem = LeftViewModel.LeftMatrices[LeftViewModel.LeftMatrices.Count - 1];
					RightViewModel.RightMatrices.SelectedItem = RightViewModel.RightMatrices[RightViewModel.RightMatrices.Count - 1];
					ResetProductOptionFlags();
					// The flag was cleared first, so this second pass cannot take the matrix
					// branch again and the recursion is one level deep; a pair still incompatible
					// then has a side cleared.
					CheckForSideCompatibility();
				}

				else

				{
					if (Model.CurrentSide == Side.Left)
					{
						RightProductSelectionSide.ClearSelection();
					}
					else
						LeftProductSelectionSide.ClearSelection();
				}
			}
		}

		/// <summary>
		/// True when the key equals the key of any style on either side; a null side view model is
		/// skipped.
		/// </summary>
		private bool IsStyleOption(string key)
		{
			if (LeftViewModel != null)
			{
				foreach (var opt in LeftViewModel.Styles)
				{
					if (key == opt.Key)
						return true;
				}
			}
			if (RightViewModel != null)
			{
				foreach (var opt in RightViewModel.Styles)
				{
					if (key == opt.Key)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Chooses a product on the left while keeping the style and volume control when possible:
		/// the checked style and volume control are captured first, falling back to the right
		/// side's when linked, then the product is chosen by item ID and the captured keys are
		/// reselected if the new product offers them.
		/// </summary>
		internal void SetSelectedProductLeft(ProductItem item)
		{
			if (_userInteractionBeingProcessed)
			{
				return;
			}

			_userInteractionBeingProcessed = true;

			try
			{
				//Grab style and vc FIRST before changing product (which will deselect style and vc)
				var selectedStyle = LeftProductSelectionSide.Styles.FirstOrDefault(s => s.Checked);
				if (selectedStyle == null && SidesAreLinked)
				{
					selectedStyle = RightProductSelectionSide.Styles.FirstOrDefault(s => s.Checked);
				}

				var selectedUserControl = LeftProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Checked);
				if (selectedUserControl == null && SidesAreLinked)
				{
					selectedUserControl = RightProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Checked);
				}

				// Requires a non-null item; only its ID is passed.
				LeftProductSelectionSide.ChooseProductItem(item.ID);

				// The captured style is looked up again by key among the new product's styles, and
				// then mapped to the view model's style entry with that key.
				var style = selectedStyle == null ? null : LeftProductSelectionSide.Styles.FirstOrDefault(s => s.Key == selectedStyle.Key);
				if (style != null)
				{
					LeftViewModel.SelectedStyle = LeftViewModel.Styles.FirstOrDefault(s => s.Key == style.Key);
				}

				var userControl = selectedUserControl == null ? null : LeftProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Key == selectedUserControl.Key);
				if (userControl != null)
				{
					// The view model's volume control is matched by Text rather than by key.
					LeftViewModel.SelectedVolumeControl = LeftViewModel.VolumeControls.FirstOrDefault(vc => vc.Text == userControl.Text);
				}

				// Only when unlinked and not inside an add-device command does an incompatible
				// pair clear the right side.
				if (CannotDoBinauralFitting() && !SidesAreLinked && !_addDeviceInProgress)
				{
					RightProductSelectionSide.ClearSelection();
				}

				UpdateSidesAreLinked();

				RaisePropertyChanged(() => CanSimulate);
				RaisePropertyChanged(() => Options);
				RaisePropertyChanged(() => LeftSideOnlyText);
				RaisePropertyChanged(() => RightSideOnlyText);
				RaisePropertyChanged(() => BothSidesText);
				RaisePropertyChanged(() => LeftSideIsCrosCIC);
				RaisePropertyChanged(() => RightSideIsCrosCIC);
				RaisePropertyChanged(() => EitherSideIsCrosCIC);
				// Only the left family name is notified here; SetSelectedProductRight notifies the
				// right one.
				RaisePropertyChanged(() => LeftProductFamilyName);
			}
			finally
			{
				_userInteractionBeingProcessed = false;
			}
		}


		/// <summary>
		/// Mirror of SetSelectedProductLeft for the right side, using the left side as the fallback
		/// source and clearing the left side on incompatibility.
		/// </summary>
		internal void SetSelectedProductRight(ProductItem item)
		{
			if (_userInteractionBeingProcessed)
			{
				return;
			}

			_userInteractionBeingProcessed = true;

			try
			{
				//Grab style and vc FIRST before changing product (which will deselect style and vc)
				var selectedStyle = RightProductSelectionSide.Styles.FirstOrDefault(s => s.Checked);
				if (selectedStyle == null && SidesAreLinked)
				{
					selectedStyle = LeftProductSelectionSide.Styles.FirstOrDefault(s => s.Checked);
				}

				var selectedUserControl = RightProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Checked);
				if (selectedUserControl == null && SidesAreLinked)
				{
					selectedUserControl = LeftProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Checked);
				}

				RightProductSelectionSide.ChooseProductItem(item.ID);

				var style = selectedStyle == null ? null : RightProductSelectionSide.Styles.FirstOrDefault(s => s.Key == selectedStyle.Key);
				if (style != null)
				{
					RightViewModel.SelectedStyle = RightViewModel.Styles.FirstOrDefault(s => s.Key == style.Key);
				}

				var userControl = selectedUserControl == null ? null : RightProductSelectionSide.VolumeControls.FirstOrDefault(vc => vc.Key == selectedUserControl.Key);
				if (userControl != null)
				{
					RightViewModel.SelectedVolumeControl = RightViewModel.VolumeControls.FirstOrDefault(vc => vc.Text == userControl.Text);
				}

				if (CannotDoBinauralFitting() && !SidesAreLinked && !_addDeviceInProgress)
				{
					LeftProductSelectionSide.ClearSelection();
				}

				UpdateSidesAreLinked();

				RaisePropertyChanged(() => CanSimulate);
				RaisePropertyChanged(() => Options);
				RaisePropertyChanged(() => LeftSideOnlyText);
				RaisePropertyChanged(() => RightSideOnlyText);
				RaisePropertyChanged(() => BothSidesText);
				RaisePropertyChanged(() => LeftSideIsCrosCIC);
				RaisePropertyChanged(() => RightSideIsCrosCIC);
				RaisePropertyChanged(() => EitherSideIsCrosCIC);
				RaisePropertyChanged(() => RightProductFamilyName);
			}
			finally
			{
				_userInteractionBeingProcessed = false;
			}
		}

		/// <summary>
		/// When the pair is incompatible, clears the side opposite the one that changed; Side.Both
		/// or Side.None clears nothing.
		/// </summary>
		private void CheckBinauralRules(Side sideChanged)
		{
			if (CannotDoBinauralFitting())
			{
				if (sideChanged == Side.Right)
				{
					LeftProductSelectionSide.ClearSelection();
				}
				else if (sideChanged == Side.Left)
				{
					RightProductSelectionSide.ClearSelection();
				}
			}
		}

		/// <summary>
		/// True only when both sides have a device and the compatibility check fails; the failure
		/// reason is discarded.
		/// </summary>
		private bool CannotDoBinauralFitting()
		{
			//Do not want to compare after a device moved to right from 1 to 2.
			if (InitialNavigateInProgress)
				return false;

			CompatibilityFailureReason reason;
			return LeftViewModel.HasDevice
				   && RightViewModel.HasDevice
				   && !CommonFittingDataFunctions.CheckBinauralFittingCompatibility(RightProductSelectionSide.SelectedInstrumentConfig, LeftProductSelectionSide.SelectedInstrumentConfig, out reason);
		}

		/// <summary>
		/// When CROS is unsupported, sets the side to None and notifies both checkboxes explicitly.
		/// </summary>
		private void ResetCrosStateIfCrosNotSupported()
		{
			// Reset CROS state if no longer supported
			if (!SelectedInstrumentsSupportCros)
			{
				CrosTransmitterSide = Side.None;
				CrosTransmitterRightSideChecked = false;
				CrosTransmitterLeftSideChecked = false;
				RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
				RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
			}
		}

		/// <summary>
		/// Notifies feature and CROS-support properties, drops CROS if no longer supported, then
		/// notifies the checkboxes so views read the state after the reset.
		/// </summary>
		private void RefreshFeatures()
		{
			RaisePropertyChanged(() => BinauralFeatures);
			RaisePropertyChanged(() => LeftFeatures);
			RaisePropertyChanged(() => RightFeatures);
			RaisePropertyChanged(() => HasFeatures);
			RaisePropertyChanged(() => SideFeaturesAreDifferent);
			RaisePropertyChanged(() => SelectedInstrumentsSupportCros);
			RaisePropertyChanged(() => ShowAudiogramWarning);
						
			ResetCrosStateIfCrosNotSupported();

			RaisePropertyChanged(() => CrosTransmitterLeftSideChecked);
			RaisePropertyChanged(() => CrosTransmitterRightSideChecked);
		}

		/// <summary>
		/// Recomputed from the product items on every read, like LeftFeatures and RightFeatures.
		/// </summary>
		public List<FeatureText> BinauralFeatures
		{
			get { return GetSideFeatures(Side.Both); }
		}

		public List<FeatureText> LeftFeatures
		{
			get { return GetSideFeatures(Side.Left); }
		}

		public List<FeatureText> RightFeatures
		{
			get { return GetSideFeatures(Side.Right); }
		}

		/// <summary>
		/// True when either side has side-only features, which means the two sides' lists differ.
		/// </summary>
		public bool SideFeaturesAreDifferent
		{
			get
			{
				return	(LeftFeatures != null && LeftFeatures.Count > 0) ||
						(RightFeatures != null && RightFeatures.Count > 0);
			}
		}

		/// <summary>
		/// True when any of the three lists has at least one entry; each read rebuilds all three.
		/// </summary>
		public bool HasFeatures
		{
			get
			{
				return (LeftFeatures != null && LeftFeatures.Count > 0)
						|| (RightFeatures != null && RightFeatures.Count > 0)
						|| (BinauralFeatures != null && BinauralFeatures.Count > 0);
			}
		}

		/// <summary>
		/// Returns null when the side has no selected product item or, for Left or Right, no
		/// device; for Both the right side's item is the one checked. Both yields the features
		/// common to the two sides, or an empty list with only one device; Left or Right yields the
		/// entries absent from the binaural list, each preceded by its parent when not already
		/// included.
		/// </summary>
		private List<FeatureText> GetSideFeatures(Side side)
		{
			// make sure a device is selected on the desired side.
			if (
				((side == Side.Left) ? ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft :
									ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight) == null
				||
				(
				 (side == Side.Left && !LeftViewModel.HasDevice)
				 ||
				 (side == Side.Right && !RightViewModel.HasDevice)
				)
				)
			{
				return null;
			}

			// For Side.Both this returns an empty list, which is replaced just below.
			List<string> features = GetFeaturesFromProductItemSide(side);
			if (side == Side.Both)
			{
				// if both devices are selected, only show binaural features
				if (LeftViewModel.HasDevice && RightViewModel.HasDevice)
				{
					// Intersect keeps the right side's order and drops duplicates. Example: right
					// [A, C] and left [A, B, C] give [A, C].
					features = GetFeaturesFromProductItemSide(Side.Right).Intersect(GetFeaturesFromProductItemSide(Side.Left)).ToList();
				}
				else
				{
					features = new List<string>();
				}
			}

			List<FeatureText> featureTexts = new List<FeatureText>();
			FeatureText parentFeature = null;
			// Each entry is built with the previous entry as its parent, so the list forms a
			// chain.
			foreach (var feature in features)
			{
				var featureText = new FeatureText(feature, parentFeature);
				featureTexts.Add(featureText);
				parentFeature = featureText;
			}

			if (side == Side.Both)
			{
				return featureTexts;
			}
			else
			{
				List<FeatureText> sideFeatures = new List<FeatureText>();

				foreach (var sideFeature in featureTexts)
				{
					// Compares by text against a freshly computed binaural list on each iteration.
					if (!BinauralFeatures.Any(b => b.Text == sideFeature.Text))
					{
						// Continuing the example, the left-only B is added after its parent A,
						// giving [A, B]; the right side has no side-only entries and yields an
						// empty list.
						if (!sideFeatures.Contains(sideFeature.Parent) && sideFeature.Parent != null)
						{
							sideFeatures.Add(sideFeature.Parent);
						}
						sideFeatures.Add(sideFeature);
					}
				}
				return sideFeatures;
			}
		}

		/// <summary>
		/// Starts from a copy of the selected item's feature texts for one side, then applies
		/// family and target-audience edits in turn: appending, inserting next to a found entry,
		/// replacing or removing texts. Any side other than Left or Right yields an empty list.
		/// </summary>
		private List<string> GetFeaturesFromProductItemSide(Side side)
		{
			// make sure this is really a single side
			if (!side.IsSingleSide())
			{
				return new List<string>();
			}

			var sideProductItem = (side == Side.Left) ? ProductSelectionManager.SelectedProductGroupLeft.SelectedProductItemLeft :
														ProductSelectionManager.SelectedProductGroupRight.SelectedProductItemRight;
			// ToList makes a new list, so the edits below do not change the product item's own
			// features.
			List<string> features = sideProductItem.Features.ToList();

			AudiologyInstrumentConfig config = (side == Side.Left) ? LeftProductSelectionSide.SelectedInstrumentConfig : RightProductSelectionSide.SelectedInstrumentConfig;
			// For the families tested here and one target audience, a localised text is appended
			// at the end of the list.
			if (config.ProductFamily.IsIndriProductFamily() || 
				config.ProductFamily.IsInchwormProductFamily() ||
                config.ProductFamily.IsImpalaProductFamily() ||
                config.ProductFamily.IsIbexProductFamily() ||              
                config.ProductFamily.IsIbexMandarinProductFamily() ||
                config.ProductFamily.IsKoalaOrNewerProductFamily())
			{ 
				if (UITranslator.Context.targetAudience == "Zenrovio China")
				{           
					features.Add(PCTranslator.GetString("BalloonText_MadeInChina"));
				}                    
			}

			//Insert the magnet feature text after the Bluetooth - RIC 3.0 Interactive
			if (config.ProductFamily.IsSlothPlusProductFamily() ||
				config.ProductFamily.IsSquirrelPlusProductFamily() ||
				config.ProductFamily.IsSharkPlusProductFamily() ||
				config.ProductFamily.IsShrimpPlusProductFamily() ||
				config.ProductFamily.IsTurkeyPlusProductFamily() ||
				config.ProductFamily.IsTurtlePlusProductFamily() ||
				config.ProductFamily.IsTigerPlusProductFamily() ||
				config.ProductFamily.IsToadPlusProductFamily())
			{
				// For the families tested above, an entry is inserted right after the found search
				// text; nothing is inserted when the text is empty or absent. The format escapes
				// its first braces, so with special-character string S the inserted entry is the
				// literal text {0} followed by S.
				string magnetFeature = PCTranslator.GetString(Resources.EdgeModeIndexSearchTargetText);
				int index = -1;
				if (!string.IsNullOrEmpty(magnetFeature))
				{
					index = features.IndexOf(magnetFeature);
					if (index >= 0)
					{
						features.Insert(index + 1, string.Format(CultureInfo.InvariantCulture, "{{0}}{0}",UITranslator.GetString(InspireStringKeys.SpecialCharacters_2)));
					}
				}
			}

			// We will display the 2.4GHz version of the NFMI featureset for stone and ring_and 2.4GHz aschanti onwards 
			if (config.ProductFamily.IsQuebecOrNewer2_4GHz() && !config.ProductFamily.IsNFMIProductFamily())
			{
				// The 2.4 GHz wireless text is inserted at the NFMI text's index, pushing that
				// text down, so removing the NFMI text afterwards leaves the new entry in its
				// place; List.Remove drops only the first match and does nothing when the text is
				// absent.
				string nfmiWirelessFeatureText = PCTranslator.GetString("BalloonText_NFMIWireless");
				int idx = features.IndexOf(nfmiWirelessFeatureText);
				if (idx != -1)
					features.Insert(idx, PCTranslator.GetString("BalloonText_2_4_Wireless"));

				// Remove Inductive Wireless, WiCros and Wireless from the list
				features.Remove(nfmiWirelessFeatureText);
				features.Remove(PCTranslator.GetString("BalloonText_2_4_WiCROS"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_HeartRateReceiver"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_E2EPhoneStreaming"));
			}

			// Remove MiniRemoteMicrophone, Inductive Wireless, WiCros, TwoWayRemote, BuiltInReceiver and HRR - these are to only be shown in the eStore, not on the detail view.
			if (UITranslator.Context.targetAudience == "Torlavia")
			{
                // For one target audience and one product family, the whole list is replaced by a
                // fixed list of seven entries.
                if (config.ProductFamily.Equals(ProductFamily.Danforth))
                {
                    features = new List<string> {
                    PCTranslator.GetString("BalloonText_6C_6B"),
                    PCTranslator.GetString("BalloonText_FeedbackCanceller3"),
                    PCTranslator.GetString("BalloonText_NoiseManagement"),
                    PCTranslator.GetString("BalloonText_IndicatorTones"),
                    PCTranslator.GetString("BalloonText_DirectionalMicrophones"),
                    PCTranslator.GetString("BalloonText_Multimemory"),
                    PCTranslator.GetString("BalloonText_Telecoil") };                    
                }
                else if (config.ProductFamily.IsNarwhalOrNewtProductFamily() && config.Style == Zenrovio.Hia.Audiology.Definition.Style.ITC)
                {
                    // For this family group with the ITC style, several entries are removed and
                    // two are swapped for other texts in place.
                    features.Remove(PCTranslator.GetString("BalloonText_AcuityDirectionality"));
                    features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_NaturalDirectionality"));
                    features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_DirectionalityPlus"));
                    features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_WiCROS"));
                    features.Remove(PCTranslator.GetString("BalloonText_SmartVC"));

                    //Remove Speech Optimization and insert "Acuity Speech Optimization Acuity Quiet"
                    string searchString = PCTranslator.GetString("BalloonText_AcuitySpeechOptimizationWAcuityQuiet");
                    int IndexOfSearchString = features.IndexOf(searchString);
                    if (IndexOfSearchString != -1)
                    {
                        // Insert before, then remove the old text. Example: [X, S, Y] with S at
                        // index 1 becomes [X, T, S, Y] and then [X, T, Y].
                        features.Insert(IndexOfSearchString, PCTranslator.GetString("BalloonText_AcuitySpeechOptimization"));
                    }
                    features.Remove(searchString);

                    //Remove Multiflex and insert Multiflex - Basic
                    searchString = PCTranslator.GetString("BalloonText_MultiflexTinnitusTechnologyAllStyles");
                   IndexOfSearchString = features.IndexOf(searchString);
                    if (IndexOfSearchString != -1)
                    {
                        features.Insert(IndexOfSearchString, PCTranslator.GetString("BalloonText_MultiflexTinnitusTechnologyBasic"));
                    }
                    features.Remove(searchString);

                    //Remove Automatic Telephone Response from Newt features
                    if (config.ProductFamily.IsNewtProductFamily())
                    {
                        features.Remove(PCTranslator.GetString("BalloonText_AutomaticTelephoneResponse"));
                    }
                }

                else if(config.ProductFamily.IsRomeOrNewer2_4GHZ())
                {
                    // For 2.4 GHz families from this generation onward, two entries are removed
                    // for this audience.
                    features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Indented_MiniRemoteMicrophone"));
                    features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_HeartRateReceiver"));

                }
            }

			if (UITranslator.Context.targetAudience == "SyleVo")
            {
				if (config.ProductFamily.IsUnicornProductFamily() ||
					config.ProductFamily.IsUrchinProductFamily() ||
					config.ProductFamily.IsUrialProductFamily() ||
					config.ProductFamily.IsUmbrellabirdProductFamily())
				{
					// Only ProductTier.Solo swaps the dual-access entry for the plain edge-mode
					// entry in the same position; other tiers in these families drop the plain
					// edge-mode entry.
					if (config.ProductFamily.Tier() == Zenrovio.Hia.Audiology.Definition.ProductTier.Solo) //only solo gets dual access mode
					{ 
						string dual_access_mode = PCTranslator.GetString("BalloonText_WF_Indented_EdgeMode_DualAccess");
						int index = features.IndexOf(dual_access_mode);
						if (index != -1)
						{
							features.Insert(index, PCTranslator.GetString("BalloonText_WF_Indented_EdgeMode"));
						}
						features.Remove(dual_access_mode);
					}
					else
					{ 
						features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_EdgeMode"));
					}
				}
            }
			if (UITranslator.Context.targetAudience == "Telriria")
			{
                // When the side's instrument is a TOUCAN+R 5xx, 8xx, 15xx, remove items that are not supported on the product
				if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.ToucanPlus5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.ToucanPlus8xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.ToucanPlus15xx)
				{
					// Each family group below removes a fixed set of entries its products lack;
					// the sets shrink down the chain, and only the first matching group applies.
					features.Remove(PCTranslator.GetString("BalloonText_ThriveHearingControlAppForAddedControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_TapControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_ThriveAssistant"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_FindMyPhone"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Transcribe"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_SelfCheckAutoBaseline"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Translate"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_MaskMode"));
				}
                // When the side's instrument is a TOUCAN 5xx, 8xx, 15xx, remove items that are not supported on the product
                else if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Toucan5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Toucan8xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Toucan15xx)
				{
					features.Remove(PCTranslator.GetString("BalloonText_ThriveHearingControlAppForAddedControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_TapControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_ThriveAssistant"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_FindMyPhone"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Transcribe"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_SelfCheckAutoBaseline"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_MaskMode"));
				}
                // When the side's instrument is a TUCAN+R 5xx, 7xx, 14Xx, remove items that are not supported on the product
                else if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlus5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlus7xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlus14xx)
				{
					features.Remove(PCTranslator.GetString("BalloonText_ThriveHearingControlAppForAddedControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_TapControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_ThriveAssistant"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_FindMyPhone"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_SelfCheckAutoBaseline"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_MaskMode"));
				}
                // Remove items that are not supported on the product
                else if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlusBasic5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlusBasic7xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.TucanPlusBasic14xx)
				{
					features.Remove(PCTranslator.GetString("BalloonText_ThriveHearingControlAppForAddedControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_TapControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_SelfCheckAutoBaseline"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_MaskMode"));
				}
                // When the side's instrument is a TUCAN 5xx, 7xx, 14xx, remove items that are not supported on the product
                else if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Tucan5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Tucan7xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.Tucan14xx)
				{
					features.Remove(PCTranslator.GetString("BalloonText_ThriveHearingControlAppForAddedControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_TapControl"));
					features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_SelfCheckAutoBaseline"));
				}
                // When the side's instrument is a VIBE+R 5xx, 7xx, 14xx, remove ThriveHearingCare feature text that are not supported on the product
                else if (config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.VibePlus5xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.VibePlus7xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.VibePlus14xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.VibePlus10xx
					|| config.ProductFamily == Zenrovio.Hia.Audiology.Definition.ProductFamily.VibePlus11xx)
				{
					features.Remove(PCTranslator.GetString("BalloonText_ThrivePlatform"));
				}
			}

            if (UITranslator.Context.targetAudience == "KIND")
			{
                // Inserts an entry before the self-check text, only for these families at or below
                // ProductTier.King.
                if (config.ProductFamily.IsRomeOrNewer2_4GHZ() && config.ProductFamily.Tier().IsLessThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.ProductTier.King))
                {
                    string thrive_virtual_assistant = PCTranslator.GetString("BalloonText_WF_Indented_SelfCheck");
                    var index = features.IndexOf(thrive_virtual_assistant);
                    if (index != -1)
                    {
                        features.Insert(index, PCTranslator.GetString("BalloonText_WF_Indented_ThriveVirtualAssistant"));
                    }
                }

                // Inserts an entry after the tap-control text, only for these families at or below
                // ProductTier.Asteria3.
                if (config.ProductFamily.IsUticaOrNewer2_4GHz() && config.ProductFamily.Tier().IsLessThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.ProductTier.Asteria3))
                {
                     string thrive_virtual_assistant = PCTranslator.GetString("BalloonText_WF_Indented_TapControl");
                    var index = features.IndexOf(thrive_virtual_assistant);
                    if (index != -1)
                    {
                        features.Insert(index + 1, PCTranslator.GetString("BalloonText_WF_Indented_ThriveAssistant"));
                    }
                }
            }

			if (UITranslator.Context.targetAudience == "VA" ||
					UITranslator.Context.targetAudience == "SyleDor China" ||
					UITranslator.Context.targetAudience == "Zenrovio China" || 
					UITranslator.Context.targetAudience == "TaldaVan China" || 
					UITranslator.Context.targetAudience == "Brarilio China" ||
					UITranslator.Context.targetAudience == "Melbeto") //VA and China
			{ 
				// One set of six audiences removes the remote-programming entries.
				features.Remove(PCTranslator.GetString("BalloonText_HearingCareAnywhere"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_RemoteProgramming"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_RemoteProgrammingLiveSessions"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_RemoteProgrammingRemoteAdjustments"));
			}

			if (UITranslator.Context.targetAudience == "SyleDor China" ||
					UITranslator.Context.targetAudience == "Zenrovio China" ||
					UITranslator.Context.targetAudience == "TaldaVan China" ||
					UITranslator.Context.targetAudience == "Brarilio China" ||
					UITranslator.Context.targetAudience == "Melbeto") //China
			{
				// The second set is the first set without its first audience, and it removes three
				// further entries.
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_ThriveAssistant"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Transcribe"));
				features.Remove(PCTranslator.GetString("BalloonText_WF_Indented_Translate"));
			}

			// The returned list is a new list each call, so callers may keep or edit it.
			return features;
		}

		#region AUTOMATION ELEMENTS

		/// <summary>
		/// Set once from an application setting in the constructor.
		/// </summary>
		public bool ShowAutomationElements
		{
			get { return _showAutomationElements; }
			set { SetProperty(ref _showAutomationElements, value);}
		}

		public bool ShowProductFamilyToolTip
		{
			get { return _showProductFamilyToolTip; }
			set { SetProperty(ref _showProductFamilyToolTip, value); }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Detaches the handlers attached in the constructor for the model, the manager and the
		/// side selection events, then disposes both side view models.
		/// </summary>
		public void Dispose()
		{
			Model.SideChanged -= Model_SideChanged;
			ProductSelectionManager.SelectedProductRightChanged -= ProductSelectionManager_SelectedProductRightChanged;
			ProductSelectionManager.SelectedProductLeftChanged -= ProductSelectionManager_SelectedProductLeftChanged;

			LeftViewModel.SelectedStyleChanged -= _SelectedStyleLeftChanged;
			RightViewModel.SelectedStyleChanged -= _SelectedStyleRightChanged;
			LeftViewModel.SelectedRicReceiverChanged -= _SelectedRicReceiverLeftChanged;
			RightViewModel.SelectedRicReceiverChanged -= _SelectedRicReceiverRightChanged;
			LeftViewModel.SelectedMatrixChanged -= _SelectedMatrixLeftChanged;
			RightViewModel.SelectedMatrixChanged -= _SelectedMatrixRightChanged;
			LeftViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlLeftChanged;
			RightViewModel.SelectedVolumeControlChanged -= _SelectedVolumeControlRightChanged;

			RightViewModel.Dispose();
			LeftViewModel.Dispose();
		}

		#endregion

	}

}
