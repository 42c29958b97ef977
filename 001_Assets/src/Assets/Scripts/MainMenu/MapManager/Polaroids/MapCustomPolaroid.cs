/*
 * Map polaroid for custom play. setUp shows it greyed with "???" until it is unlocked, and
 * otherwise shows its localised title. Hovering opens its extension only once it is discovered.
 * The button overrides route to the same actions as the menu methods, which open further menus
 * through the map menu.
 */
using BraleRo;
using GaldeRex.Coroutines;
using Localisation;
using MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;



public class MapCustomPolaroid : MapPolaroid, IAmLocalised
{
    [SerializeField] private MenuBase map_menu;
    [SerializeField] private CustomLeadMenu custom_leads_menu;
    [SerializeField] private AlternativeModesMenu alternate_modes_menu;

    [SerializeField] private Image custom_image;



    public void setUp(bool _discovered)
    {
        setDiscovered(_discovered);

        if (!_discovered)
        {
            title.text = "???";
            // The undiscovered tint is mid-grey at 0.1 alpha, and it is reset to white once the
            // polaroid is discovered.
            custom_image.color = new Color(0.5f, 0.5f, 0.5f, .1f);
            return;
        }

        title.text = custom_localised;
        custom_image.color = Color.white;
    }

    public void onHover()
    {
        if (!discovered) { return; }

        openExtension();
    }

    public void onUnhover()
    {
        // Closing is not gated on discovered, so unhovering always closes the extension.
        closeExtension();
    }

    public void onCustomLeads()
    {
        map_menu.openNewMenu(custom_leads_menu);
    }

    public void onAlternateModes()
    {
        map_menu.openNewMenu(alternate_modes_menu);
    }

    public void onCustomCases()
    {

    }

    public void onCaseCreator()
    {

    }

    protected override void onA()
    {
        onCustomLeads();
    }

    protected override void onX()
    {
        onAlternateModes();
    }

    protected override void onY()
    {
        onCaseCreator();
    }


    string custom_localised => LocalisationHelper.checkTranslation(localisation_asset, "CUSTOM", () => "CUSTOM", false);

    AssetKey localisation_asset => LocalisationHelper.ui_asset;
}
