/*
 * Base for the stats menu sections tied to a region; subclasses fill in their content through
 * setUpSection. setUp calls it and then opens the section if it is not already open.
 * closeAndReopen plays the closing animation, runs the callback while the section is hidden, then
 * plays the opening animation. The translate overloads route section text through the UI
 * localisation asset, with English fallbacks built from the same data.
 */
using GameStats;
using GaldeRex.Coroutines;
using GaldeRex.Menus;
using GaldeRex.Maybe;
using GaldeRex;
using System;
using BraleRo;
using UnityEngine;

public abstract class StatsRegionSection : MenuBase, IAmLocalised
{
    public RectTransform rect_trans => transform as RectTransform;

    abstract protected void setUpSection(RunStats _stats, CaseStats _region_stats, Maybe<CaseType> _region);

    public void setUp(RunStats _stats, CaseStats _region_stats, Maybe<CaseType> _region)
    {
        setUpSection(_stats, _region_stats, _region);

        if(!is_open)
            openMenu();
    }

    public void closeAndReopen(Action _callback)
    {
        // If the section is already closed, the callback runs and the section opens with no
        // closing animation.
        if (is_closed || current_state == MenuState.CLOSED)
        {
            _callback();
            openMenu();
            return;
        }

        // Both animations go through menuing_anim, so reopening starts only after the closing
        // animation and the callback have run.
        menuing_anim.run(
            closingMenuAnimation().addCallback(() =>
            {
                _callback();
                menuing_anim.run(openingMenuAnimation());
            })
            );
    }

    // TEXT TRANSLATIONS //
    protected string translate(string _key, Func<string, string> _english, int _data){
        return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, _key, _english, _data, true);
    }

    protected string translate(string _key, Func<string, string> _english, string _data){
        return Localisation.LocalisationHelper.checkTranslationWithData(localisation_asset, _key, _english, _data, true);
    }

    protected string translate(string _key, Func<string, string, string> _english, int _data_1, int _data_2){
        // The int values are turned into strings for the English fallback. That fallback sits
        // inside a lambda, so it is built only if the helper calls it.
        return Localisation.LocalisationHelper.checkTranslationWithReplace(localisation_asset, _key, () => _english(_data_1.ToString(), _data_2.ToString()), true, _data_1, _data_2);
    }

    protected string translate(string _key, Func<string, string, string> _english, string _data_1, string _data_2){
        return Localisation.LocalisationHelper.checkTranslationWithReplace(localisation_asset, _key, () => _english(_data_1, _data_2), true, _data_1, _data_2);
    }

    protected string translate(string _key, Func<string, string, string, string> _english, int _data_1, int _data_2, int _data_3){
        return Localisation.LocalisationHelper.checkTranslationWithReplace(localisation_asset, _key, () => _english(_data_1.ToString(), _data_2.ToString(), _data_3.ToString()), true, _data_1, _data_2, _data_3);
    }

    protected string translate(string _key, Func<string, string, string, string> _english, string _data_1, string _data_2, string _data_3){
        return Localisation.LocalisationHelper.checkTranslationWithReplace(localisation_asset, _key, () => _english(_data_1, _data_2, _data_3), true, _data_1, _data_2, _data_3);
    }

    protected AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
}
