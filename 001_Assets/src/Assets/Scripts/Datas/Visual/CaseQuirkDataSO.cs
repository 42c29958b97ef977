/*
 * Asset describing one case quirk: its icon, colour, name, description texts and the keyword
 * builders spliced into those texts. Name, Description and ExtraDescription first ask the
 * translation handler for a key built from the quirk value, and fall back to the inspector text.
 * For descriptions, that fallback has its {#n} placeholders already replaced with keyword text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GaldeRex.Extensions.String;
using GaldeRex.Extensions.Collections;

using GaldeRex.PropertyDrawers;
using BraleRo;

[CreateAssetMenu(menuName = "ScriptableObject/Case Quirk Data SO")]
public class CaseQuirkDataSO : ScriptableObject, IReadOnlyCallback, IAmLocalised
{
	[SerializeField] private CaseQuirks quirk;

	[SerializeField] private Sprite quirk_icon;
	[SerializeField] private string quirk_name;
    [SerializeField] private string icon_link_text;
	[SerializeField, TextArea(4,4)] private string quirk_description;
    [SerializeField] private List<KeywordInfoBuilder> description_keywords;

	[Space]
	[SerializeField, TextArea(3,3)] private string quirk_extra_description;
    [SerializeField] private List<KeywordInfoBuilder> extra_description_keywords;

	[SerializeField] private Color text_colour = new Color(1f, 0.95f, 0.85f);

    public CaseQuirks Quirk => quirk;
	public Sprite Icon => quirk_icon;
	public Color Colour => text_colour;
	public string Name => checkTranslation(loc_name_key, quirk_name);
	public string NameColoured => Name.sandwichWithColour(text_colour);
    /// <summary>
    /// Produces a rich-text sprite tag only when the link text is longer than one character;
    /// otherwise it is an empty string.
    /// </summary>
    public string IconLink => (icon_link_text.Length > 1 ? ("<sprite name=" + icon_link_text + ">") : "");
	public string Description => checkTranslation(loc_description_key, implementKeywords(quirk_description, description_keywords));
	/// <summary>
	/// Blank or whitespace-only extra text returns an empty string without asking for a
	/// translation.
	/// </summary>
	public string ExtraDescription => (quirk_extra_description.Trim() != "" ? checkTranslation(loc_extra_description_key, implementKeywords(quirk_extra_description, extra_description_keywords)) : "");
    /// <summary>
    /// Collects each description builder's keyword and skips ones the list already Contains, so
    /// duplicates appear once, in first-seen order; extra-description keywords are not included.
    /// </summary>
    public List<KeywordInfo> Keywords { get { return description_keywords.Aggregate(new List<KeywordInfo>(), (_a, _k) => { return (_a.Contains(_k.getKeyword()) ? _a : _a.add(_k.getKeyword())); }); } }

    /// <summary>
    /// Walks the keywords in list order, copying text up to placeholder {#i+1 and replacing it. For
    /// example, with "Gain {#1} or {#2Luck}", the first placeholder becomes the keyword's plain
    /// text and the second renders "Luck" as that keyword. Each search runs on the text after the
    /// previous closing brace, so placeholders must appear in list order.
    /// </summary>
    private string implementKeywords(string _main, List<KeywordInfoBuilder> _keywords)
    {
		string main = _main;
		string add = "";

        for (int i = 0; i < _keywords.Count; i++)
        {
			var keyword = _keywords[i];

			int s = main.IndexOf("{#" + (i + 1));     //{#1, {#2

			// Skips "{#" and the digits: {#5 starts the raw text at s + 3, while {#12 needs s + 4.
			int a = s + 3 + (i < 9 ? 0 : 1);         //{#1,  {#2
			int b = main.IndexOf("}", a);           //{#1}, {#2} 
			
			add += main.Substring(0, s);

			var rawtext = main.Substring(a, b - a);

			if(rawtext == "")
			{
				add += keyword.getKeyword().toString();
			}
			else
			{
				add += keyword.getKeyword().asKeyword(rawtext);
			}

			main = main.Substring(b + 1);
        }
        add += main;

		return add;
    }



	public AssetKey localisation_asset => Localisation.LocalisationHelper.quirk_asset;

	private string loc_name_key => $"{quirk} [name]";
	private string loc_description_key => $"{quirk} [desc]";
	private string loc_extra_description_key => $"{quirk} [extra]";
    /// <summary>
    /// The English fallback is computed by the caller before this runs, so keyword substitution
    /// happens even when a translation replaces it.
    /// </summary>
    private string checkTranslation(string _key, string _english)
    {
        if (BraleRoHandler.needs_translation)
        {
            string str;

			if (BraleRoHandler.instance.translate(localisation_asset, _key, out str, true))
            {
                return str;
            }
        }

        return _english;
    }
}
