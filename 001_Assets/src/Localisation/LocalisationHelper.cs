using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using TMPro;

using System.Linq;
using System.Collections.Generic;

using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;
using BraleRo;

namespace Localisation{
    /// <summary>
    /// Maps between settings, languages, assets and localisation keys, and wraps BraleRoHandler
    /// lookups with English fallbacks.
    /// </summary>
    public static class LocalisationHelper
    {
        public enum LanguageSettings
        {
            DEFAULT = -1,
            ENGLISH = 0,
            CHINESE_SIMPLIFIED = 1,
            CHINESE_TRADITIONAL = 2,
            JAPANESE = 3,
            KOREAN = 4,
            THAI = 5,
            FRENCH = 6,
            GERMAN = 7,
            SPANISH = 8,
            RUSSIAN = 9,
            PORTUGUESE_BRAZIL = 10, 
        }

        /// <summary>
        /// DEFAULT resolves to the Steam interface language, or to English when that is
        /// unsupported. Any other value that is not handled throws.
        /// </summary>
        public static Languages toLanguage(this LanguageSettings _language)
            => _language switch
            {
                LanguageSettings.DEFAULT => getLanguageFromSteamIfSupported(),
                LanguageSettings.ENGLISH => Languages.ENGLISH,
                LanguageSettings.CHINESE_SIMPLIFIED => Languages.CHINESE_SIMPLIFIED,
                LanguageSettings.CHINESE_TRADITIONAL => Languages.CHINESE_TRADITIONAL,
                LanguageSettings.THAI => Languages.THAI,
                LanguageSettings.JAPANESE => Languages.JAPANESE,
                LanguageSettings.KOREAN => Languages.KOREAN,
                LanguageSettings.FRENCH => Languages.FRENCH,
                LanguageSettings.GERMAN => Languages.GERMAN,
                LanguageSettings.SPANISH => Languages.SPANISH,
                LanguageSettings.RUSSIAN => Languages.RUSSIAN,
                LanguageSettings.PORTUGUESE_BRAZIL => Languages.PORTUGUESE_BRAZIL,
                _ => throw new System.ArgumentException($"No language set up for settings language {_language}!")
            };

        /// <summary>
        /// The cast needs LanguageKey and Languages to share numeric values for the same language.
        /// </summary>
        public static LanguageSettings toSetting(this LanguageKey _key)
            => toSetting((Languages)_key);
        /// <summary>
        /// Never returns DEFAULT. A DEFAULT setting passed through toLanguage and back comes out as
        /// a concrete language.
        /// </summary>
        public static LanguageSettings toSetting(this Languages _language)
            => _language switch
            {
                Languages.ENGLISH => LanguageSettings.ENGLISH,
                Languages.CHINESE_SIMPLIFIED => LanguageSettings.CHINESE_SIMPLIFIED,
                Languages.CHINESE_TRADITIONAL => LanguageSettings.CHINESE_TRADITIONAL,
                Languages.THAI => LanguageSettings.THAI,
                Languages.JAPANESE => LanguageSettings.JAPANESE,
                Languages.KOREAN => LanguageSettings.KOREAN,
                Languages.FRENCH => LanguageSettings.FRENCH,
                Languages.GERMAN => LanguageSettings.GERMAN,
                Languages.SPANISH => LanguageSettings.SPANISH,
                Languages.RUSSIAN => LanguageSettings.RUSSIAN,
                Languages.PORTUGUESE_BRAZIL => LanguageSettings.PORTUGUESE_BRAZIL,
                _ => throw new System.ArgumentException($"No settings language set up for language {_language}!")
            };

        public static bool isSupported(this LanguageKey _key)
            => isSupported((Languages)_key);
        /// <summary>
        /// This list should match the cases in toSetting. getLanguageFromSteamIfSupported returns
        /// any language passing this check, and toSetting throws for one it lacks.
        /// </summary>
        public static bool isSupported(this Languages _language)
            => _language switch
               {
                   Languages.ENGLISH => true,
                   Languages.CHINESE_SIMPLIFIED => true,
                   Languages.CHINESE_TRADITIONAL => true,
                   Languages.JAPANESE => true,
                   Languages.KOREAN => true,
                   Languages.THAI => true,
                   Languages.FRENCH => true,
                   Languages.GERMAN => true,
                   Languages.SPANISH => true,
                   Languages.RUSSIAN => true,
                   Languages.PORTUGUESE_BRAZIL => true,
                   _ => false,
               };

