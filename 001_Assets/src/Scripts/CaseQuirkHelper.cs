/*
 * Extension helpers for the CaseQuirks enum and lists of it. The enum's integer values carry its
 * classification: below 10000 is good and anything else is bad, above 20000 is special, a
 * remainder of 5000 or more modulo 10000 marks a test quirk, and 900000 and up is scrapped. The
 * same value is returned as the execution order key. createQuirk turns a value into a new quirk
 * data object, getQuirkVetos gives an optional list for three quirks, and getAllQuirks runs these
 * range checks over the enumerated values.
 */
using GaldeRex.Maybe;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using GaldeRex;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;

public static class CaseQuirkHelper
{
    public static bool inPlay(this List<CaseQuirks> _quirk_list, CaseQuirks _quirk)
    {
        return _quirk_list.Contains(_quirk);
    }

    /// <summary>
    /// True when at least one list entry matches one of the given quirks as judged by equalToAny;
    /// the list is what gets scanned, not the arguments.
    /// </summary>
    public static bool anyInPlay(this List<CaseQuirks> _quirk_list, params CaseQuirks[] _quirks)
    {
        return _quirk_list.Exists(_c => _c.equalToAny(_quirks));
    }

    /// <summary>
    /// Fails on the first requested quirk missing from the list, so an empty argument list returns
    /// true and repeated arguments need only one matching entry.
    /// </summary>
    public static bool allInPlay(this List<CaseQuirks> _quirk_list, params CaseQuirks[] _quirks)
    {
        var _temp_quirks = _quirks.ToList();
        return !_temp_quirks.Exists(_q => !_quirk_list.Contains(_q));
    }

