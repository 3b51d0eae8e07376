/*
 * Event data carrying the provider responsible for cleanup after an adjustment position change;
 * the provider is fixed at construction and only readable afterwards.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class PostAdjustmentPositionChangeCleanupRequiredEventArgs : EventArgs
    {
        public PostAdjustmentPositionChangeCleanupRequiredEventArgs(IPostAdjustmentPositionChangeProvider postChangeProvider)
        {
            PostAdjustmentPositionChangeProvider = postChangeProvider;
        }

        public IPostAdjustmentPositionChangeProvider PostAdjustmentPositionChangeProvider { get; private set; }
    }
}