        /// <summary>
        /// True only when the current language is Japanese.
        /// </summary>
        public static bool reverseInputActionWord()
            => BraleRoHandler.instance.current_language == (LanguageKey)Languages.JAPANESE;


        /// <summary>
        /// Reads the current language on each call, so inQuotes reads it twice. Unlisted languages
        /// log an error and use a straight double quote.
        /// </summary>
        public static char getQuotationMark(bool _start){
            Languages l = (Languages)BraleRoHandler.instance.current_language;
            switch(l){
                case Languages.ENGLISH:
                case Languages.KOREAN:
                case Languages.THAI:
                    return '"';
                case Languages.CHINESE_SIMPLIFIED:
                    return _start ? '“' : '”';
                case Languages.CHINESE_TRADITIONAL:
                case Languages.JAPANESE:
                    return _start ? '「' : '」';
                default:
                    Debug.LogError($"Could not find quotation marks for language {l}!");
                    return '"';
            }
        }

        /// <summary>
        /// The opening and closing marks can differ, for example 「 and 」 in Japanese and
        /// Traditional Chinese.
        /// </summary>
        public static string inQuotes(this string _string)
            => getQuotationMark(true).ToString() + _string + getQuotationMark(false).ToString();

        #region Assets 

        public static AssetKey ui_asset 
            => new AssetKey(0);
        public static AssetKey innocent_role_asset 
            => new AssetKey(0);
        public static AssetKey meddler_role_asset 
            => new AssetKey(0);
        public static AssetKey underling_role_asset 
            => new AssetKey(0);
        public static AssetKey traitor_role_asset 
            => new AssetKey(0);
        public static AssetKey quirk_asset 
            => new AssetKey(0);
        public static AssetKey general_case_asset 
            => new AssetKey(0);
        public static AssetKey misc_asset 
            => new AssetKey(0);
        public static AssetKey stories_asset 
            => new AssetKey(0);
        public static AssetKey lineup_asset 
            => new AssetKey(0);


        public static AssetKey defaultRoleAsset()
            => general_case_asset;

        /// <summary>
        /// Role type, then classification, then asset. Classifications other than the four listed
        /// throw.
        /// </summary>
        public static AssetKey getAssetForRole(this RoleData _data)
            => getAssetForRole(CaseHelper.getClassificationFromRoleType(_data.role));

        public static AssetKey getAssetForRole(this RoleClassifications _classification)
            => _classification switch{
                RoleClassifications.INNOCENT => innocent_role_asset,
                RoleClassifications.MEDDLER => meddler_role_asset,
                RoleClassifications.UNDERLING => underling_role_asset,
                RoleClassifications.TRAITOR => traitor_role_asset,
                _ => throw new System.ArgumentException($"No asset set up for classification {_classification}!")
            };


        #endregion

        #region LocalisationKeys

        public static string getLocNameKey(this RoleData _role)
            => $"{_role.role} [name]";
        public static string getLocDescriptionKey(this RoleData _role)
            => $"{_role.role} [desc]";
        public static string getLocExtraDescriptionKey(this RoleData _role)
            => $"{_role.role} [extra]";
        /// <summary>
        /// Id 0 adds no suffix, so the first entry of a type keeps the short key. For example, role
        /// X with MAIN and id 0 gives "X [edesc]", and with id 2 gives "X [edesc_2]". A type
        /// missing from toLocKeyPart falls back to "e" plus its enum name.
        /// </summary>
        public static string getLocExtraDescriptionKey(this RoleData _role, DescriptionType _type, int _id)
            => $"{_role.role} [" + toLocKeyPart(_type) + (_id > 0 ? $"_{_id}" : "") + "]";
        private static string toLocKeyPart(DescriptionType _type)
            => _type switch{
                DescriptionType.MAIN => "edesc",
                DescriptionType.LYING_OR_TAINTED => "elie",
                DescriptionType.SPECIAL => "espe",
                _ => $"e{_type}"
            };

