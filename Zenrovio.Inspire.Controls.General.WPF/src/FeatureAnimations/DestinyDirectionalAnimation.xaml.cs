/*
 * Moves a pair of left and right icons on animationCanvas between Directional, Omni and Disabled
 * looks by starting and removing storyboards kept in that canvas' resources. Each side stores its
 * last mode in a private field. Its setter uses that old mode and the new value to choose which
 * storyboards to remove and which to begin, then saves the new value. Once loaded, the hosting
 * window is switched to software rendering.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;

namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    /// <summary>
    /// Destiny Directional Animation
    /// </summary>
    public partial class DestinyDirectionalAnimation
    {
        /// <summary>
        /// Private variables for left and right directionality
        /// </summary>
        private DestinyDirectionalityMode _rightSideDirectionalityMode, _leftSideDirectionalityMode;

        /// <summary>
        /// Destiny Directional Animation
        /// </summary>
        public DestinyDirectionalAnimation()
        {
            // Must run before either setter is used, since both read animationCanvas and its
            // storyboard keys from the XAML; a missing key gives null and the call on it throws.
            InitializeComponent();

            // Deferred to Loaded because PresentationSource.FromVisual finds a source only for a
            // visual connected to one.
            Loaded += (s, e) =>
                      {
                          var source = PresentationSource.FromVisual(this);
                          // The cast yields null when the composition target is not an HwndTarget,
                          // and then rendering is left unchanged.
                          var target = source.CompositionTarget as HwndTarget;
                          if (target != null)
                          {
                              // RenderMode applies to the whole HwndTarget, so every element in
                              // the hosting window renders in software, not only this control.
                              target.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                          }
                      };
        }

        /// <summary>
        /// Sets the RIGHT directional icon mode and shows the requested icon depending
        /// on what the original state was.
        /// </summary>
        public DestinyDirectionalityMode RightSideDirectionalityMode
        {
            get { return _rightSideDirectionalityMode; }

            // The branch is chosen from the stored old mode, and an unchanged value is not
            // skipped: setting Directional while already Directional takes the disabled branch and
            // restarts rightSnapToDirectionalStoryboard.
            set
            {
                if (value == DestinyDirectionalityMode.Directional)
                {
                    // SnapshotAndReplace starts the new storyboard from the values currently
                    // shown, and isControllable true lets a later Remove on animationCanvas stop
                    // it.
                    if (_rightSideDirectionalityMode == DestinyDirectionalityMode.Omni)
                    {
                        ((Storyboard)animationCanvas.Resources["rightOmniToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                    }                     
                    else //disabled state                     
                    {
                        ((Storyboard)animationCanvas.Resources["rightSnapToDisabledStoryboard"]).Remove(animationCanvas);
                        ((Storyboard)animationCanvas.Resources["rightSnapToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                    }
                }
                else if (value == DestinyDirectionalityMode.Omni)
                {
                    // Remove detaches that storyboard from animationCanvas so the properties it
                    // held return to their base values; coming from Disabled only that removal
                    // happens and nothing new begins.
                    if (_rightSideDirectionalityMode == DestinyDirectionalityMode.Directional)
                    {
                        ((Storyboard)animationCanvas.Resources["rightSnapToDirectionalStoryboard"]).Remove(animationCanvas);
                        ((Storyboard)animationCanvas.Resources["rightDirectionalToOmniStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                    }
                    else //disabled state                     
                    {
                        ((Storyboard)animationCanvas.Resources["rightSnapToDisabledStoryboard"]).Remove(animationCanvas);                                         
                    }
                }
                else if(value == DestinyDirectionalityMode.Disabled)
                {
                    // From Directional, both storyboards that can produce that look are removed
                    // before the disabled one starts; any other old mode, Disabled included, only
                    // begins the disabled storyboard.
                    if (_rightSideDirectionalityMode == DestinyDirectionalityMode.Directional)
                    {
                        ((Storyboard)animationCanvas.Resources["rightOmniToDirectionalStoryboard"]).Remove(animationCanvas);
                        ((Storyboard)animationCanvas.Resources["rightSnapToDirectionalStoryboard"]).Remove(animationCanvas);
                        ((Storyboard)animationCanvas.Resources["rightSnapToDisabledStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                    }
                    else //omni                   
                    {
                        ((Storyboard)animationCanvas.Resources["rightSnapToDisabledStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                    }
                }

                // Saved last so the branches above compare against the mode shown before this
                // assignment.
                _rightSideDirectionalityMode = value;
            }
        }

        /// <summary>
        /// Sets the LEFT directional icon mode and shows teh requested icon depending
        /// on what the original state was.
        /// </summary>
        public DestinyDirectionalityMode LeftSideDirectionalityMode
        {
            get { return _leftSideDirectionalityMode; }

            set
            {
                // An unchanged value does nothing here, so no left storyboard is restarted.
                if (_leftSideDirectionalityMode != value)
                {
                    if (value == DestinyDirectionalityMode.Directional)
                    {
                        if (_leftSideDirectionalityMode == DestinyDirectionalityMode.Omni )
                        {
                            ((Storyboard)animationCanvas.Resources["leftOmniToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                        }                      
                        else //disabled                        
                        {
                            ((Storyboard)animationCanvas.Resources["leftSnapToDisabledStoryboard"]).Remove(animationCanvas);
                            ((Storyboard)animationCanvas.Resources["leftSnapToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                        }
                    }
                    else if (value == DestinyDirectionalityMode.Omni)
                    {
                        if (_leftSideDirectionalityMode == DestinyDirectionalityMode.Directional)
                        {
                            ((Storyboard)animationCanvas.Resources["leftSnapToDirectionalStoryboard"]).Remove(animationCanvas);
                            ((Storyboard)animationCanvas.Resources["leftDirectionalToOmniStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                        }
                        else //disabled
                        {
                            ((Storyboard)animationCanvas.Resources["leftSnapToDisabledStoryboard"]).Remove(animationCanvas);
                        }
                    }
                    else if (value == DestinyDirectionalityMode.Disabled)
                    {
                        // Same steps as the right setter's Disabled branch, using the left
                        // storyboard keys.
                        if (_leftSideDirectionalityMode == DestinyDirectionalityMode.Directional)
                        {
                            ((Storyboard)animationCanvas.Resources["leftOmniToDirectionalStoryboard"]).Remove(animationCanvas);
                            ((Storyboard)animationCanvas.Resources["leftSnapToDirectionalStoryboard"]).Remove(animationCanvas);
                            ((Storyboard)animationCanvas.Resources["leftSnapToDisabledStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                        }
                        else //omni
                        {
                            ((Storyboard)animationCanvas.Resources["leftSnapToDisabledStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                        }
                    }

                    // Inside the guard, so the field changes only when the value differs.
                    _leftSideDirectionalityMode = value;
                }
            }
        }
    }
}
