/*
 * Keeps each side's phone offset and receive streaming offset choices enabled only when that
 * side's memory environment differs from the other side's and its environment type is the matching
 * offset type. The constructor subscribes to environment changes on both memories and to
 * performance string list changes on both adjustments. Each of these events recomputes both sides
 * through RefreshPhoneOffsetEnabledStatus. If either adjustment is not a
 * MemoryEnvironmentAdjustment, the constructor returns before storing anything. Dispose removes
 * the same four handlers.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// This Mediator coordinates phone offset values with support mechanisms
    /// </summary>
    public class PhoneOffsetEnabledMediator : IDisposable
    {
        #region Instance Data

        private readonly GenericPair<MemoryEnvironmentAdjustment> _Adjustments;
        private readonly IMemory _LeftMemory;
        private readonly IMemory _RightMemory;

        #endregion

        #region Constructor

        public PhoneOffsetEnabledMediator(IMemory leftMemory, IMemory rightMemory, IAdjustment leftAdjustment, IAdjustment rightAdjustment)
        {
            if ((leftAdjustment is MemoryEnvironmentAdjustment) == false ||
                (rightAdjustment is MemoryEnvironmentAdjustment) == false)
            {
                // Returning here leaves all fields null and subscribes nothing, and Dispose relies
                // on _Adjustments being null in this case.
                return;
            }

            _LeftMemory = leftMemory;
            _RightMemory = rightMemory;
            _Adjustments = new GenericPair<MemoryEnvironmentAdjustment>(leftAdjustment as MemoryEnvironmentAdjustment,
                rightAdjustment as MemoryEnvironmentAdjustment);
            _LeftMemory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
            _RightMemory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
            _Adjustments.GetValue(Side.Left).PerformanceStringListChanged += MemoryEnvironmentAdjustment_PerformanceStringListChanged;
            _Adjustments.GetValue(Side.Right).PerformanceStringListChanged += MemoryEnvironmentAdjustment_PerformanceStringListChanged;

            // This runs once so the enabled flags match the current state before any event
            // arrives.
            RefreshPhoneOffsetEnabledStatus();
        }

        #endregion

        #region Events

        private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // One handler serves both memories because each refresh recomputes both sides,
            // whichever memory changed.
            RefreshPhoneOffsetEnabledStatus();
        }

        private void MemoryEnvironmentAdjustment_PerformanceStringListChanged(object sender, EventArgs e)
        {
            // A new performance string list can move the offset entries, and the refresh reads
            // their positions again.
            RefreshPhoneOffsetEnabledStatus();
        }

        #endregion

        #region Methods

        internal void RefreshPhoneOffsetEnabledStatus()
        {
            // Each side is compared against the other, and only this side's adjustment is written
            // in each pass.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                MemoryEnvironmentAdjustment thisSideAdjustment = _Adjustments.GetValue(side);
                MemoryEnvironmentAdjustment otherSideAdjustment = _Adjustments.GetValue(side.OtherSide());

                // A negative result skips the matching block below, so no Enable call is made for
                // that entry.
                int phoneOffsetPosition = thisSideAdjustment.GetPhoneOffsetPosition();
                int receiverOffsetPosition = thisSideAdjustment.GetReceiverOffsetPosition();
                MemoryEnvironment thisSideEnvironment = thisSideAdjustment.GetEnvironment(thisSideAdjustment.Position);
                MemoryEnvironment otherSideEnvironment = otherSideAdjustment.GetEnvironment(otherSideAdjustment.Position);
                MemoryEnvironmentType thisSideEnvType = thisSideAdjustment.GetEnvironmentType(thisSideAdjustment.Position);
                MemoryEnvironmentType otherSideEnvType = otherSideAdjustment.GetEnvironmentType(otherSideAdjustment.Position);

                    if (phoneOffsetPosition >= 0)
                    {
                        // The thisSideEnvironment != otherSideEnvironment needs to be there for the streaming adjustments
                        // so the adjustment position returned is accurate.  Should not have a problem if we just ignore it
                        // for phone adjustments.
                        bool enable = false;

                        // For example, left in a TelephoneOffsets environment and right in another
                        // environment enables the left phone entry. If both sides share the same
                        // environment, it is disabled even when the type matches.
                        if (thisSideEnvironment != otherSideEnvironment && thisSideEnvType == MemoryEnvironmentType.TelephoneOffsets)
                        {
                            enable = true;
                        }

                        thisSideAdjustment.Enable(phoneOffsetPosition, enable);
                    }

                    if (receiverOffsetPosition >= 0)
                    {
                        bool enable = false;

                        // The receiver offset entry follows the same rule, keyed on
                        // ReceiveStreamingOffsets instead.
                        if (thisSideEnvironment != otherSideEnvironment && thisSideEnvType == MemoryEnvironmentType.ReceiveStreamingOffsets)
                        {
                            enable = true;
                        }

                        thisSideAdjustment.Enable(receiverOffsetPosition, enable);
                    }
            }
        }

        #endregion

        private class PhoneOffsetPositionAndEnabled
        {
            public PhoneOffsetPositionAndEnabled(int position, bool isEnabled)
            {
                Position = position;
                IsEnabled = isEnabled;
            }

            public int Position { get; set; }

            public bool IsEnabled { get; set; }
        }
        #region IDisposable Members

        public void Dispose()
        {
            // _Adjustments is null only when the constructor returned early, in which case no
            // handlers were added.
            if (_Adjustments != null)
            {
                _LeftMemory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                _RightMemory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                _Adjustments.GetValue(Side.Left).PerformanceStringListChanged -= MemoryEnvironmentAdjustment_PerformanceStringListChanged;
                _Adjustments.GetValue(Side.Right).PerformanceStringListChanged -= MemoryEnvironmentAdjustment_PerformanceStringListChanged;
            }
        }

        #endregion
    }
}