        public static string getLocNameKey(this LocationData _location)
            => $"{_location.location_type} [name]";
        public static string getLocDescriptionKey(this LocationData _location)
            => $"{_location.location_type} [desc]";
        public static string getLocNameKey(this Keywords _keyword)
            => $"{_keyword} [name]";
        public static string getLocDescriptionKey(this Keywords _keyword)
            => $"{_keyword} [desc]";
        public static string getLocNameKey(this RoleClassifications _class)
            => $"{_class} [name]";
        public static string getLocDescriptionKey(this RoleClassifications _class)
            => $"{_class} [desc]";
        public static string getLocNameKey(this Alignments _alignment)
            => $"{_alignment} [name]";
        public static string getLocDescriptionKey(this Alignments _alignment)
            => $"{_alignment} [desc]";

        public static string getLocNameKey(this ReputationStatus _status)
            => $"{_status} [name]";


        public static string getLocNameKey(this BackAlleysItemColour _colour)
            => $"{_colour} [name]";
        #endregion

        #region CheckTranslations
            
        public static string options_marker = "{#";

        public static string text_marker_1
            => "{1}";
        public static string text_marker_2
            => "{2}";
        public static string text_marker_3
            => "{3}";
        public static string text_marker_4
            => "{4}";

        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with an extra param for the localisation asset being the RoleData's<br/>
        /// <see cref="BraleRo.BraleRoHandler.translate(AssetKey, string, out string, bool)"/>
        /// </summary>
        public static string checkRoleTranslation(this RoleData _role, string _key, System.Func<string> _english, bool _check_keywords = true)
            => _role.localisation_asset.checkTranslation(_key, _english, _check_keywords);
        /// <summary>
        /// If localisation handler is not on, returns result of english.<br/>
        /// Otherwise, returns translation from language of <paramref name="_localisation_asset"/> for <paramref name="_key"/>, which defaults to <paramref name="_english"/> if not found. 
        /// </summary>
        public static string checkTranslation(this AssetKey _localisation_asset, string _key, System.Func<string> _english, bool _check_keywords = true)
        {
            if (BraleRoHandler.needs_translation)
            {
                // When the translation fails the error is logged and English is used. When no
                // translation is needed nothing is logged. _english is called only in those two
                // cases, so the English string is never built when a translation is found.
                if (BraleRoHandler.instance.translate(_localisation_asset, _key, out string result, true))
                {
                    if(_check_keywords)
                        return result.checkKeywordLocMarkers();
                    return result;
                }

                Debug.LogError($"Something went wrong with the localisation of:  Key: {_key} || Asset: {_localisation_asset} ||| Setting english as backup.");
            }
            return _english();
        }


        /// <summary>
        /// Same as <see cref="checkRoleTranslationWithData(RoleData, string, System.Func{string, string}, string, bool)"/> but with a number to replace instead of a string marker
        /// </summary>
        public static string checkRoleTranslationWithData(this RoleData _role, string _key, System.Func<string, string> _english, int _replace, bool _check_keywords = true)
            => _role.localisation_asset.checkTranslationWithData(_key, _english, _replace, _check_keywords);
        /// <summary>
        /// Same as <see cref="checkTranslationWithData(AssetKey, string, System.Func{string, string}, string, bool)"/> but with a number to replace instead of a string marker
        /// </summary>
        public static string checkTranslationWithData(this AssetKey _localisation_asset, string _key, System.Func<string, string> _english, int _replace, bool _check_keywords = true)
            => _localisation_asset.checkTranslationWithData(_key, _english, _replace.ToString(), _check_keywords);
        
