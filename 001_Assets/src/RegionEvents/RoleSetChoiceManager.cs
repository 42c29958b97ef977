/*
 * A menu panel for one role-set option. setChoice creates its coroutine runners, stores the
 * callback and opens the menu. The opening animation slides the panel to vertical zero, runs the
 * base opening, writes the description into the dialogue box and fans out the role previews.
 * onSelected scales and lifts the panel while it is highlighted and restores it otherwise.
 * onChoose hands roles_to_add to the stored callback.
 */
using GaldeRex.Coroutines;
using GaldeRex.Extensions.String;
using Nodes.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using BraleRo;
using Localisation;

namespace RegionEvents
{
    public class RoleSetChoiceManager : MenuBase, IAmLocalised
    {
        [Header("Choice References")]
        [SerializeField] private TMP_Text title_text;
        [SerializeField] private TMP_Text description_text;
        [SerializeField] private DialogueBox description_box;
        [SerializeField] private ItemFanManager fan_manager;
        [Header("Prefab")]
        [SerializeField] private RoleSetChoiceRolePreshow role_prefab;
        [Header("Selection Animation")]
        [SerializeField] private RectTransform scaler_trans;
        /// <summary>
        /// Selection tween settings used by onSelected: the target scale factor, the y offset and
        /// the length in seconds.
        /// </summary>
        [SerializeField] private float scale = 1.05f;
        [SerializeField] private float movement = 10f;
        [SerializeField] private float duration = 0.35f;

        CoroutineRunner movement_runner;
        MultiCoroutineRunner selected_runner;

        #region Opening and Closing

        string description;
        /// <summary>
        /// This depends on movement_runner, so setChoice must run before the menu opens. The slide
        /// is not yielded, so the base animation does not wait for it.
        /// </summary>
        protected override IEnumerator openingMenuAnimation()
        {
            //enter from the middle
            movement_runner.run(CoroutineLibrary.moveTransform(transform, new Vector3(transform.localPosition.x, 0), 0.5f, CoroutineExtensions.easeOutFunc));

            yield return base.openingMenuAnimation();

            description_box.writeDialogue(description);
            fan_manager.fanOutChildren(true, true);
        }
        #endregion

        Action<List<Roles>> on_choose;
        List<Roles> roles_to_add;
        public void setChoice(RoleVisualDataSO _role_visual_data, RoleSetsGraph _role_sets, List<Roles> _av_random, System.Random _rng, Action<List<Roles>> _on_choice, bool _open_menu = true)
        {
            // Each call replaces both runners with new ones bound to this component.
            movement_runner = new CoroutineRunner(this);
            selected_runner = new MultiCoroutineRunner(this);

            on_choose = _on_choice;

            // Pass false to configure the panel without opening it.
            if (_open_menu) {
                openMenu();
            }
        }

        #region Localisation
        private BraleRo.AssetKey localisation_asset => LocalisationHelper.ui_asset;

        /// <summary>
        /// English fallback text, for example englishAddsRole("Guard") gives "Adds Guard.".
        /// </summary>
        private string englishAddsRole(string _data) {
            return "Adds " + _data + ".";
        }
        /// <summary>
        /// For example, englishAddsMulti("2", "roles") gives "Adds 2 random roles.".
        /// </summary>
        private string englishAddsMulti(string _data, string _data_2) {
            return "Adds " + _data + " random " + _data_2 + ".";
        }

        private string loc_add_role_key => "RoleSet [add_role]";
        private string loc_add_random_key => "RoleSet [add_random]";

        #endregion

        #region Click and Animations

        public void onChoose()
        {
            on_choose(roles_to_add);
        }

        public void onSelected(bool _selected)
        {
            // Both tweens run together on the multi runner. Selecting targets scale 1.05 and a y
            // offset of 10 by default. Deselecting returns to scale 1 and offset 0. Each tween
            // lasts duration seconds.
            selected_runner.run(
                CoroutineLibrary.scaleTransform(scaler_trans, _selected ? scale : 1, duration, CoroutineExtensions.easeInOutFunc),
                CoroutineLibrary.moveTransform(scaler_trans, new Vector3(0, _selected ? movement : 0), duration, CoroutineExtensions.easeInOutFunc)
                );
        }

        #endregion

    }

}
