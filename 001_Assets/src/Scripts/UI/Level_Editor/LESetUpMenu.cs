/*
 * Runs the first level editor screen, where a case type and board size are picked before the
 * editor is built. On Start, if the game handler already holds a case, it builds the matching
 * editor from that case at once and removes itself. Otherwise it fills the dropdown with the
 * regions the save has unlocked and sets a 4x4 default. startButton builds the editor prefab for
 * the chosen type and size, fades it in and closes this menu.
 */
using System.Collections.Generic;
using GaldeRex.Coroutines;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Unity;
using GaldeRex.Serializable;
using BraleRo;
using Localisation;
using Save;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Audio;

namespace LevelEditor
{
    public class LESetUpMenu : MenuBase, IAmLocalised
    {
        #region References

        [SerializeField] private RegionsSO region_data;

        [SerializeField, Header("References")] private PlayerInput player_input;
        [SerializeField] private TMP_Text board_size_text;
        [SerializeField] private TMP_Dropdown case_dropdown;
        [SerializeField] private Slider x_slider;
        [SerializeField] private TMP_Text x_slider_text;
        [SerializeField] private Slider y_slider;
        [SerializeField] private TMP_Text y_slider_text;
        /// <summary>
        /// One editor prefab per case type, looked up by the chosen or loaded case type.
        /// </summary>
        [SerializeField, Header("Prefabs")] private SerializableDictionary<CaseType, LevelEditorManager> editor_prefabs;
        [SerializeField] private CanvasGroup editor_group;
        #endregion

        #region Parameters

        private CaseType case_type;
        private Vector2Int board_size;

        #endregion
        
        #region Lifetime Logic

        private void Start() 
        {
            // Loading a held case skips the picker entirely. The editor group is shown and this
            // menu object is destroyed before setUp or the audio run.
            if(GameHandler.instance.level_editor_case.is_some)
            {
                Case loaded = GameHandler.instance.level_editor_case.value;
                LevelEditorManager e = Instantiate(editor_prefabs[loaded.case_type], editor_group.transform);
                e.setUpFromCase(loaded, player_input);
                editor_group.putOn(true);
                Destroy(gameObject);
                return;
            }
            setUp();
            AudioHandler.Atmo.playAtmo(Atmo.RAIN, 1f);
            AudioHandler.Music.playMusic(Music.E);
        }

        #endregion

        #region Setup

        public void setUp()
        {
            Dictionary<Regions, RegionProgressionSaveData> prog = SaveHandler.instance.meta_data.getProgressionUnserialized();
            // The office region is always first. Casino and docks are added in that order only
            // when their saved tier is above 0.
            List<string> region_names = region_data[Regions.OFFICE].region_name.makeListFromItem<string>();
            if (prog.ContainsKey(Regions.CASINO) && prog[Regions.CASINO].tier > 0)
            {
                region_names.Add(region_data[Regions.CASINO].region_name);
            }
            if(prog.ContainsKey(Regions.DOCKS) && prog[Regions.DOCKS].tier > 0)
            {
                region_names.Add(region_data[Regions.DOCKS].region_name);
            }
            case_dropdown.ClearOptions();
            case_dropdown.AddOptions(region_names);
            // Sets the default size to 4x4 in the labels and board_size.
            onBSX(4f);
            onBSY(4f);
        }

        #endregion

        #region Buttons

        public void backButton() => GameHandler.instance.moveToScene("MainMenuScene", false);

        public void startButton()
        {
            // Uses whatever case_type and board_size were last set by the dropdown and slider
            // callbacks.
            LevelEditorManager l_e = Instantiate(editor_prefabs[case_type], editor_group.transform);
            l_e.setUp(case_type, board_size, player_input);
            editor_group.interactable = true;
            editor_group.blocksRaycasts = true;
            // The fade runs on the new editor, so it keeps going after this menu closes, reaching
            // full opacity in 0.4 seconds.
            CoroutineLibrary.start(
                CoroutineLibrary.fade(editor_group, 1f, 0.4f, CoroutineExtensions.easeInOutFunc), 
            l_e);
            base.closeMenu();
        }

        /// <summary>
        /// Dropdown index 0, 1 and 2 map to clock, casino and docks, and any other index falls back
        /// to clock.
        /// </summary>
        public void onCaseType(int _option)
        {
            case_type = _option switch
            {
                0 => CaseType.CLOCK,
                1 => CaseType.CASINO,
                2 => CaseType.DOCKS,
                _ => CaseType.CLOCK,
            };
        }

        #endregion

        #region Board Size

        /// <summary>
        /// Slider floats are rounded to whole cells before use.
        /// </summary>
        public void onBSX(float _x)
        {
            board_size.x = Mathf.RoundToInt(_x);
            x_slider_text.text = board_size.x.ToString();
            updateBoardSizeText();
        }

        public void onBSY(float _y)
        {
            board_size.y = Mathf.RoundToInt(_y);
            y_slider_text.text = board_size.y.ToString();
            updateBoardSizeText();
        }

        /// <summary>
        /// Builds text such as "Board Size: (4x4)" from both axes, so either slider refreshes the
        /// whole label.
        /// </summary>
        private void updateBoardSizeText() 
            => board_size_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset, loc_board_size_key, englishBoardSize, board_size.x + "x" + board_size.y);

        private string englishBoardSize(string _data) => "Board Size: (" + _data + ")";

        #endregion

        #region Localisation Handling

        private AssetKey localisation_asset => LocalisationHelper.ui_asset;
        private string loc_board_size_key => "LE_setup [size]"; 

        #endregion
    }
}