        /// <summary>
        /// Same as <see cref="checkRoleTranslation(RoleData, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes.<br/>
        /// Used for generic strings where the data is known only when the ui is used.<br/>
        /// Use with caution as not all replacement values maybe used!
        /// </summary>
        public static string checkRoleTranslationWithData(this RoleData _role, string _key, System.Func<string, string> _english, string _replace, bool _check_keywords = true)
            => _role.localisation_asset.checkTranslationWithData(_key, _english, _replace, _check_keywords);
        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes.<br/>
        /// Used for generic strings where the data is known only when the ui is used.<br/>
        /// Use with caution as not all replacement values maybe used!
        /// </summary>
        public static string checkTranslationWithData(this AssetKey _localisation_asset, string _key, System.Func<string, string> _english, string _replace, bool _check_keywords = true)
        {
            if (BraleRoHandler.needs_translation)
            {
                // The single replacement is wrapped in an array. The English fallback receives the
                // same _replace value.
                if (BraleRoHandler.instance.translateAndReplace(_localisation_asset, _key, out string result, new string[]{_replace}))
                {
                    if(_check_keywords)
                        return result.checkKeywordLocMarkers();
                    return result;
                }

                Debug.LogError($"Something went wrong with the localisation of:  Key: {_key} || Asset: {_localisation_asset} ||| Setting english as backup.");
            }
            return _english(_replace);
        }

        /// <summary>
        /// Same as <see cref="checkRoleTranslation(RoleData, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes.<br/>
        /// Used for generic strings where the data is known only when the ui is used.<br/>
        /// Use with caution as not all replacement values maybe used!
        /// </summary>
        public static string checkRoleTranslationWithReplace(this RoleData _role, string _key, System.Func<string> _english, bool _check_keywords, params int[] _replace)
            => _role.localisation_asset.checkTranslationWithReplace(_key, _english, _check_keywords, _replace.Select(_r => (System.Func<string>)(() => _r.ToString())).ToArray());
        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes.<br/>
        /// Use to translate generic strings with absolute data not known when the UI will appear.<br/>
        /// Note: Use CareFUlly. Not all replacement values will be used, so check the beforehand.
        /// </summary>
        public static string checkTranslationWithReplace(this AssetKey _localisation_asset, string _key, System.Func<string> _english, bool _check_keywords, params int[] _replace)
            => _localisation_asset.checkTranslationWithReplace(_key, _english, _check_keywords, _replace.Select(_r => (System.Func<string>)(() => _r.ToString())).ToArray());
        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes with the replacements being taken
        /// as functions. By this point, the functions are already invoked, but this is necessary.<br/>
        /// Use for when needing to use functions that also change data in pre-compiled scripts.
        /// </summary>
        public static string checkRoleTranslationWithReplace(this RoleData _role, string _key, System.Func<string> _english, bool _check_keywords, params System.Func<string>[] _replace)
            => _role.localisation_asset.checkTranslationWithReplace(_key, _english, _check_keywords, _replace);
        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes with the replacements being taken
        /// as functions. By this point, the functions are already invoked, but this is necessary.<br/>
        /// Use for when needing to use functions that also change data in pre-compiled scripts.
        /// </summary>
        public static string checkTranslationWithReplace(this AssetKey _localisation_asset, string _key, System.Func<string> _english, bool _check_keywords, params System.Func<string>[] _replace)
        {
            if (BraleRoHandler.needs_translation)
            {
                // Every replacement function is invoked before translateAndReplace, even if the
                // translated string has no marker for it. When needs_translation is false they are
                // never invoked, and _english builds the text instead.
                if (BraleRoHandler.instance.translateAndReplace(_localisation_asset, _key, out string result, _replace.Select(_r => _r.Invoke()).ToArray()))
                {
                    if(_check_keywords)
                        return result.checkKeywordLocMarkers();
                    return result;
                }

                Debug.LogError($"Something went wrong with the localisation of:  Key: {_key} || Asset: {_localisation_asset} ||| Setting english as backup.");
            }
            return _english();
        }

        /// <summary>
        /// Same as <see cref="checkTranslation(AssetKey, string, System.Func{string}, bool)"/> but with a way to replace parts of the string as it goes with the given strings.
        /// </summary>
        public static string checkTranslationWithReplace(this AssetKey _localisation_asset, string _key, System.Func<string> _english, bool _check_keywords, params string[] _replace)
        {
            if (BraleRoHandler.needs_translation)
            {
                if (BraleRoHandler.instance.translateAndReplace(_localisation_asset, _key, out string result, _replace))
                {
                    if(_check_keywords)
                        return result.checkKeywordLocMarkers();
                    return result;
                }

                Debug.LogError($"Something went wrong with the localisation of:  Key: {_key} || Asset: {_localisation_asset} ||| Setting english as backup.");
            }
            return _english();
        }


