/*
 * Shows a time-limited role set's localised name and a live countdown to the next set. Start fills
 * the title and caches a localised template that holds four markers. Update then replaces those
 * markers every frame with the days, hours, minutes and seconds left until one hour before the
 * configured UTC month, day and hour of the current year.
 */
using System;
using System.Collections.Generic;

using GaldeRex.Extensions.String;

using Nodes.Logic;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using BraleRo;
using Localisation;

public class TimeExlusiveRoleDisplay : MonoBehaviour, IAmLocalised {
    [Header("Settings")]
    [SerializeField] private int day;
    [SerializeField] private int month;
    [SerializeField] private int hour;
    [SerializeField] private RoleSetsGraph temporary_set;
    [SerializeField] private Color set_name_colour;

    [Header("References")]
    [SerializeField] private List<TMP_Text> role_name_text;
    [SerializeField] private List<Image> role_icons;
    [SerializeField] private TMP_Text name_text;
    [SerializeField] private TMP_Text timer_text;
    [SerializeField] private RoleVisualDataSO role_visuals;

    void Start() {
        // The set name is wrapped in the configured colour before it is inserted into the
        // localised title.
        name_text.text = LocalisationHelper.checkTranslationWithData(localisation_asset,
                                                                    loc_new_roles_key,
                                                                    englishNewElusiveRoles,
                                                                    temporary_set.getSetName().sandwichWithColour(set_name_colour));
        // Cached once because Update reuses the template every frame.
        base_next_text = LocalisationHelper.checkTranslation(localisation_asset, loc_next_key, englishNextSet);
    }

    /// <summary>
    /// Indexes the icon and name lists in parallel, so _index must be valid for both.
    /// </summary>
    private void setRole(Roles _role, int _index) {
        role_icons[_index].sprite = role_visuals[_role];
        role_icons[_index].color = role_visuals[CaseHelper.getClassificationFromRoleType(_role)].class_colour;
        role_name_text[_index].text = TextHelper.toString(_role);
    }

    void Update() {
        // Example: a target of 15 March 12:00 becomes 11:00 UTC, and at 10:30 UTC that day the
        // span is 0d 0h 30m 0s. Once the moment passes, every part turns negative. A day that does
        // not exist in the month throws.
        TimeSpan timespan = new DateTime(DateTime.UtcNow.Year, month, day, hour, 0, 0).AddHours(-1) - DateTime.UtcNow;
        timer_text.text = base_next_text.Replace(LocalisationHelper.text_marker_1, timespan.Days.ToString())
                                        .Replace(LocalisationHelper.text_marker_2, timespan.Hours.ToString())
                                        .Replace(LocalisationHelper.text_marker_3, timespan.Minutes.ToString())
                                        .Replace(LocalisationHelper.text_marker_4, timespan.Seconds.ToString());
     }

    /// <summary>
    /// English title text handed to the localisation helper, together with the coloured set name.
    /// </summary>
    private string englishNewElusiveRoles(string _data) => $"New Time Exclusive Roles: {_data}";

    /// <summary>
    /// Uses the same four markers that Update replaces.
    /// </summary>
    private string englishNextSet() => $"Next Set In: {LocalisationHelper.text_marker_1}d" +
                                        $" {LocalisationHelper.text_marker_2}h" +
                                       $" {LocalisationHelper.text_marker_3}m" +
                                      $" {LocalisationHelper.text_marker_4}s";

    private AssetKey localisation_asset => LocalisationHelper.ui_asset;
    private string loc_new_roles_key => $"DemoTemp [new_roles]";
    private string loc_next_key => $"DemoTemp [next_set]";

    /// <summary>
    /// Stays empty until Start caches the template.
    /// </summary>
    private string base_next_text = "";
}
