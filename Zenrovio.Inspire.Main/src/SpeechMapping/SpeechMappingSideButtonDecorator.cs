/*
 * Controls the right, binaural and left side buttons of the speech-mapping step, taking the
 * supported side from the director's input-supported side rather than from the fitting state. When
 * those two sides differ, all buttons are disabled at construction and the included side is shown
 * in its pressed image. While the sides agree, LockCurrentSide disables the buttons for the other
 * sides and UnlockCurrentSide restores the enabled states saved when the lock was taken.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    public class SpeechMappingSideButtonDecorator : Main.FittingDecorators.SideButtonDecorator
    {
        /// <summary>
        /// Replaced in the constructor by the director's helper.
        /// </summary>
        private SideHelper _InputSupportedSideHelper = new SideHelper();
        private bool _BinauralEnabledStateBeforeLock = true;
        private bool _RightEnabledStateBeforeLock = true;
        private bool _LeftEnabledStateBeforeLock = true;
        private bool _IsLocked = false;

        internal SpeechMappingSideButtonDecorator(SpeechMappingWizardDirector director, GraphicToggleButton buttonRight, GraphicToggleButton buttonBinaural, GraphicToggleButton buttonLeft)
            : base(director, buttonRight, buttonBinaural, buttonLeft)
        {
            _InputSupportedSideHelper = director.InputSupportedSideHelper;
            EnforceSideRules();
            if (_InputSupportedSideHelper.Side != director.State.SupportedSide)
            {
                // The disabled image is swapped for the down image, so the one usable side still
                // looks selected while disabled; Right is used when it is included, otherwise
                // Left.
                if (_InputSupportedSideHelper.IsSideIncluded(Side.Right))
                    buttonRight.DisabledImage = buttonRight.DownImage;
                else
                    buttonLeft.DisabledImage = buttonLeft.DownImage;
                buttonBinaural.Enabled = false;
                buttonRight.Enabled = false;
                buttonLeft.Enabled = false;
            }
            
        }

        public override void UnDecorate()
        {
            // Unlocks first, so the buttons have their pre-lock enabled states back before the
            // base undecorates.
            UnlockCurrentSide();
            base.UnDecorate();
        }

        protected override Side SupportedSide
        {
            get
            {
                return _InputSupportedSideHelper.Side;
            }
        }

        /// <summary>
        /// Saves all three enabled states, then disables the buttons other than the current side;
        /// for Left, Binaural and Right are disabled. A current side outside the three cases sets
        /// the lock flag without disabling anything. Does nothing when the input and fitting
        /// supported sides differ.
        /// </summary>
        public void LockCurrentSide()
        {
            // Lock the current side indefinitely
            if (_InputSupportedSideHelper.Side == State.SupportedSide)
            {
                _BinauralEnabledStateBeforeLock = _ButtonBinaural.Enabled;
                _RightEnabledStateBeforeLock = _ButtonRight.Enabled;
                _LeftEnabledStateBeforeLock = _ButtonLeft.Enabled;
                _IsLocked = true;

                switch (State.CurrentSide)
                {
                    case Side.Left:
                        _ButtonBinaural.Enabled = false;
                        _ButtonRight.Enabled = false;

                        break;
                    case Side.Right:
                        _ButtonBinaural.Enabled = false;
                        _ButtonLeft.Enabled = false;

                        break;
                    case Side.Binaural:
                        _ButtonRight.Enabled = false;
                        _ButtonLeft.Enabled = false;
                        
                        break;
                }
            }
        }

        /// <summary>
        /// Restores only after an actual lock, so calling it twice, or without a lock, leaves the
        /// buttons unchanged.
        /// </summary>
        public void UnlockCurrentSide()
        {
            // Unlock the current side
            if (_IsLocked && _InputSupportedSideHelper.Side == State.SupportedSide)
            {
                _ButtonBinaural.Enabled = _BinauralEnabledStateBeforeLock;
                // Right and Left are restored to the enabled state saved before locking.
                _ButtonRight.Enabled = _RightEnabledStateBeforeLock;
                _ButtonLeft.Enabled = _LeftEnabledStateBeforeLock;
                _IsLocked = false;
            }
        }
    }
}