        /// <summary>
        /// Same as <see cref="checkTranslationWithData(AssetKey, string, System.Func{string, string}, string, bool)"/> but with 2 extra data for 2 string replacements<br/>
        /// </summary>
        public static string checkTranslationWithData(this AssetKey _localisation_asset, string _key, System.Func<string, string, string> _english, string _replace_1, string _replace_2, bool _check_keywords = true)
        {
            if (BraleRoHandler.needs_translation)
            {
                // Replacements are passed in order, so _replace_1 fills the first marker and
                // _replace_2 the second. The English fallback gets them in the same order.
                if (BraleRoHandler.instance.translateAndReplace(_localisation_asset, _key, out string result, new string[]{_replace_1, _replace_2}))
                {
                    if(_check_keywords)
                        return result.checkKeywordLocMarkers();
                    return result;
                }

                Debug.LogError($"Something went wrong with the localisation of:  Key: {_key} || Asset: {_localisation_asset} ||| Setting english as backup.");
            }
            return _english(_replace_1, _replace_2);
        }



        /// <summary>
        /// Gets the rich text tag for 1st kind of word {} format, using markers to mark different kinds.
        /// </summary>
        private static string giveRichText(this string _text, string _marker)
        {
            try{
                if(_marker.StartsWith("K")){
                    // Everything after the first character must parse as an int. For example, "K3"
                    // becomes Keywords value 3. A parse failure lands in the catch below.
                    Keywords k = (Keywords)int.Parse(_marker[1..]);
                    return GameHandler.Text.giveRichText(_text, k);
                }
                if(_marker.StartsWith("A")){
                    Alignments a = (Alignments)int.Parse(_marker[1..]);
                    return GameHandler.Text.giveRichText(_text, a);
                }
                if(_marker.StartsWith("C")){
                    RoleClassifications c = (RoleClassifications)int.Parse(_marker[1..]);
                    return GameHandler.Text.giveRichText(_text, c);
                }
                if(_marker.StartsWith("L")){
                    LocationTypes l = (LocationTypes)int.Parse(_marker[1..]);
                    return GameHandler.Text.giveRichText(_text, l);
                }
                if(_marker.StartsWith("R")){
                    Roles r = (Roles)int.Parse(_marker[1..]);
                    return GameHandler.Text.giveRichText(_text, r);
                }
                // An unknown prefix throws inside the try, so it is logged and the text is bolded
                // rather than thrown to the caller.
                throw new System.ArgumentException("No rich text giver function set up for marker: " + _marker + "!");
            }catch(System.Exception _e){
                Debug.LogError($"Could not give text rich text markers! {_marker}\nError: {_e}");
                // On any failure the caller still gets visible text, just bolded instead of
                // coloured.
                return _text.bold();
            }
        }
        /// <summary>
        /// Checks our own first kind of localisation tag used to put rich text keywords into 
        /// a string, using the correct rich text tags for the marker.<br/>
        /// Useful for language implementation, but can be used in any string in the game.<br/>
        /// Format: {&lt;marker&gt;&lt;id&gt; &lt;text&gt;} where &lt;marker&gt; is one of the preset values, &lt;id&gt;
        /// is a number and &lt;text&gt; is a string.<br/>
        /// The markers currently are: K = Keyword, A = Alignment, C = Role Classification, L = Location, R = Role
        /// </summary>
        public static string checkKeywordLocMarkers(this string _text)
            => StaticHelper.replaceTags(_text, "{", "}", giveRichText, ("K", "/K"), ("A", "/A"), ("C", "/C"), ("L", "/L"), ("R", "/R"));
        #endregion

        #region GetTranslations

