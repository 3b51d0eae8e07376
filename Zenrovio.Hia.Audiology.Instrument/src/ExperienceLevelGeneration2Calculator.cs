namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Linq;

    using Zenrovio.Hia.Audiology.TargetGeneration;

    /// <summary>
    /// The experience level generation 2 calculator.
    /// </summary>
    public static class ExperienceLevelGeneration2Calculator
    {
        #region Static Methods

        /// <summary>
        /// The get position change curve.
        /// </summary>
        /// <param name="ai">
        /// The ai.
        /// </param>
        /// <param name="oldLevel">
        /// The old level.
        /// </param>
        /// <param name="newLevel">
        /// The new level.
        /// </param>
        /// <param name="frequencies">
        /// The frequencies.
        /// </param>
        /// <returns>
        /// The <see cref="Curve"/>.
        /// </returns>
        public static Curve GetPositionChangeCurve(IAudiologyInstrument ai, ExperienceLevelGeneration2 oldLevel, ExperienceLevelGeneration2 newLevel, int[] frequencies)
        {
            // Both curves are built from the star normal memory, whichever memory the result is
            // later applied to.
            var memoryIndex = ai.FindStarNormalMemoryIndex();
            var memory = ai.GetMemory(memoryIndex);

            Curve oldCurve;
            var success = TryGetExperienceLevelCurve(memory, oldLevel, out oldCurve);
            Curve newCurve;
            // Both lookups always run. Because of &=, a failure in either one makes the whole
            // result a failure.
            success &= TryGetExperienceLevelCurve(memory, newLevel, out newCurve);

            if (!success)
            {
                // If either target cannot be built, a flat zero curve over the requested
                // frequencies is returned, so callers never get null.
                var zeroFrequencies = Enumerable.Repeat(0.0, frequencies.Length).ToArray();
                var zeroCurve = new Curve(frequencies, zeroFrequencies);
                return zeroCurve;
            }

            var difference = newCurve.CloneCurve().SubtractCurve(oldCurve);
            
            // The fit curve is the difference scaled by -0.5 at each frequency.
            var fc = new Curve(difference.Keys);
            // The result uses the target's frequencies; the frequencies argument only sizes the
            // zero curve. Example: going from MildExperience (0.75) to HighExperience (1.1) on a
            // 20 dB target gives 22 - 15 = 7. Multiplied by -0.5 this is -3.5, which rounds away
            // from zero to -4.
            foreach (var freq in difference.Keys)
            {
                fc[freq] = Math.Round(difference[freq] * -0.5, MidpointRounding.AwayFromZero);
            }

            return fc;
        }

        /// <summary>
        /// The try get experience level curve.
        /// </summary>
        /// <param name="memory">
        /// The memory.
        /// </param>
        /// <param name="experienceLevel">
        /// The experience level.
        /// </param>
        /// <param name="curve">
        /// The curve.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool TryGetExperienceLevelCurve(IMemory memory, ExperienceLevelGeneration2 experienceLevel, out Curve curve)
        {
            Curve rawCurve;
            if (!TryGetModerateTargetCurve(memory, out rawCurve))
            {
                curve = null;
                return false;
            }

            // Both levels scale the same moderate target, so at each frequency the difference is
            // (new coefficient - old coefficient) times the target.
            var coefficient = Coefficient(experienceLevel);

            rawCurve = rawCurve.GetScaledCurve(coefficient);

            curve = rawCurve;
            return true;
        }

        /// <summary>
        /// The try get moderate target curve.
        /// </summary>
        /// <param name="memory">
        /// The memory.
        /// </param>
        /// <param name="curve">
        /// The curve.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool TryGetModerateTargetCurve(IMemory memory, out Curve curve)
        {
            Target target;
            if (!TryGetTarget(memory, out target))
            {
                curve = null;
                return false;
            }

            var averageTarget = target.AverageTargetCurve.CloneCurve();
            curve = averageTarget;
            return true;
        }

        /// <summary>
        /// The try get target.
        /// </summary>
        /// <param name="memory">
        /// The memory.
        /// </param>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private static bool TryGetTarget(IMemory memory, out Target target)
        {
            var fittingMDA = (IFittingMdaV6)memory.ParentInstrument.FittingMDA;
            var tcp = IAudiologyInstrumentExtensions.ConstructTargetCreationParameters(memory.ParentInstrument, memory.MemoryIndex, false);
            // Both experience levels are computed with this same fixed setup, so only the
            // coefficient differs between them.
            var manager = new TargetManager(false) 
            {
                Audiogram = fittingMDA.GetAudiogramCopy(true),
                Mode = TargetMode.Moderate, // We ALWAYS want a moderate curve for this.
                Coupler = Coupler.BWC,
                LoudInputLevel = 80,
                AverageInputLevel = 65,
                SoftInputLevel = 50,
                InputStimulus = InputStimulus.Steady
            };
            manager.SetFittingFormula(memory.ParentInstrument.Side, fittingMDA.FittingFormula);
            var generatedTarget = manager.GetTarget(tcp);

            // A null target counts as failure, which leads the caller to return the zero curve.
            if (generatedTarget == null)
            {
                target = null;
                return false;
            }

            target = generatedTarget;
            return true;
        }

        /// <summary>
        /// The coefficient.
        /// </summary>
        /// <param name="experienceLevel">
        /// The experience level.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        private static double Coefficient(ExperienceLevelGeneration2 experienceLevel)
        {
            switch (experienceLevel)
            {
                case ExperienceLevelGeneration2.MildExperience:
                    return 0.75;
                case ExperienceLevelGeneration2.ModerateExperience:
                    return 0.85;
                case ExperienceLevelGeneration2.HighExperience:
                    return 1.1;
                default:
                    // Any other level, including undefined values, scales by 1.0 and leaves the
                    // target unchanged.
                    return 1.0;
            }
        }
        #endregion
    }
}
