/*
 * Supplies role visuals through indexers and getters: an icon sprite per role, colours per
 * classification and alignment, door sprites and icon state colours. A role with no icon falls
 * back to the backup sprite, and a missing classification falls back to all-white colours.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Serializable;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/Role Visual Data SO")]
public class RoleVisualDataSO : ScriptableObject
{
    [Header("Settings")]
    [SerializeField] private List<Sprite> doors;
    [SerializeField] private SerializableDictionary<Roles, Sprite> role_icons;
    [SerializeField] private SerializableDictionary<RoleClassifications, ClassificationVisualData> classifications;
    [SerializeField] private Color good_alignment_colour;
    [SerializeField] private Color evil_alignment_colour;
    [SerializeField] private Color icon_suspected_colour;
    [SerializeField] private Color icon_not_in_play_colour;    
    [SerializeField] private Sprite unknown_role_icon;
    [Space]
    [SerializeField] private Sprite backup;

    public Sprite this[Roles _role] => getRoleIconSprite(_role);
    public ClassificationVisualData this[RoleClassifications _class] => getClassificationData(_class);
    public Color this[Alignments _alignment] => getRoleAlignmentColour(_alignment);

    /// <summary>
    /// The fallback built here has both colours white, because that is all the constructor sets.
    /// </summary>
    private ClassificationVisualData getClassificationData(RoleClassifications _class) =>
        classifications.getOrDefault(_class, new("Unknown"));

    private Sprite getRoleIconSprite(Roles _role) => role_icons.getOrDefault(_role, backup);

    /// <summary>
    /// Only GOOD and EVIL have colours; any other alignment throws ArgumentException.
    /// </summary>
    private Color getRoleAlignmentColour(Alignments _alignment)
    {
        return _alignment switch
        {
            Alignments.GOOD => good_alignment_colour,
            Alignments.EVIL => evil_alignment_colour,
            _ => throw new ArgumentException("Was given an alignment that wasnt good or bad!")
        };
    }

    /// <summary>
    /// Picks one door sprite using the caller's random source.
    /// </summary>
    public Sprite getRandomDoor(System.Random _rng) => doors.getRandomElementFromList(_rng);
    public Sprite getUnknownRoleIcon() => unknown_role_icon;

    public Color getIconSuspectedColour() => icon_suspected_colour;
    public Color getIconNotInPlayColour() => icon_not_in_play_colour;

    [Serializable]
    public struct ClassificationVisualData
    {
        /// <summary>
        /// Sets only the two colours, both to white.
        /// </summary>
        public ClassificationVisualData(string _name) { class_colour = role_text_colour = Color.white; }

        public Color class_colour;
        public Color role_text_colour;
    }
}
