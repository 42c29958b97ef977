/*
 * Once, in Awake, sets this RectTransform's sizeDelta to the size listed for the current language.
 * Languages with no entry keep the existing size.
 */
using GaldeRex.Serializable;
using BraleRo;
using UnityEngine;

public class LocalisationDeltaSizeChoice : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private SerializableDictionary<Languages, Vector2> language_size;

    public RectTransform rect_trans => transform as RectTransform;
    private void Awake()
    {
        if (!language_size.ContainsKey((Languages)BraleRoHandler.instance.current_language))
            return;

        rect_trans.sizeDelta = language_size[(Languages)BraleRoHandler.instance.current_language];
    }
}
