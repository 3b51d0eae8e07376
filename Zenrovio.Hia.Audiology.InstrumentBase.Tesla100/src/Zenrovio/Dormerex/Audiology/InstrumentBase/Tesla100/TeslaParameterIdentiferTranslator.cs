/*
 * Translates a firmware parameter identifier into its platform counterpart with one fixed switch
 * table, giving success as the return value and the result as an out parameter. The out value
 * starts at minus one; a matching case overwrites it and breaks out, and the closing comparison
 * against minus one turns that into the boolean. The Paris variant overrides the method, tries its
 * own three named mappings first, and calls this table only when none of them matched. The class
 * has no fields, so a result depends only on the identifier passed in.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using TeslaParamIdentifier = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Maps firmware parameter identifiers to their counterparts for the Tesla platform. Any
    /// identifier not listed returns false and minus one.
    /// </summary>
    public class TeslaParameterIdentiferTranslator : IParameterIdentifierTranslator
    {
        /// <summary>
        /// Virtual so product variants can add mappings and then defer to this table.
        /// </summary>
        public virtual bool SupportsParamIdentifierTranslation(TeslaParamIdentifier paramIdentifier,
            out TeslaParamIdentifier translatedParamIdentifier)
        {
            // Set before the switch so every path assigns the out parameter. Minus one also serves
            // as the result test at the end, so no entry may map to minus one, or it would read as
            // unsupported.
            translatedParamIdentifier = (TeslaParamIdentifier) (-1);
            // Case labels must be distinct, as duplicates do not compile. Targets are not checked
            // for uniqueness, so this table is not a reversible one-to-one map.
            switch (paramIdentifier)
            {
                // Each entry is a fixed identifier pair taken as a number cast to the enum.
                // Changing a number silently retargets a parameter, with no compile-time check
                // against enum names.
                case (TeslaParamIdentifier) 102:
                    // Worked example: an input of 102 reaches this assignment, and the break skips
                    // every later case. The final test then sees 9316 rather than minus one, so
                    // the call returns true with 9316 in the out value. An unlisted input such as
                    // 103 matches no case and returns false with minus one.
                    translatedParamIdentifier = (TeslaParamIdentifier) 9316;
                    break;
                case (TeslaParamIdentifier) 104:
                    translatedParamIdentifier = (TeslaParamIdentifier) 9317;
                    break;
                case (TeslaParamIdentifier) 172:
                    translatedParamIdentifier = (TeslaParamIdentifier) 9313;
                    break;
                case (TeslaParamIdentifier) 106:
                    translatedParamIdentifier = (TeslaParamIdentifier) 9314;
                    break;
                case (TeslaParamIdentifier) 116:
                    // The first six cases are the only ones whose targets fall in the 9311 to 9317
                    // run, and none of them yields 9315, so this table never produces that value.
                    translatedParamIdentifier = (TeslaParamIdentifier) 9312;
                    break;
                case (TeslaParamIdentifier) 109:
                    translatedParamIdentifier = (TeslaParamIdentifier) 9311;
                    break;
                case (TeslaParamIdentifier) 276:
                    // From here on most targets lie in the 10000s, well above their sources. The
                    // order of the cases says nothing about the order of the targets: C# matches a
                    // switch on value, so cases can be moved or regrouped without changing any
                    // result.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10088;
                    break;
                case (TeslaParamIdentifier) 8442:
                    // Sources 8442, 1643 and 8443 map to 10016, 10015 and 10014, so neither source
                    // order nor target order can be used to work one out from the other. The table
                    // itself is the only record of each pair.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10016;
                    break;
                case (TeslaParamIdentifier) 8430:
                    // Sources range from 34 up to 9361 with large gaps, which is why the lookup is
                    // a switch on value rather than an array indexed by source.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10112;
                    break;
                case (TeslaParamIdentifier) 1643:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10015;
                    break;
                case (TeslaParamIdentifier) 1641:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10087;
                    break;
                case (TeslaParamIdentifier) 8443:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10014;
                    break;
                case (TeslaParamIdentifier) 34:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10116;
                    break;
                case (TeslaParamIdentifier) 482:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10133;
                    break;
                case (TeslaParamIdentifier) 224:
                    // Consecutive sources 222, 223 and 224 land on 10128, 10132 and 10129, another
                    // case where no fixed offset links a source to its target.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10129;
                    break;
                case (TeslaParamIdentifier) 222:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10128;
                    break;
                case (TeslaParamIdentifier) 223:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10132;
                    break;
                case (TeslaParamIdentifier) 1628:
                    // Before adding an entry, check the new source against every case here and
                    // against the three in the Paris override. A match in the override is returned
                    // before this method runs, so an entry here for the same identifier is never
                    // reached through that variant.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10407;
                    break;
                case (TeslaParamIdentifier) 1378:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10409;
                    break;
                case (TeslaParamIdentifier) 1377:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10411;
                    break;
                case (TeslaParamIdentifier) 1529:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10408;
                    break;
                case (TeslaParamIdentifier) 477:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10395;
                    break;
                case (TeslaParamIdentifier) 232:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10397;
                    break;
                case (TeslaParamIdentifier) 233:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10402;
                    break;
                case (TeslaParamIdentifier) 234:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10404;
                    break;
                case (TeslaParamIdentifier) 510:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10398;
                    break;
                case (TeslaParamIdentifier) 509:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10405;
                    break;
                case (TeslaParamIdentifier) 511:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10401;
                    break;
                case (TeslaParamIdentifier) 478:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10403;
                    break;
                case (TeslaParamIdentifier) 480:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10399;
                    break;
                case (TeslaParamIdentifier) 1515:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10396;
                    break;
                case (TeslaParamIdentifier) 263:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10386;
                    break;
                case (TeslaParamIdentifier) 268:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10375;
                    break;
                case (TeslaParamIdentifier) 513:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10394;
                    break;
                case (TeslaParamIdentifier) 517:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10383;
                    break;
                case (TeslaParamIdentifier) 515:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10390;
                    break;
                case (TeslaParamIdentifier) 519:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10379;
                    break;
                case (TeslaParamIdentifier) 514:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10387;
                    break;
                case (TeslaParamIdentifier) 518:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10376;
                    break;
                case (TeslaParamIdentifier) 258:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10384;
                    break;
                case (TeslaParamIdentifier) 473:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10388;
                    break;
                case (TeslaParamIdentifier) 254:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10373;
                    break;
                case (TeslaParamIdentifier) 277:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10423;
                    break;
                case (TeslaParamIdentifier) 476:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10377;
                    break;
                case (TeslaParamIdentifier) 470:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10426;
                    break;
                case (TeslaParamIdentifier) 472:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10389;
                    break;
                case (TeslaParamIdentifier) 475:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10378;
                    break;
                case (TeslaParamIdentifier) 265:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10393;
                    break;
                case (TeslaParamIdentifier) 247:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10382;
                    break;
                case (TeslaParamIdentifier) 264:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10391;
                    break;
                case (TeslaParamIdentifier) 253:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10380;
                    break;
                case (TeslaParamIdentifier) 1516:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10385;
                    break;
                case (TeslaParamIdentifier) 289:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10425;
                    break;
                case (TeslaParamIdentifier) 249:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10430;
                    break;
                case (TeslaParamIdentifier) 1490:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10348;
                    break;
                case (TeslaParamIdentifier) 1496:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10355;
                    break;
                case (TeslaParamIdentifier) 1517:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10374;
                    break;
                case (TeslaParamIdentifier) 1518:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10424;
                    break;
                // Unlike its neighbours, this target lies just below its source rather than in the
                // higher block. A translated value is not guaranteed to fall in any particular
                // range.
                case (TeslaParamIdentifier) 1312:
                    // 1311 is not a case label anywhere in this switch, so passing this result
                    // back in returns false. The same holds for every target in the table, since
                    // none appears as a source, so translation is a single step and never chains.
                    translatedParamIdentifier = (TeslaParamIdentifier) 1311;
                    break;
                case (TeslaParamIdentifier) 1499:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10351;
                    break;
                case (TeslaParamIdentifier) 279:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10427;
                    break;
                case (TeslaParamIdentifier) 278:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10428;
                    break;
                case (TeslaParamIdentifier) 471:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10392;
                    break;
                case (TeslaParamIdentifier) 1376:
                    // Together with 1377 and 1378 above, this completes a run whose targets 10409
                    // to 10411 are assigned out of order: 1376 to 10410, 1377 to 10411 and 1378 to
                    // 10409.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10410;
                    break;
                case (TeslaParamIdentifier) 479:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10400;
                    break;
                case (TeslaParamIdentifier) 248:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10429;
                    break;
                case (TeslaParamIdentifier) 8928:
                    // 8928 and 8929 map to the adjacent 10344 and 10345 in the same order. Unlike
                    // most entries, here a source step of one gives a target step of one.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10344;
                    break;
                case (TeslaParamIdentifier) 8929:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10345;
                    break;
                // Here and in the next nine groups, two source identifiers share one target.
                // Translating back from the target cannot tell which source was meant.
                case (TeslaParamIdentifier) 1593:
                // The pairing is not a fixed offset. 1593 goes with 9353, a gap of 7760, while
                // 1594 goes with 9352, a gap of 7758, so each second label has to be read from its
                // own group.
                case (TeslaParamIdentifier) 9353:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10414;
                    break;
                case (TeslaParamIdentifier) 1594:
                case (TeslaParamIdentifier) 9352:
                    // The ten groups target 10412 and 10414 to 10422, which leaves 10413 out of
                    // their run.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10412;
                    break;
                case (TeslaParamIdentifier) 1596:
                case (TeslaParamIdentifier) 9354:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10415;
                    break;
                case (TeslaParamIdentifier) 1601:
                case (TeslaParamIdentifier) 9355:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10416;
                    break;
                case (TeslaParamIdentifier) 1602:
                case (TeslaParamIdentifier) 9356:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10417;
                    break;
                case (TeslaParamIdentifier) 1597:
                case (TeslaParamIdentifier) 9357:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10418;
                    break;
                case (TeslaParamIdentifier) 1600:
                case (TeslaParamIdentifier) 9358:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10419;
                    break;
                case (TeslaParamIdentifier) 1598:
                case (TeslaParamIdentifier) 9359:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10420;
                    break;
                case (TeslaParamIdentifier) 1599:
                case (TeslaParamIdentifier) 9360:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10421;
                    break;
                case (TeslaParamIdentifier) 1595:
                // The second labels 9352 through 9361 form a closed run of ten, and each is used
                // in exactly one group.
                case (TeslaParamIdentifier) 9361:
                    translatedParamIdentifier = (TeslaParamIdentifier) 10422;
                    break;
                // This source has no second identifier, unlike the grouped entries above it.
                case (TeslaParamIdentifier) 1603:
                    // 10413 fills the gap left by the groups above. As a result, the eleven
                    // sources 1593 through 1603 cover the whole run 10412 to 10422, and no two
                    // groups or entries in that block share a target.
                    translatedParamIdentifier = (TeslaParamIdentifier) 10413;
                    break;
            }

            // Returns true only when a case above assigned a target.
            return translatedParamIdentifier != (TeslaParamIdentifier) (-1);
        }
    }
}
