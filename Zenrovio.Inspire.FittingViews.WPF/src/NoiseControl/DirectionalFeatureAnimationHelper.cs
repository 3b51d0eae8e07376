/*
 * Creates one SMNRDirectionalAnimation lazily, on the first read of Animation, and returns that
 * same instance on every later read; the class holds no other state.
 */
using Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.NoiseControl
{
    internal class DirectionalFeatureAnimationHelper
    {
        private SMNRDirectionalAnimation _Animation;
        public SMNRDirectionalAnimation Animation
        {
            get
            {
                if (this._Animation == null)
                {
                    this._Animation = new SMNRDirectionalAnimation();
                }
                return this._Animation;
            }
        }
    }
}
