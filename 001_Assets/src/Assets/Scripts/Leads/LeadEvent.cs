/*
 * Kinds of lead event, grouped by value: 0 and 1 add clues, the 1000 block edits clue sets, the
 * 2000 block covers other effects, and CHIPS_GAIN sits alone at 2200.
 */
using GaldeRex;
using UnityEngine;

namespace Leads{
    public enum LeadEventType{
        ADD_ROLE_CLUE = 0,
        ADD_QUIRK_CLUE = 1,

        REMOVE_RANDOM_CLUE = 1000,
        INVERT_RANDOM_ROLE_CLUE = 1001,
        ADD_ABILITY_ROLE_CLUE = 1002,
        REPLACE_MULTI_ROLE_CLUES = 1003,
        REMOVE_QUIRK_CLUE = 1004,
        REPLACE_QUIRK_CLUE = 1005,
        FILL_OUT_WITH_ROLE_CLUES = 1006,

        PLUS_ONE_CASE = 2000,
        INCREASE_BOARD_SIZE = 2001,
        REPUTATION_GAIN = 2002,
        PUBLIC_UNREST = 2003,
        ADD_STARTING_CLUES = 2004,
        CHIPS_GAIN = 2200,
    }
}
