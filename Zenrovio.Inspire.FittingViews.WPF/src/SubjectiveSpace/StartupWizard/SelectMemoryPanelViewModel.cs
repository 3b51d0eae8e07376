/*
 * Backs a memory-selection panel. It builds one row per memory index that is visible on every
 * included instrument, decides which rows can be chosen, and exposes commands and labels that read
 * and write wizard state held by the ISubjectiveSpaceWizardManager. Choosing a row stores its
 * index and label in the manager, passes the index to the current-memory provider and moves the
 * wizard to SubjectiveSpaceActiveState. After a save, CreateCopyArrowGeometries draws arrows from
 * the just-saved row to the other enabled rows. ApplyTinnitusToAllMemories copies that memory's
 * tinnitus band levels to the other memories inside one undo transaction.
 */
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    /// <summary>
    /// IDisposable is implemented only to remove the PropertyChanged subscription on the data
    /// context; until Dispose runs, that subscription keeps this view model reachable from the
    /// context.
    /// </summary>
    public class SelectMemoryPanelViewModel : PropertyChangedViewModel, IDisposable
    {
        #region Properties

        private ISubjectiveSpaceWizardManager _stateMgr;
        private ObservableCollection<MemoryInfo> _memoryInfos;
        private bool _wasAnyMemoryJustSaved;
        public ISubjectiveSpaceWizardManager StateManager
        {
            get
            {
                return _stateMgr;
            }
        }
        /// <summary>
        /// SelectMemoryCommand hands the chosen index to this provider through its mediated setter,
        /// so a connected remote follows the selection.
        /// </summary>
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider
        {
            get;
            private set;
        }
        public SubjectiveSpaceDataContext SubjectiveSpaceDataContext
        {
            get;
            set;
        }
        #endregion

        #region Ctor, Dtor

        /// <summary>
        /// The manager must be stored before PopulateMemoryCollection runs, because building the
        /// rows reads instruments, sides and the tinnitus flag from it.
        /// </summary>
        public SelectMemoryPanelViewModel(ISubjectiveSpaceWizardManager stateMgr, SubjectiveSpaceDataContext ssdc, ICurrentMemoryIndexProvider currentMemoryIndexProvider)
        {
            _stateMgr = stateMgr;
            CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            this.SubjectiveSpaceDataContext = ssdc;
            this.SubjectiveSpaceDataContext.PropertyChanged += SubjectiveSpaceDataContext_PropertyChanged;
            PopulateMemoryCollection();
        }

        /// <summary>
        /// Only the two remote-state properties that ConnectedLabel reads cause a re-notification;
        /// every other property change on the context is ignored.
        /// </summary>
        private void SubjectiveSpaceDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if( e.PropertyName == "RemoteControlWasUsed" || 
                e.PropertyName == "IsRemoteConnected" )
            {
                RaisePropertyChanged(() => ConnectedLabel);
            }
        }

        public void Dispose()
        {
            this.SubjectiveSpaceDataContext.PropertyChanged -= SubjectiveSpaceDataContext_PropertyChanged;
        }
        #endregion

        #region ComboPath Data
        /// <summary>
        /// Holds the union of all copy arrows. CreateCopyArrowGeometries never resets it, so a call
        /// that finds no source or no target leaves the previous geometry in place. Setting it
        /// raises no change notification.
        /// </summary>
        public Geometry CopyArrowsGeometry
        {
            get;
            set;
        }
        /// <summary>
        /// The first row flagged WasJustSaved is the arrow source, and every other enabled row gets
        /// one arrow. For example, with rows 0 to 3 all enabled and row 1 just saved, the arrows
        /// 1→0, 1→2 and 1→3 are unioned into one geometry.
        /// </summary>
        public void CreateCopyArrowGeometries()
        {
            // Get JustSaved Idx for arrow source
            MemoryInfo miSource = _memoryInfos.FirstOrDefault(mi => mi.WasJustSaved);
            if (miSource == null)
            {
                return;
            }
            // get index of Index
            int idxMemSource = miSource.Index;

            // just track how many arrows were found/drawn
            int cArrowsDrawn = 0;

            foreach(MemoryInfo mi in _memoryInfos)
            {
                if (mi.IsEnabled
                    && !mi.WasJustSaved)
                {
                    // draw the arrow geometry
                    Geometry oneArrow = CreateSingleArrowGeometry(idxMemSource, mi.Index);

                    // if it's the first one, assign it, 'else' union it
                    if (cArrowsDrawn == 0)
                    {
                        CopyArrowsGeometry = oneArrow;
                    }
                    else
                    {
                        // Each further arrow wraps the previous result in a new CombinedGeometry,
                        // so n arrows give n-1 nested union levels.
                        CopyArrowsGeometry = new CombinedGeometry(GeometryCombineMode.Union, CopyArrowsGeometry, oneArrow);
                    }
                    ++cArrowsDrawn;
                }
            }
        }
        /// <summary>
        /// Maps a memory index to its row position, which differs from the index when some memories
        /// are not visible. For example, with visible indices 0, 2 and 3, index 2 is at position 1.
        /// An index with no row gives -1, because IndexOf(null) finds nothing.
        /// </summary>
        private int GetAbsolutePositionOfIndex(int idx)
        {
            return _memoryInfos.IndexOf(_memoryInfos.FirstOrDefault(mi => mi.Index == idx));
        }
        /// <summary>
        /// Works in row positions, each row being 40 units high. The outline has a horizontal bar
        /// at the destination row's centre and a 6-unit-wide vertical shaft 40 units long per row
        /// of distance. Example: source at row 2 and destination at row 0 give a body of 80, a
        /// centre y of 20, yNegative3 of 23 and yPositive3 of 17. The shaft then runs from y 29 to
        /// 109, which reaches into row 2 (y 80 to 120).
        /// </summary>
        private Geometry CreateSingleArrowGeometry(int idxMemSource, int idxMemDest)
        {
            idxMemSource = GetAbsolutePositionOfIndex(idxMemSource);
            idxMemDest = GetAbsolutePositionOfIndex(idxMemDest);

            // I'm not actually using the memory index here, I'm using absolute position
            int diffAbs = idxMemDest - idxMemSource;
            // absolutePosDestination is less than absolutePosSource)
            bool bDestinationLessthanSource = (idxMemDest < idxMemSource);
            // Every vertical offset is multiplied by this factor. A value of +1 sends the shaft
            // toward larger y (downward) when the destination row is above the source; -1 sends it
            // upward otherwise.
            int factorDownUp = (idxMemDest < idxMemSource) ? 1 : -1;

            // The bar runs from x 16 to 16 + 72 = 88. The shaft's two edges sit at 94 and 100,
            // which makes the shaft 6 units wide.
            double lengthArrowHead = 72.0;
            double lengthArrowBody = (double)40 * Math.Abs(diffAbs);
            double ycenterSourceMem = (double)40 * idxMemDest + 20;   // memory boxes are 40 high.
            double yNegative3 = (bDestinationLessthanSource) ? ycenterSourceMem + 3 : ycenterSourceMem - 3;
            double yPositive3 = (bDestinationLessthanSource) ? ycenterSourceMem - 3 : ycenterSourceMem + 3;

            double x22Offset = 16.0 /* table offset inside ListView */ + lengthArrowHead + 6.0;
            double x28Offset = 16.0 /* table offset inside ListView */ + lengthArrowHead + 12.0;

            StreamGeometry sg = new StreamGeometry();
            // One closed figure: a curved point at x 0, out along one side of the bar, a rounded
            // turn into the shaft, down its near edge, across its end, back up its far edge, a
            // rounded turn onto the other side of the bar, and a curve back to the point.
            using (StreamGeometryContext m_sgc = sg.Open())
            {
                m_sgc.BeginFigure(new System.Windows.Point(0.0, ycenterSourceMem), isFilled: true, isClosed: true);
                m_sgc.QuadraticBezierTo(new System.Windows.Point(8.0, ycenterSourceMem + 1 * factorDownUp), new System.Windows.Point(16.0, yNegative3 + 4 * factorDownUp), true, false);
                m_sgc.LineTo(new System.Windows.Point(16.0, yNegative3), true, true);

                m_sgc.LineTo(new System.Windows.Point(16.0 + lengthArrowHead, yNegative3), true, false);
                m_sgc.QuadraticBezierTo(new System.Windows.Point(x22Offset, yNegative3), new System.Windows.Point(x22Offset, yNegative3 + 6 * factorDownUp), true, false);

                m_sgc.LineTo(new System.Windows.Point(x22Offset, yNegative3 + (6 + lengthArrowBody) * factorDownUp), true, false);
                m_sgc.LineTo(new System.Windows.Point(x28Offset, yNegative3 + (6 + lengthArrowBody) * factorDownUp), true, false);
                m_sgc.LineTo(new System.Windows.Point(x28Offset, yNegative3 + 6 * factorDownUp), true, false);

                m_sgc.QuadraticBezierTo(new System.Windows.Point(x28Offset, yPositive3), new System.Windows.Point(16.0 + lengthArrowHead, yPositive3), true, false);

                m_sgc.LineTo(new System.Windows.Point(16.0, yPositive3), true, false);
                m_sgc.LineTo(new System.Windows.Point(16.0, yPositive3 - 4 * factorDownUp), true, false);

                m_sgc.QuadraticBezierTo(new System.Windows.Point(8.0, ycenterSourceMem - 1 * factorDownUp), new System.Windows.Point(0.0, ycenterSourceMem), true, false);
            }
            // Freezing makes the geometry immutable, so WPF can share it without change tracking;
            // CombinedGeometry only reads it.
            sg.Freeze();

            return sg;
        }
        #endregion

        #region View

        /// <summary>
        /// Sets HasBeenSaved on each listed row. A null list is ignored and indices with no row are
        /// skipped. Flags are only set here, never cleared, so rows marked by earlier calls stay
        /// marked.
        /// </summary>
        public void SetSavedMemoryIndices(List<int> savedIndices)
        {
            if (savedIndices == null)
            {
                return;
            }

            foreach (int idx in savedIndices)
            {
                MemoryInfo mi = _memoryInfos.FirstOrDefault(m => m.Index == idx);
                if (mi != null)
                {
                    mi.HasBeenSaved = true;
                }
            }
        }

        /// <summary>
        /// Rows come from the memory indices visible on every included side; an excluded side is
        /// passed to the intersection helper as null.
        /// </summary>
        private void PopulateMemoryCollection()
        {
            GenericPair<FittingInstrument> fi = _stateMgr.GetInstruments();
            List<int> memoryIndices = MemoriesUtils.GetIntersectionOfVisibleMemoryIndicesForAllInstruments(_stateMgr.GetValidSide().IsSideIncluded(Side.Left) ? fi.GetValue(Side.Left).Instrument : null,
                                                                                                           _stateMgr.GetValidSide().IsSideIncluded(Side.Right) ? fi.GetValue(Side.Right).Instrument : null);
            _memoryInfos = new ObservableCollection<MemoryInfo>();
            foreach (int idx in memoryIndices)
            {
                // In Tinnitus SoundPoint mode a row starts unselectable and becomes selectable
                // when a side's tinnitus feature allows the memory. Otherwise it starts
                // selectable, and a side with no SoundPoint feature, or whose feature disallows
                // the memory, clears the flag.
                bool bMemoryIndexSelectable = (_stateMgr.IsTinnitusSoundPoint) ? false : true;
                foreach (Side side in _stateMgr.GetValidSide().GetSingleSideIterator())
                {
                    IAudiologyInstrument instrument = fi.GetValue(side).Instrument;
                    if (_stateMgr.IsTinnitusSoundPoint)
                    {
                        ISoundPointTinnitusFeature spTFeature = instrument.GetFeature<ISoundPointTinnitusFeature>();
                        if (spTFeature != null && spTFeature.IsMemoryAllowedForSoundPoint(idx))
                        {
                            bMemoryIndexSelectable = true;
                        }
                    }
                    else
                    {
                        ISoundPointFeature spFeature = instrument.GetFeature<ISoundPointFeature>();
                        if (spFeature == null || !spFeature.IsMemoryAllowedForSoundPoint(idx))
                        {
                            bMemoryIndexSelectable = false;
                        }
                    }

                    // A coil restriction clears the flag at the point where that side is checked.
                    if (DoesCoilRestrictionApplyToMemory(instrument, idx))
                    {
                        bMemoryIndexSelectable = false;
                    }
                }

                // Every row starts neither saved nor just saved. The back-reference lets the
                // panel's click handler reach this view model from the button's DataContext.
                MemoryInfo mi = new MemoryInfo()
                {
                    Index = idx,
                    DisplayName = GetMemoryDisplayLabel(idx),
                    HasBeenSaved = false,
                    WasJustSaved = false,
                    IsEnabled = bMemoryIndexSelectable,
                    SelectMemoryPanelViewModel = this
                };
                _memoryInfos.Add(mi);
            }
        }

        /// <summary>
        /// Both conditions are required: the memory's environment is coil or loop, and the
        /// instrument reports Tesla or newer.
        /// </summary>
        private bool DoesCoilRestrictionApplyToMemory(IAudiologyInstrument instrument, int memoryIndex)
        {
            return instrument.GetMemory(memoryIndex).MemoryEnvironment.IsCoilOrLoopEnvironment() &&
                instrument.IsTeslaOrNewer();
        }

        /// <summary>
        /// Returns the auto-streaming synonym as soon as a side that supports that feature has this
        /// memory marked as auto streaming. Otherwise the sides' environment names are joined, and
        /// a second name is appended only if it differs: "A" and "A" give "A", while "A" and "B"
        /// give "A, B".
        /// </summary>
        private string GetMemoryDisplayLabel(int idx)
        {
            string sLabel = null;
            foreach (Side side in _stateMgr.GetValidSide().GetSingleSideIterator())
            {
                IAudiologyInstrument instrument = _stateMgr.GetInstruments().GetValue(side).Instrument;
                IMemory memory = instrument.GetMemory(idx);
                if (instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AutoStreamingToneModeFeature) &&
                    memory.IsAutoStreamingMemory)
                {
                    return instrument.GetTranslatedSynonym(Synonyms.AutoStreamerConsiderThisMemory);
                }
                if (sLabel == null)
                {
                    sLabel = memory.CurrentEnvironmentName;
                }
                else    // It is backlinq
                {
                    string sLabelOther = memory.CurrentEnvironmentName;
                    if (sLabel != sLabelOther)
                    {
                        sLabel += ", " + sLabelOther;
                    }
                }
            }

            string sFormatString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemoryPanel_SelectMemoryPanelDisplayLabel_Format_1642785);
            // The number shown is one-based, so memory index 0 appears as 1.
            return string.Format(CultureInfo.CurrentCulture, sFormatString, (idx + 1).ToString(CultureInfo.CurrentCulture), sLabel);
        }

        public ObservableCollection<MemoryInfo> MemoryInfos
        {
            get
            {
                return _memoryInfos;
            }
        }
        public bool WasAnyMemoryJustSaved
        {
            get
            {
                return _wasAnyMemoryJustSaved;
            }
            set
            {
                _wasAnyMemoryJustSaved = value;
                RaisePropertyChanged(() => WasAnyMemoryJustSaved);
            }
        }

        /// <summary>
        /// A new DelegateCommand is built on each get. The parameter must be an int memory index
        /// that has a row, because both delegates dereference the row they find. CanExecute mirrors
        /// the row's IsEnabled, so disabled rows cannot be chosen.
        /// </summary>
        public DelegateCommand SelectMemoryCommand
        {
            get
            {
                return new DelegateCommand(o =>
                {
                    int idxSelected = (int)o;
                    _stateMgr.SelectedMemoryIndex = idxSelected;
                    _stateMgr.SelectedMemoryLabel = _memoryInfos.FirstOrDefault(mi => mi.Index == idxSelected).DisplayName;
                    // cross-talk with remote if we're connected
                    CurrentMemoryIndexProvider.SetCurrentMemoryIndexWithMediation(idxSelected);

                    _stateMgr.TransitionToState<SubjectiveSpaceActiveState>();
                },
                o =>
                {
                    int idxSelected = (int) o;
                    return _memoryInfos.FirstOrDefault(mi => mi.Index == idxSelected).IsEnabled; 
                });
            }
        }

        /// <summary>
        /// For each instrument that has a tinnitus feature and whose source memory is visible,
        /// enabled and stimulus-enabled, the method gathers the band controllers of every enabled,
        /// stimulus-enabled memory whose row is not WasJustSaved. It then copies each band's
        /// StimulusLevelPosition from the source to those memories. Tracking and all writes happen
        /// inside one undo transaction.
        /// </summary>
        internal void ApplyTinnitusToAllMemories(int idxSourceMemory)
        {
            bool bErrorFlag = false;
            List<int> listOfMemoriesCopiedTo = new List<int>();
            try 
            { 
              // Copy To All Analytics
              TrackData.TrackTinnitusSoundSpaceCopyToAllMemories();
              // now get band controller value for source memory
              GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemoryPanel_CopyTinnitusSPToAllMemoriesUndoTransaction_Text_1642786), SubjectiveSpaceDataContext.SupportedSide);
                foreach (FittingInstrument fitinstr in _stateMgr.GetInstruments().Enumerate())
                {
                    if (fitinstr != null && fitinstr.Instrument != null)
                    {
                        ITinnitusFeature tfeature = fitinstr.Instrument.GetFeature<ITinnitusFeature>();
                        if (tfeature != null && fitinstr.Instrument.Memories.ContainsVisibleMemoryIndex(idxSourceMemory) && fitinstr.Instrument.GetMemory(idxSourceMemory).Enabled && tfeature.GetMemoryController(idxSourceMemory).StimulusEnabled)
                        {
                            int cBands = tfeature.BandCount;
                            ITinnitusBandController[] bandControllersSource = new ITinnitusBandController[cBands];
                            for (int idxBand = 0; idxBand < cBands; ++idxBand)
                            {
                                bandControllersSource[idxBand] = tfeature.GetBandController(idxSourceMemory, idxBand);
                            }
                            List<ITinnitusBandController[]> listBandControllersToChange = new List<ITinnitusBandController[]>();
                            // Walks the rows in order with a running counter used as the memory
                            // index, and stops at the first counter value the instrument does not
                            // list as visible. For example, three rows over an instrument whose
                            // visible memories are 0 and 1 stop after two.
                            int idxVisibleMemories = 0;
                            foreach (MemoryInfo mi in _memoryInfos)
                            {
                                if (!fitinstr.Instrument.Memories.ContainsVisibleMemoryIndex(idxVisibleMemories))
                                {
                                    break;
                                }

                                if (fitinstr.Instrument.GetMemory(idxVisibleMemories).Enabled &&
                                  tfeature.GetMemoryController(idxVisibleMemories).StimulusEnabled &&
                                  !mi.WasJustSaved)
                                {
                                    ITinnitusBandController[] bandControllersOneMemory = new ITinnitusBandController[cBands];
                                    for (int idxBand = 0; idxBand < cBands; ++idxBand)
                                    {
                                        bandControllersOneMemory[idxBand] = tfeature.GetBandController(idxVisibleMemories, idxBand);
                                    }

                                    listBandControllersToChange.Add(bandControllersOneMemory);
                                    listOfMemoriesCopiedTo.Add(idxVisibleMemories);
                                }

                                ++idxVisibleMemories;
                            }

                            // All source controllers are collected before any write. The writes
                            // then go band by band across every target memory.
                            if (listBandControllersToChange.Count > 0)
                            {
                                for (int idxBand = 0; idxBand < cBands; ++idxBand)
                                {
                                    foreach (ITinnitusBandController[] bandControllersOneMemory in listBandControllersToChange)
                                    {
                                        bandControllersOneMemory[idxBand].StimulusLevelPosition = bandControllersSource[idxBand].StimulusLevelPosition;
                                    }
                                } 
                            }
                        }
                    }
                }
            }
            catch
            {
                bErrorFlag = true;
                GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
            }
            finally
            {
                // Runs on both paths, but only the success path ends the transaction and reports
                // results. After an abort the exception is swallowed, and the manager's saved list
                // and copy-to-all fields are left untouched.
                if (!bErrorFlag)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                    foreach (int idxVisibleMemories in listOfMemoriesCopiedTo)
                    {
                        // These saved indices and the copy-to-all flag and source are what
                        // SettingsSavedString and CopiedSettingsFromMemoryNumberString read back
                        // through the manager.
                        _stateMgr.AddSavedMemoryIndex(idxVisibleMemories);
                    }
                    _stateMgr.CopyToAllHasOccurred = true;
                    _stateMgr.IdxCopyToAllSourceMemory = idxSourceMemory;
                }
            }
        }
        /// <summary>
        /// The panel's click handler checks CanExecute and then calls ApplyTinnitusToAllMemories
        /// directly. CanExecute requires at least two enabled rows and requires the given index to
        /// be the just-saved row.
        /// </summary>
        public DelegateCommand ApplyTinnitusToAllMemoriesCommand
        {
            get
            {
                return new DelegateCommand(o => 
                {
                },
                o =>
                {
                    int idxMem = (int) o;
                    return _memoryInfos.Count(mi => mi.IsEnabled) >= 2 && _memoryInfos.FirstOrDefault(mi => mi.Index == idxMem).WasJustSaved;
                });
            }
        }

        /// <summary>
        /// The exit command can always run; it asks the manager to close the wizard dialog.
        /// </summary>
        public DelegateCommand ExitCommand
        {
            get
            {
                return new DelegateCommand(o =>
                {
                    _stateMgr.CloseSoundPointWizardDialog();
                },
                o =>
                {
                    return true;
                });
            }
        }

        #endregion

        #region View calc properties and Labels
        /// <summary>
        /// True when some enabled row has not been saved yet. An empty collection gives false,
        /// which blanks both prompt strings below.
        /// </summary>
        private bool DoSelectableMemoriesExist()
        {
            foreach (var mi in _memoryInfos)
                if (!mi.HasBeenSaved && mi.IsEnabled)
                    return true;

            return false;
        }
        /// <summary>
        /// A copy-to-all message takes precedence over a single-save message. A
        /// JustSavedMemoryIndex of -1 means nothing was just saved and yields null.
        /// </summary>
        public string SettingsSavedString
        {
            get
            {
                if (CopyToAllHasOccurred)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_CopiedSettingsToAllMemories_1642787);
                }
                else if (_stateMgr.JustSavedMemoryIndex == -1)
                {
                    return null;
                }
                else
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_ThanksMessageTitle_1642774);
                }
            }
        }

        /// <summary>
        /// Uses the same -1 sentinel as SettingsSavedString, so the checkmark shows for a single
        /// save and stays visible while JustSavedMemoryIndex is set.
        /// </summary>
        public bool ShowSuccessCheckmark
        {
            get
            {
                return _stateMgr.JustSavedMemoryIndex != -1;
            }
        }

        public bool CopyToAllHasOccurred
        {
            get
            {
                return _stateMgr.CopyToAllHasOccurred;
            }
        }

        public int IdxCopyToAllSourceMemory
        {
            get
            {
                return _stateMgr.IdxCopyToAllSourceMemory;
            }
        }

        /// <summary>
        /// Shows the source memory one-based; an IdxCopyToAllSourceMemory of 2 appears as 3.
        /// </summary>
        public string CopiedSettingsFromMemoryNumberString
        {
            get
            {
                string sFormatString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_CopiedSettingsToAllMemories_1642788);
                return string.Format(CultureInfo.CurrentCulture, sFormatString, (IdxCopyToAllSourceMemory+1));
            }
        }

        /// <summary>
        /// Non-empty only while an unsaved, enabled row remains and the user has just saved or
        /// cancelled.
        /// </summary>
        public string ContinuePromptString
        {
            get
            {
                if (DoSelectableMemoriesExist() && (_stateMgr.JustCancelledForMemory || _stateMgr.JustSavedMemoryIndex != -1))
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_ContinueScreenPrompt_1642742);
                }
                return "";
            }
        }
        /// <summary>
        /// Empty when nothing is left to select. After a save or cancel, the after-save wording
        /// replaces the first prompt, with separate texts for Tinnitus SoundPoint and plain
        /// SoundPoint.
        /// </summary>
        public string SelectMemoryPromptString
        {
            get
            {
                if (!DoSelectableMemoriesExist())
                {
                    return "";
                }
                string sPrompt = (_stateMgr.IsTinnitusSoundPoint) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_TinnitusSPPrompt_1642743) :
                                                                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_SoundPointPrompt_1642744);
                if (_stateMgr.JustCancelledForMemory || _stateMgr.JustSavedMemoryIndex != -1)
                {
                    sPrompt = (_stateMgr.IsTinnitusSoundPoint) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_TinnitusSPPromptAfterSave_1642745) :
                                                                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelectMemory_SoundPointPromptAfterSave_1642746);
                }
                return sPrompt;
            }
        }

        /// <summary>
        /// Stays "PC" until the remote has been used. After that it picks connected or disconnected
        /// text and inserts the remote name when one is set. The remote name is formatted with the
        /// invariant culture, unlike the memory labels.
        /// </summary>
        public string ConnectedLabel
        {
            get
            {
                string sConnectionLabel = "PC";
                if( SubjectiveSpaceDataContext.RemoteControlWasUsed)
                {
                    if (SubjectiveSpaceDataContext.IsRemoteConnected)
                    {
                        if (string.IsNullOrEmpty(_stateMgr.ConnectedRemoteName))
                        {
                            sConnectionLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SubjectiveSpaceStartupWizard_PC_CONNECTED_NO_CUSTOM_NAME_1642747);
                        }
                        else
                        {
                            sConnectionLabel = string.Format(CultureInfo.InvariantCulture,
                                                             UITranslator.GetString(InspireStringEnums.InspireStringKeys
                                .SubjectiveSpaceStartupWizard_iPad_CONNECTED_WITH_CUSTOM_NAME_1642748),
                                                            _stateMgr.ConnectedRemoteName);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_stateMgr.ConnectedRemoteName))
                        {
                            sConnectionLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SubjectiveSpaceStartupWizard_PC_DISCONNECTED_NO_CUSTOM_NAME_1642749);
                        }
                        else
                        {
                            sConnectionLabel = string.Format(CultureInfo.InvariantCulture,
                                                             UITranslator.GetString(InspireStringEnums.InspireStringKeys.SubjectiveSpaceStartupWizard_iPad_DISCONNECTED_WITH_CUSTOM_NAME_1642750),
                                                             _stateMgr.ConnectedRemoteName);
                        }

                        // Always add 'Syncing...' to the end of the 'disconnected' text
                        sConnectionLabel += " ";
                        sConnectionLabel += UITranslator.GetString(InspireStringEnums.InspireStringKeys.SubjectiveSpaceStartupWizard_SYNCING_1642751);
                    }
                }
                return sConnectionLabel;
            }
        }

        #endregion

        #region nested memory info
        /// <summary>
        /// One row of the list. IsEnabled, HasBeenSaved and WasJustSaved raise a change
        /// notification on every set, even when the value does not change. Index, DisplayName and
        /// the back-reference are filled in PopulateMemoryCollection and do not notify.
        /// </summary>
        public class MemoryInfo : PropertyChangedViewModel
        {
            private bool _enabled;
            private bool _hasBeenSaved;
            private bool _wasJustSaved;
            public SelectMemoryPanelViewModel SelectMemoryPanelViewModel { get; set; }
            public int Index { get; set; }
            public string DisplayName { get; set; }
            public bool IsEnabled
            {
                get
                {
                    return _enabled;
                }
                set
                {
                    _enabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                }
            }
            public bool HasBeenSaved
            {
                get
                {
                    return _hasBeenSaved;
                }
                set
                {
                    _hasBeenSaved = value;
                    RaisePropertyChanged(() => HasBeenSaved);
                }
            }

            public bool WasJustSaved
            {
                get
                {
                    return _wasJustSaved;
                }
                set
                {
                    _wasJustSaved = value;
                    RaisePropertyChanged(() => WasJustSaved);
                }
            }
        }
        #endregion
    }
}
