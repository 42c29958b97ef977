/*
 * Fills a role's codex entry page. An empty instance of the role supplies its name, descriptions
 * and credits, and the classification's visual data colours the icon and credit text.
 * setUpWithSampleRole is a hook for subclasses to add sample content. A gold star shows when the
 * player's stats record a win with that suspect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex.Maybe;
using static CaseHelper;
using static TextHelper;
using static GaldeRex.Extensions.Collections.CollectionsExtension;

namespace Codex
{
    public class CodexRolePage : CodexEntryPage
    {
        [Header("Role Page References")]
        [SerializeField] protected TMP_Text classification_text;
        [SerializeField] protected TMP_Text bottom_comment_text;
        [SerializeField] protected GameObject golden_star;

        [Space]
        [SerializeField] protected RoleVisualDataSO role_data;

        public void setUpPage(Roles _role, Maybe<CaseSnapshot> _snap)
        {
            var role = _role.createEmptyRole();
            RoleVisualDataSO.ClassificationVisualData role_classification = role_data[_role.getClassificationFromRoleType()];
            // Credits are passed only when the credit string is longer than one character, and are
            // tinted with the classification colour.
            setUp(role_data[_role], role.name, role.description, role.extra_descriptions, role.credits.Length > 1 ? new Maybe<(string, Color)>((role.credits, role_classification.class_colour)) : new Maybe<(string, Color)>());
            
            icon_image.color = role_classification.class_colour;
            classification_text.text = _role.getClassificationFromRoleType().toString() + " | " + _role.getAlignmentFromRoleType().toStringCap();

            setUpWithSampleRole(role, _snap);
            golden_star.gameObject.SetActive(GameHandler.StatsData.hasWonWithSuspect(_role));
        }

        protected virtual void setUpWithSampleRole(RoleData _sample, Maybe<CaseSnapshot> _snap)
        { 
        
        }

        protected override List<TMP_Text> getAllHoverableTexts()
        {
            List<TMP_Text> texts = new List<TMP_Text>();
            texts.Add(classification_text);
            // The classification line is put first, ahead of the base page's hoverable texts.
            return texts.addRange(base.getAllHoverableTexts());
        }
    }
}
