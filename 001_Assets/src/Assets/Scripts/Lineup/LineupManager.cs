/*
 * Lineup clue elements: appearance traits plus name, numbered 0 to 7.
 */
using UnityEngine;

namespace Lineup{
    public enum ClueElementTypes{
        GENDER=0,
        HAIR_OR_HAT = 1,
        GLASSES = 2,
        FACIAL_HAIR = 3,
        EARING = 4,
        AGE = 5,
        HEIGHT = 6,
        NAME = 7
    }
}
