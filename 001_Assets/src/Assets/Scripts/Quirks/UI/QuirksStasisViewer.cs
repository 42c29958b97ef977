/*
 * Spawns tilted stasis polaroids for a case's permanent quirks and its clues into two animated
 * layouts, then wires controller navigation across them. Only setUpClues records polaroids in the
 * list. setUpControllerSupport therefore has to run after setUpClues, and it links just the clue
 * polaroids in a four-wide grid that ends at the continue button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.UI;

using GaldeRex.Coroutines;
using UnityEngine.UI;
using GaldeRex.Extensions.Unity;

public class QuirksStasisViewer : MonoBehaviour
{
    [SerializeField] private CaseQuirksVisualDataSO quirks_data;
    [SerializeField] private RoleVisualDataSO roles_data;

    [Header("References")]
    [SerializeField] private AnimatedLayoutGroup perm_layout_group;
    [SerializeField] private AnimatedLayoutGroup temp_layout_group;

    [Header("Prefabs")]
    [SerializeField] private StasisPolaroid perm_quirk_prefab;
    [SerializeField] private StasisPolaroid temp_quirk_prefab;



    private List<StasisPolaroid> polaroids = new List<StasisPolaroid>();



    public void setUpPermanentQuirks(List<CaseQuirks> _quirks, System.Random _rng)
    {
        for (int i = 0; i < _quirks.Count; i++)
        {
            StasisPolaroid stasis = GameObject.Instantiate(perm_quirk_prefab, perm_layout_group.transform);
            // The tilt is 0 to 7 degrees from _rng, positive for even indices and negative for odd
            // ones; for example, index 1 with a roll of 5 gives -5.
            stasis.transform.localEulerAngles = new Vector3(0, 0, _rng.Next(0, 8) * (i % 2 == 0 ? 1 : -1));
            stasis.setStasis(quirks_data[_quirks[i]], CaseQuirkHelper.createQuirk(_quirks[i]));
        }


        perm_layout_group.checkUpdate();
    }

    public void setUpClues(List<Leads.Clue> _clues, System.Random _rng)
    {
        for (int i = 0; i < _clues.Count; i++)
        {
            StasisPolaroid stasis = GameObject.Instantiate(temp_quirk_prefab, temp_layout_group.transform);
            stasis.transform.localEulerAngles = new Vector3(0, 0, _rng.Next(0, 8) * (i % 2 == 0 ? 1 : -1));

            // Quirk clues are shown like permanent quirks, and role clues use the role's icon. Any
            // other clue type still gets a polaroid, but no data.
            if (_clues[i] is Leads.QuirkClue quirk_clue)
            {
                CaseQuirks quirk = quirk_clue.quirk_in_focus;

                stasis.setStasis(quirks_data[quirk], CaseQuirkHelper.createQuirk(quirk));
            }
            else if (_clues[i] is Leads.RoleClue role_clue)
            {
                Roles role = role_clue.role_in_focus;
                // Suspected roles use the suspected colour, in-play roles use their
                // classification's colour, and every other clue type uses the not-in-play colour.
                stasis.setStasis(
                    roles_data[role],
                    (role_clue.clue_type == Leads.ClueTypes.ROLE_SUSPECTED ? roles_data.getIconSuspectedColour() : (role_clue.clue_type == Leads.ClueTypes.ROLE_IN_PLAY ? roles_data[CaseHelper.getClassificationFromRoleType(role)].class_colour : roles_data.getIconNotInPlayColour())),
                    role_clue);
            }

            polaroids.Add(stasis);
        }


        temp_layout_group.checkUpdate();
    }

    public void setUpControllerSupport(Selectable _continue_button)
    {
        for (int i = 0; i < polaroids.Count; i++)
        {
            // Horizontal links follow list order; the first polaroid has no left neighbour, and
            // the last one leads right to the continue button.
            polaroids[i].getSelectable().setNavigationHorizontal(i == 0 ? null : polaroids[i - 1].getSelectable(), (i + 1 < polaroids.Count ? polaroids[i + 1].getSelectable() : _continue_button));
            // Vertical links jump four places, treating the list as rows of four: with 7
            // polaroids, index 5 goes up to 1 and down to the continue button, since 9 is past the
            // end.
            polaroids[i].getSelectable().setNavigationVertical(i - 4 >= 0 ? polaroids[i - 4].getSelectable() : null, (i + 4 < polaroids.Count ? polaroids[i + 4].getSelectable() : _continue_button));
        }

        // With no polaroids the continue button keeps its navigation; otherwise left and up return
        // to the last polaroid.
        if (polaroids.Count > 0)
        {
            _continue_button.setNavigationLeft(polaroids[polaroids.Count - 1].getSelectable());
            _continue_button.setNavigationUp(polaroids[polaroids.Count - 1].getSelectable());
        }
    }

}
