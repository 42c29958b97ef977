/*
 * Starts and stops world effects for roles in a case snapshot that carry animation requests.
 * checkForWorldAnimations reads each occupant that implements IHaveAnimation, plays or stops its
 * effect, then clears the request so a later check does not repeat it. Running effects are stored
 * by role type, so stopping one needs only the role.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex.Serializable;

namespace Visual {
    public class WorldAnimationEffectsVisualManager : MonoBehaviour {
        // References
        [Header("References")]
        [SerializeField] private RectTransform animation_parent;
        [SerializeField] private BoardVisualManager board_visual;
        [Header("Prefabs")]
        [SerializeField] private SerializableDictionary<IHaveAnimation.RoleAnimations, WorldAnimationEffect> animation_effect_prefabs;
        // Props
        private Dictionary<Roles, WorldAnimationEffect> animations = new(); 

        public void checkForWorldAnimations(CaseSnapshot _snapshot) {
            List<RoleData> moveable_residents = _snapshot.address_occupents.Values.Where(_a => _a is IHaveAnimation).ToList();

            // With no animated occupants, there is nothing to do.
            if (moveable_residents.Count <= 0) { return; }

            foreach (RoleData mover in moveable_residents) {
                IHaveAnimation animation_data = mover as IHaveAnimation;
                // A play request wins over a stop request when both are set.
                if (animation_data.play_animation_immediate.is_some) {
                    this.playWorldAnimation(mover, _snapshot, animation_data.play_animation_immediate.value);
                    animation_data.resetWantedAnimation();             
                } else if (animation_data.stop_animation_immediate) {
                    this.stopWorldAnimation(mover);
                    animation_data.resetWantedAnimation();
                }
            }
        }

        public void playWorldAnimation(RoleData _role, CaseSnapshot _snapshot, IHaveAnimation.RoleAnimations _animation) {
            // Animations without an assigned prefab are skipped, and nothing is stored for them.
            if (!this.animation_effect_prefabs.ContainsKey(_animation)) { return; }
            WorldAnimationEffect player = Object.Instantiate(
                this.animation_effect_prefabs[_animation], 
                this.animation_parent
            );
            player.startAnimation(_role, _snapshot, this.board_visual);
            this.animations[_role.role] = player;
        }

        public void stopWorldAnimation(RoleData _role) {
            // Roles without a stored effect are ignored. The effect handles its own teardown, and
            // the entry is removed at once.
            if (!this.animations.ContainsKey(_role.role)) { return; }
            this.animations[_role.role].stopAnimation();
            this.animations.Remove(_role.role);
        }
    }
}
