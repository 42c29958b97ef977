/*
 * Builds rich text for TextMeshPro: link tags that mark spans for animation, sprite tags with
 * colours, hover links for keywords, and keyword-tagged phrases and localised sentences for role
 * and ability text. Animation works in two halves. animateLink writes a <link> whose id comes from
 * toTag, and bakeText later passes fetchAnimationFromLink to bake so each such id can be turned
 * into an animation manager. Keyword wording comes from GameHandler.Text, and the
 * language-dependent parts read BraleRoHandler.instance.current_language. Because of this, nearly
 * every member rebuilds its string on each access instead of caching it. Localised sentences pair
 * a table key with an English builder that shows the shape of the sentence.
 */
using System;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using GaldeRex.TextAnimation;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.String;
using GaldeRex.Extensions.Random;
using GaldeRex;
using BraleRo;
using GaldeRex.Maybe;
using static CaseHelper;
using static Localisation.LocalisationHelper;

public static class TextHelper
{
    
    #region Link Types

    #region Animated Text

    /// <summary>
    /// Wraps the content in a TextMeshPro link whose id is the animation's tag. For example, an
    /// enum value of 3 gives &lt;link="A_3#"&gt;content&lt;/link&gt;. fetchAnimationFromLink later
    /// reads that id back to choose the animation.
    /// </summary>
    public static string animateLink( this string _content, TextAnimationType _animation ) => 
        _content.sandwichString( $"<link=\"{_animation.toTag()}\">", $"</link>" );

    #endregion

    #region Text Colours

    /// <summary>
    /// Maps a TextColour to a Unity Color. Only WHITE, BLACK and RED have entries and any other
    /// value throws, so a new enum member needs a case here before it is used. The three-argument
    /// Color constructor used for RED leaves alpha at 1.
    /// </summary>
    public static Color get( this TextColour _colour ) {

        switch( _colour ) {
            case TextColour.WHITE: return Color.white;
            case TextColour.BLACK: return Color.black;
            case TextColour.RED: return new Color( 0.77f, 0.12f, 0.12f );
            default: throw new ArgumentException( $"No colour set up for setting {_colour}!" );
        }
    }

    #endregion

    #endregion

    #region Animation Setup

    /// <summary>
    /// Replaces the component's text and bakes it at once. Here force defaults to true, unlike the
    /// parameterless overload, so setting new content re-bakes unless the caller passes false.
    /// </summary>
    public static void bakeText( this TMP_Text _text, string _content, bool _force = true ) {

        _text.text = _content;
        _text.bakeText( _force );
    }

    /// <summary>
    /// Bakes whatever text the component already holds. It passes the same "A_" prefix that toTag
    /// puts at the start of every animation link id, and fetchAnimationFromLink as the callback
    /// that turns a link id into an animation manager.
    /// </summary>
    public static void bakeText( this TMP_Text _text, bool _force = false ) =>
        _text.bake( "A_", fetchAnimationFromLink, _force );

    /// <summary>
    /// Builds an animation link id from the enum's integer value, so 7 gives "A_7#". The trailing #
    /// ends the number, so the tag for 1 ("A_1#") is not a substring of the tag for 11 ("A_11#").
    /// This stops the Contains tests in fetchAnimationFromLink from matching a shorter number
    /// inside a longer one.
    /// </summary>
    public static string toTag( this TextAnimationType _anim ) => $"A_{(int)_anim}#";

    /// <summary>
    /// Calls sandwichWithColour only when the Maybe holds a colour; with an empty Maybe the string
    /// comes back unchanged.
    /// </summary>
    public static string sandwitchWithColourIfSome( this string _string, Maybe<Color> _colour ) => 
        _colour.is_some ? _string.sandwichWithColour( _colour.value ) : _string;

