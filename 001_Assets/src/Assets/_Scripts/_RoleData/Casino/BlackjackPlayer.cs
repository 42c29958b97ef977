using System;
using System.Linq;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Save;
using UnityEngine;

public class BlackjackPlayer : CasinoRoleData
{
    /// <summary>
    /// The target total. The description text and all three branches of generateInfoString compare
    /// the evil-address sum against this value.
    /// </summary>
    private const int blackjack = 21;

    public BlackjackPlayer(int _address, Vector2Int _board_position, System.Random _random, Maybe<RoleData> _true_self) : base(_address, _board_position, _random, _true_self)
    {
    }
    public BlackjackPlayer(RoleDataSave _save, Maybe<RoleInfoSave> _info, Maybe<RoleDataSave> _disguise, System.Random _random, Func<RoleDataSave, RoleData> _from_save) : base(_save, _info, _disguise, _random,
        _from_save)
    {
    }
    protected override Alignments getStartingAlignment()
    {
        return Alignments.GOOD;
    }

    protected override RoleClassifications getStartingClassification()
    {
        return RoleClassifications.INNOCENT;
    }
    public override Roles role => Roles.BLACKJACK_PLAYER;
    public override string english_name => "Blackjack Player";
    /// <summary>
    /// Built from the same constant and phrase methods that generateInfoString uses, so the rules
    /// the player reads match the phrases that are announced.
    /// </summary>
    public override string english_description => TextHelper.whenInvestigatedIAnnounce +" \"" + englishBlackjack() +"\" if the sum of all "+TextHelper.evilRole+" "+TextHelper.addresses+" is " +blackjack+". "
                                                  +$@"If the sum of all {
                                                    TextHelper.evilRole
                                                } {
                                                    TextHelper.addresses
                                                } is less than {
                                                    blackjack
                                                }, I {
                                                    TextHelper.toString(Keywords.ANNOUNCE)
                                                } ""{
                                                    englishHitMe()
                                                }"". Otherwise I {
                                                    TextHelper.toString(Keywords.ANNOUNCE)
                                                } ""{
                                                    englishBust()
                                                }""";
    public override string credits => "mossbadger";
    public override bool hasInfo => true;
    
    public override string generateInfoString(CaseSnapshot _snap)
    {
        // Adds up the address of each occupant whose visual alignment is evil, so a disguised role
        // counts as what it shows, and every other occupant adds 0. Example: evil-looking roles at
        // 4, 9 and 8 give 21.
        int visible_total = _snap.address_occupents.Values.Aggregate(0, (_a, _r) => _a + (_r.getVisualAlignment() == Alignments.EVIL ? _r.getAddress() : 0));
        if (visible_total < blackjack)
        {
            if (has_bad_info)
            {
                // random.Next(0, 2) yields 0 or 1, which splits the two false phrases evenly. Bad
                // info never returns the true phrase.
                if (random.Next(0, 2) == 1)
                {
                    return checkTranslation(englishBlackjack);
                }
                else
                {
                    return checkTranslation(loc_info_bust,englishBust);
                }
            }
            else
            {
                return checkTranslation(loc_info_hit_me, englishHitMe);
            }
            
        }
        else if (visible_total == blackjack)
        {
            // At exactly 21 the truthful phrase is "Blackjack!", so bad info chooses between "Hit
            // me!" and bust.
            if (has_bad_info)
            {
                if (random.Next(0, 2) == 1)
                {
                    return checkTranslation(loc_info_hit_me, englishHitMe);
                }
                else
                {
                    return checkTranslation(loc_info_bust,englishBust);

                }
            }
            else
            {
                return checkTranslation(englishBlackjack);
            }
        }
        else
        {
            // Any sum above 21, for example 12 + 13 = 25, lands here; the truthful phrase is bust.
            if (has_bad_info)
            {
                if (random.Next(0, 2) == 1)
                {
                    return checkTranslation(englishBlackjack);
                }
                else
                {
                    return checkTranslation(loc_info_hit_me,englishHitMe);
                }
            }
            else
            {
                return checkTranslation(loc_info_bust, englishBust);
            }
        }
    }
    
    private string englishBlackjack()
    {
        return "Blackjack!";
    }

    private string englishHitMe()
    {
        return "Hit me!";
    }
    private string englishBust()
    {
        return "I'm bust!";
    }

    /// <summary>
    /// Nothing is stored for this role, because every announcement is recomputed from the snapshot.
    /// </summary>
    public override string getUniqueSaveData()
    {
        return "";
    }
    /// <summary>
    /// Localisation keys combine the role enum with a suffix. The blackjack phrase is translated
    /// through the overload without a key.
    /// </summary>
    private string loc_info_hit_me => $"{role} [info_hm]";
    private string loc_info_bust => $"{role} [info_b]";
}
