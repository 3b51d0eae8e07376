/*
 * Picture box whose frames come from an IAnimationBuilder for one fixed style, fetched once per
 * sequence state and then cached in a dictionary. Setting SequenceState either disables the
 * control, or enables it, turns on animation and swaps in the cached or newly built frames for
 * that state.
 */
using System.Collections.Generic;
using System.Drawing;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General.Animation
{
    /// <summary>
    /// A Animated PictureBox with knowledge of its animation style and 
    /// sequence state
    /// </summary>
    public class InspireAnimatedPictureBox : AnimatedPictureBox
    {
        private IAnimationBuilder animationBuilder;
        AnimationSequenceState currentSequenceState;
        private AnimationStyle animStyle = AnimationStyle.None;
        /// <summary>
        /// holds the actual Image(s) associated with a state. First call 
        /// will cache it, thus the dictionary
        /// </summary>
        Dictionary<AnimationSequenceState, Image[]> _ImagesPerState = new Dictionary<AnimationSequenceState, Image[]>();

        public InspireAnimatedPictureBox(IAnimationBuilder builder, AnimationStyle aStyle)
            : base()
        {
            animationBuilder = builder;
            animStyle = aStyle;
            // The style must already be stored when this line runs, because setting the state
            // immediately asks the builder for the InActive frames.
            SequenceState = AnimationSequenceState.InActive;
        }

        public AnimationSequenceState SequenceState
        {
            get
            {
                return currentSequenceState;
            }
            set
            {
                currentSequenceState = value;
                // Disabled changes only Enabled; Animate and Images keep whatever the previous
                // state set.
                if(currentSequenceState == AnimationSequenceState.Disabled)
                {
                    this.Enabled = false;
                    return;
                }
                this.Enabled = true;
                LoadImagesPerState();
            }
        }

        private void LoadImagesPerState()
        {
            this.Animate = true;
            if (!_ImagesPerState.ContainsKey(currentSequenceState))
            {
                // A null result is cached as well, so the builder is not asked again for that
                // state.
                _ImagesPerState[currentSequenceState] = animationBuilder.GetAnimationImages(currentSequenceState, animStyle);
            }
            this.Images = _ImagesPerState[currentSequenceState];
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }        
    }
}
