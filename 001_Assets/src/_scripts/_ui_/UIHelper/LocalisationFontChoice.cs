/*
 * On Awake, sets the text's font for the current language, using backup_font when that language
 * has no entry. It can also force a bold or normal style.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using BraleRo;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Serializable;
using GaldeRex.PropertyDrawers;


public class LocalisationFontChoice : MonoBehaviour
{
    // -- REFERENCES --
    [Header("References")]
        [SerializeField] TMP_Text text;

    // -- PROPERTIES --
    [SerializeField] SerializableDictionary<Languages, TMP_FontAsset> language_font;
    [SerializeField] TMP_FontAsset backup_font;
    [SerializeField] bool set_bold;
    [SerializeField, ConditionalField("set_bold")] bool bold;
    [SerializeField, ConditionalField("set_bold")] ListStruct<Languages> opposite_bold;


    void Awake ()
    {
        text.font = language_font.getOrDefault((Languages)BraleRoHandler.instance.current_language, backup_font);

        if (!set_bold) { return; }

        // Languages in opposite_bold get the reverse of bold: with bold true, a listed language
        // renders Normal and every other language renders Bold.
        if (opposite_bold.list.Contains((Languages)BraleRoHandler.instance.current_language))
        {
            text.fontStyle = bold ? FontStyles.Normal : FontStyles.Bold;
        }
        else
        {
            text.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
        }
    }

    void Reset ()
    {
        text = GetComponent<TMP_Text>();
    }
}