    /// <summary>
    /// Chooses an animation manager for a link id by testing, in order, whether it contains the tag
    /// of each known TextAnimationType; the first match wins and later tests are skipped. Wiggle
    /// cases differ only in their two curve arguments. The first rises as the named speed slows
    /// (FAST 0.15, NORMAL 0.3, SLOW 0.6, VERY_SLOW 1.2), and the second rises with strength (5
    /// plain, 15 strong, 25 very strong). Ids matching none of these go to
    /// TextAnimationHelper.tryGetPresetAnimationManagers.
    /// </summary>
    public static Maybe<TextAnimationManager> fetchAnimationFromLink( string _link, TMP_Text _text ) {        
        // Every branch in this method constructs a new manager bound to the given text component,
        // so no manager is shared between components or between calls.
        if( _link.Contains( TextAnimationType.VERY_SLOW_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 1.2f, 5f ).maybe();
        if( _link.Contains( TextAnimationType.SLOW_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.6f, 5f ).maybe();
        if( _link.Contains( TextAnimationType.NORMAL_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.3f, 5f ).maybe();
        if( _link.Contains( TextAnimationType.FAST_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.15f, 5f ).maybe();

        if( _link.Contains( TextAnimationType.VERY_SLOW_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 1.2f, 15f ).maybe();
        if( _link.Contains( TextAnimationType.SLOW_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.6f, 15f ).maybe();
        if( _link.Contains( TextAnimationType.NORMAL_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.3f, 15f ).maybe();
        if( _link.Contains( TextAnimationType.FAST_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.15f, 15f ).maybe();

        if( _link.Contains( TextAnimationType.SLOW_VERY_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.6f, 25f ).maybe();        
        if( _link.Contains( TextAnimationType.VERY_STRONG_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.3f, 25f ).maybe();


        // Shake managers take one strength value, 1, 3, 5 or 7 from mild to very strong. The cast
        // to the base type makes the wrapped value match the Maybe<TextAnimationManager> return
        // type, as createWiggleTextAnimation's declared return type already does for the wiggle
        // branches.
        if( _link.Contains( TextAnimationType.MILD_SHAKE.toTag() ) )
            return ( (TextAnimationManager)new ShakeTextAnimationManager( _text, 1f ) ).maybe();
        if( _link.Contains( TextAnimationType.NORMAL_SHAKE.toTag() ) )
            return ( (TextAnimationManager)new ShakeTextAnimationManager( _text, 3f ) ).maybe();
        if( _link.Contains( TextAnimationType.STRONG_SHAKE.toTag() ) )
            return ( (TextAnimationManager)new ShakeTextAnimationManager( _text, 5f ) ).maybe();
        if( _link.Contains( TextAnimationType.VERY_STRONG_SHAKE.toTag() ) )
            return ( (TextAnimationManager)new ShakeTextAnimationManager( _text, 7f ) ).maybe();

        // Shakey wiggles combine a wiggle curve with a shake of strength 3. Only the wiggle
        // arguments change across these six cases: the speed step is 0.6, 0.3 or 0.15, and the
        // height is 5 for the plain variants and 15 for the strong ones.
        if( _link.Contains( TextAnimationType.SLOW_SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.6f, 5f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe();
        if( _link.Contains( TextAnimationType.SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.3f, 5f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe();
        if( _link.Contains( TextAnimationType.FAST_SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.15f, 5f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe();

        if( _link.Contains( TextAnimationType.SLOW_STRONG_SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.6f, 15f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe();        
        if( _link.Contains( TextAnimationType.STRONG_SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.3f, 15f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe(); 
        if( _link.Contains( TextAnimationType.FAST_STRONG_SHAKEY_WIGGLE.toTag() ) )
            return createCombinedManager( _text, createWiggleTextAnimation( _text, 0.15f, 15f ), new ShakeTextAnimationManager( _text, 3f ) ).maybe();  
        
        
        // This type does not go through createCombinedManager. It builds a shake manager of
        // strength 3 and a raw looping curve with the NORMAL_WIGGLE values (0.3, 5), then hands
        // both to WiggleAndRandomShakes, leaving the mixing of the two to that class.
        if( _link.Contains( TextAnimationType.WIGGLE_RANDOM_SHAKES.toTag() ) ) {
            var _shake_man = new ShakeTextAnimationManager( _text, 3f );
            var _wiggle_curve = TextAnimationHelper.createLoopingAnimationCurve( 0.3f, 5f );

            return ( (TextAnimationManager)new WiggleAndRandomShakes( _text, _shake_man, _wiggle_curve ) ).maybe();
        }

        
        // Uses curve values 0.7 and 12, which no other case in this method shares.
        if( _link.Contains( TextAnimationType.LINEUP_TITLE_WIGGLE.toTag() ) )
            return createWiggleTextAnimation( _text, 0.7f, 12f ).maybe();

        // Whatever Maybe the preset lookup produces is returned unchanged, so an unrecognised id
        // yields that helper's answer rather than an error here.
        return TextAnimationHelper.tryGetPresetAnimationManagers( _link, _text );
    }

    /// <summary>
    /// Bundles any number of managers into one CombineAnimationsManager on the same text. The
    /// params array lets the shakey wiggle branches list their parts inline.
    /// </summary>
    private static TextAnimationManager createCombinedManager(TMP_Text _text, params TextAnimationManager[] _managers)
    {
        return new CombineAnimationsManager(_text, _managers);
    }

    /// <summary>
    /// Passes the x step and y maximum to createLoopingAnimationCurve, and the resulting curve
    /// drives a new CurveTextAnimationManager for this text.
    /// </summary>
    private static TextAnimationManager createWiggleTextAnimation( TMP_Text _text, float _x_step, float _y_max ) => 
        new CurveTextAnimationManager( _text, TextAnimationHelper.createLoopingAnimationCurve( _x_step, _y_max ) );

    #endregion

    #region Easing

    /// <summary>
    /// Maps a CoroutineEasing value to a float-to-float function. NONE returns the identity, so
    /// progress passes through unchanged (0.25 stays 0.25). The other cases return the shared
    /// functions on CoroutineExtensions. An unmapped value throws rather than falling back to
    /// linear easing.
    /// </summary>
    public static Func<float, float> getEaseFunc( this CoroutineEasing _easing ) {

        switch( _easing ) {
            case CoroutineEasing.NONE:
                return _f => _f;
            case CoroutineEasing.IN_OUT:
                return CoroutineExtensions.easeInOutFunc;
            case CoroutineEasing.IN:
                return CoroutineExtensions.easeInFunc;
            case CoroutineEasing.OUT:
                return CoroutineExtensions.easeOutFunc;
            case CoroutineEasing.IN_OUT_BACK:
                return CoroutineExtensions.easeInOutBackFunc;
            case CoroutineEasing.IN_BACK:
                return CoroutineExtensions.easeInBackFunc;
            case CoroutineEasing.OUT_BACK:
                return CoroutineExtensions.easeOutBackFunc;
            default:
                throw new ArgumentException( $"No easing function set for easing method {_easing}" );
        }
    }

    #endregion

    #region Keywords

    /// <summary>
    /// Wraps a word in keyword markup through GameHandler.Text. The Roles overload passes the word
    /// first and the enum second, the reverse of the other two overloads.
    /// </summary>
    public static string asKeyword( this string _word, Keywords _keyword ) => GameHandler.Text.asKeyword( _keyword, _word );
    public static string asKeyword( this string _word, RoleClassifications _keyword ) => GameHandler.Text.asKeyword( _keyword, _word );
    public static string asKeyword( this string _word, Roles _keyword ) => GameHandler.Text.asKeyword( _word, _keyword );
    
    /// <summary>
    /// These toString, toStringCap and toStringPlain extensions fetch text from GameHandler.Text on
    /// every call, so they follow whatever that object currently returns. The lowercase names do
    /// not clash with object.ToString, which stays available on the same values.
    /// </summary>
    public static string toString( this Keywords _keyword ) => GameHandler.Text.getKeyword( _keyword );
    public static string toStringCap( this Keywords _keyword ) => GameHandler.Text.getKeywordCap( _keyword );

    public static string toString( this Alignments _alignment ) => GameHandler.Text.getKeyword( _alignment );
    public static string toStringCap( this Alignments _alignment ) => GameHandler.Text.getKeywordCap( _alignment );
    public static string toStringPlainCap( this Alignments _alignment ) => GameHandler.Text.getKeywordAloneCap( _alignment );

    public static string toString( this RoleClassifications _class ) => GameHandler.Text.getKeyword( _class );
    public static string toStringPlain( this RoleClassifications _class ) => GameHandler.Text.getKeywordAlone( _class );

    public static string toString( this LocationTypes _loc ) => GameHandler.Text.getLocationNameTagged( _loc );

    /// <summary>
    /// Neither Roles overload has a direct lookup. Each builds a throwaway role through
    /// CaseHelper.createRole with index -1, position (-1, -1), a fresh random source and an empty
    /// RoleData, then reads its coloured or plain name. Every call creates a new role object, which
    /// makes these costlier than the keyword lookups above.
    /// </summary>
    public static string toString( this Roles _role ) => GameHandler.Text.getRoleNameColoured( CaseHelper.createRole( _role, -1, new Vector2Int( -1, -1 ), RandomExtensions.freshRandom(), new Maybe<RoleData>() ) );
    public static string toStringPlain( this Roles _role ) => CaseHelper.createRole( _role, -1, new Vector2Int( -1, -1 ), RandomExtensions.freshRandom(), new Maybe<RoleData>() ).name;

    public static string toString( this ReputationStatus _rep ) => GameHandler.Text.getKeyword( _rep );
    public static string toStringCap( this ReputationStatus _rep ) => GameHandler.Text.getKeywordCap( _rep );

    public static string toString( this CaseQuirks _quirk ) => GameHandler.Text.getQuirkNameColoured( _quirk );

    public static string toString( this BackAlleysItemColour _colour ) => GameHandler.Text.getKeyword( _colour );

    #endregion


    #region Sprite Links

    /// <summary>
    /// Colours every sprite tag with the given sprite name. From each &lt;sprite name="id" it finds
    /// the next &gt; and replaces everything in between with a color attribute, so other attributes
    /// in that tag are dropped. With red, &lt;sprite name="chip" x=1&gt; becomes &lt;sprite
    /// name="chip" color=#FF0000FF&gt;, since ToHtmlStringRGBA writes eight hex digits.
    /// </summary>
    public static string colourSpriteLink( this string _string, string _sprite_id, Color _colour ) {

        var _front = $"<sprite name=\"{_sprite_id}\"";
        var _front_length = _front.Length;
        var _colour_string = "#" + ColorUtility.ToHtmlStringRGBA( _colour );
        var _start = _string.IndexOf( _front );

        while( _start > -1 ) {
            var _end = _string.IndexOf( ">", _start + _front_length );

            // The text before _start is left untouched, so _start still points at the rewritten
            // tag. The next search begins just past that tag's name, inside the rewritten tag, so
            // the same tag is not matched again.
            _string = _string.Substring( 0, _start ) + _front + " color=" + _colour_string + ">" + _string.Substring( _end + 1 );
            _start = _string.IndexOf( _front, _start + _front_length );
        }

        return _string;
    }

    /// <summary>
    /// Adds a colour to every sprite tag, whatever its name, by inserting a color attribute just
    /// before the tag's closing &gt; and keeping all existing attributes. With black, &lt;sprite
    /// name="chip"&gt; becomes &lt;sprite name="chip" color=#000000FF&gt;.
    /// </summary>
    public static string addColourToSpriteLinks( this string _string, Color _colour ) {

        var _front = $"<sprite";
        var _front_length = _front.Length;
        var _colour_string = "#" + ColorUtility.ToHtmlStringRGBA( _colour );
        var _start = _string.IndexOf( _front );

        while( _start > -1 ) {
            var _end = _string.IndexOf( ">", _start + _front_length );

            _string = _string.Substring( 0, _end ) + " color=" + _colour_string + ">" + _string.Substring( _end + 1 );
            // Searching again from _start plus the length of "<sprite" skips the tag just edited.
            // The inserted attribute lies beyond that point but contains no "<sprite", so it is
            // never taken for a new tag.
            _start = _string.IndexOf( _front, _start  + _front_length );
        }

        return _string;
    }

    #endregion

    #region Options

    /// <summary>
    /// Gives the flag that ab_selectSuspectOfClassLocalised passes to checkOption for a class name,
    /// chosen by the current language. In English it is true only for MEDDLER and TRAITOR. In the
    /// five listed Spanish, German, Dutch and Catalan variants it is true for every class.
    /// </summary>
    public static bool getPrefixOption( this RoleClassifications _class ) {

        switch( (BraleRo.Languages)BraleRoHandler.instance.current_language ) {
            case BraleRo.Languages.ENGLISH:
                return _class == RoleClassifications.MEDDLER || _class == RoleClassifications.TRAITOR;

            case BraleRo.Languages.SPANISH_LATIN_AMERICA:
            case BraleRo.Languages.SPANISH:
            case BraleRo.Languages.GERMAN:
            case BraleRo.Languages.DUTCH:
            case BraleRo.Languages.CATALAN:
                return true;

            // Any other language logs an error but still returns true, so unlisted languages get
            // the same answer as the listed non-English ones instead of failing.
            default:
                Debug.LogError( $"No prefix option set up for class {_class} for language {BraleRoHandler.instance.current_language}!" );
                return true;
        }
    }

    /// <summary>
    /// Follows the same scheme for reputation statuses. In English the flag is false only for
    /// EXCEPTIONAL, and in the listed other languages it is true for every status.
    /// </summary>
    public static bool getPrefixOption( this ReputationStatus _status ) {


        switch( (BraleRo.Languages)BraleRoHandler.instance.current_language ) {
            case BraleRo.Languages.ENGLISH:
                return _status != ReputationStatus.EXCEPTIONAL;

            case BraleRo.Languages.SPANISH_LATIN_AMERICA:
            case BraleRo.Languages.SPANISH:
            case BraleRo.Languages.GERMAN:
            case BraleRo.Languages.DUTCH:
            case BraleRo.Languages.CATALAN:                
                return true;

            // Unlisted languages log an error and return true, matching the listed non-English
            // languages.
            default:
                Debug.LogError( $"No prefix option set up for rep status {_status} for current language {BraleRoHandler.instance.current_language}!" );
                return true;
        }
    }

    #endregion

    #region Hoverable Links

    /// <summary>
    /// A hoverable link id is "HL_" followed by a two-letter type code and the enum's integer
    /// value, so Roles value 12 gives "HL_RL12". isLinkHoverable and getKeywordFromLink both rely
    /// on this layout.
    /// </summary>
    public static string hover_link_start => "HL_";

    public static bool isLinkHoverable( this string _link_id ) => _link_id.StartsWith( hover_link_start );

    public static string getHoverLink( this Keywords _keyword ) => $"{hover_link_start}KW{(int)_keyword}";
    public static string getHoverLink( this Alignments _align ) => $"{hover_link_start}AL{(int)_align}";
    public static string getHoverLink( this RoleClassifications _class ) => $"{hover_link_start}RC{(int)_class}";
    public static string getHoverLink( this LocationTypes _location ) => $"{hover_link_start}LC{(int)_location}";
    public static string getHoverLink( this Roles _roles ) => $"{hover_link_start}RL{(int)_roles}";

    /// <summary>
    /// Reverses getHoverLink. The value is parsed from index 5, the length of "HL_" plus the
    /// two-letter code, so "HL_AL2" gives value 2 with ALIGNMENT. Parsing runs before the prefix
    /// checks, so an id with a non-numeric or empty tail throws FormatException first. An id
    /// shorter than five characters throws from Substring before the ArgumentException below is
    /// reached.
    /// </summary>
    public static KeywordInfo getKeywordFromLink( this string _link ) {

        var _int = int.Parse( _link.Substring( 5 ) );

        if( _link.StartsWith( hover_link_start + "KW" ) ) return new KeywordInfo( _int, KeywordType.KEYWORD );
        if( _link.StartsWith( hover_link_start + "AL" ) ) return new KeywordInfo( _int, KeywordType.ALIGNMENT );
        if( _link.StartsWith( hover_link_start + "RC" ) ) return new KeywordInfo( _int, KeywordType.ROLE_CLASSIFICATION );
        if( _link.StartsWith( hover_link_start + "LC" ) ) return new KeywordInfo( _int, KeywordType.LOCATION );
        if( _link.StartsWith( hover_link_start + "RL" ) ) return new KeywordInfo( _int, KeywordType.ROLE );

        throw new ArgumentException( $"Could not find keyword from hover link! {_link}" );
    }

    #endregion

    #region Keyword Links

    /// <summary>
    /// Ready-made sprite tags for ability markers, written without a colour attribute.
    /// </summary>
    public static string ability_off_sprite_link => "<sprite name=\"Ability_Off\">";
    public static string ability_on_sprite_link => "<sprite name=\"Ability_On\">";
    public static string key_point_sprite_link => "<sprite name=\"Keypoint\">";

    public static string adjacent_sprite_link => "<sprite name=\"adjacent\" color=#000000>";
    public static string surrounding_sprite_link => "<sprite name=\"surrounding\" color=#000000>";

    /// <summary>
    /// The chip tags differ in two ways. The black ones set the sprite colour inside the tag. All
    /// of them except chips_sprite_link_white are wrapped as a CHIPS keyword, so the bare white
    /// sprite carries no keyword markup.
    /// </summary>
    public static string chips_sprite_link => "<sprite name=\"chip\" color=#000000>".asKeyword( Keywords.CHIPS );
    public static string chips_sprite_link_white => "<sprite name=\"chip\">";
    public static string chips_with_link => "<sprite name=\"chip\" color=#000000> chips".asKeyword( Keywords.CHIPS );
    public static string chips_with_link_white => "<sprite name=\"chip\"> chips".asKeyword( Keywords.CHIPS );

    /// <summary>
    /// Card face labels take their sprite names from CasinoCardInfo, so the tag follows those
    /// names. Each is set to black and followed by a plain English word.
    /// </summary>
    public static string jack_with_link => $"<sprite name=\"{CasinoCardInfo.jack_sprite_link_name}\" color=#000000> Jack";
    public static string queen_with_link => $"<sprite name=\"{CasinoCardInfo.queen_sprite_link_name}\" color=#000000> Queen";
    public static string king_with_link => $"<sprite name=\"{CasinoCardInfo.king_sprite_link_name}\" color=#000000> King";

    public static string affected_by_multi_sprite_link => "";

    public static string credits_sprite_link => "$$$";
    /// <summary>
    /// Keywords.CREDITS.toString() is the extension defined above, so this text follows
    /// GameHandler.Text rather than the enum's name.
    /// </summary>
    public static string credits_with_link => $"{credits_sprite_link}{Keywords.CREDITS.toString()}";

    /// <summary>
    /// Combines the capitalised ABILITY keyword with a cost bracket holding text_marker_1, which
    /// comes in through the static usings, followed by the black chip keyword sprite.
    /// </summary>
    public static string ability_with_cost_marker => $"{Keywords.ABILITY.toStringCap()} [Cost: {text_marker_1}{chips_sprite_link}]";

    /// <summary>
    /// These plural words are fixed English strings; only the keyword markup around them comes from
    /// GameHandler.Text.
    /// </summary>
    public static string locations => "locations".asKeyword( Keywords.LOCATION );
    public static string cases => "cases".asKeyword( Keywords.CASE );
    public static string quirks => "quirks".asKeyword( Keywords.QUIRK );
    public static string events => "events".asKeyword( Keywords.EVENT );
    public static string stamps => "stamps".asKeyword( Keywords.STAMP );
    /// <summary>
    /// The same marker appears in the English templates below as {{#/s}}, since doubled braces in
    /// an interpolated string produce single ones. checkPlural is run on the results that contain
    /// it.
    /// </summary>
    public static string pluralReplace => "{#/s}";

    #endregion

    #region Sentence Parts

    /// <summary>
    /// Sentence fragments are expression-bodied properties, so each read rebuilds the string from
    /// the current keyword text. Nesting goes several levels deep: iLieAndPretendSuspected uses
    /// iLieAndPretend and suspectedRole. A single read can therefore make many GameHandler.Text
    /// calls.
    /// </summary>
    public static string iLieAndPretend => $"I {Keywords.LIE.toString()} and {Keywords.PRETEND.toString()}";
    public static string iLieAndPretendSuspected => $"{iLieAndPretend} to be a {suspectedRole}";
    public static string iLieAndPretendSuspectedInnocent => $"{iLieAndPretend} to be a {suspectedInnocentRole}";
    public static string iLieAndPretendInPlay => $"{iLieAndPretend} to be an {inPlayRole}";
    public static string iLieAndPretendInPlayInnocent => $"{iLieAndPretend} to be an {inPlayInnocentRole}";
    public static string iLieAndPretendNotInPlay => $"{iLieAndPretend} to be a {Keywords.SUSPECTED.toString()} {notInPlayRole}";

    public static string ipretendSuspected => $"I {Keywords.PRETEND.toString()} to be a {suspectedRole}";
    public static string ipretendSuspectedInnocent => $"I {Keywords.PRETEND.toString()} to be a {suspectedInnocentRole}";
    public static string ipretendInPlay => $"I {Keywords.PRETEND.toString()} to be an {inPlayRole}";
    public static string ipretendInPlayInnocent => $"I {Keywords.PRETEND.toString()} to be an {inPlayInnocentRole}";
    public static string ipretendNotInPlay => $"I {Keywords.PRETEND.toString()} to be a {Keywords.SUSPECTED.toString()} {notInPlayRole}";
    public static string ipretendNotInPlayInnocent => $"I {Keywords.PRETEND.toString()} to be a {Keywords.SUSPECTED.toString()} {notInPlayInnocentRole}";

    /// <summary>
    /// Singular forms end with the ROLE keyword text. Plural forms end with the roles property,
    /// which wraps the fixed word "roles".
    /// </summary>
    public static string evilRole => $"{Alignments.EVIL.toString()} {Keywords.ROLE.toString()}";
    public static string evilRoles => $"{Alignments.EVIL.toString()} {roles}";

    public static string goodRole => $"{Alignments.GOOD.toString()} {Keywords.ROLE.toString()}";
    public static string goodRoles => $"{Alignments.GOOD.toString()} {roles}";

    public static string innocentRole => $"{RoleClassifications.INNOCENT.toString()} {Keywords.ROLE.toString()}";
    public static string innocentRoles => $"{RoleClassifications.INNOCENT.toString()} {roles}";
    public static string meddlerRole => $"{RoleClassifications.MEDDLER.toString()} {Keywords.ROLE.toString()}";
    public static string meddlerRoles => $"{RoleClassifications.MEDDLER.toString()} {roles}";
    public static string underlingRole => $"{RoleClassifications.UNDERLING.toString()} {Keywords.ROLE.toString()}";
    public static string underlingRoles => $"{RoleClassifications.UNDERLING.toString()} {roles}";
    public static string traitorRole => $"{RoleClassifications.TRAITOR.toString()} {Keywords.ROLE.toString()}";
    public static string traitorRoles => $"{RoleClassifications.TRAITOR.toString()} {roles}";

    /// <summary>
    /// Only the second class is followed by a role noun; the first is the bare class keyword. The
    /// result reads as one class or another followed by a single role word.
    /// </summary>
    public static string innocentOrMeddlerRole => $"{RoleClassifications.INNOCENT.toString()} or {meddlerRole}";
    public static string innocentOrMeddlerRoles => $"{RoleClassifications.INNOCENT.toString()} or {meddlerRoles}";
    public static string underlingOrTraitorRole => $"{RoleClassifications.UNDERLING.toString()} or {traitorRole}";
    public static string underlingOrTraitorRoles => $"{RoleClassifications.UNDERLING.toString()} or {traitorRoles}";

    public static string inPlayRole => $"{Keywords.IN_PLAY.toString()} {Keywords.ROLE.toString()}";
    public static string inPlayInnocentRole => $"{Keywords.IN_PLAY.toString()} {RoleClassifications.INNOCENT.toString()} {Keywords.ROLE.toString()}";

    public static string notInPlayRole => $"{Keywords.NOT_IN_PLAY.toString()} {Keywords.ROLE.toString()}";
    public static string notInPlayInnocentRole => $"{Keywords.NOT_IN_PLAY.toString()} {RoleClassifications.INNOCENT.toString()} {Keywords.ROLE.toString()}";
    public static string notInPlayMeddlerRole => $"{Keywords.NOT_IN_PLAY.toString()} {RoleClassifications.MEDDLER.toString()} {Keywords.ROLE.toString()}";

    public static string suspectedRole => $"{Keywords.SUSPECTED.toString()} {Keywords.ROLE.toString()}";
    public static string suspectedInnocentRole => $"{Keywords.SUSPECTED.toString()} {RoleClassifications.INNOCENT.toString()} {Keywords.ROLE.toString()}";
    public static string suspectedMeddlerRole => $"{Keywords.SUSPECTED.toString()} {RoleClassifications.MEDDLER.toString()} {Keywords.ROLE.toString()}";
    public static string suspectedUnderlingRole => $"{Keywords.SUSPECTED.toString()} {RoleClassifications.UNDERLING.toString()} {Keywords.ROLE.toString()}";
    public static string suspectedRoles => $"{Keywords.SUSPECTED.toString()} {roles}";

    public static string truthfulRole => $"{Keywords.TRUTHFUL.toString()} {Keywords.ROLE.toString()}";
    public static string truthfulRoles => $"{Keywords.TRUTHFUL.toString()} {roles}";

    public static string uninvestigatedRole => $"{Keywords.UNINVESTIGATED.toString()} {Keywords.ROLE.toString()}";
    public static string uninvestigatedRoles => $"{Keywords.UNINVESTIGATED.toString()} {roles}";
    public static string uninvestigatedGoodRole => $"{Keywords.UNINVESTIGATED.toString()} {Alignments.GOOD.toString()} {Keywords.ROLE.toString()}";
    public static string uninvestigatedEvilRole => $"{Keywords.UNINVESTIGATED.toString()} {Alignments.EVIL.toString()} {Keywords.ROLE.toString()}";

    /// <summary>
    /// Joins the CARDINALLY_ADJACENT and BOAT keyword texts with fixed English words.
    /// </summary>
    public static string adjacentToTheBoat => $"{Keywords.CARDINALLY_ADJACENT.toString()} to the {Keywords.BOAT.toString()}";
    public static string adjacentOrOnTheBoat => $"{Keywords.CARDINALLY_ADJACENT.toString()} or on the {Keywords.BOAT.toString()}";

    public static string addresses => "addresses".asKeyword( Keywords.ADDRESS );
    public static string abilities => "abilities".asKeyword( Keywords.ABILITY );
    public static string announcement => "announcement".asKeyword( Keywords.ANNOUNCE );
    public static string roles => "roles".asKeyword( Keywords.ROLE );
    public static string c_roles => "Roles".asKeyword( Keywords.ROLE );

    public static string innocents => "Innocents".asKeyword( RoleClassifications.INNOCENT );
    public static string innocent => "Innocent".asKeyword( RoleClassifications.INNOCENT );
    public static string meddlers => "Meddlers".asKeyword( RoleClassifications.MEDDLER );
    public static string underlings => "Underlings".asKeyword( RoleClassifications.UNDERLING );
    public static string traitors => "Traitors".asKeyword( RoleClassifications.TRAITOR );

    public static string investigated => "investigated".asKeyword( Keywords.INVESTIGATE );
    public static string investigating => "investigating".asKeyword( Keywords.INVESTIGATE );
    public static string whenInvestigated => $"When {investigated}";
    public static string whenInvestigatedIAnnounce => $"{whenInvestigated}, I {Keywords.ANNOUNCE.toString()}";
        
    public static string whileIAmAliveAndNotArrested => $"While I am {Keywords.ALIVE.toString()} and not {arrested}";

    /// <summary>
    /// Verb forms of one action share a keyword, so tainted, taints and tainting all map to TAINT
    /// and gain the same markup.
    /// </summary>
    public static string tainted => "tainted".asKeyword( Keywords.TAINT );
    public static string taints => "taints".asKeyword( Keywords.TAINT );
    public static string tainting => "tainting".asKeyword( Keywords.TAINT );
    public static string taintedRole => $"{tainted} {Keywords.ROLE.toString()}";

    public static string lying => "lying".asKeyword( Keywords.LIE );
    public static string lyingOrTainted => $"{lying} or {tainted}";
    public static string whenIAmLyingOrTainted => $"When I am {lyingOrTainted}";
    public static string whenIAmLyingOrTaintIAnnounce => $"{whenIAmLyingOrTainted} I {Keywords.ANNOUNCE.toString()}";
    public static string whenIAmTainted => $"When I am {tainted}";
    public static string whenIAmArrestedOrKilled => $"When I am {arrested} or {killed}";

    public static string pretending => "pretending".asKeyword( Keywords.PRETEND );
    public static string pretendingRole => $"{pretending} {Keywords.ROLE.toString()}";
    public static string pretendingRoles => $"{pretending} {roles}";

    public static string reveals => "reveals".asKeyword( Keywords.REVEAL );
    public static string revealed => "revealed".asKeyword( Keywords.REVEAL );
    public static string revealing => "revealing".asKeyword( Keywords.REVEAL );

    public static string arrests => "arrests".asKeyword( Keywords.ARREST );
    public static string arrested => "arrested".asKeyword( Keywords.ARREST );
    public static string arresting => "arresting".asKeyword( Keywords.ARREST );

    public static string obscured => "obscured".asKeyword( Keywords.OBSCURE );
    public static string unobscure => "unobscure".asKeyword( Keywords.OBSCURE );
    public static string unobscured => "unobscured".asKeyword( Keywords.OBSCURE );

    /// <summary>
    /// die and dies map to DEAD, while killing and killed map to KILL.
    /// </summary>
    public static string die => "die".asKeyword( Keywords.DEAD );
    public static string dies => "dies".asKeyword( Keywords.DEAD );
    public static string killing => "killing".asKeyword( Keywords.KILL );
    public static string killed => "killed".asKeyword( Keywords.KILL );

    public static string transformed => "transformed".asKeyword( Keywords.TRANSFORM );

    public static string deadOrArrested => $"{Keywords.DEAD.toString()} or {arrested}";

    public static string step => "step".asKeyword( Keywords.STEPS );

    public static string aliveAndNotArrested => $"{Keywords.ALIVE.toString()} and not {arrested}";

    public static string adjacentNeighbour => "adjacent neighbour".asKeyword( Keywords.CA_NEIGHBOURS );
    public static string adjacentNeighbourNoSymbol => "adjacent neighbour".asKeyword( Keywords.CA_NEIGHBOURS );
    public static string adjacentNeighbours => "adjacent neighbours".asKeyword( Keywords.CA_NEIGHBOURS );
    public static string surroundingNeighbour => "surrounding neighbour".asKeyword( Keywords.S_NEIGHBOURS );
    public static string surroundingNeighbourNoSymbol => "surrounding neighbour".asKeyword( Keywords.S_NEIGHBOURS );
    public static string surroundingNeighbours => "surrounding neighbours".asKeyword( Keywords.S_NEIGHBOURS );

    public static string reputationAsStatus => "reputation".asKeyword( Keywords.REPUTATION_STATUS );

    public static string poorReputation => $"{ReputationStatus.POOR.toString()} {reputationAsStatus}";
    public static string goodReputation => $"{ReputationStatus.NEUTRAL.toString()} {reputationAsStatus}";
    public static string excellentReputation => $"{ReputationStatus.EXCEPTIONAL.toString()} {reputationAsStatus}";

    /// <summary>
    /// Card terms spread over several keywords: cards to CARD, value phrases to CARD_VALUE, suit
    /// phrases to CARD_SUIT and association phrases to SUIT_ASSOCIATION.
    /// </summary>
    public static string cards => "cards".asKeyword( Keywords.CARD );
    public static string cardsValue => "card's value".asKeyword( Keywords.CARD_VALUE );
    public static string cardsValues => $"cards' values".asKeyword( Keywords.CARD_VALUE );
    public static string faceCards => "face cards".asKeyword( Keywords.FACE_CARD );
    public static string faceCards_cap => "Face cards".asKeyword( Keywords.FACE_CARD );
    public static string value => "value".asKeyword( Keywords.CARD_VALUE );
    public static string cardsSuit => $"card's suit".asKeyword( Keywords.CARD_SUIT );
    public static string suit => "suit".asKeyword( Keywords.CARD_SUIT );
    public static string suitAssociated => "suit associated".asKeyword( Keywords.SUIT_ASSOCIATION );
    public static string associated => "associated".asKeyword( Keywords.SUIT_ASSOCIATION );

    public static string whenIAmOnTheBoat => $"When I am on the {Keywords.BOAT.toString()}";

    public static string hid => "hid".asKeyword( Keywords.HIDE );
    public static string hidden => "hidden".asKeyword( Keywords.HIDE );
    public static string unhidden => "unhidden".asKeyword( Keywords.HIDE );
    public static string hiddenRole => $"{hidden} {Keywords.ROLE.toString()}";
    public static string hiddenRoles => $"{hidden} {roles}";

    public static string dredged => "dredged".asKeyword( Keywords.DREDGE );
    public static string dredging => "dredging".asKeyword( Keywords.DREDGE );

    public static string items => "items".asKeyword( Keywords.ITEM );

    public static string pockets => "pockets".asKeyword( Keywords.POCKET );

    public static string held => "held".asKeyword( Keywords.HOLD );
    public static string heldItem => $"{held} {Keywords.ITEM.toString()}";
    public static string heldItems => $"{held} {items}";

    public static string stolen => "stolen".asKeyword( Keywords.STEAL );
    public static string stole => "stole".asKeyword( Keywords.STEAL );

    /// <summary>
    /// Each item phrase pairs a BackAlleysItemColour keyword with the ITEM keyword text.
    /// </summary>
    public static string lawfulItem => $"{BackAlleysItemColour.LAWFUL.toString()} {Keywords.ITEM.toString()}";
    public static string mischeviousItem => $"{BackAlleysItemColour.MISCHEVIOUS.toString()} {Keywords.ITEM.toString()}";
    public static string illegalItem => $"{BackAlleysItemColour.ILLEGAL.toString()} {Keywords.ITEM.toString()}";
    public static string blackmarketItem => $"{BackAlleysItemColour.BLACKMARKET.toString()} {Keywords.ITEM.toString()}";

    /// <summary>
    /// Unlike the fragments above, these are complete sentences ending in a full stop, so callers
    /// can append them as they are.
    /// </summary>
    public static string iAmSelfConfirm => $"I am considered a {Keywords.SELF_CONFIRM.toString()} {Keywords.ROLE.toString()}.";
    public static string iAnnounceOppositeOfTrue => $"I {Keywords.ANNOUNCE.toString()} the opposite of the true statement.";

    public static string whenIAmLyingOrTaintIAnnounceOppositeOfTrue => $"{whenIAmLyingOrTainted}, {iAnnounceOppositeOfTrue}";

    public static string otherRolesCannotPretendToBeMe => $"Other {roles} cannot {Keywords.PRETEND.toString()} to be me.";
    public static string iCannotNaturallyBeInPlay => $"I cannot natually be {Keywords.IN_PLAY.toString()}.";
    public static string whenIAmTaintedMyBehaviourRemains => $"When I am {tainted} I do not change my behaviour.";
    public static string iUpdateWhenBoatMoves => $"I update my {announcement} whenever the {Keywords.BOAT.toString()} moves.";
    public static string iUpdateOnInvestigation => $"I update my {announcement} whenever any {Keywords.ROLE.toString()} is {investigated}.";
    public static string iUpdateOnArrest => $"I update my {announcement} whenever any {Keywords.ROLE.toString()} is {arrested}.";

    private static string englishTaintedMany( string _data ) => $"I tainted {_data}.";
    public static string taintedManyLocalised( List<int> _tainted ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_tainted_many_key, englishTaintedMany, getSimpleMultiAddress(_tainted), true );
    public static string taintedOneLocalised( int _tainted ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_tainted_many_key, englishTaintedMany, $"{address_prefix}{_tainted}", true );


    private static string englishKilledMany( string _data ) => $"I killed {_data}.";
    public static string killedManyLocalised( List<int> _killed ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_killed_many_key, englishKilledMany, getSimpleMultiAddress(_killed), true );
    public static string killedOneLocalised( int _killed ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_killed_many_key, englishKilledMany, $"{address_prefix}{_killed}", true );

    private static string englishObscuredMany( string _data ) => $"I obscured {_data}.";
    public static string obscuredManyLocalised( List<int> _obs ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_obscured_many_key, englishObscuredMany, getSimpleMultiAddress(_obs), true );
    public static string obscuredOneLocalised( int _obs ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_obscured_many_key, englishObscuredMany, $"{address_prefix}{_obs}", true );

    private static string englishHidMany( string _data ) => $"I hid {_data}.";
    public static string hidManyLocalised( List<int> _hid ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_hid_many_key, englishHidMany, getSimpleMultiAddress(_hid), true );
    public static string hidOneLocalised( int _hid ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_hid_many_key, englishHidMany, $"{address_prefix}{_hid}", true );


    private static string englishBlockedMany( string _data ) => $"I stopped you from investigating {_data}.";
    public static string blockedManyLocalised( List<int> _blocked ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_blocked_many_key, englishBlockedMany, getSimpleMultiAddress(_blocked), true );
    public static string blockedOneLocalised( int _blocked ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_blocked_many_key, englishBlockedMany, $"{address_prefix}{_blocked}", true );



    private static string englishMadeEvilMany( string _data ) => $"I made {_data} evil.";
    public static string madeEvilManyLocalised( List<int> _evil ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_made_evil_many_key, englishMadeEvilMany, getSimpleMultiAddress(_evil), true );
    public static string madeEvilOneLocalised( int _evil ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_made_evil_many_key, englishMadeEvilMany, $"{address_prefix}{_evil}", true );

    private static string englishMadeGoodMany( string _data ) => $"I made {_data} good.";
    public static string madeGoodManyLocalised( List<int> _good ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_made_good_many_key, englishMadeGoodMany, getSimpleMultiAddress(_good), true );
    public static string madeGoodOneLocalised( int _good ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_made_good_many_key, englishMadeGoodMany, $"{address_prefix}{_good}", true );


    /// <summary>
    /// Takes two pieces of data: the address as a bare number and the role's coloured name from
    /// Roles.toString(). The English builder writes # before the number itself.
    /// </summary>
    private static string englishTransformed( string _d1, string _d2 ) => $"I turned #{_d1} into the {_d2}.";
    public static string transformedLocalised( int _address, Roles _role ) =>
                    Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_transformed_key, englishTransformed, _address.ToString(), _role.toString(), true );
   #endregion
    #region Abilities

    /// <summary>
    /// The count is passed as data, and checkPlural is then run on the result with the same count
    /// to resolve the {#/s} marker left in the text. A count of 2 gives the English shape "Select 2
    /// role{#/s}." before checkPlural runs.
    /// </summary>
    private static string englishSelectRoles( string _data ) => $"Select {_data} role{{#/s}}.";
    public static string ab_selectRolesLocalised( int _nb ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_ab_selectRoles_key, englishSelectRoles, _nb, true )
         .checkPlural( _nb );

    private static string englishSelectSurroundingRoles( string _data ) => $"Select {_data} surrounding role{{#/s}}.";
    public static string ab_selectSurroundingRolesLocalised( int _nb ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_ab_selectRolesSurrounding_key, englishSelectSurroundingRoles, _nb, true )
         .checkPlural( _nb );


    /// <summary>
    /// Prompts with no data use checkTranslation with a parameterless English builder and the same
    /// trailing true flag.
    /// </summary>
    private static string englishSelectACard() => $"Select a card.";
    public static string ab_selectACardLocalised => Localisation.LocalisationHelper.checkTranslation( localisation_asset, loc_ab_selectCard_key, englishSelectACard, true );

    private static string englishReselectToConfirm() => $"Reselect me to confirm.";
    public static string ab_reselectToConfirmLocalised => Localisation.LocalisationHelper.checkTranslation( localisation_asset, loc_ab_reselect_key, englishReselectToConfirm, true );

    private static string englishSelectASuspect() => "Select a role from the suspect list.";
    public static string ab_selectASuspectLocalised => Localisation.LocalisationHelper.checkTranslation( localisation_asset, loc_ab_selectSuspect_key, englishSelectASuspect, true );

    private static string englishSelectALocation() => "Select a location.";
    public static string ab_selectALocationLocalised => Localisation.LocalisationHelper.checkTranslation( localisation_asset, loc_ab_selectLocation_key, englishSelectALocation, true );

    /// <summary>
    /// The class name goes in plain, without keyword markup. The {#/n} marker is settled afterwards
    /// by checkOption, using getPrefixOption for the current language.
    /// </summary>
    private static string englishSelectASuspectOfClass( string _data ) => $"Select a{{#/n}} {_data} role from the suspect list.";
    public static string ab_selectSuspectOfClassLocalised( RoleClassifications _class ) =>
        Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_ab_selectSuspectClass_key, englishSelectASuspectOfClass, _class.toStringPlain(), true )
        .checkOption( _class.getPrefixOption() );

    /// <summary>
    /// Follows the same count-then-checkPlural pattern as the role selection prompts above.
    /// </summary>
    private static string englishSelectEmptyPosition( string _data ) => $"Select {_data} empty position{{#/s}} on the board.";
    public static string ab_selectEmptyPositionLocalised( int _nb ) =>
         Localisation.LocalisationHelper.checkTranslationWithData( localisation_asset, loc_ab_empty_pos_key, englishSelectEmptyPosition, _nb, true )
         .checkPlural( _nb );

    #endregion

    #region Keys

    /// <summary>
    /// Prefix for numbered addresses: "n.º" when the current language is French, "#" otherwise. It
    /// is read on every access, so a language change takes effect at once.
    /// </summary>
    public static string address_prefix => BraleRoHandler.instance.current_language == Languages.FRENCH ? "n.º" : "#";

    /// <summary>
    /// Table keys for the effect sentences. The single-address and list versions of each effect
    /// share one key, so changing a string here changes which entry both versions look up.
    /// </summary>
    private static string loc_tainted_many_key => "RoleDefault [tainted_many]";
    private static string loc_killed_many_key => "RoleDefault [killed_many]";
    private static string loc_obscured_many_key => "RoleDefault [obs_many]";
    private static string loc_blocked_many_key => "RoleDefault [blk_many]";
    private static string loc_hid_many_key => "RoleDefault [hid_many]";
    private static string loc_made_evil_many_key => "RoleDefault [evil_many]";
    private static string loc_made_good_many_key => "RoleDefault [good_many]";
    private static string loc_transformed_key => "RoleDefault [transformed]";

    /// <summary>
    /// Table keys for the ability prompts, one per prompt builder above.
    /// </summary>
    private static string loc_ab_selectRoles_key => "RoleDefault [abil_select_role]";
    private static string loc_ab_selectRolesSurrounding_key => "RoleDefault [abil_select_sur_role]";
    private static string loc_ab_selectCard_key => "RoleDefault [abil_select_card]";
    private static string loc_ab_selectSuspect_key => "RoleDefault [abil_select_sus]";
    private static string loc_ab_selectLocation_key => "RoleDefault [abil_select_loc]";
    private static string loc_ab_selectSuspectClass_key => "RoleDefault [abil_select_sus_class]";
    private static string loc_ab_reselect_key => "RoleDefault [abil_reselect]";
    private static string loc_ab_empty_pos_key => "RoleDefault [abil_emp_pos]";

    /// <summary>
    /// Every lookup in this class goes to general_case_asset, which comes in through the static
    /// usings. Changing this one property redirects every key above.
    /// </summary>
    private static AssetKey localisation_asset => general_case_asset;

    #endregion
}
