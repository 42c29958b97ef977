/*
 * Backs the end-of-demo menu with button handlers: one returns to the main menu scene, one opens a
 * given link, and one picks a community link by the current language. It also holds the UI
 * localisation asset and the fixed key strings for the demo-end texts.
 */
namespace Demo
{
    using UnityEngine;
    using UnityEngine.UI;
    using BraleRo;
    using Localisation;

    public class DemoEndHandler : MonoBehaviour, IAmLocalised
    {
        [Header("References")]
        [SerializeField] private CanvasGroup demo_menu_canvas;
        [SerializeField] private Visual.TextBox demo_text;
        [SerializeField] private Selectable initial_select;

        [Header("Special Localisation Settings")]
        [SerializeField] private Image community_button_image;
        [SerializeField] private Sprite discord_icon;
        [SerializeField] private Sprite qq_icon;
        [SerializeField] private GameObject qq_qr_code;

        public void backToMainMenu()
            => GameHandler.instance.moveToScene("MainMenuScene", false);

        public void openUrl(string _url)
            => StaticHelper.openUrl(_url);
        public void openCommunityLink() {
            // Only Simplified Chinese selects the QQ group link; every other language gets the
            // chat invite link.
            if (BraleRoHandler.instance.current_language == Languages.CHINESE_SIMPLIFIED) {
                StaticHelper.openUrl("https://community-qq.example/q/group");
            }
            else {
                StaticHelper.openUrl("https://community-chat.example/invite");
            }
        }

        /// <summary>
        /// Each key is a fixed string, so it must match its entry in the UI localisation asset
        /// exactly or the lookup will miss.
        /// </summary>
        private AssetKey localisation_asset => LocalisationHelper.ui_asset;
        private string loc_demoend_key => "DemoEnd [base]";
        private string loc_newMode_key => "DemoEnd [new]";
        private string loc_quirkI_key => "Quirk Challenge I";
        private string loc_quirkII_key => "Quirk Challenge II";
        private string loc_quirkIII_key => "Quirk Challenge III";
        private string loc_allBeat_key => "DemoEnd [allBeat]";
    }
}