    /// <summary>
    /// Builds a new data object on every call. _completed reaches only ShotInTheDark, RegalHand,
    /// TickingClock, GamblersFallacy and SilentMutiny, and every other case ignores it. A value
    /// with no case here throws ArgumentException, so a new quirk needs a line in this switch
    /// before it can be created.
    /// </summary>
    public static Quirks.CaseQuirkData createQuirk(this CaseQuirks _quirk, bool _completed = false)
    {
        switch (_quirk)
        {
            case CaseQuirks.EVIL_GAZE: return new Quirks.EvilGaze();
            case CaseQuirks.GOOD_INTUITION: return new Quirks.GoodIntuition();
            case CaseQuirks.DARK_WHISPERS: return new Quirks.DarkWhispers();
            case CaseQuirks.PUBLIC_FAVOUR: return new Quirks.PublicFavour();
            case CaseQuirks.SHOT_IN_THE_DARK: return new Quirks.ShotInTheDark(_completed);
            case CaseQuirks.VISIBLE_JUSTICE: return new Quirks.VisibleJustice();
            case CaseQuirks.SWIFT_JUSTICE: return new Quirks.SwiftJustice();
            case CaseQuirks.DEADLY_AIM: return new Quirks.DeadlyAim();
            case CaseQuirks.REGAL_HAND: return new Quirks.RegalHand(_completed);
            case CaseQuirks.HIGH_VALUE_TARGET: return new Quirks.HighValueTarget();
            case CaseQuirks.SOUL_READ: return new Quirks.SoulRead();
            case CaseQuirks.POKER_FACE: return new Quirks.PokerFace();
            case CaseQuirks.LOYALTY_CARD: return new Quirks.LoyaltyCard();
            case CaseQuirks.LOST_AT_SEA: return new Quirks.LostAtSea();
            case CaseQuirks.SAILBOAT: return new Quirks.Sailboat();
            case CaseQuirks.REFUEL: return new Quirks.Refuel();
            case CaseQuirks.JEALOUSY: return new Quirks.Jealousy();
            case CaseQuirks.TICKING_CLOCK: return new Quirks.TickingClock(_completed);
            case CaseQuirks.MISTY_STREETS: return new Quirks.MistyStreets();
            case CaseQuirks.HIDDEN_SMIRK: return new Quirks.HiddenSmirk();
            case CaseQuirks.BAD_INFLUENCES: return new Quirks.BadInfluences();
            case CaseQuirks.RADIO_INTERFERENCE: return new Quirks.RadioInterference();
            case CaseQuirks.ANTI_AUTHORITARIANISM: return new Quirks.AntiAuthoritarianism();
            case CaseQuirks.MORTAL_DREAD: return new Quirks.MortalDread();
            case CaseQuirks.SETUP: return new Quirks.Setup();
            case CaseQuirks.MEDICAL_BREAKTHROUGH: return new Quirks.MedicalBreakthrough();
            case CaseQuirks.PARANOIA: return new Quirks.Paranoia();
            case CaseQuirks.DIRTY_COP: return new Quirks.DirtyCop();
            case CaseQuirks.SILENT_ACCOMPLICE: return new Quirks.SilentAccomplice();
            case CaseQuirks.INSIDER_LOYALTY: return new Quirks.InsiderLoyalty();
            case CaseQuirks.OUTSIDER_LOYALTY: return new Quirks.OutsiderLoyalty();


            case CaseQuirks.UNHOLY_LAND: return new Quirks.UnholyLand();
            case CaseQuirks.SHRINK: return new Quirks.Shrink();
            case CaseQuirks.THAT_SMILE: return new Quirks.ThatSmile();
            case CaseQuirks.HAUNTED: return new Quirks.Haunted();
            case CaseQuirks.PERFECT_CRIME: return new Quirks.PerfectCrime();
            case CaseQuirks.EVIL_SUSPECTS: return new Quirks.EvilSuspects();

            case CaseQuirks.BROKEN_CLOCK: return new Quirks.BrokenClock();
            case CaseQuirks.FAULTY_CLOCK: return new Quirks.FaultyClock();
            case CaseQuirks.BROKEN_RADIO: return new Quirks.BrokenRadio();
            case CaseQuirks.BREACH_OF_TRUST: return new BreachOfTrust();

            case CaseQuirks.POCKET_PAIR: return new Quirks.PoketPair();
            case CaseQuirks.DRAW_LEFT: return new Quirks.DrawLeft();
            case CaseQuirks.DRAW_RIGHT: return new Quirks.DrawRight();
            case CaseQuirks.RISK_REWARD: return new Quirks.RiskReward();
            case CaseQuirks.RIGGED_DECK: return new Quirks.RiggedDeck();
            case CaseQuirks.DECISION_PARALYSIS: return new Quirks.DecisionParalysis();
            case CaseQuirks.GAMBLER_FALLACY: return new Quirks.GamblersFallacy(_completed);
            case CaseQuirks.DEADLY_ROYALS: return new Quirks.DeadlyRoyals();
            case CaseQuirks.AGILE_FINGERS: return new Quirks.AgileFingers();

            case CaseQuirks.NIGHT_SHIFT: return new Quirks.NightShift();
            case CaseQuirks.VIOLENT_PIRACY: return new Quirks.ViolentPiracy();
            case CaseQuirks.FAULTY_GAUGE: return new Quirks.FaultyGauge();
            case CaseQuirks.CRUEL_SEAS: return new Quirks.CruelSeas();
            case CaseQuirks.HARSH_WATERS: return new Quirks.HarshWaters();
            case CaseQuirks.SILENT_MUTINY: return new Quirks.SilentMutiny(_completed);
            case CaseQuirks.PUBLIC_UNREST: return new Quirks.PublicUnrest();

            case CaseQuirks.SPECTRES_DREAM: return new Quirks.SpectresDream();

            case CaseQuirks.HIDE_AND_SEEK: return new Quirks.HideAndSeek();

            default: throw new ArgumentException($"No case quirk data set up for quirk {_quirk}!");
        }
    }

    /// <summary>
    /// Returns a one-item list for BROKEN_CLOCK, BROKEN_RADIO and PERFECT_CRIME and an empty Maybe
    /// for every other quirk, so callers handle a missing value rather than an empty list.
    /// </summary>
    public static Maybe<List<CaseQuirks>> getQuirkVetos(this CaseQuirks _quirk)
    {
        switch (_quirk)
        {
            case CaseQuirks.BROKEN_CLOCK: return new List<CaseQuirks> { CaseQuirks.FAULTY_CLOCK }.maybe();
            case CaseQuirks.BROKEN_RADIO: return new List<CaseQuirks> { CaseQuirks.RADIO_INTERFERENCE }.maybe();
            case CaseQuirks.PERFECT_CRIME: return new List<CaseQuirks> { CaseQuirks.EVIL_SUSPECTS }.maybe();
            default: return new();
        }
    }

