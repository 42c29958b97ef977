/*
 * Shows a LineupSuspectInfo on screen by switching on the matching head and body-part children and
 * filling one info box. Awake gathers the Image of every part so setFadeColour can tint them all.
 * createSuspect resets the parts, shows the selected ones, offsets and scales by height, then
 * clones itself as a black shadow drawn behind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BraleRo;
using Localisation;
using GaldeRex.Serializable;
using GaldeRex.Generic;
using GaldeRex.Maybe;

namespace Lineup
{
    public class LineupSuspect : MonoBehaviour, IAmLocalised
    {
        public GameObject shadow { get; private set; }

        [Header("References")]
        [SerializeField] private RectTransform male_head = null, female_head = null;

        /// <summary>
        /// Every element a LineupSuspectInfo can list must be a key here, because buildSuspect
        /// indexes this dictionary directly.
        /// </summary>
        [SerializeField] private SerializableDictionary<SuspectElements, RectTransform> body_elements = new SerializableDictionary<SuspectElements, RectTransform>();
        /// <summary>
        /// The first selected element that has a box decides which box is used. Body elements come
        /// first in the list, so a box keyed by body variant is found before any other.
        /// </summary>
        [SerializeField] private SerializableDictionary<SuspectElements, LineupSuspectInfobox> info_boxes = new SerializableDictionary<SuspectElements, LineupSuspectInfobox>();
        
        private List<Image> images = new List<Image>();

        private bool is_male = false;
        private List<SuspectElements> selected_elements;
        private LineupSuspectInfobox current_info_box;

        /// <summary>
        /// Values are grouped in tens per slot, and male values are the female ones plus 100 for
        /// shared slots. For example, FEMALE_HAIR_3 is 22 and MALE_HAIR_3 is 122.
        /// </summary>
        public enum SuspectElements
        {
            FEMALE_BODY_1, FEMALE_BODY_2, FEMALE_BODY_3 = 3,
            FEMALE_SCAR_1 = 10, FEMALE_SCAR_2, FEMALE_SCAR_3, FEMALE_SCAR_4,
            FEMALE_HAIR_1 = 20, FEMALE_HAIR_2, FEMALE_HAIR_3, FEMALE_HAIR_4, FEMALE_HAIR_5, FEMALE_HAIR_6,
            FEMALE_HAT_1 = 30, FEMALE_HAT_2, FEMALE_HAT_3,
            FEMALE_EAR_1 = 50,
            FEMALE_FACE_1 = 60, FEMALE_FACE_2, FEMALE_FACE_3, FEMALE_FACE_4, FEMALE_FACE_5,
            FEMALE_GLASSES_1 = 70, FEMALE_GLASSES_2,

            MALE_BODY_1 = 100, MALE_BODY_2, MALE_BODY_3 = 103,
            MALE_SCAR_1 = 110, MALE_SCAR_2, MALE_SCAR_3, MALE_SCAR_4,
            MALE_HAIR_1 = 120, MALE_HAIR_2, MALE_HAIR_3, MALE_HAIR_4, MALE_HAIR_5, MALE_HAIR_6,
            MALE_HAT_1 = 130, MALE_HAT_2, MALE_HAT_3,
            MALE_FACE_HAIR_1 = 140, MALE_FACE_HAIR_2, MALE_FACE_HAIR_3, MALE_FACE_HAIR_4,
            MALE_EAR_1 = 150,
            MALE_FACE_1 = 160, MALE_FACE_2, MALE_FACE_3, MALE_FACE_4, MALE_FACE_5,
            MALE_GLASSES_1 = 170, MALE_GLASSES_2,
        }

        public void createSuspect(LineupSuspectInfo _clues, int _suspect_number)
        {
            resetSuspect();
            is_male = _clues.male;
            selected_elements = _clues.suspect_elements;
            // When nothing matches, Find returns the enum default, value 0 (FEMALE_BODY_1), so the
            // key is checked again before use.
            SuspectElements element = selected_elements.Find(_b => info_boxes.ContainsKey(_b));
            if (!info_boxes.ContainsKey(element))
                Debug.LogError("Could not find info box with given elements!");
            else
                current_info_box = info_boxes[element];
            buildSuspect(SuspectClueHelper.createName(_clues), _suspect_number, _clues.age.ToString(), SuspectClueHelper.getHeightString(_clues.height_index), getGenderString(is_male));
            // Each height step moves the figure up 3.5 units from a base offset of -20: index 0
            // gives -20 and index 12 gives +22. The offset is added to the current position, so
            // repeated calls stack. Scale likewise grows by 0.003 per step: index 12 gives 1.006.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + _clues.height_index * 3.5f - 20f);
            transform.localScale = new Vector3(0.97f + _clues.height_index * 0.003f, 0.97f + _clues.height_index * 0.003f);
            // The clone copies this object with its currently active parts and becomes its own
            // child. Sibling index 0 draws it behind the other children. Its Awake fills its image
            // list, so setFadeColour(1) can turn it fully black.
            shadow = Instantiate(gameObject, transform);
            shadow.transform.SetSiblingIndex(0);
            shadow.GetComponent<LineupSuspect>().setFadeColour(1f);
            (shadow.transform as RectTransform).anchoredPosition = new Vector2(0f, 0f);
        }

        /// <summary>
        /// Hides both heads and every body part so that only the next suspect's parts show.
        /// </summary>
        private void resetSuspect()
        {
            male_head.gameObject.SetActive(false);
            female_head.gameObject.SetActive(false);
            foreach (RectTransform _rt in body_elements.Values)
            {
                _rt.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Collects the Image of both heads and every body part; setFadeColour tints exactly this
        /// list.
        /// </summary>
        private void Awake()
        {
            List<RectTransform> _all_elements = new List<RectTransform>() { male_head, female_head };
            foreach (RectTransform _rt in body_elements.Values)
            {
                _all_elements.Add(_rt);
            }
            foreach (RectTransform _rt in _all_elements)
            {
                images.Add(_rt.GetComponent<Image>());
            }
        }

        /// <summary>
        /// 0 gives white, 1 gives black and 0.5 gives mid grey, applied to all collected images.
        /// </summary>
        public void setFadeColour(float _01)
        {
            Color _colour = Color.Lerp(Color.white, Color.black, _01);
            images.ForEach(_e => _e.color = _colour);
        }

        private void buildSuspect(string _name, int _suspect_number, string _age, string _height, string _gender)
        {
            if (is_male)
                male_head.gameObject.SetActive(true);
            else
                female_head.gameObject.SetActive(true);
            // Each selected element must be a key in body_elements; the chosen info box must be
            // set before this line runs.
            selected_elements.ForEach(_e => body_elements[_e].gameObject.SetActive(true));
            current_info_box.updateText(_name, _suspect_number, _age, _height, _gender);
        }

        /// <summary>
        /// Translated gender label, falling back to the English MALE or FEMALE.
        /// </summary>
        private string getGenderString(bool _male)
        {
            return _male ? 
                LocalisationHelper.checkTranslation(localisation_asset, loc_male_key, englishMale) :
                LocalisationHelper.checkTranslation(localisation_asset, loc_female_key, englishFemale);
        }

        private string englishMale() => "MALE";
        private string englishFemale() => "FEMALE";

        private string loc_male_key { get => "Suspect [male]"; }
        private string loc_female_key { get => "Suspect [female]"; }

        private AssetKey localisation_asset => LocalisationHelper.lineup_asset;
    }
}
