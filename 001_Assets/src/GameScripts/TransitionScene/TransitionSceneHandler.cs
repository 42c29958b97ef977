/*
 * Sets up the transition scene between runs. It picks the decor, story graph and music for the
 * current region, saves the game, starts the story from its start node and forwards button clicks
 * to the StoryGraphNavigator. When the graph reports its end, it requests the lead selection scene
 * once.
 */
using System.Linq;
using GaldeRex;
using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using BraleRo;
using Localisation;
using Nodes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using GaldeRex.Coroutines;
using GaldeRex.Menus;

namespace TransitionScene {
    public class TransitionSceneHandler : MonoBehaviour {
        [Header("References")]
        [SerializeField] private RectTransform decor_parent;
        [SerializeField] private Visual.TextBox text_box;
        [SerializeField] private Button continue_button;
        [SerializeField] private MenuController choice_button_menu;
        [SerializeField] private Button left_button;
        [SerializeField] private TMP_Text left_button_text;
        [SerializeField] private TMP_Text right_button_text;
        [SerializeField] private RegionsSO region_settings;
        [System.Serializable] public struct TransitionRegionSettings {
            public TransitionSceneDecor decor;
            public StoryNodeGraph story_graph;
            public Music music;
        }
        [Header("Prefabs")]
        [SerializeField] private SerializableDictionary<Regions, TransitionRegionSettings> region_decors;
        [Header("Settings")]
        [SerializeField] private StoryNodeGraph template_graph;
        private TransitionSceneDecor decor;
        private StoryNodeGraph story_graph;
        private StoryGraphNavigator graph_navigator;
        private System.Random random;
        private bool moving_on;
        private bool story_end;

        private void Start() {
            random = RandomExtensions.freshRandom();
            // Regions without an entry use the OFFICE settings, so region_decors must contain
            // OFFICE.
            TransitionRegionSettings settings = region_decors.ContainsKey(GameHandler.State.current_region)
                ? region_decors[GameHandler.State.current_region]
                : region_decors[Regions.OFFICE];
            this.decor = Instantiate(settings.decor, decor_parent);
            // The decor is made before the navigator because the navigator's event runner receives
            // it.
            this.decor.setUp();
            story_graph = settings.story_graph;
            GameHandler.instance.saveGame();
            this.graph_navigator =
                new StoryGraphNavigator(this, random, text_box, this.decor, onGraphEnd);

            story_graph.fetchStartNode().progress(graph_navigator);
            continue_button.Select();
            
            AudioHandler.Atmo.stopAllAtmoAndStart(Atmo.RAIN_WINDOW, 1);
            AudioHandler.Music.playMusic(settings.music);
        }

        /// <summary>
        /// _option is not used: every button press counts as one click, and clicks after the story
        /// ends are ignored.
        /// </summary>
        public void onClickButton(int _option) {
            if (story_end) {
                return;
            }

            graph_navigator.onClick();
        }

        private void onGraphEnd() {
            story_end = true;
            tryMoveOn();
        }

        /// <summary>
        /// moving_on makes the scene request happen at most once, even if the end is reported
        /// again.
        /// </summary>
        private void tryMoveOn() {
            if (!story_end || moving_on) {
                return;
            }

            moving_on = true;
            GameHandler.instance.moveToSceneWhenPossible("LeadSelectionScene", false);
        }
    }
}