    /// <summary>
    /// Appends a separator after every entry, trailing one included: [SETUP, SHRINK] logs "Quirks
    /// in game: SETUP / SHRINK / ", and an empty list logs only the prefix.
    /// </summary>
    public static void debugLogCaseQuirks(this List<CaseQuirks> _quirk_list)
    {
        string _quirks = "Quirks in game: ";
        _quirk_list.ForEach(_q => _quirks += _q + " / ");
        Debug.Log(_quirks);
    }


    /// <summary>
    /// Special quirks are also bad, since anything above 20000 fails the good check. For example,
    /// 10042 is bad but not special, 25000 is bad and special, and exactly 20000 is bad but not
    /// special.
    /// </summary>
    public static bool isGoodQuirk(this CaseQuirks _quirk) { return (int)_quirk < 10000; }
    public static bool isBadQuirk(this CaseQuirks _quirk) { return !_quirk.isGoodQuirk(); }
    public static bool isSpecialQuirk(this CaseQuirks _quirk) { return (int)_quirk > 20000; }

    /// <summary>
    /// The raw value is the ordering key, so renumbering a quirk moves it in execution order and
    /// can also change its good, bad, test or scrapped class.
    /// </summary>
    public static int getCaseQuirkExecutionOrder(this CaseQuirks _quirk)
    {
        return (int)_quirk;
    }

    /// <summary>
    /// Only these six quirks return true; every other value returns false.
    /// </summary>
    public static bool isRoundCreationQuirk(this CaseQuirks _quirk)
    {
        switch (_quirk)
        {
            case CaseQuirks.EVIL_GAZE:
            case CaseQuirks.MISTY_STREETS:
            case CaseQuirks.BAD_INFLUENCES:
            case CaseQuirks.ANTI_AUTHORITARIANISM:
            case CaseQuirks.TRICKSTER:
            case CaseQuirks.SILENT_ACCOMPLICE:
                {
                    return true;
                }
            default: return false;
        }
    }

    /// <summary>
    /// Keeps what addAll yields for CaseQuirks, minus scrapped quirks and, unless
    /// SettingsHandler.allow_test_quirks is set, test quirks. The modulo check matches isTest:
    /// 15001 leaves 5001 and is dropped, while 10042 leaves 42 and is kept.
    /// </summary>
    public static List<CaseQuirks> getAllQuirks()
    {
        return GaldeRex.Extensions.Collections.CollectionsExtension.addAll<CaseQuirks>(new List<CaseQuirks>()).Where(_c => !_c.isScrapped() && (SettingsHandler.allow_test_quirks || (int)_c % 10000 < 5000)).toListSafe();
    }

    /// <summary>
    /// Same filter plus a caller predicate; because &amp;&amp; short-circuits, the predicate only
    /// runs on quirks that already passed the scrapped and test checks.
    /// </summary>
    public static List<CaseQuirks> getAllQuirks(Func<CaseQuirks, bool> _should_add)
    {
        return GaldeRex.Extensions.Collections.CollectionsExtension.addAll<CaseQuirks>(new List<CaseQuirks>()).Where(_c => !_c.isScrapped() && (SettingsHandler.allow_test_quirks || (int)_c % 10000 < 5000) && _should_add.Invoke(_c)).toListSafe();

    }

    /// <summary>
    /// Scrapped values of 900000 and up also count as bad and special under the checks above.
    /// </summary>
    public static bool isScrapped(this CaseQuirks _quirk)
    {
        return (int)_quirk >= 900000;
    }

    /// <summary>
    /// Because of the modulo, the test band repeats in every block of 10000: 5000–9999, 15000–19999
    /// and so on.
    /// </summary>
    public static bool isTest(this CaseQuirks _quirk)
    {
        return (int)_quirk % 10000 >= 5000;
    }
}
