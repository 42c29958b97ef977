/*
 * Names music tracks; UNSET (-1) is distinct from NONE (0), and the other tracks are grouped by
 * hundreds.
 */
using UnityEngine;

namespace Audio{
    public enum Music{
        UNSET = -1,
        NONE = 0,

        A_MT = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        
        CAS_A = 100,
        CAS_B = 101,

        DCK_A = 200,
        DCK_B = 201
    }
}
