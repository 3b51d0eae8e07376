/*
 * Builds, for one instrument definition, the ordered sequence of feature-rule functions that apply
 * to it. Each item maps the definition to a dictionary of feature flags. BaseFeatures always comes
 * first, then layers chosen by the firmware, then layers chosen by the product family, so a
 * consumer meets general layers before specific ones. Families are matched first by an explicit
 * switch over enum values; when no case matches, a chain of ProductFamilyExtensions predicates is
 * tried and the first true one wins. No rule function is invoked here, and unknown firmware or an
 * unmatched family throws InvalidOperationException only while the sequence is being enumerated.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Definition
{
	public static partial class ProductFeatures
	{
		/// <summary>
		/// As an iterator, the body runs only as the caller enumerates. Each new enumeration
		/// restarts at the top and reads the configuration again. The first MoveNext yields
		/// BaseFeatures without touching definition, so a null definition or a null
		/// AudiologyInstrumentConfig shows up as a NullReferenceException on the second MoveNext,
		/// not at the call. Both InvalidOperationException cases are likewise thrown
		/// mid-enumeration, after earlier layers have already been handed out.
		/// </summary>
		private static IEnumerable<Func<AudiologyInstrumentDefinition, Dictionary<AudiologyFeature, bool>>> RulesHierarchy(AudiologyInstrumentDefinition definition)
		{
			// Yielded before any check, so every definition gets this layer first, even one whose
			// firmware or family later turns out to be unknown.
			yield return BaseFeatures;

			// Firmware layers form a chain. Each later case repeats the earlier layers in the same
			// order and appends one more; for example, Faraday yields TatraBaseFeatures,
			// TeslaExtraFeatures and FaradayBaseFeatures. A layer added to an earlier firmware
			// must be copied by hand into every later case that should inherit it.
			switch (definition.AudiologyInstrumentConfig.Firmware)
			{
				case Firmware.Roxo:
					// Roxo stands alone and receives none of the Tatra-based layers.
					yield return RoxoBaseFeatures;

					break;

				case Firmware.Tatra:
					// Tatra is the root of the chain that Tesla, Faraday and Hopper extend.
					yield return TatraBaseFeatures;

					break;

				case Firmware.Tesla:
					// Tesla is Tatra plus one layer. The Tatra layer is yielded first so that it
					// precedes the extension.
					yield return TatraBaseFeatures;
					yield return TeslaExtraFeatures;

					break;

				case Firmware.Faraday:
					// Faraday repeats all of Tesla's layers in order, then adds its own.
					yield return TatraBaseFeatures;
					yield return TeslaExtraFeatures;
					yield return FaradayBaseFeatures;

					break;

				case Firmware.Hopper:
					// Hopper has the longest firmware chain, four layers, so five items precede
					// any family layer for this firmware.
					yield return TatraBaseFeatures;
					yield return TeslaExtraFeatures;
					yield return FaradayBaseFeatures;
					yield return HopperBaseFeatures;

					break;

				default:
					// Any enum value without a case, including a newly added firmware, ends here.
					// By this point BaseFeatures has already been yielded, and the message embeds
					// the firmware value.
					throw new InvalidOperationException($"Unknown firmware '{definition.AudiologyInstrumentConfig.Firmware}' in feature rules hierarchy.");
			}

			// The cases below add a single family layer and end enumeration with yield break, so
			// the predicate chain further down is never reached for them. The switch has no
			// default, so any other family leaves it silently and continues into the if-chain.
			// Example: Hopper firmware with AliasInstrument yields BaseFeatures,
			// TatraBaseFeatures, TeslaExtraFeatures, FaradayBaseFeatures, HopperBaseFeatures and
			// AliasFeatures, six items in all.
			switch (definition.AudiologyInstrumentConfig.ProductFamily)
			{
				// A family and its PDI variant share one layer here, as in the other grouped cases
				// of this switch.
				case ProductFamily.AliasInstrument:
				case ProductFamily.AliasPDIInstrument:
					yield return AliasFeatures;

					// This must be yield break rather than break. A plain break would leave the
					// switch and run the predicate chain, which would either append more layers or
					// throw if no predicate matched.
					yield break;

				case ProductFamily.AvanteInstrument:
				case ProductFamily.AvantePDIInstrument:
					// Avante values get AvanteFeatures alone, with nothing from the Topaz or Hydra
					// lines.
					yield return AvanteFeatures;

					yield break;

				case ProductFamily.Destiny1600Instrument:
				case ProductFamily.Destiny1600PDIInstrument:
					// As with the other switch cases, only this one family layer follows the
					// firmware layers.
					yield return Destiny1600Features;

					yield break;

				// Seven enum values, including the economy variants, all map to the single
				// Destiny200Features layer.
				case ProductFamily.Destiny200Instrument:
				case ProductFamily.Destiny200PDIInstrument:
				case ProductFamily.D8EconomyInstrument:
				case ProductFamily.D8EconomyPDIInstrument:
				case ProductFamily.D200EconomyInstrument:
				case ProductFamily.D4EconomyInstrument:
				case ProductFamily.D4EconomyPDIInstrument:
					yield return Destiny200Features;

					yield break;

				// Only the PDI variants of the RenoRIC line are listed here. Any other RenoRIC
				// value falls out of the switch and must be matched by a predicate below, or the
				// method throws.
				case ProductFamily.RenoRIC200PDIInstrument:
				case ProductFamily.RenoRIC400PDIInstrument:
				case ProductFamily.RenoRIC800PDIInstrument:
				case ProductFamily.RenoRIC1600PDIInstrument:
					yield return RenoRICFeatures;

					yield break;

				// The Catena, Chromium and Vanadium values, with their PDI variants, all use
				// CatenaFeatures alone.
				case ProductFamily.CatenaInstrument:
				case ProductFamily.CatenaPDIInstrument:
				case ProductFamily.ChromiumInstrument:
				case ProductFamily.ChromiumPDIInstrument:
				case ProductFamily.VanadiumInstrument:
				case ProductFamily.VanadiumPDIInstrument:
					yield return CatenaFeatures;

					yield break;
			}

			// Read once, so that every predicate tests the same value. The predicates run in
			// written order and the first true one decides the layers. If a family ever satisfied
			// two predicates, only the earlier branch would apply, so the position of a new branch
			// matters.
			ProductFamily productFamily = definition.AudiologyInstrumentConfig.ProductFamily;

			// Topaz family
			if (ProductFamilyExtensions.IsTopazOneProductFamily(productFamily))
			{
				// Each branch below restarts from TopazBaseFeatures and re-lists every ancestor
				// layer explicitly. Changing a parent family's layers therefore does not carry
				// over to its descendants; each descendant branch has to be edited as well.
				yield return TopazBaseFeatures;
			}
			else if (ProductFamilyExtensions.IsTopazTwoProductFamily(productFamily))
			{
				// Topaz two is Topaz one plus a single layer.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
			}
			else if (ProductFamilyExtensions.IsTopazFourMandarinProductFamily(productFamily))
			{
				// This Mandarin branch is tested before the plain Topaz three and Topaz
				// four-or-Hawk branches. It yields the whole Topaz four sequence and then
				// TopazFourMandarinFeatures, five layers in all.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return TopazFourFeatures;
				yield return TopazFourMandarinFeatures;
			}
			else if (ProductFamilyExtensions.IsTopazThreeProductFamily(productFamily))
			{
				// The three layers TopazBase, TopazTwo and TopazThree form the prefix shared by
				// Topaz four, Opal, Gecko, Gorilla, Lynx and every Impala-based branch below.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
			}
			// Four or Hawk Family
			else if (ProductFamilyExtensions.IsTopazFourOrHawkProductFamily(productFamily))
			{
				// Topaz four adds one layer after Topaz three and is the Mandarin branch without
				// its last layer.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return TopazFourFeatures;
			}
			// Opal Family
			else if (ProductFamilyExtensions.IsOpalOneProductFamily(productFamily))
			{
				// Opal one branches off Topaz three and adds OpalOneFeatures, not
				// TopazFourFeatures.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
			}
			else if (ProductFamilyExtensions.IsOpalTwoProductFamily(productFamily))
			{
				// The five layers of Opal two are the prefix for Gorilla, Velradex and every
				// Impala-based family.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
			}
			// Gecko Family
			else if (ProductFamilyExtensions.IsGeckoProductFamily(productFamily))
			{
				// Gecko adds its layer straight after Topaz three, without the Opal layers.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return GeckoFeatures;
			}
			// Gorilla Family
			else if (ProductFamilyExtensions.IsGorillaProductFamily(productFamily))
			{
				// Gorilla extends Opal two by one layer, six family layers in all.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return GorillaFeatures;
			}
			// Hydra Family
			else if (ProductFamilyExtensions.IsHydraProductFamily(productFamily))
			{
				// Hydra keeps TopazBaseFeatures but skips TopazTwo and TopazThree. It roots the
				// second large chain, which Jaguar, Lion, NightHawk, Pig and the later Q-to-W
				// branches extend.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
			}
			// Humpback Family
			else if (ProductFamilyExtensions.IsHumpbackProductFamily(productFamily))
			{
				// Humpback is the only branch in this chain that yields no TopazBaseFeatures. Its
				// single layer still follows BaseFeatures and the firmware layers.
				yield return HumpbackFeatures;
			}
			//Impala Family
			else if (ProductFamilyExtensions.IsImpalaProductFamily(productFamily))
			{
				// Impala sits on the Opal two chain. Ibex, Inchworm, Indri, Lemur and the
				// Koala-based branches all start with these six layers.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
			}
			// Ibex Family
			else if (ProductFamilyExtensions.IsIbexProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IbexFeatures;
			}
			// Ibex Mandarin Family
			else if (ProductFamilyExtensions.IsIbexMandarinProductFamily(productFamily))
			{
				// Ibex Mandarin is Ibex plus one layer, eight family layers in all.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IbexFeatures;
				yield return IbexMandarinFeatures;
			}
			// Indri Family
			else if (ProductFamilyExtensions.IsIndriProductFamily(productFamily))
			{
				// Indri adds one layer after Impala and is the parent of Koala.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
			}
			// Velradex Family
			else if (ProductFamilyExtensions.IsVelradexProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				// Velradex is the one Opal-line family here that skips ImpalaFeatures.
				yield return OtotronixFeatures;
			}
			// Inchworm Family
			else if (ProductFamilyExtensions.IsInchwormProductFamily(productFamily))
			{
				// Inchworm and Leech share the Impala prefix; Leech repeats all of Inchworm's
				// layers and adds LeechFeatures.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return InchwormFeatures;
			}
			// Leech Family
			else if (ProductFamilyExtensions.IsLeechProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return InchwormFeatures;
				yield return LeechFeatures;
			}
			// Jaguar Family
			else if (ProductFamilyExtensions.IsJaguarProductFamily(productFamily))
			{
				// Jaguar continues the Hydra chain, and Lion, Pelvitix-MedBone and NightHawk
				// extend it in turn.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
			}
			// Koala Family
			else if (ProductFamilyExtensions.IsKoalaProductFamily(productFamily))
			{
				// Koala extends Indri. Kudu, Narwhal and their descendants reuse this eight-layer
				// prefix.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
			}
			// Kudu Family
			else if (ProductFamilyExtensions.IsKuduProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return KuduFeatures;
			}
			// Lion family
			else if (ProductFamilyExtensions.IsLionProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
			}
			// Lynx Family
			else if (ProductFamilyExtensions.IsLynxProductFamily(productFamily))
			{
				// Like Gecko, Lynx adds its layer straight after Topaz three.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return LynxFeatures;
			}
			//Lemur Family
			else if (ProductFamilyExtensions.IsLemurProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return LemurFeatures;
			}
			// Pelvitix-MedBone Family
			else if (ProductFamilyExtensions.IsPelvitixMedBoneProductFamily(productFamily))
			{
				// Pelvitix-MedBone ends the Lion chain without NightHawkFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return PelvitixMedBoneFeatures;
			}
			// Narwhal Family
			else if (ProductFamilyExtensions.IsNarwhalProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return NarwhalFeatures;
			}
			// Newt Family
			else if (ProductFamilyExtensions.IsNewtProductFamily(productFamily))
			{
				// Newt extends Kudu, Panther extends Newt, and Unau extends Panther. At twelve
				// layers, Unau is the deepest branch of the Topaz line.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return KuduFeatures;
				yield return NewtFeatures;
			}
			// NightHawk Family
			else if (ProductFamilyExtensions.IsNightHawkProductFamily(productFamily))
			{
				// The five layers TopazBase, Hydra, Jaguar, Lion and NightHawk open every
				// Hydra-based branch from here to the end.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
			}
			// Otter Family
			else if (ProductFamilyExtensions.IsOtterProductFamily(productFamily))
			{
				// Otter and Penguin both follow Narwhal and differ only in their final layer.
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return NarwhalFeatures;
				yield return OtterFeatures;
			}
			// Pig Family
			else if (ProductFamilyExtensions.IsPigProductFamily(productFamily))
			{
				// Pig adds one layer to NightHawk, and every Hydra-based branch below begins with
				// these six layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
			}
			// Panda Family
			else if (ProductFamilyExtensions.IsPandaProductFamily(productFamily))
			{
				// Example: Tesla firmware with a Panda family yields BaseFeatures,
				// TatraBaseFeatures and TeslaExtraFeatures, then TopazBase, Hydra, Jaguar, Lion,
				// NightHawk, Pig and Panda, ten items.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
			}
			// Penguin Family
			else if (ProductFamilyExtensions.IsPenguinProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return NarwhalFeatures;
				yield return PenguinFeatures;
			}
			// Panther Family
			else if (ProductFamilyExtensions.IsPantherProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return KuduFeatures;
				yield return NewtFeatures;
				yield return PantherFeatures;
			}
			// Python Family
			else if (ProductFamilyExtensions.IsPythonProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
			}
			// Quail Family
			else if (ProductFamilyExtensions.IsQuailProductFamily(productFamily))
			{
				// Quail, Queen and Quokka each add one layer straight after Pig. Their Lite
				// variants append one more layer, and their Plus variants insert Panda and Python
				// before the family layer and append the Plus layer.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
			}
			// Quail Lite Family
			else if (ProductFamilyExtensions.IsQuailLiteProductFamily(productFamily))
			{
				// Quail Lite keeps the plain Quail layers and adds QuailLiteFeatures last, with no
				// Panda or Python layer.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
				yield return QuailLiteFeatures;
			}
			// Quail Plus Family
			else if (ProductFamilyExtensions.IsQuailPlusProductFamily(productFamily))
			{
				// These ten layers end with QuailPlusFeatures. RobinPlus, RabbitPlus, ShrimpPlus,
				// ToadPlus, ToucanPlus, TortoisePlus and Umbrellabird repeat this exact sequence
				// before adding their own layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
			}
			// Queen Family
			else if (ProductFamilyExtensions.IsQueenProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QueenFeatures;
			}
			// Queen Lite Family
			else if (ProductFamilyExtensions.IsQueenLiteProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QueenFeatures;
				yield return QueenLiteFeatures;
			}
			// Queen Plus Family
			else if (ProductFamilyExtensions.IsQueenPlusProductFamily(productFamily))
			{
				// Queen Plus is the prefix for RhinoPlus, and through it for SharkPlus, TakinPlus,
				// TigerPlus, Unicorn and Walleye.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
			}
			// Quokka Family
			else if (ProductFamilyExtensions.IsQuokkaProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuokkaFeatures;
			}
			// Quokka Lite Family
			else if (ProductFamilyExtensions.IsQuokkaLiteProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaLiteFeatures;
			}
			// Quokka Plus Family
			else if (ProductFamilyExtensions.IsQuokkaPlusProductFamily(productFamily))
			{
				// Quokka Plus heads the chain through RaccoonPlus, SquirrelPlus, TurtlePlus and
				// Urial, and TamarinPlus also builds on it.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
			}
			// Raccoon Family
			else if (ProductFamilyExtensions.IsRaccoonProductFamily(productFamily))
			{
				// Plain Raccoon builds on plain Quokka rather than QuokkaPlus, and it has no Panda
				// or Python layer.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuokkaFeatures;
				yield return RaccoonFeatures;
			}
			// Raccoon Plus Family
			else if (ProductFamilyExtensions.IsRaccoonPlusProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
				yield return RaccoonPlusFeatures;
			}
			// Robin Family
			else if (ProductFamilyExtensions.IsRobinProductFamily(productFamily))
			{
				// Robin follows plain Quail. Toucan repeats Robin's eight layers and adds
				// ToucanFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
				yield return RobinFeatures;
			}
			// RobinPlus Family
			else if (ProductFamilyExtensions.IsRobinPlusProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RobinPlusFeatures;
			}
			// Rhino Family
			else if (ProductFamilyExtensions.IsRhinoProductFamily(productFamily))
			{
				// Rhino follows plain Queen. Takin repeats this sequence and adds TakinFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QueenFeatures;
				yield return RhinoFeatures;
			}
			// RhinoPlus Family
			else if (ProductFamilyExtensions.IsRhinoPlusProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
			}
			// Rabbit Family
			else if (ProductFamilyExtensions.IsRabbitProductFamily(productFamily))
			{
				// Rabbit follows plain Quail, as Robin does, and Tortoise extends it.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
				yield return RabbitFeatures;
			}
			// Rabbit Plus Family
			else if (ProductFamilyExtensions.IsRabbitPlusProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RabbitPlusFeatures;
			}
			// ShrimpPlus Family
			else if (ProductFamilyExtensions.IsShrimpPlusProductFamily(productFamily))
			{
				// Shrimp Plus extends RobinPlus and is the parent of ToadPlus.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RobinPlusFeatures;
				yield return ShrimpPlusFeatures;
			}
			// Shark Plus Family
			else if (ProductFamilyExtensions.IsSharkPlusProductFamily(productFamily))
			{
				// Shark Plus extends RhinoPlus and is the parent of TigerPlus.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
				yield return SharkPlusFeatures;
			}
			// Squirrel Plus Family
			else if (ProductFamilyExtensions.IsSquirrelPlusProductFamily(productFamily))
			{
				// Squirrel Plus extends RaccoonPlus and is the parent of TurtlePlus.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
				yield return RaccoonPlusFeatures;
				yield return SquirrelPlusFeatures;
			}
			// Sloth Plus Family
			else if (ProductFamilyExtensions.IsSlothPlusProductFamily(productFamily))
			{
				// This sequence has PandaFeatures but no PythonFeatures, and it includes both
				// RabbitFeatures and RabbitPlusFeatures. TurkeyPlus and Urchin repeat it unchanged
				// before adding their own layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RabbitFeatures;
				yield return RabbitPlusFeatures;
				yield return SlothPlusFeatures;
			}
			// Toad Family
			else if (ProductFamilyExtensions.IsToadPlusProductFamily(productFamily))
			{
				// The predicate tested here is IsToadPlusProductFamily, and the branch ends with
				// ToadPlusFeatures after ShrimpPlus, thirteen family layers in all.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RobinPlusFeatures;
				yield return ShrimpPlusFeatures;
				yield return ToadPlusFeatures;
			}
			// Tiger plus Family
			else if (ProductFamilyExtensions.IsTigerPlusProductFamily(productFamily))
			{
				// Tiger Plus extends SharkPlus, also thirteen family layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
				yield return SharkPlusFeatures;
				yield return TigerPlusFeatures;
			}
			// Turtle Plus Family
			else if (ProductFamilyExtensions.IsTurtlePlusProductFamily(productFamily))
			{
				// Turtle Plus extends SquirrelPlus and is the parent of Urial.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
				yield return RaccoonPlusFeatures;
				yield return SquirrelPlusFeatures;
				yield return TurtlePlusFeatures;
			}
			// Turkey Plus Family
			else if (ProductFamilyExtensions.IsTurkeyPlusProductFamily(productFamily))
			{
				// Turkey Plus is SlothPlus plus one layer, so it also has Panda without Python.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RabbitFeatures;
				yield return RabbitPlusFeatures;
				yield return SlothPlusFeatures;
				yield return TurkeyPlusFeatures;
			}
			// Tapir Family
			else if (ProductFamilyExtensions.IsTapirProductFamily(productFamily))
			{
				// Tapir has PandaFeatures without PythonFeatures, followed by plain Quokka and
				// Raccoon rather than their Plus layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return QuokkaFeatures;
				yield return RaccoonFeatures;
				yield return TapirFeatures;
			}
			// Tamarin Family
			else if (ProductFamilyExtensions.IsTamarinProductFamily(productFamily))
			{
				// Tamarin is the Raccoon sequence plus one layer. Besides its last layer, it
				// differs from Tapir by having no PandaFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuokkaFeatures;
				yield return RaccoonFeatures;
				yield return TamarinFeatures;
			}
			// Tamarin Plus Family
			else if (ProductFamilyExtensions.IsTamarinPlusProductFamily(productFamily))
			{
				// Tamarin Plus is QuokkaPlus, then RaccoonPlus, then its own layer.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
				yield return RaccoonPlusFeatures;
				yield return TamarinPlusFeatures;
			}
			// Toucan Family
			else if (ProductFamilyExtensions.IsToucanProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
				yield return RobinFeatures;
				yield return ToucanFeatures;
			}
			// Toucan Plus Family
			else if (ProductFamilyExtensions.IsToucanPlusProductFamily(productFamily))
			{
				// Toucan Plus is RobinPlus plus one layer, not Toucan plus one, so it has no
				// RobinFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RobinPlusFeatures;
				yield return ToucanPlusFeatures;
			}
			// Takin Family
			else if (ProductFamilyExtensions.IsTakinProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QueenFeatures;
				yield return RhinoFeatures;
				yield return TakinFeatures;
			}
			// Takin Plus Family
			else if (ProductFamilyExtensions.IsTakinPlusProductFamily(productFamily))
			{
				// Takin Plus branches off RhinoPlus and skips SharkPlusFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
				yield return TakinPlusFeatures;
			}
			// Tortoise Family
			else if (ProductFamilyExtensions.IsTortoiseProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return QuailFeatures;
				yield return RabbitFeatures;
				yield return TortoiseFeatures;
			}
			// Tortoise Plus Family
			else if (ProductFamilyExtensions.IsTortoisePlusProductFamily(productFamily))
			{
				// Tortoise Plus follows RabbitPlus and has no RabbitFeatures.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RabbitPlusFeatures;
				yield return TortoisePlusFeatures;
			}
			// Unau Family
			else if (ProductFamilyExtensions.IsUnauProductFamily(productFamily))
			{
				yield return TopazBaseFeatures;
				yield return TopazTwoFeatures;
				yield return TopazThreeFeatures;
				yield return OpalOneFeatures;
				yield return OpalTwoFeatures;
				yield return ImpalaFeatures;
				yield return IndriFeatures;
				yield return KoalaFeatures;
				yield return KuduFeatures;
				yield return NewtFeatures;
				yield return PantherFeatures;
				yield return UnauFeatures;
			}
			// Unicorn Family
			else if (ProductFamilyExtensions.IsUnicornProductFamily(productFamily))
			{
				// Unicorn extends TigerPlus, fourteen family layers in all.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
				yield return SharkPlusFeatures;
				yield return TigerPlusFeatures;
				yield return UnicornFeatures;
			}
			// Urchin Family
			else if (ProductFamilyExtensions.IsUrchinProductFamily(productFamily))
			{
				// Urchin extends TurkeyPlus and keeps its Panda-without-Python sequence, fourteen
				// family layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RabbitFeatures;
				yield return RabbitPlusFeatures;
				yield return SlothPlusFeatures;
				yield return TurkeyPlusFeatures;
				yield return UrchinFeatures;
			}
			// Urial Family
			else if (ProductFamilyExtensions.IsUrialProductFamily(productFamily))
			{
				// Urial extends TurtlePlus, fourteen family layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuokkaFeatures;
				yield return QuokkaPlusFeatures;
				yield return RaccoonPlusFeatures;
				yield return SquirrelPlusFeatures;
				yield return TurtlePlusFeatures;
				yield return UrialFeatures;
			}
			// Umbrellabird Family
			else if (ProductFamilyExtensions.IsUmbrellabirdProductFamily(productFamily))
			{
				// Umbrellabird extends ToadPlus, fourteen family layers.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QuailFeatures;
				yield return QuailPlusFeatures;
				yield return RobinPlusFeatures;
				yield return ShrimpPlusFeatures;
				yield return ToadPlusFeatures;
				yield return UmbrellabirdFeatures;
			}
			// Walleye Family
			else if (ProductFamilyExtensions.IsWalleyeProductFamily(productFamily))
			{
				// Walleye extends Unicorn and, at fifteen family layers, is the longest branch.
				// With Hopper firmware the sequence holds 1 + 4 + 15 = 20 items.
				yield return TopazBaseFeatures;
				yield return HydraFeatures;
				yield return JaguarFeatures;
				yield return LionFeatures;
				yield return NightHawkFeatures;
				yield return PigFeatures;
				yield return PandaFeatures;
				yield return PythonFeatures;
				yield return QueenFeatures;
				yield return QueenPlusFeatures;
				yield return RhinoPlusFeatures;
				yield return SharkPlusFeatures;
				yield return TigerPlusFeatures;
				yield return UnicornFeatures;
				yield return WalleyeFeatures;
			}
			else
			{
				// Reached when no switch case and no predicate matched. BaseFeatures and the
				// firmware layers have already been yielded by then, so a caller that materializes
				// the sequence gets this exception instead of a list, while a caller handling
				// items one at a time has already processed those layers.
				throw new InvalidOperationException($"Unknown product in ProductFeatures population: {definition.AudiologyInstrumentConfig.ProductFamily}");
			}
		}
	}
}
