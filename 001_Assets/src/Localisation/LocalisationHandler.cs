/*
 * Chooses the starting language from saved settings or the Steam interface language. It limits
 * which languages count as supported. On each language change it moves the current language's font
 * to the front of the main font's fallback table, so that font is tried first.
 */
using UnityEngine;
using TMPro;

using BraleRo;
using GaldeRex.Serializable;

namespace Localisation{
    public class LocalisationHandler : BraleRoHandler
    {
        [Header("Fonts")]
        [SerializeField]
        TMP_FontAsset main_font;
        [SerializeField]
        SerializableDictionary<Languages, TMP_FontAsset> language_fonts;

        protected override LanguageKey default_language 
            => (LanguageKey)Languages.ENGLISH;
        protected override LanguageKey getInitialLanguage(){
            // DEFAULT follows Steam, falling back to English when this handler rejects that
            // language.
            if(SettingsHandler.language == LocalisationHelper.LanguageSettings.DEFAULT){
                Languages l = LocalisationHelper.getLanguageFromSteam();
                if(isLanguageSupported(l))
                    return l;
                return default_language;
            }else{
                return SettingsHandler.language.toLanguage();
            }
        }
        public override bool isLanguageSupported(LanguageKey _key){
            if(!LocalisationHelper.isSupported(_key))
                return false;
            // Before translation data loads, only the default language is accepted.
            if(data != null){
                return base.isLanguageSupported(_key);
            }else{
                return _key == default_language;
            }
        }

        protected override void onLanguageChange()
        {
            base.onLanguageChange();
            // The comparer ranks only the matching font first; the others compare equal, and
            // List.Sort may reorder them.
            if(language_fonts.ContainsKey((Languages)current_language))
                main_font.fallbackFontAssetTable.Sort((_a, _b) 
                    => _a == language_fonts[(Languages)current_language] ? -1
                     : _b == language_fonts[(Languages)current_language] ?  1
                     : 0
                );
        }

    }
}
