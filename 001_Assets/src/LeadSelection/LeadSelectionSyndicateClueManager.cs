/*
 * In the Syndicate region, shows three clue slots: a numbered marker for each lineup clue found
 * and an empty image for each slot still missing. Icons are taken from clue_icons in rotation,
 * starting at a random index.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Extensions.Random;
using Lineup;
using UnityEngine.UI;

namespace LeadSelection
{
    public class LeadSelectionSyndicateClueManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private RectTransform clue_marker_parent;
        [Header("Prefabs")]
        [SerializeField]
        private LeadSelectionClueMarker clue_marker_prefab;
        [SerializeField]
        private UnityEngine.UI.Image empty_marker_prefab;
        [Header("Settings")]
        [SerializeField]
        private List<Sprite> clue_icons;
        public void Start()
        {
            if(GameHandler.State.current_region != Regions.SYNDICATE)
            {
                return;
            }
            List<LineupClue> _clues = GameHandler.State.lineup_clues;
            // Next(0, 3) gives 0, 1 or 2; e.g. a start of 2 with three icons gives icons 2, 0, 1
            // for slots 1 to 3.
            int _start_index = RandomExtensions.freshRandom().Next(0, 3);
            for(int i=0; i<3;++i)
            {
                if(_clues.Count > i)
                {
                    LeadSelectionClueMarker _marker = Instantiate(clue_marker_prefab, clue_marker_parent);
                    // Marker numbers start at 1; only the first three clues get a slot.
                    _marker.setUp(_clues[i], i + 1, clue_icons[(_start_index + i) % clue_icons.Count]);
                } else
                {
                    Image _empty = Instantiate(empty_marker_prefab, clue_marker_parent);
                    _empty.sprite = clue_icons[(_start_index +i) % clue_icons.Count];
                    // Sizes the empty slot to its sprite.
                    _empty.SetNativeSize();
                }
            }
        }
    }
}
