using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// The Option-style adjustment mediator which handles the child of a PhoneSupportAdjustment
    /// </summary>
    class PhoneSubOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        protected readonly bool _IsStreaming;
        protected readonly object _ParentID;
        protected readonly PhoneSupportMemoryOptionAdjustmentMediator _ParentMediator;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneSubOptionAdjustmentMediator" /> class.
        /// </summary>
        /// <param name="parentMediator">The parent mediator, which must be a phone support mediator.</param>
        /// <param name="childAdjustments">The underlying adjustments.</param>
        /// <param name="txManager">The binaural transaction manager</param>
        /// <param name="parentID">The parent option identifier.</param>
        /// <param name="isStreaming">Whether this option is a streaming option.</param>
        public PhoneSubOptionAdjustmentMediator(OptionAdjustmentMediator parentMediator, GenericPair<IAdjustment> childAdjustments, IBinauralTransactionManager txManager, object parentID, bool isStreaming)
            : base(() => { return false; }, childAdjustments, txManager)
        {
            // The parent has to be a phone-support mediator because its QueueStreaming setting and
            // its binaural setter are changed directly.
            if (!(parentMediator is PhoneSupportMemoryOptionAdjustmentMediator))
            {
                throw new System.ArgumentException("Child Option mediator must be a child of a PhoneSupportMemoryOptionAdjustmentMediator!");
            }
            _ParentMediator = parentMediator as PhoneSupportMemoryOptionAdjustmentMediator;
            _ParentID = parentID;
            _IsStreaming = isStreaming;
        }

        /// <summary>
        /// Sets the selected state for the specified Side and id
        /// when the parent mediator is for the Phone Support adjustment.
        /// </summary>
        /// <param name="side">The specified side.</param>
        /// <param name="id">The identifier to select.</param>
        internal override void SetSelected(Side side, object id)
        {
            // For a binaural request, the left adjustment is used to work out the side the option
            // applies to.
            var currentSide = side.IsSingleSide() ? (Side)side  : Side.Left;
            if (OptionAdjustments.GetValue(currentSide) is PhoneSupportAdjustment)
            {
                var phoneSupportAdjustment = OptionAdjustments.GetValue(currentSide) as PhoneSupportAdjustment;
                var applicableSide = phoneSupportAdjustment.GetApplicableSide(id);
                _ParentMediator.QueueStreaming = phoneSupportAdjustment.GetIsStreaming(id);
                // The parent binaural setting is replaced only for this single call; it is not
                // restored if SetSelected throws.
                var oldSetter = _ParentMediator.ApplyChangesBinaurally;
                _ParentMediator.ApplyChangesBinaurally = () => { return !applicableSide.IsSingleSide(); };
                _ParentMediator.SetSelected(applicableSide, phoneSupportAdjustment.ParentId);
                _ParentMediator.ApplyChangesBinaurally = oldSetter;
            }
            else
            {
                base.SetSelected(side, id);
            }
        }

        /// <summary>
        /// Sets the is Selection Previewed state for the specified Side
        /// when the parent mediator is for the Phone Support adjustment.
        /// </summary>
        /// <param name="side">The specified side, or null to set both sides.</param>
        /// <param name="id">The id to set as selection previewed.</param>
        /// <param name="isSelectionPreviewed">Whether the id is to be set as previewed.</param>
        internal override void SetSelectionPreviewed(Side side, object id, bool isSelectionPreviewed)
        {
            if (side.IsSingleSide() && OptionAdjustments.GetValue(side) is IPhoneSuppportAdjustment)
            {
                var phoneSupportAdjustment = OptionAdjustments.GetValue(side) as IPhoneSuppportAdjustment;
                var applicableSide = phoneSupportAdjustment.GetApplicableSide(id);
                var oldSetter = _ParentMediator.ApplyChangesBinaurally;
                _ParentMediator.ApplyChangesBinaurally = () => { return !applicableSide.IsSingleSide(); };
                // Set our side/setting at the parent
                _ParentMediator.SetSelectionPreviewed(applicableSide, phoneSupportAdjustment.ParentId, isSelectionPreviewed);
                // If it's non-default, we need to preview the otherside too
                if (_ParentMediator.AdjustmentViewModels.NonDefaultSide == Side.Binaural && applicableSide.IsSingleSide())
                {
                    var isStreaming = phoneSupportAdjustment.GetIsStreaming(id);
                    // We need to get the other side preview 
                    _ParentMediator.SetSelectionPreviewed(applicableSide.OtherSide(),
                        phoneSupportAdjustment.GetOtherSideAssociatedParentIdFromChild(id,
                            _ParentMediator.OptionAdjustments.GetValue(side.OtherSide()), isStreaming),
                                isSelectionPreviewed);
                }
                _ParentMediator.ApplyChangesBinaurally = oldSetter;
            }
            else
            {
                base.SetSelectionPreviewed(side, id, isSelectionPreviewed);
            }
        }
    }

    /// <summary>
    /// A PhoneSubOptionMediator for Side and Streaming options
    /// </summary>
    class PhoneSideAndStreamingSubAdjustmentProxyMediator : PhoneSubOptionAdjustmentMediator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneSideAndStreamingSubAdjustmentProxyMediator" /> class.
        /// </summary>
        /// <param name="parentMediator">The parent mediator.</param>
        /// <param name="childAdjustments">The child adjustments.</param>
        public PhoneSideAndStreamingSubAdjustmentProxyMediator(OptionAdjustmentMediator parentMediator, GenericPair<IAdjustment> childAdjustments,
            IBinauralTransactionManager txManager, object parentID, bool isStreaming)
            : base(parentMediator, childAdjustments, txManager, parentID, isStreaming)
        {
        }

        /// <summary>
        /// Retrieve the IsSelected state for the specified Side and id
        /// when the parent mediator is for the Phone Support adjustment.
        /// </summary>
        /// <param name="side">The specified side.</param>
        /// <param name="id">The identifier whose state is to be retrieved.</param>
        /// <returns>The state of the id for the specified side.</returns>
        internal override bool IsSelected(Side side, object id)
        {
            // The names are crossed: selectedLeft holds the right-ear state and selectedRight
            // holds the left-ear state.
            var selectedLeft = _ParentMediator.IsSelected(Side.Right, _ParentID);
            var selectedRight = _ParentMediator.IsSelected(Side.Left, _ParentID);
            // The id has to be a boxed int from 0 to 4; any other value throws, and a non-int id
            // throws when it is cast.
            switch(((int)id))
            {
                case 0:
                    return (selectedRight && !selectedLeft && !_IsStreaming);
                case 1:
                    return (selectedLeft && !selectedRight && !_IsStreaming);
                case 2:
                    return ((selectedRight && selectedLeft));
                case 3:
                    return selectedRight && _IsStreaming;
                case 4:
                    return (selectedLeft && _IsStreaming);
                default:
                    throw new Exception("Unable to determine the child option's position.");
            }
        }

        /// <summary>
        /// Converts an option level group name
        /// to the label that should appear for that group
        /// in the current configuration.
        /// </summary>
        internal override string GetGroupName(string name)
        {
            // Labels are compared with translated strings, so the match follows the current UI
            // language; an unknown name returns null.
            if (name == UITranslator.GetString(InspireStringEnums.InspireStringKeys.ComboBox_BothSpPhones_TTip)
                || name == UITranslator.GetString(InspireStringEnums.InspireStringKeys.ComboBox_LeftSpPhone_TTip)
                || name == UITranslator.GetString(InspireStringEnums.InspireStringKeys.ComboBox_RightSpPhone_TTip))
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.RadioGroup_Side);
            else if (name == UITranslator.GetString(InspireStringEnums.InspireStringKeys.ComboBox_ListenWithBoth_TTip)
                || name == UITranslator.GetString(InspireStringEnums.InspireStringKeys.ComboBox_StreamToBoth_TTip))
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.RadioGroup_Streaming);
            else
                return null;
        }
    }


    class CrosSubAdjustmentProxyMediator : PhoneSubOptionAdjustmentMediator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CrosSubAdjustmentProxyMediator" /> class.
        /// </summary>
        /// <param name="parentMediator">The parent mediator.</param>
        /// <param name="childAdjustments">The child adjustments.</param>
        public CrosSubAdjustmentProxyMediator(OptionAdjustmentMediator parentMediator, GenericPair<IAdjustment> childAdjustments,
            IBinauralTransactionManager txManager, object parentID, bool isStreaming)
            : base(parentMediator, childAdjustments, txManager, parentID, isStreaming)
        {
        }
        /// <summary>
        /// Selects the parent option and then the specified id for the specified Side.
        /// </summary>
        /// <param name="side">The specified side.</param>
        /// <param name="id">The identifier to select.</param>
        internal override void SetSelected(Side side, object id)
        {
            // The parent option and the child id are selected inside one binaural undo
            // transaction, so a single undo reverts both.
            using (this.CreateDefaultBinauralUndoTransaction(id))
            {
                _ParentMediator.SetSelected(side, _ParentID);
                // The choices are refreshed after the parent changes so the child id being
                // selected is offered before base.SetSelected runs.
                RefreshAvailableChoices(side, true);
                base.SetSelected(side, id);
            }            
        }

        /// <summary>
        /// Retrieve the IsSelected state for the specified Side and id
        /// when the parent mediator is for the Phone Support adjustment.
        /// </summary>
        /// <param name="side">The specified side.</param>
        /// <param name="id">The identifier whose state is to be retrieved.</param>
        /// <returns>The state of the id for the specified side.</returns>
        internal override bool IsSelected(Side side, object id)
        {
            var currentSide = side.IsSingleSide() ? (Side)side : Side.Left;
            var currentState = OptionAdjustments.GetValue(currentSide);
            // Selected means the parent option is on for every requested side and the adjustment
            // on the left, or the single requested side, sits at position id.
            return side.GetSingleSideIterator().All((singleSide) => _ParentMediator.IsSelected(singleSide, _ParentID))
                &&  currentState.Position == ((int)id);
        }
    }
}
