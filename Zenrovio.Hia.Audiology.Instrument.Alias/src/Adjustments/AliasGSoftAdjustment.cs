/*
 * Adds an Alias HIAGSoftAdjustment type that keeps all inherited behavior unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Alias.Adjustments;

public class AliasGSoftAdjustment : HIAGSoftAdjustment;
