/*
 * Patch notes menu that destroys itself on Awake when the meta save version is NEWEST or INVALID,
 * and otherwise runs the base menu setup. Opening shows the group and scales the base up over 0.35
 * seconds. Closing scales it to zero before hiding the group. After closing, a gamepad user gets
 * focus on select_on_close.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex.Coroutines;
using System.Collections;
using GaldeRex.Extensions;

using Save;

public class PatchNotesMenu : MenuBase
{
    // -- REFERENCES --
    [Header("References")]
        [SerializeField] RectTransform menu_base;
        [SerializeField] Selectable select_on_close;
    

    protected override void Awake ()
    {
        if (SaveHandler.instance.meta_save_version.equalToAny(SaveHandler.SaveDataVersions.NEWEST, SaveHandler.SaveDataVersions.INVALID))
        {
            // base.Awake is skipped here, so no base menu setup runs for a destroyed instance.
            Destroy(gameObject);
        }
        else
        {
            base.Awake();
        }
    }

    // -- INPUT --
    public void openSteamAnnoucmentsURL ()
    {
        SteamHandler.openUrlInSteamOverlay("https://store.steampowered.com/news/app/YOUR_APP_ID/view/YOUR_ANNOUNCEMENT_ID");
    }

    // -- MENUING -- 
    protected override IEnumerator openingMenuAnimation ()
    {
        menu_group.alpha = 1f;
        yield return CoroutineLibrary.scaleTransform(menu_base, 1f, 0.35f, CoroutineExtensions.easeInOutFunc);
    }

    protected override IEnumerator closingMenuAnimation ()
    {
        yield return CoroutineLibrary.scaleTransform(menu_base, 0f, 0.35f, CoroutineExtensions.easeInOutFunc);
        menu_group.alpha = 0f;
    }

    protected override void onMenuClosed ()
    {
        base.onMenuClosed();
        if (GameHandler.instance.using_gamepad)
        {
            select_on_close.Select();
        }
    }
}
