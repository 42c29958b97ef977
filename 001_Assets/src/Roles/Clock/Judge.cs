/*
 * A clock-case role that may bang a gavel when a role is investigated, once the hour passed
 * reaches its check hour. After a bang, another investigation made before any arrest sets the
 * player's reputation to zero. The gavel flag, the current odds and the next check hour are kept
 * in fields and saved as a comma-separated string. Sound and animation requests are exposed
 * through properties that a caller reads and then clears with the reset methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GaldeRex.Maybe;
using GaldeRex.Extensions.Random;

using Audio;
using Save;

public class Judge : ClockRoleData, IHaveAnimation, IHaveAudio
{
    public Maybe<Sfx> play_sfx_immidiate { get; private set; } = new Maybe<Sfx>();
    public Maybe<IHaveAnimation.RoleAnimations> play_animation_immediate { get; private set; } = new Maybe<IHaveAnimation.RoleAnimations>();

    /// <summary>
    /// Set when the gavel bangs and cleared by any arrest. While it is set, the next investigation
    /// costs all reputation.
    /// </summary>
    bool must_arrest = false;
    /// <summary>
    /// Percent chance that a check bangs the gavel. It starts at 30 and rises by 20 after each
    /// failed roll, so it reaches 110, which is certain, after four misses.
    /// </summary>
    int trigger_odds = 30;
    /// <summary>
    /// Hour from which investigations may roll. It starts two below hour_trigger, that is 8, and
    /// after a bang moves to four hours past the hour of that bang.
    /// </summary>
    int hour_to_check = (hour_trigger - 2);
    static int hour_trigger = 10;

    public Judge(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }
    public Judge(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random, _from_save)
    {
        try
        {
            string[] data = _save.unique_data.Split(',');
            must_arrest = data[0] == "t";
            trigger_odds = int.Parse(data[1]);
            hour_to_check = int.Parse(data[2]);

            if (must_arrest)
            {
                // A loaded Judge whose gavel had already banged queues the gavel sound and
                // animation again, so the warning shows after a reload.
                playJudgeAnimation();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("Failed to load {0}!\nData: {1}\nError: {2}", role, _save.unique_data, e));
            trigger_odds = 30;
            hour_to_check = (hour_trigger - 2);
            must_arrest = false;
        }
    }

    public override Roles role { get { return Roles.JUDGE; } }
    public override string english_name { get { return "Judge"; } }
    public override string english_description
    {
        get
        {
            return "Every time you " + TextHelper.toString(Keywords.INVESTIGATE) + " a " + TextHelper.toString(Keywords.ROLE) + ", I may bang my gavel. If you do not " + TextHelper.toString(Keywords.ARREST) + " a " + TextHelper.toString(Keywords.ROLE) + " immediately, I will destroy your " + string.Format("{0}. I will never bang my gavel before the {1}th hour. {2}.", TextHelper.toString(Keywords.REPUTATION), hour_trigger, TextHelper.iLieAndPretendNotInPlay);
        }
    }

    public override bool hasInfo { get { return false; } }
    protected override DisguiseCharacteristics generateDisguiseCharacteristics(Case _case_ref) { return CaseHelper.getGoodDisguise(DisguiseTarget.NOT_IN_PLAY); }

    string loc_news_key { get { return string.Format("{0} [news]", role); } }

    public void resetWantedSfx()
    {
        this.play_sfx_immidiate = new Maybe<Sfx>();
    }
    public bool stop_animation_immediate { get; private set; } = false;

    public void resetWantedAnimation()
    {
        play_animation_immediate = new Maybe<IHaveAnimation.RoleAnimations>();
        stop_animation_immediate = false;
    }

    public override string generateInfoString(CaseSnapshot _snap)
    {
        throw new NotImplementedException();
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onArrestAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _arrested_address)
    {
        // Any arrest clears the pending gavel and asks the animation to stop. This runs even when
        // the Judge is dead, arrested or tainted, and the base arrest handler is not called.
        must_arrest = false;

        stop_animation_immediate = true;

        return _board;
    }

    protected override Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> onInvestigationAction(Dictionary<Vector2Int, Maybe<Either<RoleData, LocationData>>> _board, CaseActionPayload _payload, int _investigated_address)
    {
        if (!canTrigger()) { return base.onInvestigationAction(_board, _payload, _investigated_address); }

        ClockCaseActionPayload clock_payload = _payload as ClockCaseActionPayload;

        if (clock_payload == null)
        {
            Debug.LogError("Judge was not given a clock payload!");
            return base.onInvestigationAction(_board, _payload, _investigated_address);
        }

        // With the gavel pending, an investigation sets reputation to zero and returns without
        // calling the base handler or rolling again, and must_arrest stays set.
        if (must_arrest)
        {
            clock_case.setReputationExternally(0, checkTranslation(loc_news_key, englishNewsHeadline));
            return _board;
        }

        if (clock_payload.hour_passed >= hour_to_check)
        {
            // Example: at odds of 30, a roll of 0 to 29 bangs the gavel; any other roll raises the
            // odds to 50 for the next investigation.
            if (random.Next(0, 100) < trigger_odds)
            {
                must_arrest = true;
                playJudgeAnimation();
                trigger_odds = 30;
                hour_to_check = clock_payload.hour_passed + 4;
            }
            else
            {
                trigger_odds += 20;
            }
        }

        return base.onInvestigationAction(_board, _payload, _investigated_address);
    }

    void playJudgeAnimation()
    {
        play_sfx_immidiate = Sfx.JUDGE_GAVEL.maybe();
        stop_animation_immediate = false;
        this.play_animation_immediate = IHaveAnimation.RoleAnimations.JUDGE_SUSPECT_SHAKE.maybe();
    }

    string englishNewsHeadline() { return "JUDGE CONVICTS FAMOUS DETECTIVE!"; }

    /// <summary>
    /// The Judge acts only while untainted, and while dead or arrested only under the haunted
    /// quirk.
    /// </summary>
    bool canTrigger() { return !tainted && ((!dead && !arrested) || case_ref.hasMarkerQuirk(CaseQuirks.HAUNTED)); }

    public override string getUniqueSaveData()
    {
        return string.Format(
            "{0},{1},{2}",
            must_arrest ? "t" : "f", trigger_odds, hour_to_check
            );
    }
}
