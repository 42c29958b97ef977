/*
 * Draws a lead's summary card: region name and art, progress label and count, prime suspects,
 * title, grid size sequence and the stamps already on the lead. Texts come from the localisation
 * helper with keys and English text functions defined at the bottom. prepareForStamp hands
 * placement to LeadStampManager, whose callback records the stamp on current_lead and draws it.
 * setCurrentLead must therefore run before any stamping. Every drawn stamp restores its stored
 * position, rotation and faded state.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;

using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Unity;

using Save;
using ControllerSupport;
using GaldeRex.Extensions.Vector;

using FMODUnity;

using FMOD;

using Audio;
using GaldeRex.Serializable;
using Hover;
using GaldeRex.Extensions.String;
using BraleRo;
using Localisation;
using GaldeRex.UI;

using Leads;
using System;
using GaldeRex.Maybe;

public class LeadFacade : MonoBehaviour, IAmLocalised
{
    /// <summary>
    /// Sprites for role icons on suspect slots come from role_vis_data; this quirk data is a
    /// separate lookup.
    /// </summary>
    [SerializeField] CaseQuirksVisualDataSO quirks_data;
    [SerializeField] StampVisualDataSO stamp_data;
    
    [Header("Text Refs")]
    [SerializeField] TMP_Text progress_on_completion_text;
    [SerializeField] TMP_Text grid_sequence_text;
    [SerializeField] TMP_Text progression_type_text;
    [SerializeField] TMP_Text cases_remaining_text;
    [SerializeField] TMP_Text lead_title_text;
    [SerializeField] TMP_Text region_name_text;

    [Header("Stamp Settings")]
    [SerializeField] RectTransform stamp_parent;
    [SerializeField] Image stamp_parent_image;
    [SerializeField] AnimatedLayoutGroup preset_stamp_parents;
    [SerializeField] LeadStampManager stamp_manager;
    
    [SerializeField] AnimatedLayoutGroup clues_parent;
    [SerializeField] LeadClueFacade lead_clue_prefab;
    /// <summary>
    /// Lower bound on the number of clue rows.
    /// </summary>
    [SerializeField] int min_clue_boxes = 5;
    
    [Header("Prime Suspects")]
    [SerializeField] List<PrimeSuspectVisual> prime_suspect_visuals;
    
    [Header("Image Refs")]
    [SerializeField] HoveringImage quirk_hover;
    [SerializeField] Image region_image;
    /// <summary>
    /// Region art looked up by the lead's case type.
    /// </summary>
    [SerializeField] SerializableDictionary<CaseType, Sprite> possible_region_images;
    [SerializeField] RoleVisualDataSO role_vis_data;

    /// <summary>
    /// Set by setCurrentLead; addStamp writes stamps into it.
    /// </summary>
    public Lead current_lead { get; private set; }
    
    public void setCurrentLead(Lead _new_lead, string _region_name)
    {
        current_lead = _new_lead;

        region_name_text.text = _region_name;
        region_image.sprite = possible_region_images[_new_lead.case_type];

        progress_on_completion_text.text = Localisation.LocalisationHelper.checkTranslation(localisation_asset,
            loc_prime_suspects_key, englishPrimeSuspects, false) + "\n" + _new_lead.prime_suspect_set.set_name;
        // Docks leads count arrests instead of solved cases, so both the label and the count come
        // from DocksLead fields, for example "2 / 5".
        if (_new_lead is DocksLead docks)
        {
            progression_type_text.text = Localisation.LocalisationHelper.checkTranslation(localisation_asset,
                loc_arrested_prog_key, englishEvilArrested, false);

            cases_remaining_text.text = $"{docks.evil_arrested} / {docks.needed_arrested}";
        }
        else
        {
            progression_type_text.text = Localisation.LocalisationHelper.checkTranslation(localisation_asset,
                loc_cases_prog_key, englishCasesSolved, false);

            // Other leads show current case over max case, for example "3 / 5".
            cases_remaining_text.text = $"{_new_lead.current_case} / {_new_lead.max_case}";    
        }

        // Suspect slots are filled from the set's roles in order, and slots past the role count
        // are shown empty. Four slots with three roles give three roles and one empty slot.
        for (int i = 0; i < prime_suspect_visuals.Count; i++)
        {
            if (current_lead.prime_suspect_set.set_roles.Count > i)
            {
                prime_suspect_visuals[i].setUp(current_lead.prime_suspect_set.set_roles[i], role_vis_data);
            }
            else
            {
                prime_suspect_visuals[i].setUpEmpty(role_vis_data);
            }
        }
        
        // The title is built from the English title function with the suspect set's suffix as
        // data.
        lead_title_text.text = Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset,
            loc_title_key, englishTitle, _new_lead.prime_suspect_set.lead_suffix, true);
        
        // A single grid size is shown once. Otherwise the first max_case sizes are joined, such as
        // "3x3,4x4,5x5,", and removeFromEnd(1) drops the trailing comma.
        List<Vector2Int> grid_sizes = _new_lead.getGridSizes();

        if (grid_sizes.Count == 1)
        {
            grid_sequence_text.text = $"{grid_sizes[0].x}x{grid_sizes[0].y}";
        }
        else
        {
            string sequence = "";

            for (int i = 0; i < _new_lead.max_case; i++)
            {
                sequence += $"{grid_sizes[i].x}x{grid_sizes[i].y},";
            }
            
            sequence = sequence.removeFromEnd(1);

            grid_sequence_text.text = sequence;
        }
        
        setUpStamps(current_lead.stamps);
    }

    string englishCasesSolved()
    {
        return "Cases Solved";
    }

    string englishEvilArrested()
    {
        return "Evil Arrested";
    }

    void setUpClues(List<Clue> _clues)
    {
        int number_of_clues = Mathf.Max(_clues.Count, min_clue_boxes);

        float height = 90f * (8f / number_of_clues);

        for (int i = 0; i < number_of_clues; i++)
        {
            LeadClueFacade clue = Instantiate(lead_clue_prefab, clues_parent.transform);

            if (i < _clues.Count)
            {
                clue.setUp(_clues[i].getName(), _clues[i].getDescription());
            }
            else
            {
                clue.setUp("", "");
            }
            
            clue.scaleUp(height);
        }
        
        clues_parent.checkUpdate();
    }

    void setUpStamps(List<StampInfo> _stamps)
    {
        for (int i = 0; i < _stamps.Count; i++)
        {
            createStamp(_stamps[i]);
        }
    }

    /// <summary>
    /// Builds the stamp through the visual data indexer under stamp_parent. It then restores the
    /// saved local position and z rotation, and fades it if the info says so.
    /// </summary>
    StampFacade createStamp(StampInfo _info)
    {
        StampFacade stamp = stamp_data[_info.stamp_reference, stamp_parent];
        
        stamp.transform.localPosition = _info.position;
        stamp.transform.localEulerAngles = new Vector3(0f, 0f, _info.rotation);

        if (_info.faded)
        {
            stamp.setFaded();
        }

        return stamp;
    }

    /// <summary>
    /// The callback runs only after LeadStampManager reports a placed stamp. By then the stamp is
    /// stored on the lead and drawn, so the next stamp in a chain already sees it.
    /// </summary>
    public void prepareForStamp(StampReference _stamp, System.Action _callback)
    {
        stamp_manager.startStamping(_stamp, stamp_data, _s =>
            {
                addStamp(_s);
                _callback();
            }
        );
    }

    void addStamp(StampInfo _stamp)
    {
        // The lead is updated first, then a visual copy is made from the same StampInfo.
        current_lead.applyStamp(_stamp);
        createStamp(_stamp);
    }

    string englishPrimeSuspects(){return "Prime Suspects:";}
    string englishTitle(string _data){return "LEAD OF " + _data;}
    
    /// <summary>
    /// All texts use the UI localisation asset. The loc_..._key properties below are the fixed keys
    /// passed with the English text functions.
    /// </summary>
    AssetKey localisation_asset {get{return LocalisationHelper.ui_asset;}}
    string loc_prime_suspects_key {get{return "LeadFacade [PS]";}}
    string loc_title_key {get{return "LeadFacade [T]";}}
    string loc_cases_prog_key {get{return "Cases Solved";}}
    string loc_arrested_prog_key {get{return "Evil Arrested";}}
}
