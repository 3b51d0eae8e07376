/*
 * Holds the two ear instruments plus the client, software and header details a report needs, and
 * answers yes-or-no questions about product family and feature support. Each question checks the
 * left and right instrument separately, skipping a null one before touching its Definition, and a
 * two-ear answer is the OR of the two single-ear answers, so one matching ear is enough. Family
 * questions compare ProductFamilyGroup from the Definition's instrument config, Topaz Two goes
 * through an extension method, and most feature questions ask the Definition. Being a struct,
 * copies of this value share the same instrument objects but have their own fields.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using System.Drawing;

namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Per-ear report inputs. Either instrument may be null, and every helper here treats a null
    /// side as not matching.
    /// </summary>
    public struct CommonReportData
    {
        /// <summary>
        /// Reference to the Audiology LEFT instrument.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IAudiologyInstrument LeftInstrument;

        /// <summary>
        /// Reference to the Audiology RIGHT instrument.
        /// <para>- </para>
        /// Null is a valid value.
        /// </summary>
        public IAudiologyInstrument RightInstrument;

        /// <summary>
        /// These fields are plain data with no checks. A default-constructed value leaves the
        /// strings and image null, the birthdate at DateTime.MinValue and UseDateOfTest false, so
        /// readers must cope with those.
        /// </summary>
        public string ClientFirstName;
        public string ClientLastName;
        public DateTime ClientBirthdate;

        public string SoftwareVersion;
        public string Software;

        public Image ReportHeaderImage;

        public bool UseDateOfTest;

        #region Helper Methods

        /// <summary>
        /// True when either ear is Topaz, so a single Topaz ear is enough for a binaural report.
        /// </summary>
        public bool IsTopaz()
        {
            // The null test comes first in each operand, so a missing ear short-circuits before
            // Definition is read. Example: Left null and Right Topaz gives false || true, which is
            // true.
            return ((this.LeftInstrument != null && this.LeftInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz)
                || (this.RightInstrument != null && this.RightInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz));
        }

        public bool IsTopazTwo()
        {
            // Same either-ear shape as IsTopaz, but the Topaz Two test is the extension method
            // called with static syntax instead of a ProductFamilyGroup comparison.
            return (this.LeftInstrument != null && IAudiologyInstrumentExtensions.IsTopazTwo(this.LeftInstrument))
                || (this.RightInstrument != null && IAudiologyInstrumentExtensions.IsTopazTwo(this.RightInstrument));
        }

        public bool IsOpal()
        {
            // Family checks are independent. A pair with a left Opal and a right Topaz makes both
            // IsOpal() and IsTopaz() true.
            return (this.LeftInstrument != null && this.LeftInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Opal)
                || (this.RightInstrument != null && this.RightInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Opal);
        }

        /// <summary>
        /// Side.Both gives the either-ear result. Any other Side value throws
        /// NotSupportedException. The Side-based helpers below follow the same rule.
        /// </summary>
        public bool IsTopaz(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Delegating keeps the Both result identical to the parameterless overload, so
                    // a change to one is reflected in the other.
                    return IsTopaz();

                case Side.Left:
                    // Only the left ear is looked at. With Left null this is false even when Right
                    // is Topaz.
                    return (this.LeftInstrument != null && this.LeftInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz);

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Topaz);

                default:
                    throw new NotSupportedException();
            }
        }

        public bool IsTopazTwo(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Same delegation as IsTopaz(Side), so Both always equals IsTopazTwo().
                    return IsTopazTwo();

                case Side.Left:
                    // Passes only the left instrument to the extension method, after the null
                    // check, so the method is never handed a null ear from here.
                    return (this.LeftInstrument != null && IAudiologyInstrumentExtensions.IsTopazTwo(this.LeftInstrument));

                case Side.Right:
                    return (this.RightInstrument != null && IAudiologyInstrumentExtensions.IsTopazTwo(this.RightInstrument));

                default:
                    throw new NotSupportedException();
            }
        }

        public bool IsOpal(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Both delegates to IsOpal(), matching the pattern of the other family checks.
                    return IsOpal();

                case Side.Left:
                    return (this.LeftInstrument != null && this.LeftInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Opal);

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Opal);

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always false, whatever side is passed.
        /// </summary>
        public bool IsT2RemoteProgammingSupportedInDataLog(Side side)
        {
            return false;
        }

        public bool IsSingleMicNoiseReductionSupported(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Written out inline because there is no parameterless overload. The result
                    // equals the Left case OR the Right case below. Example: Left supports it and
                    // Right is null gives true || false, which is true.
                    return ((this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SingleMicNoiseReduction))
                        || (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SingleMicNoiseReduction)));

                case Side.Left:
                    return (this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SingleMicNoiseReduction));

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SingleMicNoiseReduction));

                default:
                    throw new NotSupportedException();
            }
        }

        public bool IsMonauralNoiseReductionSupported(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Each method asks for its own AudiologyFeature value, so this result is
                    // separate from the single-mic and binaural checks.
                    return ((this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
                        || (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction)));

                case Side.Left:
                    return (this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction));

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction));

                default:
                    throw new NotSupportedException();
            }
        }

        public bool IsBinauralNoiseReductionSupported(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // Same either-ear rule as the other feature checks, here for the
                    // BinauralNoiseReduction feature value.
                    return ((this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction))
                        || (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction)));

                case Side.Left:
                    return (this.LeftInstrument != null && this.LeftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction));

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction));

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Tinnitus support is asked of the instrument itself, not of its Definition as with the
        /// noise-reduction features.
        /// </summary>
        public bool IsTinnitusSupported(Side side)
        {
            switch (side)
            {
                case Side.Both:
                    // SupportsTinnitusFeature is called only on a non-null instrument. Either ear
                    // supporting it makes Both true.
                    return ((this.LeftInstrument != null && this.LeftInstrument.SupportsTinnitusFeature())
                        || (this.RightInstrument != null && this.RightInstrument.SupportsTinnitusFeature()));

                case Side.Left:
                    // The left ear alone decides the result, so an unsupported or missing left ear
                    // gives false whatever the right ear reports.
                    return (this.LeftInstrument != null && this.LeftInstrument.SupportsTinnitusFeature());

                case Side.Right:
                    return (this.RightInstrument != null && this.RightInstrument.SupportsTinnitusFeature());

                default:
                    throw new NotSupportedException();
            }
        }
        #endregion
    }
}
