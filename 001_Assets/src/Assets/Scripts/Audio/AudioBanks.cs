/*
 * Enumerates audio banks and global audio parameters, the latter holding only game pause.
 */
using UnityEngine;

namespace Audio{
    public enum AudioBanks{
        ATMOSPHERE = 0,
        MASTER = 1,
    }

    public enum GlobalParams{
        GAME_PAUSE = 0
    }
}
