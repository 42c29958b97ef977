/*
 * Base for world effects that a manager spawns, starts with a role, snapshot and board, then
 * stops.
 */
using GaldeRex.Coroutines;
using UnityEngine;

namespace Visual {
    public abstract class WorldAnimationEffect : MonoBehaviour {
        public abstract void startAnimation(RoleData _role, CaseSnapshot _snap, BoardVisualManager _board_visual);
        public abstract void stopAnimation();
    }
}