        /// <summary>
        /// A failed lookup falls back to the English name silently, with no error logged. Names are
        /// not run through keyword markers, but descriptions are.
        /// </summary>
        public static string getRoleName(this RoleData _role){
            if(BraleRoHandler.needs_translation){
                if(BraleRoHandler.instance.translate(_role.getAssetForRole(), _role.getLocNameKey(), out string _result, true))
                    return _result;
            }
            return _role.english_name;
        }
        /// <summary>
        /// Uses the classification asset from getAssetForRole. Keyword markers are applied only to
        /// the translated text, not to english_description.
        /// </summary>
        public static string getRoleDescription(this RoleData _role){
            if(BraleRoHandler.needs_translation){
                if(BraleRoHandler.instance.translate(_role.getAssetForRole(), _role.getLocDescriptionKey(), out string _result, true))
                    return _result.checkKeywordLocMarkers();
            }
            return _role.english_description;
        }
        public static List<(DescriptionType type, string description)> getRoleExtraDescriptions(
            this RoleData _role, 
            System.Func<string, DescriptionType, string> _fill
        ){
            // An empty source returns a fresh empty list, so no dictionary is built.
            if(_role.english_extra_descriptions.Count == 0)
                return new List<(DescriptionType, string)>();

            if(!BraleRoHandler.needs_translation)
                return _role.english_extra_descriptions.Select(_d => (_d.type, _fill(_d.text, _d.type))).ToList();

            // Running count per description type. For the types MAIN, MAIN, SPECIAL the keys
            // become "[edesc]", "[edesc_1]" and "[espe]".
            Dictionary<DescriptionType, int> dcio = new();

            List<(DescriptionType, string)> output = new();
            for(int i = 0; i < _role.english_extra_descriptions.Count; i++){
                ( DescriptionType type, string description) = _role.english_extra_descriptions[i];
                // The indexer increment below throws if type has no entry in dcio, so the count
                // for this type has to be registered here first. The first description of a type
                // gets id 0, the next id 1, and so on, counted separately per type.
                int type_i = dcio.getOrCreate(type, 0);
                output.Add(new (
                    type, 
                    _fill(_role.checkRoleTranslation(
                        _role.getLocExtraDescriptionKey(type, type_i), 
                        () => description), 
                    type)));
                dcio[type]++;
            }

            return output;
        }


        #endregion

        #region CustomLanugageChecks
        /// <summary>
        /// Only exactly 1 counts as singular. For example, 1 picks the first option, while 0, 2 and
        /// negative numbers pick the second.
        /// </summary>
        public static string checkPlural(this string _text, int _nb)
            => checkPlural(_text, _nb == 1);
        public static string checkPlural(this string _text, bool _singular)
            => checkOption(_text, _singular);
        public static string checkOption(this string _text, bool _first_option)
            => BraleRoHelper.checkOption(_text, _first_option);


        /// <summary>
        /// For the listed languages the text is returned with its option markup untouched, not
        /// resolved.
        /// </summary>
        public static string checkOptionIfNotLanguage(string _text, bool _first_option, params Languages[] _languages){
            if(((Languages)BraleRoHandler.instance.current_language).equalToAny(_languages))
                return _text;
            return checkOption(_text, _first_option);
        }
        /// <summary>
        /// Thai is grouped with the CJK languages here.
        /// </summary>
        public static string checkOptionIfNotAsian(this string _text, bool _first_option)
            => checkOptionIfNotLanguage(_text, _first_option, Languages.CHINESE_SIMPLIFIED, Languages.CHINESE_TRADITIONAL, Languages.JAPANESE, Languages.KOREAN, Languages.THAI);
        #endregion

        #region Languages
        public static LanguageKey english_key
            => (LanguageKey)Languages.ENGLISH;
        /// <summary>
        /// Steam languages that fail isSupported fall back to English.
        /// </summary>
        public static Languages getLanguageFromSteamIfSupported(){
            Languages l = getLanguageFromSteam();
            if(l.isSupported())
                return l;
            return Languages.ENGLISH;
        }
        public static Languages getLanguageFromSteam()
            => BraleRoHelper.getLanguageFromSteam(SteamHandler.getSteamInterfaceLanguage());
        #endregion
    }
}
