/*
 * Enumerates the sound effects the game can play, grouped into numeric blocks so related cues
 * share a range.
 */
using UnityEngine;

namespace Audio{
    public enum Sfx{
        TEST_BUTTON = 0,

        /// <summary>
        /// Within each block the values run without gaps, for example 1000 to 1008 here.
        /// </summary>
        PAPER_BUTTON = 1000,
        TICK = 1001,
        TYPE_WRITER_TICK = 1002,
        PAPER_SHORT = 1003,

        SUSPECT_HOVER = 1004,
        CHARACTER_HOVER = 1005,

        POP = 1006,
        EMBER_RIPPLE = 1007,
        EMBER_RIPPLE_2 = 1008,

        DOOR_KNOCK = 2000,
        CHAINS_END = 2001,
        CARD = 2002,
        PIN_DROP = 2003,
        GATE_END = 2004,
        GUNSHOT = 2005,

        /// <summary>
        /// 2100 and 2200 open sub-blocks inside the 2000 range rather than new thousands.
        /// </summary>
        CHIPS_DOWN = 2100,
        CHIPS_UP = 2101,
        CARD_DECK = 2102,

        BOAT_ACTIVATE = 2200,
        BOAT_DEACTIVATE = 2201,
        HIDE = 2202,
        DREDGE = 2203,

        CLOCK_TOWER_CHIME = 3000,

        NAVAL_MINE_EXPLOSION = 3001,

        JUDGE_GAVEL = 4000,

        /// <summary>
        /// Character cues come in pairs: each _INV value is even and its _ARR partner is the next
        /// odd number, covering 8950 to 8961.
        /// </summary>
        LUKE_INV = 8950,
        LUKE_ARR = 8951,
        MATT_INV = 8952,
        MATT_ARR = 8953,
        LYDIA_INV = 8954,
        LYDIA_ARR = 8955,
        FENLANIX_INV = 8956,
        FENLANIX_ARR = 8957,
        ZENRODOR_INV = 8958,
        ZENRODOR_ARR = 8959,
        DALBEDEX_INV = 8960,
        DALBEDEX_ARR = 8961,

        MAIN_MENU_CLOCKTOWER = 9000,
        LINEUP_MOVE = 9001        
    }
}
