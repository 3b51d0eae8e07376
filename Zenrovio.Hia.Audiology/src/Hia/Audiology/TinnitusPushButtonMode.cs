/*
 * Push-button modes for tinnitus, implicitly numbered 0 to 10 in declaration order.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   public enum TinnitusPushButtonMode
   {
      /// <summary>
      /// Memory, VolumeControl and Disabled share PushButtonMode's values 0 to 2, but 3 differs.
      /// </summary>
      Memory,
      VolumeControl,
      Disabled,
      ShortPressTinnitus,
      VCShortTinnitusLong,
      MemoryShortTinnitusLong,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      ExtendedPressControlsLevelImmediatelyOtherwiseTinnitusStimulus,
      /// <summary>
      /// Implicit numbering continues across the comment above: this member is 7.
      /// </summary>
      PushToActivateStimulusAndLevelControl,
      PushToActivateStimulusAndMemoryModeControl,
      TinnitusStimulusAndMemoryModeTap,
      TinnitusStimulusOrMemoryModeControl
   }
}
