/*
 * One entry in the level editor's suspect list. It shows a role's icon, class colour and name, or
 * becomes the add-suspect entry once setUpAdding replaces its label and sets a left-click action.
 * The owning list supplies the callbacks: hover start and end, plus a removal check that right
 * clicks go through. A refused removal shakes the entry and an accepted one destroys it. setError
 * and clearError keep error_string and the name colour in step.
 */
using GaldeRex.Coroutines;
using GaldeRex.Maybe;
using Localisation;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LevelEditor
{
    public class LESuspect : MonoBehaviour, BraleRo.IAmLocalised
    {
        [Header("References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TMP_Text role_name;
        [SerializeField]
        private GameObject transformation_marker;
        //Used to try to remove from the suspect list
        private Func<LESuspect, bool> try_remove_role;
        //Hover event calls
        private Action<LESuspect> on_hover_start;
        private Action<LESuspect> on_hover_end;

        public Maybe<string> error_string { get; private set; } = new Maybe<string>();

        public Roles role { get; private set; }
        private CoroutineRunner shake_runner;

        public void setUp(Roles _role, RoleVisualDataSO _data, bool _is_transform, Func<LESuspect, bool> _remove_role)
        {
            role = _role;

            shake_runner = new CoroutineRunner(this);

            //Update our sprite, colour and name
            icon.sprite = _data[_role];
            // The sprite is looked up by role but the colour by the role's classification, so
            // roles of one class share a colour.
            icon.color = _data[CaseHelper.getClassificationFromRoleType(_role)].class_colour;
            role_name.text = TextHelper.toStringPlain(_role);

            transformation_marker.SetActive(_is_transform);
            if(_is_transform)
            {
                // This moves position rather than anchoredPosition, so the 50 unit shift along x
                // is in world units.
                role_name.rectTransform.position += new Vector3(50, 0, 0);
            }

            try_remove_role = _remove_role;
        }

        public void setUpHover(Action<LESuspect> _start, Action<LESuspect> _end)
        {
            on_hover_start = _start;
            on_hover_end = _end;
        }

        /// <summary>
        /// Stays empty unless setUpAdding runs, so left clicks on ordinary entries do nothing.
        /// </summary>
        private Maybe<Action<LESuspect>> on_click = new Maybe<Action<LESuspect>>();
        public void setUpAdding(Action<LESuspect> _on_click)
        {
            role_name.text = localisation_asset.checkTranslation(loc_add_key, englishAddSuspect);
            on_click = _on_click.maybe();
        }

        public void setError(string _error)
        {
            role_name.color = Color.red;
            error_string = _error.maybe();
        }

        public void clearError()
        {
            role_name.color = Color.black;
            error_string = new Maybe<string>();
        }

        #region Localisation References

        private BraleRo.AssetKey localisation_asset => LocalisationHelper.misc_asset;

        private string loc_add_key => "LE_Suspect [add_sus]";

        private string englishAddSuspect()
        {
            return "Add Suspect";
        }

        #endregion Localisation References

        #region Mouse Click Events

        public void onHover(bool _start)
        {
            // Neither delegate is null checked, so setUpHover must run first; LESuspectList gives
            // the add entry empty handlers for both.
            if (_start) on_hover_start(this);
            else on_hover_end(this);
        }


        //Only activates when our suspect is selected for adding
        public void onClick(PointerEventData _data)
        {
            // Only the left and right buttons act; any other button is ignored.
            if (_data.button == PointerEventData.InputButton.Left)
            {
                if (on_click.is_some)
                {
                    on_click.value(this);
                }
            }
            else if (_data.button == PointerEventData.InputButton.Right)
            {
                tryRemove();
            }
        }

        private void tryRemove()
        {
            // A true result means the owner has already dropped this role from its records, so
            // only the object is left to destroy.
            if(try_remove_role(this))
            {
                Destroy(gameObject);
            }
            else
            {
                shake_runner.run(CoroutineLibrary.shake(transform, 0.35f, 2f));
            }
        }

        #endregion Mouse Click Events
    }
}
