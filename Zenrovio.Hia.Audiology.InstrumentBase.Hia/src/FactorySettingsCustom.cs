/*
 * Fits gains after a factory reset. SetGainsAfterRestoringFactorySettings runs the steps in order:
 * it takes the instrument's default fitting formula, gets an audiogram that is valid for that
 * formula, builds a target from it, then best-fits every enabled memory to that target. If the
 * stored audiogram is not valid for the instrument's side, a flat 50 curve is put in its place. If
 * the model's birth date is unset, an age of 70 years is assumed.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class FactorySettingsCustom : IFactorySettings
    {
        /// <summary>
        /// As for the standard settings, the restore step itself changes nothing; the gains are
        /// fitted afterwards.
        /// </summary>
        public void RestoreFactorySettings(IAudiologyInstrument ai)
        {
        }

        /// <summary>
        /// The same fitting formula is used to check the audiogram and to build the target, so the
        /// check and the fit agree.
        /// </summary>
        public void SetGainsAfterRestoringFactorySettings(IAudiologyInstrument ai)
        {
            var fittingFormula = ai.DefaultFittingFormulaForFactoryReset();
            Audiogram audiogram = GetAudiogramCurveOrFlat50DefaultIfInvalid(ai, fittingFormula);
            BestFitCustomAid(ai, audiogram, fittingFormula);
        }

        private Audiogram GetAudiogramCurveOrFlat50DefaultIfInvalid(IAudiologyInstrument ai, 
                                                                    FittingFormula fittingFormula)
        {
            // The hard cast throws InvalidCastException if the instrument's fitting data does not
            // implement IFittingMdaV1.
            IFittingMdaV1 fitmda = (IFittingMdaV1)ai.FittingMDA;
            var audiogram = fitmda.GetAudiogramCopy();

            if (!audiogram.Valid(ai.Side, fittingFormula))
            {
                var leftCurveActual = new AudiogramCurve();

                // Sets 50 at every standard frequency. The curve goes to ai.Side, so despite its
                // variable name it replaces whichever ear this instrument is on.
                foreach (int freq in Audiogram.FREQUENCIES)
                {
                    leftCurveActual.Add(freq, new AudiogramPoint(50d));
                }

                audiogram.SetATLCurve(ai.Side, leftCurveActual);
            }

            return audiogram;
        }

        private void BestFitCustomAid(IAudiologyInstrument ai, Audiogram audiogram, FittingFormula fittingFormula)
        {
            var bfs = new BestFitService();

            var pref = new BestFitPreferences();
            // BestFitFitting.None is passed to every memory's fit.
            pref.BestFitFitting = BestFitFitting.None;

            var targetManager = GetTarget(ai, audiogram, fittingFormula);

            // Disabled memories are skipped, and each enabled one is fitted in the order that
            // GetAllMemoriesWithStarNormalFirst returns.
            foreach (var memory in ai.GetAllMemoriesWithStarNormalFirst().Where(m => m.Enabled))
            {
                bfs.BestFitMemory(ai, targetManager, memory.MemoryIndex, pref);
                // After each fit, the memory's environment is reapplied with pref.TargetFit.
                memory.SetEnvironment(memory.MemoryEnvironment, memory.MemoryIndex, pref.TargetFit);
            }
        }

        private Target GetTarget(IAudiologyInstrument ai, Audiogram audiogram, FittingFormula fittingFormula)
        {
            var manager = new TargetManager {
                BirthDate = GetBirthdateOrDefault(ai),
                Audiogram = audiogram,
                BinauralCorrection = 0
            };
            
            manager.SetFittingFormula (ai.Side, fittingFormula);

            // Takes the channel count from memory 0, so the instrument must have at least one
            // memory.
            var target = manager.GetTarget(ai.Side, false, ai.Memories[0].Channels.Count, 
                                                     ai.Definition.AudiologyInstrumentConfig.Style,
                                                     ai.Definition.AudiologyInstrumentConfig.FitDepth, 
                                                     ai.Definition.AudiologyInstrumentConfig.ProductFamily,
                                                     null, default(Transducer_Type), 
                                                     ai.Model.FrequencySetProvider, 
                                                     ai.Model.AcousticOptionWithVent);
            
            target.IsWidebandOCL = ai.Has(AudiologyFeature.WidebandOCL) || ai.Has(AudiologyFeature.WidebandOCLvLL);
            target.IsWidebandOCL |= ai.Has(AudiologyFeature.WidebandOCL);

            return target;
        }

        private DateTime GetBirthdateOrDefault(IAudiologyInstrument ai)
        {
            var birthDate = ai.Model.BirthDate;
            // DateTime.MinValue marks an unset date. Today minus 70 years is used instead, so a
            // call today gives a birth date 70 years back.
            if (birthDate == DateTime.MinValue)
            {
                birthDate = DateTime.Now.AddYears(-70);
            }
            return birthDate;
        }
    }
}
