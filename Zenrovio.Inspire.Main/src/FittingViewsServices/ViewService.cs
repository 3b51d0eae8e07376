/*
 * Supplies MEF-exported services for the fitting views. PromptToFlattenResponse shows a
 * confirmation dialog before a response is flattened for volume control or tinnitus. It builds the
 * dialog text from per-ear lists of affected memories, records the visit and the answer through
 * data tracking, and returns true only when the update button was clicked. Two visibility manager
 * factories hand out disposable curve visibility managers per side: one uses the fitting
 * controller's graphing data, the other creates and caches report graphing data per side. A last
 * provider reads from the fitting model whether a side was originally live.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

using FittingGraphs = Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    /// <summary>
    /// Non-shared, so each import creates a new instance. The constructor copies the CROS
    /// transmitter side from the fitting model at that moment, and an existing instance does not
    /// see later changes to the model.
    /// </summary>
    [Export(typeof(IPromptToFlattenResponse)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class PromptToFlattenResponse : IPromptToFlattenResponse
    {
        [ImportingConstructor]
		public PromptToFlattenResponse(FittingModel fittingModel)
        {
			this.CrosTransmitterSide = fittingModel.CrosTransmitterSide;
        }

        /// <summary>
        /// Set only by the constructor; read by ConvertSideArgumentForCrosTransmitterSide to remap
        /// Side.CrosTransmitter before the message is composed.
        /// </summary>
        public Side CrosTransmitterSide { get; private set; }

        #region IPromptToFlattenResponse

        /// <summary>
        /// Shows the dialog on the calling thread, unlike the tinnitus variant, which marshals onto
        /// the application dispatcher. Apart from that, the two prompts differ only in the format
        /// string, dialog identifier and tracking labels.
        /// </summary>
        public bool PromptUserToFlattenResponseForVolumeControl(Side side, Dictionary<Side, IEnumerable<IMemory>> affectedMemories)
        {
            // Track each call for this dialog
            DataTracking.TrackData.DialogVisited("Frequency Response Warning Dialog");
			string result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(
				this.ComposeMessage(this.ConvertSideArgumentForCrosTransmitterSide(side), affectedMemories, GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainMultibandMaxOutputFormatString)),
				string.Empty, // Title
				GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainUpdateResponseButtonText),
				true,
				GlobalResources.UITranslator.GetString(InspireStringKeys.CancelButtonText),
				false,
				CustomMessageBoxIcon.None,
				"ReserveGainFrequencyResponseDialog",
				null
				);

            // Get the response selected and track
            bool doIt = result == GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainUpdateResponseButtonText);
            // The dialog returns the text of the clicked button, so only an exact match with the
            // translated update button text counts as consent. Cancel, or any other result such as
            // closing the dialog, gives false and is tracked as Cancel.
            DataTracking.TrackData.TrackGenericDictionarySingleEntry("Frequency Response Warning Dialog", "Frequency Response Warning Dialog - User Response", doIt ? "Continue" : "Cancel");
			
			return doIt;
        }

        public bool PromptUserToFlattenResponseForTinnitus(Side side, Dictionary<Side, IEnumerable<IMemory>> affectedMemories)
        {
			// Dispatcher.Invoke runs the dialog on the UI thread and blocks the caller until the
			// user answers, then hands the boolean back. This makes the prompt usable from a
			// background thread.
			return Application.Current.Dispatcher.Invoke(() =>
            {
                // Track each call for this dialog
                DataTracking.TrackData.DialogVisited("Tinnitus Response Warning Dialog");
                string result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(
                    this.ComposeMessage(this.ConvertSideArgumentForCrosTransmitterSide(side), affectedMemories, GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainMultibandMaxOutputFormatString2)),
                    string.Empty, // Title
                    GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainUpdateResponseButtonText),
                    true,
                    GlobalResources.UITranslator.GetString(InspireStringKeys.CancelButtonText),
                    false,
                    CustomMessageBoxIcon.None,
                    "ReserveGainFrequencyResponseTinnitusDialog",
                    null
                    );

                // Get the response selected and track
                bool doIt = result == GlobalResources.UITranslator.GetString(InspireStringKeys.ConvertingReserveGainUpdateResponseButtonText);
                DataTracking.TrackData.TrackGenericDictionarySingleEntry("Tinnitus Response Warning Dialog", "Tinnitus Response Warning Dialog - User Response", doIt ? "Continue" : "Cancel");
                
                return doIt;
            });
        }

        /// <summary>
        /// Remaps only Side.CrosTransmitter, and only when the transmitter side is Left or Right: a
        /// transmitter side of Left yields Right, and Right yields Left. Any other side, or a
        /// transmitter side of Both or another value, passes through unchanged, so CrosTransmitter
        /// can still reach ComposeMessage.
        /// </summary>
        private Side ConvertSideArgumentForCrosTransmitterSide(Side side)
        {
            //Since side can be left/right in the context of a transmitter side transmitter may be left/right we need to adjust it.
            if (side == Side.CrosTransmitter && this.CrosTransmitterSide != Side.Both)
            {
                if(this.CrosTransmitterSide == Side.Left)
                {
                    return Side.Right;
                }
                else if(this.CrosTransmitterSide == Side.Right)
                {
                    return Side.Left;
                }
            }

            return side;
        }


        /// <summary>
        /// Builds either one combined sentence for both ears or one sentence per single side. Every
        /// format string gets reserveGainOutputString as its last argument, and the singular or
        /// plural memory wording is chosen from the count of visible memories.
        /// </summary>
        private string ComposeMessage(Side side, Dictionary<Side, IEnumerable<IMemory>> affectedMemories, string reserveGainOutputString)
        {
            // The combined "both ears" wording is used only for Side.CrosTransmitter with matching
            // index sequences. The side has already been converted, so a transmitter that sits on
            // one ear never reaches this branch.
            if (side == Side.CrosTransmitter &&
                AreTheSameMemoriesAffectedOnEachSide(affectedMemories))
            {
                // Only the right side's list is rendered. That is enough because the left side was
                // just shown to hold the same indexes in the same order, but visibility is taken
                // from the right-side memory objects.
                var visibleMemories = affectedMemories[Side.Right].Where(m => m.Visible).ToList();
                if (visibleMemories.Count > 0)
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogCaptionBothEars),
                        visibleMemories.Count > 1 ? GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogPluralMemories) : GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemory),
                        GetMemoriesString(visibleMemories),
                        reserveGainOutputString);
                else
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogCaptionBothEarsNoMemories),
                        reserveGainOutputString);
            }
            else
            {
                var messageBuilder = new List<string>();

                // affectedMemories must hold an entry for every side the iterator yields, or the
                // indexer throws KeyNotFoundException. Hidden memories are filtered out, so a side
                // whose memories are all invisible gets the no-memories wording.
                foreach (Side singleSide in new SideHelper(side).SingleSideIterator)
                {
                    var visibleMemories = affectedMemories[singleSide].Where(m => m.Visible).ToList();

                    string sideMessage;
                    if (visibleMemories.Count > 0)
                        sideMessage = string.Format(CultureInfo.CurrentCulture,
                            GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogCaptionEarSpecificMemories),
                            singleSide == Side.Right ? GlobalResources.UITranslator.GetString(InspireStringKeys.RightEar) : GlobalResources.UITranslator.GetString(InspireStringKeys.LeftEar),
                            visibleMemories.Count > 1 ? GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogPluralMemories) : GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemory),
                            GetMemoriesString(visibleMemories),
                            reserveGainOutputString);
                    else
                        sideMessage = string.Format(CultureInfo.CurrentCulture,
                            GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogCaptionEarSpecificNoMemories),
                            singleSide == Side.Right ? GlobalResources.UITranslator.GetString(InspireStringKeys.RightEar) : GlobalResources.UITranslator.GetString(InspireStringKeys.LeftEar),
                            reserveGainOutputString);
                    messageBuilder.Add(sideMessage);
                }

                // Per-side sentences are joined with a single space, in the order SideHelper
                // yields the sides, so two ears read as one paragraph.
                return string.Join(" ", messageBuilder);
            }
        }

        /// <summary>
        /// Called only with one to five visible memories, because both callers check for a count
        /// above zero first. Each count has its own translated format string with a matching number
        /// of placeholders, and more than five reaches the default branch and throws. Example:
        /// memories with indexes 0 and 2 use the two-memory format with "1" and "3".
        /// </summary>
        private string GetMemoriesString(List<IMemory> visibleMemories)
        {
            switch (visibleMemories.Count)
            {
                case 1:
                    return GetMemoryString(visibleMemories[0]);
                case 2:
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemoriesFormatTwo),
                        GetMemoryString(visibleMemories[0]),
                        GetMemoryString(visibleMemories[1]));
                case 3:
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemoriesFormatThree),
                        GetMemoryString(visibleMemories[0]),
                        GetMemoryString(visibleMemories[1]),
                        GetMemoryString(visibleMemories[2]));
                case 4:
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemoriesFormatFour),
                        GetMemoryString(visibleMemories[0]),
                        GetMemoryString(visibleMemories[1]),
                        GetMemoryString(visibleMemories[2]),
                        GetMemoryString(visibleMemories[3]));
                case 5:
                    return string.Format(CultureInfo.CurrentCulture,
                        GlobalResources.UITranslator.GetString(InspireStringKeys.ReserveGainDialogMemoriesFormatFive),
                        GetMemoryString(visibleMemories[0]),
                        GetMemoryString(visibleMemories[1]),
                        GetMemoryString(visibleMemories[2]),
                        GetMemoryString(visibleMemories[3]),
                        GetMemoryString(visibleMemories[4]));
                default:
                    throw new Exception(); // I know this is bad sit, but I have to write this method in this weird way e.g. in one big string instead
                                           // of letting the number of memories determin the number of arguents I pass in to string.Format()
                                           // because... REASONS!
            }
        }

        /// <summary>
        /// An auto streaming memory is named by its instrument's translated synonym. Any other
        /// memory is named by its zero-based index plus one, so index 0 is shown as 1.
        /// </summary>
        private string GetMemoryString(IMemory memory)
        {
            if (memory.IsAutoStreamingMemory)
                return memory.ParentInstrument.GetTranslatedSynonym(Synonyms.AUTOPhone);
            else
                return (memory.MemoryIndex + 1).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Requires both Right and Left keys in the dictionary. SequenceEqual compares order as
        /// well as values and includes invisible memories. Indexes 0,1 against 0,1 match, but 0,1
        /// against 1,0, or 0 against 0,1, do not, and those cases fall back to per-ear sentences.
        /// </summary>
        private bool AreTheSameMemoriesAffectedOnEachSide(Dictionary<Side, IEnumerable<IMemory>> affectedMemories)
        {
            var rightMemoryIndexes = affectedMemories[Side.Right].Select(m => m.MemoryIndex);
            var leftMemoryIndexes = affectedMemories[Side.Left].Select(m => m.MemoryIndex);
            return leftMemoryIndexes.SequenceEqual(rightMemoryIndexes);
        }
        #endregion
    }

    #region FactoryClasses

    /// <summary>
    /// Delegates to the graphing data the fitting controller already holds for each side and passes
    /// false as the last argument, where the report factory passes true. The returned IDisposable
    /// belongs to the caller, who disposes it to release the manager.
    /// </summary>
    [Export(typeof(IVisibilityManagerFactory)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class VisibilityManagerFactory : IVisibilityManagerFactory
    {
        [Import]
        public InspireFittingController FittingController { get; set; }

        #region IVisibilityManagerFactory

        public IDisposable CreateResponseCurveVisibilityManager(FittingGraphs.IResponseCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            return FittingController.GetGraphingDataForSide(side).CreateResponseCurvesVisibilityManager(updatesClient, false);
        }

        public IDisposable CreateTargetCurveVisibilityManager(FittingGraphs.ITargetCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            return FittingController.GetGraphingDataForSide(side).CreateTargetCurvesVisibilityManager(updatesClient, false);
        }

        public IDisposable CreateAudiogramCurveVisibilityManager(FittingGraphs.IAudiogramCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            return FittingController.GetGraphingDataForSide(side).CreateAudiogramCurveVisibilityManager(updatesClient, false);
        }

        #endregion
    }

    /// <summary>
    /// Builds its own ReportGraphingData for a side on the first request and keeps it, so every
    /// manager this instance creates for that side shares one object. Because the part is
    /// non-shared, each importer gets a separate cache.
    /// </summary>
    [Export(typeof(IVisibilityManagerFactory)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingReportVisibilityManagerFactory : IVisibilityManagerFactory
    {
        /// <summary>
        /// Keyed by side. An entry is added the first time any of the three create methods is
        /// called for that side, and it is never removed.
        /// </summary>
        private Dictionary<Side, ReportGraphingData> GraphingData = new Dictionary<Side, ReportGraphingData>();

        [Import]
        public InspireFittingController FittingController { get; set; }

        #region IVisibilityManagerFactory

        public IDisposable CreateResponseCurveVisibilityManager(FittingGraphs.IResponseCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            // The check and add must run before the indexer, which throws KeyNotFoundException for
            // a side not yet cached.
            if (!GraphingData.ContainsKey(side))
                GraphingData.Add(side, new ReportGraphingData(FittingController, side));

            return GraphingData[side].CreateResponseCurvesVisibilityManager(updatesClient, true);
        }

        public IDisposable CreateTargetCurveVisibilityManager(FittingGraphs.ITargetCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            if (!GraphingData.ContainsKey(side))
                GraphingData.Add(side, new ReportGraphingData(FittingController, side));

            return GraphingData[side].CreateTargetCurvesVisibilityManager(updatesClient, true);
        }

        public IDisposable CreateAudiogramCurveVisibilityManager(FittingGraphs.IAudiogramCurvesVisibilityUpdatesClient updatesClient, Side side)
        {
            if (!GraphingData.ContainsKey(side))
                GraphingData.Add(side, new ReportGraphingData(FittingController, side));

            return GraphingData[side].CreateAudiogramCurveVisibilityManager(updatesClient, true);
        }

        #endregion
    }

    /// <summary>
    /// Answers from the side context in the fitting model and keeps no state of its own beyond the
    /// imported controller.
    /// </summary>
    [Export(typeof(IWasSideOriginallyLiveProvider)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class WasSideOriginallyLiveProvider : IWasSideOriginallyLiveProvider
    {
        [Import]
        public InspireFittingController FittingController { get; set; }

        #region IWasSideOriginallyLiveProvider members
        public bool WasSideOriginallyLive(Side side)
        {
            // Casts the imported controller to Controller<FittingModel> to reach its model; a
            // controller of any other type makes the cast throw InvalidCastException.
            return ((Controller<FittingModel>)FittingController).Model.GetSideContext(side).WasSideOriginallyLive;
        }
        #endregion

    }

    #endregion
}
