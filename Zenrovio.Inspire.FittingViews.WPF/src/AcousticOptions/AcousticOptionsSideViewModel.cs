/*
 * Keeps the option lists and current selections for an acoustic setup (receiver type, receiver
 * matrix, connector, tube, earpiece, and vent or earbud) in step with two managers, for a WPF view
 * to bind to. Bind subscribes to the managers' change events, and BuildLists rebuilds each list as
 * a fresh collection and selects what the managers currently report. User choices go through the
 * public Selected… setters, which find the matching list element, push the choice to a manager,
 * refresh the enabled flags and raise AcousticSelectionChanged. Changes reported by the managers
 * write the backing fields directly, so they are not sent back. A single shared placeholder
 * element can head each list while ShowEmptyOption is on, and choosing a real receiver type,
 * matrix, earpiece or vent turns it off.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    /// <summary>
    /// Nothing here runs until Bind and BuildLists are called; both return early when no device is
    /// present, leaving every list null.
    /// </summary>
    public class AcousticOptionsSideViewModel : PropertyChangedViewModel
    {
        #region Members

        /// <summary>
        /// Supplies the connector, tube, earpiece and vent or earbud options, the recommendations
        /// for every list, and the current selection; SetPosition pushes choices back to it.
        /// </summary>
        private AcousticOptionsSideManager AcousticOptionsSideManager;
        /// <summary>
        /// Supplies receiver types and matrices for RIC instruments and the live-fitting,
        /// connection and resistive ID state that the enabled flags read; it may be null, and most
        /// uses check for that.
        /// </summary>
        private ReceiverChangeSideManager ReceiverChangeSideManager;
        private bool ShowVentWithMeasurements;
        /// <summary>
        /// Gates Bind and BuildLists, so without a device no events are wired and no lists are
        /// built.
        /// </summary>
        private bool HasDevice;
        /// <summary>
        /// One shared placeholder instance is placed in every list while ShowEmptyOption is on, and
        /// IsEmptyOptionSelected finds it by reference, so it must never be replaced by a copy.
        /// </summary>
        private AcousticOptionsElement emptyPair;
        /// <summary>
        /// Set only while the ShowEmptyOption setter runs BuildLists. While it is set, further
        /// writes to ShowEmptyOption are ignored and the Set… helpers skip their step that turns
        /// the placeholder off.
        /// </summary>
        bool _AddingEmptyOptionInternally;
        bool _ShowEmptyOption;

        #endregion

        #region Constructor

       /// <summary>
       /// Only stores its inputs and creates the placeholder; callers must follow with Bind and
       /// BuildLists to populate anything.
       /// </summary>
       public AcousticOptionsSideViewModel(AcousticOptionsSideManager acousticsManager, ReceiverChangeSideManager receiverManager, bool hasDevice, bool showVentWithMeasurements)
        {
            AcousticOptionsSideManager = acousticsManager;
            ReceiverChangeSideManager = receiverManager;
            HasDevice = hasDevice;

            ShowVentWithMeasurements = showVentWithMeasurements;

            // The placeholder is not recommended and shows a translated text; its key is not of
            // any option's enum type, which is why lookups that cast keys filter it out first.
            emptyPair = new AcousticOptionsElement()
            {
                Key = string.Empty,
                DisplayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsSide_EmptyOptionString),
                IsRecommended = false,
            };
        }

        /// <summary>
        /// Controls whether the placeholder heads each list and is preselected. Turning it on
        /// rebuilds every list; turning it off removes the placeholder from the receiver type,
        /// matrix, vent and earpiece lists in place.
        /// </summary>
        public bool ShowEmptyOption
        {
            get { return _ShowEmptyOption; }
            set
            {
                // The flag check stops the SyncSelectionWithReceiverChangeSideManager call inside
                // BuildLists from switching the option back off while it is being switched on.
                if (!_AddingEmptyOptionInternally && _ShowEmptyOption != value)
                {
                    // The field must change before BuildLists runs, because every builder reads
                    // ShowEmptyOption to decide whether to insert the placeholder.
                    _ShowEmptyOption = value;

                    if (!value)
                    {
                        ReceiverMatricies?.Remove(emptyPair);
                        ReceiverTypes?.Remove(emptyPair);
                        Vents?.Remove(emptyPair);
                        Earpieces?.Remove(emptyPair);
                    }
                    else
                    {
                        _AddingEmptyOptionInternally = true;
                        BuildLists();
                        _AddingEmptyOptionInternally = false;
                    }

                    // IsEmptyOptionSelected feeds three of the four enabled flags, so they are
                    // re-announced after either branch.
                    RefreshEnabledStates();
                }
            }
        }

        #endregion

        #region Models

        #region Event Handling
        /// <summary>
        /// Must run before events can reach this view model, and is paired with Unbind. Receiver
        /// events are only wired for RIC instruments, and RefreshEnabledStates runs here so the
        /// bound flags reflect the receiver manager's state at binding time.
        /// </summary>
        public void Bind()
        {
            if (!HasDevice)
                return;

            if (ReceiverChangeSideManager != null && ReceiverChangeSideManager.IsARic)
            {
                ReceiverChangeSideManager.AvailableMatricesChanged += ReceiverChangeSideManager_AvailableMatricesChanged;
                ReceiverChangeSideManager.ResistiveIDStateChange += ReceiverChangeSideManager_ResistiveIDStateChange;
                ReceiverChangeSideManager.PendingReceiverChanged += ReceiverChangeSideManager_PendingReceiverChanged;

                RefreshEnabledStates();
            }

            AcousticOptionsSideManager.SelectedAcousticOptionChanged += AcousticOptionsSideManager_SelectedAcousticOptionChanged;
            AcousticOptionsSideManager.AvailableAcousticConnectorOptionsChanged += AcousticOptionsSideManager_AvailableAcousticConnectorOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticTubeOptionsChanged += AcousticOptionsSideManager_AvailableAcousticTubeOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticEarpieceOptionsChanged += AcousticOptionsSideManager_AvailableAcousticEarpieceOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticVentOptionsChanged += AcousticOptionsSideManager_AvailableAcousticVentOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticEarbudOptionsChanged += AcousticOptionsSideManager_AvailableAcousticEarbudOptionsChanged;
        }

        /// <summary>
        /// The earbud and vent events both rebuild the same list, because Vents holds either vent
        /// or earbud options, depending on the selected earpiece type.
        /// </summary>
        private void AcousticOptionsSideManager_AvailableAcousticEarbudOptionsChanged(object sender, SideEventArgs e)
        {
            BuildVentList();
        }

        private void AcousticOptionsSideManager_AvailableAcousticVentOptionsChanged(object sender, SideEventArgs e)
        {
            BuildVentList();
        }

        private void AcousticOptionsSideManager_AvailableAcousticEarpieceOptionsChanged(object sender, SideEventArgs e)
        {
            BuildEarpieceList();
        }

        private void AcousticOptionsSideManager_AvailableAcousticTubeOptionsChanged(object sender, SideEventArgs e)
        {
            BuildTubeList();
        }

        /// <summary>
        /// The connector list is only rebuilt by BuildLists, so changes to the available connectors
        /// are not reflected until the next full rebuild.
        /// </summary>
        private void AcousticOptionsSideManager_AvailableAcousticConnectorOptionsChanged(object sender, SideEventArgs e)
        {
            //// Do nothing, at least at the moment.
        }

        /// <summary>
        /// Mirrors a selection made in the manager. It writes the backing fields instead of using
        /// the Selected… setters, which would call SetPosition and raise AcousticSelectionChanged
        /// and so send the change straight back.
        /// </summary>
        private void AcousticOptionsSideManager_SelectedAcousticOptionChanged(object sender, AcousticOptionsSideManager.AcousticOptionChangedEventArgs e)
        {
            if (AcousticOptionsSideManager.IsInstrumentABTE)
            {
                // First expects the new connector type to be in Connectors and throws otherwise; a
                // placeholder at the head of the list would also reach the cast.
                _SelectedConnector = Connectors.First(x => (Connector)x.Key == e.NewAcousticOption.ConnectorType);

                // The tube sizes can change with the connector, so a size missing from the current
                // list triggers a rebuild before the lookup, which would otherwise throw.
                if (!Tubes.Any(x => x.Key.ToString() == e.NewAcousticOption.TubeSizeString))
                {
                    BuildTubeList();
                }

                _SelectedTube = Tubes.First(x => x.Key.ToString() == e.NewAcousticOption.TubeSizeString);

                RaisePropertyChanged(() => SelectedConnector);
                RaisePropertyChanged(() => SelectedTube);
            }

            if (ReceiverChangeSideManager.IsARic || AcousticOptionsSideManager.IsInstrumentABTE)  // per Item 223 - need BTE sync
            {
                // The reference check on the placeholder comes before the cast so the
                // placeholder's key is never cast. FirstOrDefault leaves the selection null when
                // the earpiece type is not listed.
                _SelectedEarpiece = Earpieces.FirstOrDefault(x => x != emptyPair && (EarpieceType)x.Key == e.NewAcousticOption.EarpieceType);
                
                RaisePropertyChanged(() => SelectedEarpiece);

                if (e.NewAcousticOption.EarpieceType == EarpieceType.ZenrovioEarbud)
                {
                    // In earbud mode Vents holds EarbudType keys, so the match is by earbud type,
                    // and an empty list gives a null selection instead of a lookup.
                    _SelectedVent = Vents.Any() ? Vents.FirstOrDefault(x => x != emptyPair && (EarbudType)x.Key == e.NewAcousticOption.EarbudType) : null;
                    RaisePropertyChanged(() => SelectedVent);
                }

                RaisePropertyChanged(() => SelectedTube);
            }

            // Any other earpiece with a known vent selects that vent. First throws if the vent is
            // not in Vents, so the list must already hold vent keys and not earbud keys.
            if (e.NewAcousticOption.EarpieceType != EarpieceType.ZenrovioEarbud && e.NewAcousticOption.Vent != ModelingVent.Unknown)
            {
                _SelectedVent = Vents.First(x => x != emptyPair && (ModelingVent)x.Key == e.NewAcousticOption.Vent);
                RaisePropertyChanged(() => SelectedVent);
            }
        }

        /// <summary>
        /// Detaches the same handlers Bind attached. Removing a handler that was never added is a
        /// no-op for .NET events, so this is harmless after an early return from Bind.
        /// </summary>
        public void Unbind()
        {
            if (ReceiverChangeSideManager != null)
            {
                ReceiverChangeSideManager.AvailableMatricesChanged -= ReceiverChangeSideManager_AvailableMatricesChanged;
                ReceiverChangeSideManager.ResistiveIDStateChange -= ReceiverChangeSideManager_ResistiveIDStateChange;
                ReceiverChangeSideManager.PendingReceiverChanged -= ReceiverChangeSideManager_PendingReceiverChanged;
            }

            AcousticOptionsSideManager.SelectedAcousticOptionChanged -= AcousticOptionsSideManager_SelectedAcousticOptionChanged;
            AcousticOptionsSideManager.AvailableAcousticConnectorOptionsChanged -= AcousticOptionsSideManager_AvailableAcousticConnectorOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticTubeOptionsChanged -= AcousticOptionsSideManager_AvailableAcousticTubeOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticEarpieceOptionsChanged -= AcousticOptionsSideManager_AvailableAcousticEarpieceOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticVentOptionsChanged -= AcousticOptionsSideManager_AvailableAcousticVentOptionsChanged;
            AcousticOptionsSideManager.AvailableAcousticEarbudOptionsChanged -= AcousticOptionsSideManager_AvailableAcousticEarbudOptionsChanged;
        }
        #endregion

        /// <summary>
        /// Rebuilds every list from the managers and reselects the managers' current values, or the
        /// placeholder when ShowEmptyOption is on. The order matters: receiver lists come first
        /// because the earpiece texts depend on the receiver type, and the connector list comes
        /// before the tube and earpiece lists. Vents come after earpieces because the earpiece type
        /// chooses between vents and earbuds.
        /// </summary>
        public void BuildLists()
        {
            if (!HasDevice)
                return;

            if (ReceiverChangeSideManager != null && ReceiverChangeSideManager.IsARic)
            {
                BuildReceiverTypes();
                BuildReceiverMatrixList();
            }

            // Connectors and tubes are only offered for BTE instruments; for other instruments
            // those lists and selections keep whatever they held before.
            if (AcousticOptionsSideManager.IsInstrumentABTE)
            {
                var connectorList = new ObservableCollection<AcousticOptionsElement>();

                if (ShowEmptyOption)
                {
                    connectorList.Add(emptyPair);
                }


                // Each element keeps the Connector itself as its key, so later lookups can cast
                // the key back and compare it with the manager's ConnectorType.
                foreach (var option in AcousticOptionsSideManager.AvailableConnectors)
                {
                    var pair = new AcousticOptionsElement()
                    {
                        Key = option,
                        DisplayText = option.GetCatString(),
                        IsRecommended = AcousticOptionsSideManager.IsRecommendedConnector(option)
                    };

                    connectorList.Add(pair);
                }

                Connectors = connectorList;

                // With the placeholder shown it is preselected; otherwise the manager's connector
                // type must be among AvailableConnectors, or First throws.
                _SelectedConnector = ShowEmptyOption ? emptyPair : connectorList.First(x => (Connector)x.Key == AcousticOptionsSideManager.SelectedAcousticOption.ConnectorType);
                RaisePropertyChanged(() => SelectedConnector);

                // The tube list is rebuilt after the connector selection is set, so it is built
                // with the selection just chosen.
                BuildTubeList();
            }

            // Earpieces are listed for BTE and RIC instruments; RefreshEnabledStates follows
            // because EarpieceEnabled and VentEnabled depend on the new selection.
            if (AcousticOptionsSideManager.IsInstrumentABTE || (ReceiverChangeSideManager != null && ReceiverChangeSideManager.IsARic))   // per Item 223 - need BTE sync
            {
                BuildEarpieceList();
                RefreshEnabledStates();
            }

            // Vents are built for every instrument type, including ones with no receiver manager,
            // since BuildVentList does not touch it.
            BuildVentList();

            // With a resistive ID receiver present, the receiver selections are forced to the
            // manager's display values and the placeholder is turned off, unless this run was
            // started by ShowEmptyOption itself.
            if (ReceiverChangeSideManager?.ResistiveIDReceiver != null)
            {
                SyncSelectionWithReceiverChangeSideManager();
            }
        }

        /// <summary>
        /// The list is fixed: Stock and CustomHR, plus CustomUHR when the receiver manager reports
        /// support for it. For example, with the placeholder shown and support reported, the list
        /// is placeholder, Stock, CustomHR, CustomUHR, and the placeholder is selected.
        /// </summary>
        private void BuildReceiverTypes()
        {
            var receiverTypes = new ObservableCollection<AcousticOptionsElement>();

            if (ShowEmptyOption)
            {
                receiverTypes.Add(emptyPair);
            }

            var stockPair = new AcousticOptionsElement()
            {
                Key = RICReceiverTypeEnum.StockReceiver,
                DisplayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsSide_Stock_Text),
                IsRecommended = AcousticOptionsSideManager.IsRecommendedReceiverType(RICReceiverTypeEnum.StockReceiver)
            };
            receiverTypes.Add(stockPair);

            var customHRPair = new AcousticOptionsElement()
            {
                Key = RICReceiverTypeEnum.CustomHR,
                DisplayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsSide_CustomHR_Text),
                IsRecommended = AcousticOptionsSideManager.IsRecommendedReceiverType(RICReceiverTypeEnum.CustomHR)
            };
            receiverTypes.Add(customHRPair);

            // CustomUHR is never marked recommended, unlike the two other types, which ask the
            // acoustics manager.
            if (ReceiverChangeSideManager.SupportsCustomHRReceiver)
            {
                var customUHRPair = new AcousticOptionsElement()
                {
                    Key = RICReceiverTypeEnum.CustomUHR,
                    DisplayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsSide_CustomUHR_Text),
                    IsRecommended = false
                };
                receiverTypes.Add(customUHRPair);
            }

            ReceiverTypes = receiverTypes;
            // Without the placeholder, DisplayReceiverType must be one of the listed types, or
            // First throws; a CustomUHR display type with no UHR support would fail here.
            _SelectedReceiverType = ShowEmptyOption ? emptyPair : receiverTypes.First(x => (RICReceiverTypeEnum)x.Key == ReceiverChangeSideManager.DisplayReceiverType);
            RaisePropertyChanged(() => SelectedReceiverType);
        }

        /// <summary>
        /// Fills Vents with vent options, or with earbud options when the selected earpiece is a
        /// ZenrovioEarbud, so the list's key type depends on the earpiece. The selection uses
        /// FirstOrDefault and becomes null when the manager's value is not listed.
        /// </summary>
        private void BuildVentList()
        {
            var ventList = new ObservableCollection<AcousticOptionsElement>();
            if (ShowEmptyOption)
            {
                ventList.Add(emptyPair);
            }

            // Reads the manager's selected earpiece type, not SelectedEarpiece, so this list
            // follows the manager even while the placeholder is shown.
            if (AcousticOptionsSideManager.SelectedAcousticOption.EarpieceType != EarpieceType.ZenrovioEarbud)
            {
                foreach (var option in AcousticOptionsSideManager.AvailableVents)
                {
                    // Unknown vents are dropped from the list, so a manager selection of Unknown
                    // finds no match and leaves SelectedVent null.
                    if (option != ModelingVent.Unknown)
                    {
                        var pair = new AcousticOptionsElement()
                        {
                            Key = option,
                            DisplayText = option.GetCatString(ShowVentWithMeasurements),
                            IsRecommended = AcousticOptionsSideManager.IsRecommendedVent(option)
                        };

                        ventList.Add(pair);
                    }
                }
                Vents = ventList;
                _SelectedVent = ShowEmptyOption ? emptyPair : ventList.FirstOrDefault(x => (ModelingVent)x.Key == AcousticOptionsSideManager.SelectedAcousticOption.Vent);
            }
            else
            {
                // Earbud branch: keys are EarbudType values, and Unknown is again skipped.
                foreach (var option in AcousticOptionsSideManager.AvailableEarbudss)
                {
                    if (option != EarbudType.Unknown)
                    {
                        var pair = new AcousticOptionsElement()
                        {
                            Key = option,
                            DisplayText = option.GetCatString(),
                            IsRecommended = AcousticOptionsSideManager.IsRecommendedEarBud(option)
                        };

                        ventList.Add(pair);
                    }
                }
                Vents = ventList;
                _SelectedVent = ShowEmptyOption ? emptyPair : ventList.FirstOrDefault(x => (EarbudType)x.Key == AcousticOptionsSideManager.SelectedAcousticOption.EarbudType);
            }
            // Raised once after either branch, since both replace _SelectedVent directly.
            RaisePropertyChanged(() => SelectedVent);
        }

        /// <summary>
        /// Builds earpiece elements whose text varies by instrument. For example, a BTE on ThinTube
        /// gets the thin tube text, a RIC with a Stock receiver gets the RIC stock text, and
        /// anything else the plain text.
        /// </summary>
        private void BuildEarpieceList()
        {
            var earpieceList = new ObservableCollection<AcousticOptionsElement>();
            if (ShowEmptyOption)
            {
                earpieceList.Add(emptyPair);
            }

            foreach (var option in AcousticOptionsSideManager.AvailableEarpieces)
            {
                // The BTE thin tube check is tested first, so a BTE on ThinTube never reaches the
                // RIC test. The RIC test reads the receiver manager without a null check.
                string displayText = AcousticOptionsSideManager.IsInstrumentABTE && AcousticOptionsSideManager.SelectedAcousticOption.ConnectorType == Connector.ThinTube
                    ? option.GetCatStringForBTEThinTube()
                    : ReceiverChangeSideManager.IsARic && ReceiverChangeSideManager.DisplayReceiverType == RICReceiverTypeEnum.StockReceiver
                    ? option.GetCatStringForRICStock()
                    : option.GetCatString();

                var pair = new AcousticOptionsElement()
                {
                    Key = option,
                    DisplayText = displayText,
                    IsRecommended = AcousticOptionsSideManager.IsRecommendedEarPiece(option)
                };

                earpieceList.Add(pair);
            }
            Earpieces = earpieceList;
            // Without the placeholder, the manager's earpiece type must be listed or First throws.
            _SelectedEarpiece = ShowEmptyOption ? emptyPair : earpieceList.First(x => (EarpieceType)x.Key == AcousticOptionsSideManager.SelectedAcousticOption.EarpieceType);
            RaisePropertyChanged(() => SelectedEarpiece);
        }

        /// <summary>
        /// Tube sizes are strings and serve as both key and display text, so lookups compare them
        /// as strings against TubeSizeString.
        /// </summary>
        private void BuildTubeList()
        {
            var tubeList = new ObservableCollection<AcousticOptionsElement>();
            if (ShowEmptyOption)
            {
                tubeList.Add(emptyPair);
            }

            foreach (var option in AcousticOptionsSideManager.AvailableTubes)
            {
                var pair = new AcousticOptionsElement()
                {
                    Key = option,
                    DisplayText = option,
                    IsRecommended = AcousticOptionsSideManager.IsRecommendedTubeSize(option)
                };

                tubeList.Add(pair);
            }

            Tubes = tubeList;
            // Without the placeholder, the manager's TubeSizeString must be one of AvailableTubes
            // or First throws.
            _SelectedTube = ShowEmptyOption ? emptyPair : tubeList.First(x => (string)x.Key == AcousticOptionsSideManager.SelectedAcousticOption.TubeSizeString);
            RaisePropertyChanged(() => SelectedTube);
        }

        /// <summary>
        /// Picks the placeholder when shown. Otherwise it picks the element matching DisplayMatrix,
        /// or falls back to the first matrix. For example, with matrices listed and DisplayMatrix
        /// absent, the first one is selected; with an empty list and no placeholder, First throws.
        /// </summary>
        private void BuildReceiverMatrixList()
        {
            var matrixList = new ObservableCollection<AcousticOptionsElement>();

            if (ShowEmptyOption)
            {
                matrixList.Add(emptyPair);
            }

            foreach (var option in ReceiverChangeSideManager.AvailableMatrices)
            {
                var pair = new AcousticOptionsElement()
                {
                    Key = option,
                    DisplayText = option.ToString(),
                    IsRecommended = AcousticOptionsSideManager.IsRecommendedMatrix(option)
                };

                matrixList.Add(pair);
            }

            ReceiverMatricies = matrixList;

            if (ShowEmptyOption)
            {
                _SelectedMatrix = emptyPair;
            }
            else if (matrixList.Any(x => x != emptyPair && (Matrix)x.Key == ReceiverChangeSideManager.DisplayMatrix))
            {
                _SelectedMatrix = ShowEmptyOption ? emptyPair : matrixList.First(x => x != emptyPair && (Matrix)x.Key == ReceiverChangeSideManager.DisplayMatrix);
            }
            else
            {
                _SelectedMatrix = ShowEmptyOption ? emptyPair : matrixList.First();
            }

            RaisePropertyChanged(() => SelectedMatrix);
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// A pending receiver change always resyncs the receiver selections, the placeholder state
        /// and the manager's acoustic options.
        /// </summary>
        private void ReceiverChangeSideManager_PendingReceiverChanged(object sender, ReceiverChangeEventArgs e)
        {
            SyncSelectionWithReceiverChangeSideManager();
        }

        /// <summary>
        /// Forces the receiver type and matrix selections to the receiver manager's display values,
        /// turns the placeholder off, and then has the acoustics manager refresh its options for
        /// that receiver. Both lists must be built beforehand, and both display values must be
        /// present in them, or First throws.
        /// </summary>
        private void SyncSelectionWithReceiverChangeSideManager()
        {
            // The lists are rebuilt from the managers when they hold the placeholder. The lookups
            // below skip the placeholder either way, and clearing ShowEmptyOption afterwards
            // removes it from the lists.
            if (ReceiverTypes.Contains(emptyPair))
            {
                BuildReceiverTypes();
            }

            if (ReceiverMatricies.Contains(emptyPair))
            {
                BuildReceiverMatrixList();
            }

            _SelectedReceiverType = ReceiverTypes.First(x => x != emptyPair && (RICReceiverTypeEnum)x.Key == ReceiverChangeSideManager.DisplayReceiverType);
            _SelectedMatrix = ReceiverMatricies.First(x => x != emptyPair && (Matrix)x.Key == ReceiverChangeSideManager.DisplayMatrix);

            RaisePropertyChanged(() => SelectedReceiverType);
            RaisePropertyChanged(() => SelectedMatrix);

            // Ignored while ShowEmptyOption is itself running BuildLists, because of the internal
            // flag.
            ShowEmptyOption = false;

            // Runs last, so the acoustics manager sees the receiver values the selections now
            // show.
            AcousticOptionsSideManager.RefreshAvailableAcousticOptionsBasedOnReceiver(ReceiverChangeSideManager.DisplayReceiverType, ReceiverChangeSideManager.DisplayMatrix);
        }

        /// <summary>
        /// Resyncs only when the placeholder is selected and a resistive ID change is pending. In
        /// every case the enabled flags are refreshed, since three of them read the resistive ID
        /// receiver.
        /// </summary>
        private void ReceiverChangeSideManager_ResistiveIDStateChange(object sender, EventArgs e)
        {
            if (IsEmptyOptionSelected && ReceiverChangeSideManager.IsPendingResistiveIDChange)
            {
                SyncSelectionWithReceiverChangeSideManager();
            }

            RefreshEnabledStates();
        }

        /// <summary>
        /// Rebuilding replaces ReceiverMatricies and reselects using the same three-way rule as
        /// BuildLists.
        /// </summary>
        private void ReceiverChangeSideManager_AvailableMatricesChanged(object sender, EventArgs e)
        {
            BuildReceiverMatrixList();
            RaisePropertyChanged(() => SelectedMatrix);
        }
        #endregion

        #region Public Properties

        #region List Population
        /// <summary>
        /// Each list property is replaced wholesale by its builder rather than edited, so the
        /// setter's change notification is what makes bindings pick up the new collection.
        /// </summary>
        private ObservableCollection<AcousticOptionsElement> _receiverTypes;

        public ObservableCollection<AcousticOptionsElement> ReceiverTypes
        {
            get
            {
                return _receiverTypes;
            }
            set
            {
                _receiverTypes = value;
                RaisePropertyChanged(() => ReceiverTypes);
            }
        }

        private ObservableCollection<AcousticOptionsElement> _receiverMatricies;

        public ObservableCollection<AcousticOptionsElement> ReceiverMatricies
        {
            get
            {
                return _receiverMatricies;
            }
            set
            {
                _receiverMatricies = value;
                RaisePropertyChanged(() => ReceiverMatricies);
            }
        }

        private ObservableCollection<AcousticOptionsElement> _Connectors;

        public ObservableCollection<AcousticOptionsElement> Connectors
        {
            get { return _Connectors; }
            set
            {
                _Connectors = value;
                RaisePropertyChanged(() => Connectors);
            }
        }

        private ObservableCollection<AcousticOptionsElement> _Tubes;

        public ObservableCollection<AcousticOptionsElement> Tubes
        {
            get { return _Tubes; }
            set
            {
                _Tubes = value;
                RaisePropertyChanged(() => Tubes);
            }
        }

        private ObservableCollection<AcousticOptionsElement> _Earpieces;

        public ObservableCollection<AcousticOptionsElement> Earpieces
        {
            get { return _Earpieces; }
            set
            {
                _Earpieces = value;
                RaisePropertyChanged(() => Earpieces);
            }
        }

        private ObservableCollection<AcousticOptionsElement> _Vents;

        public ObservableCollection<AcousticOptionsElement> Vents
        {
            get { return _Vents; }
            set
            {
                _Vents = value;
                RaisePropertyChanged(() => Vents);
            }
        }
        #endregion

        #region Acoustic Selections
        private AcousticOptionsElement _SelectedConnector;

        public AcousticOptionsElement SelectedConnector
        {
            get { return _SelectedConnector; }
            set
            {
                if (SetConnnector(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.Connector, value);
                }
            }
        }

        /// <summary>
        /// Looks up the element in Connectors by key and stores that element rather than the one
        /// passed in, so the selection is always an item of the bound list. It then pushes the key
        /// to the manager and returns true; a null value, a missing list or an unmatched key
        /// returns false and changes nothing.
        /// </summary>
        private bool SetConnnector(AcousticOptionsElement value)
        {
            if (value != null && Connectors != null && Connectors.Any(x => (Connector)x.Key == (Connector)value.Key))
            {
                _SelectedConnector = Connectors.First(x => (Connector)x.Key == (Connector)value.Key);
                RaisePropertyChanged(() => SelectedConnector);
                RaisePropertyChanged(() => IsEmptyOptionSelected);
                AcousticOptionsSideManager.SetPosition(value.Key);
                return true;
            }
            return false;
        }

        private AcousticOptionsElement _SelectedTube;

        public AcousticOptionsElement SelectedTube
        {
            get { return _SelectedTube; }
            set
            {
                if (SetTubeSize(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.TubeSize, value);
                }
            }
        }

        private bool SetTubeSize(AcousticOptionsElement value)
        {
            // Tube keys are compared through ToString, matching how the list was keyed with
            // strings.
            if (value != null && Tubes != null && Tubes.Any(x => x.Key.ToString() == value.Key.ToString()))
            {
                _SelectedTube = Tubes.First(x => x.Key.ToString() == value.Key.ToString());
                RaisePropertyChanged(() => SelectedTube);
                RaisePropertyChanged(() => IsEmptyOptionSelected);
                AcousticOptionsSideManager.SetPosition(value.Key);
                return true;
            }
            return false;
        }

        private AcousticOptionsElement _SelectedVent;

        public AcousticOptionsElement SelectedVent
        {
            get { return _SelectedVent; }
            set
            {
                if (SetVent(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.Vent, value);
                }
            }
        }

        /// <summary>
        /// Accepts a vent only when the current selection is null or of the same key kind, so a
        /// vent cannot replace an earbud or the other way round. For example, with earbuds listed
        /// and one selected, a ModelingVent value returns false.
        /// </summary>
        private bool SetVent(AcousticOptionsElement value)
        {
            // A real choice turns the placeholder off. The vent list is then rebuilt so the match
            // below runs against a list without the placeholder, and SelectedVent reflects the
            // manager's value.
            if (ShowEmptyOption && !_AddingEmptyOptionInternally)
            {
                ShowEmptyOption = false;
                BuildVentList();
            }

            bool movePosition = false;
            if (value != null)
            {
                if (value.Key is ModelingVent)
                {
                    // The kind check uses SelectedVent after any rebuild above, so it compares
                    // against the manager's current vent or earbud.
                    if (SelectedVent == null || SelectedVent.Key is ModelingVent)
                    {
                        if (Vents != null && Vents.Any(x => (ModelingVent)x.Key == (ModelingVent)value.Key))
                        {
                            _SelectedVent = Vents.First(x => (ModelingVent)x.Key == (ModelingVent)value.Key);
                            movePosition = true;
                        }
                    }
                }
                if (value.Key is EarbudType)
                {
                    if (SelectedVent == null || SelectedVent.Key is EarbudType)
                    {

                        if (Vents != null && Vents.Any(x => (EarbudType)x.Key == (EarbudType)value.Key))
                        {
                            _SelectedVent = Vents.First(x => (EarbudType)x.Key == (EarbudType)value.Key);
                            movePosition = true;
                        }
                    }
                }
                // Only a successful match reaches the manager, and RefreshEnabledStates runs
                // because VentEnabled and IsEmptyOptionSelected may change.
                if (movePosition)
                {
                    RaisePropertyChanged(() => SelectedVent);
                    RaisePropertyChanged(() => IsEmptyOptionSelected);
                    AcousticOptionsSideManager.SetPosition(value.Key);
                    RefreshEnabledStates();
                    return true;
                }
            }
            return false;
        }

        private AcousticOptionsElement _SelectedMatrix;

        public AcousticOptionsElement SelectedMatrix
        {
            get { return _SelectedMatrix; }
            set
            {
                if (SetMatrix(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.ReceiverMatrix, value);
                }
            }
        }

        /// <summary>
        /// Returns false without doing anything until the matrix list exists. Otherwise it turns
        /// the placeholder off and rebuilds the matrices, then selects the listed element with the
        /// same matrix and asks the receiver manager to change the receiver.
        /// </summary>
        private bool SetMatrix(AcousticOptionsElement value)
        {
            if (ReceiverMatricies == null)
                return false;

            if (ShowEmptyOption && !_AddingEmptyOptionInternally)
            {
                ShowEmptyOption = false;
                BuildReceiverMatrixList();
            }

            if (value != null && ReceiverMatricies.Any(x => (Matrix)x.Key == (Matrix)value.Key))
            {
                _SelectedMatrix = ReceiverMatricies.First(x => (Matrix)x.Key == (Matrix)value.Key);
                RaisePropertyChanged(() => SelectedMatrix);
                RaisePropertyChanged(() => IsEmptyOptionSelected);

                // When the receiver type selection carries the placeholder's key, the manager's
                // current display type is passed, so a matrix change never requests the
                // placeholder as a receiver type.
                ReceiverChangeSideManager.ChangeReceiver(SelectedReceiverType.Key == emptyPair.Key ? ReceiverChangeSideManager.DisplayReceiverType : (RICReceiverTypeEnum)SelectedReceiverType.Key, (Matrix)value.Key);
                RefreshEnabledStates();
                return true;
            }
            return false;
        }

        private AcousticOptionsElement _SelectedReceiverType;

        public AcousticOptionsElement SelectedReceiverType
        {
            get { return _SelectedReceiverType; }
            set
            {
                if (SetReceiverType(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.ReceiverType, value);
                }
            }
        }

        /// <summary>
        /// Turning the placeholder off here rebuilds every list rather than one, because earpiece
        /// texts and the receiver lists depend on the receiver type.
        /// </summary>
        private bool SetReceiverType(AcousticOptionsElement value)
        {
            if (ShowEmptyOption && !_AddingEmptyOptionInternally)
            {
                ShowEmptyOption = false;
                BuildLists();
            }

            if (value != null && ReceiverTypes != null && ReceiverTypes.Any(x => (RICReceiverTypeEnum)x.Key == (RICReceiverTypeEnum)value.Key))
            {
                _SelectedReceiverType = ReceiverTypes.First(x => (RICReceiverTypeEnum)x.Key == (RICReceiverTypeEnum)value.Key);
                RaisePropertyChanged(() => SelectedReceiverType);
                RaisePropertyChanged(() => IsEmptyOptionSelected);

                // After the type change, each matrix's recommendation is recomputed in place,
                // keeping the existing matrix elements and selection.
                ReceiverChangeSideManager.ChangeReceiverType(((RICReceiverTypeEnum)value.Key));

                foreach (var matrixPair in ReceiverMatricies)
                {
                    // The Matrix is rebuilt from DisplayText, which BuildReceiverMatrixList set
                    // from the matrix's ToString form.
                    Matrix matrix = new Matrix(matrixPair.DisplayText);
                    matrixPair.IsRecommended = AcousticOptionsSideManager.IsRecommendedMatrix(matrix);                    
                }

                RefreshEnabledStates();                
                return true;
            }
            return false;
        }

        private AcousticOptionsElement _SelectedEarpiece;

        public AcousticOptionsElement SelectedEarpiece
        {
            get { return _SelectedEarpiece; }
            set
            {
                if (SetEarpiece(value))
                {
                    OnAcousticSelectionChanged(DisplayedAcousticOption.Earpiece, value);
                }
            }
        }

        /// <summary>
        /// Turning the placeholder off rebuilds the vent list along with the earpieces, because the
        /// earpiece type decides whether Vents holds vents or earbuds.
        /// </summary>
        private bool SetEarpiece(AcousticOptionsElement value)
        {
            if (ShowEmptyOption && !_AddingEmptyOptionInternally)
            {
                ShowEmptyOption = false;
                BuildEarpieceList();
                BuildVentList();
            }

            if (value != null && Earpieces != null && Earpieces.Any(x => (EarpieceType)x.Key == (EarpieceType)value.Key))
            {
                _SelectedEarpiece = Earpieces.First(x => (EarpieceType)x.Key == (EarpieceType)value.Key);
                RaisePropertyChanged(() => SelectedEarpiece);
                RaisePropertyChanged(() => IsEmptyOptionSelected);
                AcousticOptionsSideManager.SetPosition(value.Key);
                RefreshEnabledStates();
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The four flags are computed, so every change to their inputs must be followed by this
        /// call or bound controls keep stale states.
        /// </summary>
        private void RefreshEnabledStates()
        {
            RaisePropertyChanged(() => ReceiverTypeEnabled);
            RaisePropertyChanged(() => ReceiverMatrixEnabled);
            RaisePropertyChanged(() => EarpieceEnabled);
            RaisePropertyChanged(() => VentEnabled);
        }

        /// <summary>
        /// The receiver type can be changed only during a connected live fitting with no resistive
        /// ID receiver; the receiver manager must not be null here.
        /// </summary>
        public bool ReceiverTypeEnabled
        {
            get
            {
                return ReceiverChangeSideManager.IsLiveFitting &&
                       ReceiverChangeSideManager.IsConnected &&
                       ReceiverChangeSideManager.ResistiveIDReceiver == null;
            }
        }

        /// <summary>
        /// Unlike the receiver type, this does not require a connection, but any selected
        /// placeholder disables it.
        /// </summary>
        public bool ReceiverMatrixEnabled
        {
            get
            {
                return !IsEmptyOptionSelected &&
                       ReceiverChangeSideManager.IsLiveFitting &&
                      (ReceiverChangeSideManager.ResistiveIDReceiver == null);
            }
        }

        /// <summary>
        /// A resistive ID receiver disables earpiece choice while disconnected; otherwise only a
        /// selected placeholder disables it.
        /// </summary>
        public bool EarpieceEnabled
        {
            get
            {
                if ((ReceiverChangeSideManager.ResistiveIDReceiver != null) && (!ReceiverChangeSideManager.IsConnected))
                {
                    return false;
                }

                return !IsEmptyOptionSelected;
            }
        }

        public bool VentEnabled
        {
            get
            {
                if ((ReceiverChangeSideManager.ResistiveIDReceiver != null) && (!ReceiverChangeSideManager.IsConnected))
                {
                    return false;
                }

                // When earpieces are supported but none is chosen, or the choice is Unknown, vents
                // are disabled. For example, SupportsEarpiece true with an Unknown earpiece gives
                // checkVent true and VentEnabled false.
                var checkVent = AcousticOptionsSideManager.SupportsEarpiece && (SelectedEarpiece == null || (EarpieceType)SelectedEarpiece.Key == EarpieceType.Unknown);

                return !IsEmptyOptionSelected && !checkVent;
            }
        }

        /// <summary>
        /// True when any of the six selections is the shared placeholder, compared by reference; a
        /// selection that only looks the same does not count.
        /// </summary>
        public bool IsEmptyOptionSelected
        {
            get
            {
                return SelectedReceiverType == emptyPair ||
                       SelectedMatrix == emptyPair ||
                       SelectedEarpiece == emptyPair ||
                       SelectedVent == emptyPair ||
                       SelectedConnector == emptyPair ||
                       SelectedTube == emptyPair;
            }
        }

        /// <summary>
        /// Applies a selection through the same Set… helpers as the public setters but never raises
        /// AcousticSelectionChanged, so callers can mirror a choice without notifying listeners. A
        /// value that does not match is ignored silently.
        /// </summary>
        public void SetAcousticOptionWithoutEvents(DisplayedAcousticOption option, AcousticOptionsElement pair)
        {
            switch (option)
            {

                case DisplayedAcousticOption.Connector:
                    SetConnnector(pair);
                    break;
                case DisplayedAcousticOption.TubeSize:
                    SetTubeSize(pair);
                    break;
                case DisplayedAcousticOption.ReceiverType:
                    SetReceiverType(pair);
                    break;
                case DisplayedAcousticOption.ReceiverMatrix:
                    SetMatrix(pair);
                    break;
                case DisplayedAcousticOption.Earpiece:
                    SetEarpiece(pair);
                    break;
                case DisplayedAcousticOption.Vent:
                    SetVent(pair);
                    break;
                // Unlisted options fall through and change nothing.
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Raised only for selections made through the public Selected… setters that succeed, and
        /// never for manager-driven or SetAcousticOptionWithoutEvents changes.
        /// </summary>
        public event EventHandler<AcousticSelectionChangedEventArgs> AcousticSelectionChanged;

        public void OnAcousticSelectionChanged(DisplayedAcousticOption property, AcousticOptionsElement selection)
        {
            // Copying the delegate first keeps the null check and the call on the same instance,
            // even if the last handler unsubscribes in between.
            var handler = AcousticSelectionChanged;

            if (handler != null)
            {
                handler(this, new AcousticSelectionChangedEventArgs(property, selection));
            }
        }
    }
}
