  /*
   * Translates between the directionality and natural-ear adjustments and the raw firmware
   * parameters of one memory, using a fixed table of seven configurations shared by every
   * instance. Each configuration pairs a directionality mode and natural-ear flag with a static
   * front-position flag and three per-channel states giving null steering and the omni channel
   * count. Setting parameters looks up the row for the current positions and writes it in one
   * transaction. Reading back scans the rows for the first one whose parameters all match the
   * instrument. Natural-ear rows differ from their plain counterparts only in using 4 omni
   * channels where the plain row uses 16.
   */
  using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
   public class TeslaGen2DirectionalityManager : HIADirectionalityManager
   {
      public TeslaGen2DirectionalityManager(IMemory parentMemory) : base(parentMemory)
      {
         // The explicit cast throws if the "NaturalEarEnabled" adjustment has another type; if the
         // lookup yields null, the field stays null and IsNaturalEarActive returns false.
         _naturalEarEnabledAdjustment = (HIANaturalEarEnabledAdjustment)_parentMemory.Adjustments["NaturalEarEnabled"];
      }

      static TeslaGen2DirectionalityManager()
      {
         // Each mode and natural-ear pair appears at most once, and each row's parameter pattern
         // is distinct, so FirstOrDefault finds at most one row in either direction; Directional
         // has only a natural-ear-off row. A state's position in its list is its channel index, 0
         // to 2.
         List<DirectionalMode> allDirectionalityConfigurations = new List<DirectionalMode>();
         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.Omni, false, true,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
            }));

         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.Omni, true, true,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
            }));

         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.Directional, false, true,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 1 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 1 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 1 },
            }));

         // Dynamic and AutomaticAdaptive rows are not static and set channel 2 to a single omni
         // channel; only AutomaticAdaptive turns on null steering there.
         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.Dynamic, false, false,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 1 },
            }));

         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.Dynamic, true, false,
             new List<DirectionalState>() {
                new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
                new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
                new DirectionalState() { NullSteering = false, NumberOmniChannels = 1 },
             }));

         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.AutomaticAdaptive, false, false,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 16 },
               new DirectionalState() { NullSteering = true, NumberOmniChannels = 1 },
            }));

         allDirectionalityConfigurations.Add(new DirectionalMode(DirectionalityMode.AutomaticAdaptive, true, false,
            new List<DirectionalState>() {
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
               new DirectionalState() { NullSteering = false, NumberOmniChannels = 4 },
               new DirectionalState() { NullSteering = true, NumberOmniChannels = 1 },
            }));

         // Published only after the list is complete; nothing else assigns this field.
         _allDirectionalityConfigurations = allDirectionalityConfigurations;
      }

      public override void SetParametersForCurrentAdjustmentPositions()
      {
         // A missing directionality adjustment is treated as position 0 and cast to the
         // DirectionalityMode value 0.
         int? directionalityPosition = _directionalityAdjustment?.Position;
         bool naturalEarActive = IsNaturalEarActive;
         MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(_parentMemory.MemoryIndex);

         DirectionalityMode dirMode = (DirectionalityMode)(directionalityPosition ?? 0);
         // If no row has this mode and natural-ear state, for example Directional with natural ear
         // active, nothing is written and the memory keeps its previous parameter values.
         _allDirectionalityConfigurations.FirstOrDefault(m => m.DirectionalityMode == dirMode && m.NaturalEarEnabled == naturalEarActive)?.Apply(_parentInstrument, memory);
      }

      public override void RefreshEnabledStates()
      {
         _naturalEarEnabledAdjustment?.RefreshEnabledState();
         base.RefreshEnabledStates();
      }

      public override bool IsNaturalEarActive
      {
         get
         {
            // Natural ear is active only when the adjustment exists, its position is above 0 and
            // it is enabled for the mode taken from the directionality position (0 if that
            // adjustment is missing). For example, a position of 1 that is not enabled for the
            // current mode gives false.
            if (_naturalEarEnabledAdjustment == null)
            {
               return false;
            }
            bool isOn = (_naturalEarEnabledAdjustment?.Position ?? 0) > 0;
            int randomPos = _directionalityAdjustment?.Position ?? 0;
            return (isOn && _naturalEarEnabledAdjustment.IsEnabledForDirectionalityMode((DirectionalityMode)randomPos));
         }
      }

      #region Overrides

      /// <summary>
      /// Get the directional and natural ear state from current parameters.
      /// </summary>
      /// <returns>a tuple of directional mode and natural ear status. If an unknown configuration, returns Omnidirectional with natural ear off</returns>
      public override Tuple<DirectionalityMode, bool> GetDirectionalAndNaturalEarStateFromParameters()
      {
         MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(_parentMemory.MemoryIndex);

         // Every row is tested against this memory's live parameters, and the first full match
         // wins.
         DirectionalMode mode = _allDirectionalityConfigurations.FirstOrDefault(m => m.Matches(_parentInstrument, eCurrentMemory));

         if (mode != null)
         {
            return Tuple.Create(mode.DirectionalityMode, mode.NaturalEarEnabled);
         }
         else
         {
            return Tuple.Create(DirectionalityMode.Omni, false);
         }
      }
      #endregion

      /// <summary>
      /// One table row: a mode and natural-ear flag used as keys, plus the parameter values that
      /// represent them.
      /// </summary>
      private class DirectionalMode
      {
         public DirectionalMode(DirectionalityMode mode, bool naturalEarEnabled, bool isStatic, IEnumerable<DirectionalState> states)
         {
            DirectionalityMode = mode;
            NaturalEarEnabled = naturalEarEnabled;
            IsStatic = isStatic;
            States = new List<DirectionalState>(states);
         }

         public bool NaturalEarEnabled { get; }

         public DirectionalityMode DirectionalityMode { get; }

         public bool IsStatic { get; }

         public List<DirectionalState> States { get; }

         public bool Matches(HIAInstrument instrument, MemoryTypeID memory)
         {
            // == is left-associative, so this compares (value == 1) with IsStatic, and any value
            // other than 1 counts as not static. The indexed Where passes each state's list index
            // as its channel, and the row matches only when no channel mismatches.
            return instrument.GetParamValue(memory, ParamIdentifier.FRONT_POSITION_STATIC) == 1 == IsStatic &&
                     !States.Where((DirectionalState state, int channelIndex) => !state.Matches(instrument, memory, channelIndex)).Any();
         }

         public void Apply(HIAInstrument instrument, MemoryTypeID memory)
         {
            // The static flag and all channel writes happen inside one adjustment-change
            // transaction, which is disposed even if a write throws.
            using (instrument.BeginAdjustmentChangeTransaction())
            {
               instrument.SetParamValue(memory, ParamIdentifier.FRONT_POSITION_STATIC, IsStatic ? 1 : 0);
               for (int channelIndex = 0; channelIndex < States.Count; channelIndex++)
               {
                  States[channelIndex].Apply(instrument, memory, channelIndex);
               }
            }
         }
      }

      /// <summary>
      /// Target values for one channel: null steering on or off, and the omni channel count.
      /// </summary>
      private class DirectionalState
      {
         public int NumberOmniChannels { get; set; }

         public bool NullSteering { get; set; }

         public bool Matches(HIAInstrument instrument, MemoryTypeID memory, int channelIndex)
         {
            // Null steering reads as true only when the parameter is exactly 1; the omni channel
            // count must be equal exactly.
            return instrument.GetParamValue(memory, ParamIdentifier.NULL_STEER_LEVEL_ENABLE, channelIndex) == 1 == NullSteering
                     && instrument.GetParamValue(memory, ParamIdentifier.OMNI_CHANNELS, channelIndex) == NumberOmniChannels;
         }

         public void Apply(HIAInstrument instrument, MemoryTypeID memory, int channelIndex)
         {
            instrument.SetParamValue(memory, ParamIdentifier.NULL_STEER_LEVEL_ENABLE, channelIndex, NullSteering ? 1 : 0, false);
            instrument.SetParamValue(memory, ParamIdentifier.OMNI_CHANNELS, channelIndex, NumberOmniChannels, false);
         }
      }

      /// <summary>
      /// Assigned once in the static constructor and shared by every manager instance.
      /// </summary>
      private static readonly IEnumerable<DirectionalMode> _allDirectionalityConfigurations;

      private readonly HIANaturalEarEnabledAdjustment _naturalEarEnabledAdjustment;
   }
}
