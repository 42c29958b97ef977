/*
 * Reveals a TextMeshPro text one character at a time as a coroutine, and can fade each newly
 * revealed character in by editing its vertex alpha. bakeCurveFromString first turns the text into
 * an AnimationCurve that maps elapsed seconds to the fraction of characters revealed. It reads
 * per-character waits and speed multipliers from link tags of the form built by
 * createWaitingTimeLink and createAbnormalTimeLink. Each frame, the writer evaluates that curve at
 * the accumulated Time.deltaTime, sets maxVisibleCharacters, and fires any caller events whose
 * character index has been reached. The fading path keeps per-character fade progress in a
 * dictionary that updateCharFade advances and prunes every frame, and it keeps running after the
 * reveal until every tracked fade is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.String;

using UnityEngine;
using GaldeRex.Maybe;

namespace GaldeRex.TextAnimation{
    public static class DialogueTextWriter{
        /// <summary>
        /// Shortest overload: it uses no events and the helper's preset animation-manager lookup,
        /// and keeps the shared defaults of 0.08 s per character and a fade strength of 0.9, which
        /// brings a character to full alpha in about 1.1 s.
        /// </summary>
        public static IEnumerator writeDialogueToText(TMP_Text _body_text, float _write_speed = 8e-2f, bool _bake_text = true, bool _fade = true, float _fade_strength = 0.9f){
            return writeDialogueToText(_body_text, TextAnimationHelper.tryGetPresetAnimationManagers, _write_speed, _bake_text, _fade, _fade_strength);
        }
        
        public static IEnumerator writeDialogueToText(TMP_Text _body_text, Func<string, TMP_Text, Maybe<TextAnimationManager>> _preset_animation_manager_getter, float _write_speed = 8e-2f, bool _bake_text = true, bool _fade = true, float _fade_strength = 0.9f){
            return writeDialogueToText(_body_text, new List<(int, Action)>(), _preset_animation_manager_getter, _write_speed, _bake_text, _fade, _fade_strength);
        }
        
        public static IEnumerator writeDialogueToText(TMP_Text _body_text, List<(int, Action)> _events, float _write_speed = 8e-2f, bool _bake_text = true, bool _fade = true, float _fade_strength = 0.9f){
            return writeDialogueToText(_body_text, _events, TextAnimationHelper.tryGetPresetAnimationManagers, _write_speed, _bake_text, _fade, _fade_strength);
        }
        
        /// <summary>
        /// Events are (character index, action) pairs. Each action runs once, on the first frame
        /// the revealed count reaches its index, and is then removed from the caller's list, so the
        /// list is consumed by the write.
        /// </summary>
        public static IEnumerator writeDialogueToText(TMP_Text _body_text, List<(int, Action)> _events, Func<string, TMP_Text, Maybe<TextAnimationManager>> _preset_animation_manager_getter, float _write_speed = 8e-2f, bool _bake_text = true, bool _fade = true, float _fade_strength = 0.9f){
            
            // When run as a Unity coroutine, the nested no-fade writer runs to completion before
            // this one resumes and ends.
            if(!_fade){
                yield return writeDialogueToTextNoFade(_body_text, _events, _preset_animation_manager_getter, _write_speed, true);
                yield break;
            }
            
            _body_text.maxVisibleCharacters = 0;
            // -1 means no character index has been revealed yet; for empty text it stays -1 and
            // nothing is faded.
            int visible_characters = -1;
            if(_bake_text){
                TextAnimationHelper.bakeAlways(_body_text, _preset_animation_manager_getter);
            }
            var current_progression_curve = bakeCurveFromString(_body_text, _write_speed);
            float text_scroll_e_time = 0;
            // The last keyframe's time is the total reveal time. With three characters at 0.08 s
            // it is 0.24 s; for empty text it is 0, so the loop below never runs.
            float text_scroll_duration = current_progression_curve.keys.OrderByDescending(_a => _a.time).ToList()[0].time;
            // One frame passes before the first character can appear.
            yield return null;
            
            // Maps a material index to the vertex colour array whose alpha updateCharFade edits;
            // fade_tracker maps a character index to its fade progress from 0 to 1.
            var mat_verteces = new Dictionary<int, Color32[]>();
            var fade_tracker = new Dictionary<int, float>();
            
            while(text_scroll_e_time < text_scroll_duration){
                
                // Example: with 10 characters and the curve at 0.35, the result is floor(3.5) = 3.
                visible_characters = Mathf.FloorToInt((_body_text.textInfo.characterCount) * current_progression_curve.Evaluate(text_scroll_e_time));
                
                // The newest index is reset to 0 on every frame it stays the newest, so its fade
                // only advances once the reveal moves past it. Indexes skipped when the count
                // jumps by more than one in a frame never get an entry and are not faded.
                fade_tracker[visible_characters] = 0;
                    
                //timed events
                if(_events.Count > 0){
                    // Every event whose index the reveal has reached is invoked and removed here,
                    // so it cannot fire again on a later frame.
                    _events.Where(_e => _e.Item1 <= visible_characters).toListSafe().ForEach(_ev => {
                        _ev.Item2();
                        _events.remove(_ev);
                    });
                }
                
                // The same deltaTime both advances the curve and, inside updateCharFade, advances
                // each fade.
                text_scroll_e_time += Time.deltaTime;
                
                updateCharFade(fade_tracker, mat_verteces, _body_text, visible_characters, _fade_strength);
                
                yield return null;
            }
            
            // count - 1 makes updateCharFade, which shows index + 1 characters, display the whole
            // text while the remaining fades finish.
            visible_characters = _body_text.textInfo.characterCount - 1;
            
            // updateCharFade drops entries once they reach 1, so this loop ends when every tracked
            // character is fully opaque, about 1.1 s after the last reveal at strength 0.9.
            while(fade_tracker.Where(_c => _c.Value < 1).ToList().Count > 0){
                updateCharFade(fade_tracker, mat_verteces, _body_text, visible_characters, _fade_strength);
                yield return null;
            }
            
        } 
        
        public static IEnumerator writeDialogueToTextNoFade(TMP_Text _body_text, float _write_speed = 8e-2f, bool _bake_text = true){
            return writeDialogueToTextNoFade(_body_text, new List<(int, Action)>(), TextAnimationHelper.tryGetPresetAnimationManagers, _write_speed, _bake_text);
        }
        
        public static IEnumerator writeDialogueToTextNoFade(TMP_Text _body_text, List<(int, Action)> _event, float _write_speed = 8e-2f, bool _bake_text = true){
            return writeDialogueToTextNoFade(_body_text, _event, TextAnimationHelper.tryGetPresetAnimationManagers, _write_speed, _bake_text);
        }
        
        /// <summary>
        /// Uses the same curve-driven reveal without any alpha changes; the mesh is rebuilt and
        /// events are checked only on frames where the revealed count changes.
        /// </summary>
        public static IEnumerator writeDialogueToTextNoFade(TMP_Text _body_text, List<(int, Action)> _events, Func<string, TMP_Text, Maybe<TextAnimationManager>> _preset_animation_manager_getter, float _write_speed = 8e-2f, bool _bake_text = true){
            _body_text.maxVisibleCharacters = 0;
            int visible_characters = -1;
            if(_bake_text){
                TextAnimationHelper.bakeAlways(_body_text, _preset_animation_manager_getter);
            }
            var current_progression_curve = bakeCurveFromString(_body_text, _write_speed);
            float text_scroll_e_time = 0;
            float text_scroll_duration = current_progression_curve.keys.OrderByDescending(_a => _a.time).ToList()[0].time;
            yield return null;
            
            while(text_scroll_e_time < text_scroll_duration){
                
                int old_visible_characters = visible_characters;
                visible_characters = Mathf.FloorToInt((_body_text.textInfo.characterCount) * current_progression_curve.Evaluate(text_scroll_e_time));
                
                //if text shows a new character, update the textbox (dont waste compute time if we dont have to)
                if(visible_characters != old_visible_characters){
                    //timed events
                    if(_events.Count > 0){
                        _events.Where(_e => _e.Item1 <= visible_characters).toListSafe().ForEach(_ev => {
                            _ev.Item2();
                            _events.remove(_ev);
                        });
                    }
                
                    _body_text.renderMode = TextRenderFlags.DontRender;
                    _body_text.maxVisibleCharacters = visible_characters;
                    
                    _body_text.ForceMeshUpdate();
                }
                
                text_scroll_e_time += Time.deltaTime;
                
                yield return null;
            }
            
            _body_text.renderMode = TextRenderFlags.DontRender;
            // Every character is shown at the end, because the loop can stop before the curve's
            // final key is sampled.
            _body_text.maxVisibleCharacters = _body_text.textInfo.characterCount;
            
            _body_text.ForceMeshUpdate();
            
        } 
        
        /// <summary>
        /// Rebuilds the mesh with the character at visible_characters included, then writes each
        /// tracked character's progress as the alpha of its four quad vertices and advances it by
        /// fade_strength per second. A fade that has reached 1 is clamped, written one last time
        /// and then dropped; an index that is out of range or not visible (such as a space) is
        /// dropped without being drawn.
        /// </summary>
        static void updateCharFade(Dictionary<int, float> fade_tracker, Dictionary<int, Color32[]> mat_verteces, TMP_Text _body_text, int visible_characters, float fade_strength){
            if(fade_tracker.Count > 0){
                _body_text.renderMode = TextRenderFlags.DontRender;
                // The +1 makes the character at visible_characters drawn, starting at alpha 0.
                _body_text.maxVisibleCharacters = visible_characters + 1;
                
                _body_text.ForceMeshUpdate();
                
                var to_remove = new List<int>();
                
                fade_tracker.Keys.ToList().ForEach(_c => {
                    if(fade_tracker[_c] >= 1){
                        fade_tracker[_c] = 1;
                        to_remove.add(_c);
                    }
                    if(_body_text.textInfo.characterInfo.Length > _c && _body_text.textInfo.characterInfo[_c].isVisible){
                        int mat_index = _body_text.textInfo.characterInfo[_c].materialReferenceIndex;
                        
                        if(!mat_verteces.ContainsKey(mat_index)){
                            // The array is cached per material for the whole write, so later
                            // frames edit the same array.
                            mat_verteces[mat_index] = _body_text.textInfo.meshInfo[mat_index].colors32;
                        }
                        
                        int vertex_index = _body_text.textInfo.characterInfo[_c].vertexIndex;
                        
                        // Example: a progress of 0.5 gives 127.5, which the cast truncates to 127.
                        byte newVertexColor = (byte)Mathf.Clamp(255 * fade_tracker[_c], 0, 255);
                        
                        mat_verteces[mat_index][vertex_index + 0].a = newVertexColor;
                        mat_verteces[mat_index][vertex_index + 1].a = newVertexColor;
                        mat_verteces[mat_index][vertex_index + 2].a = newVertexColor;
                        mat_verteces[mat_index][vertex_index + 3].a = newVertexColor;
                                    
                        
                        fade_tracker[_c] += fade_strength * Time.deltaTime;
                        
                    //there may be a character we didnt account for due to thy mystical way TMP indexes character values in TMP_TextInfo
                    }else{
                        to_remove.add(_c);
                    }
                });
                
                to_remove.ForEach(_key => fade_tracker.Remove(_key));
                
                //this updates the colors. Alpha changes wont work with UpdateMeshInfo.
                _body_text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
            }
        }
        
        /// <summary>
        /// Builds keys of (time, revealed fraction) starting at (0,0). Each character adds a step
        /// of _base_character_speed seconds: a T_Wait link covering it adds its number in seconds,
        /// or else a T link multiplies the step by its number. Example: base 0.08, three
        /// characters, the second inside a T{2} link, gives keys at 0.08→1/3, 0.24→2/3 and 0.32→1.
        /// </summary>
        public static AnimationCurve bakeCurveFromString(this TMP_Text _text, float _base_character_speed){
            List<Keyframe> keyframes = new(){new(0, 0)};
            float e = 1;
            float time = 0;
            
            // Refreshes textInfo so that character and link indexes match the current text before
            // they are read.
            _text.ForceMeshUpdate();
            var charCount = _text.textInfo.characterCount;
            
            var time_changing_links = _text.getCharacterIndexesMatchingLink("T{");
            var wait_links = _text.getCharacterIndexesMatchingLink("T_Wait{");
            
            for (int c = 0; c < charCount; c++) {
                
                float step = _base_character_speed;
                                    
                if(wait_links.Contains(c)){
                    string wait_string= 
                        _text.getListOfLinksEffectingCharacter(c).First(_l => _l.Contains("T_Wait{"))
                            .removeUntilSubstring("T_Wait{", false).untilSubstring("}");
                    // A covering wait link takes priority; any T link on the same character is
                    // then ignored.
                    step += float.Parse(wait_string);
                }else if (time_changing_links.Contains(c)){
                    string step_mult_string = 
                        _text.getListOfLinksEffectingCharacter(c).First(_l => _l.Contains("T{"))
                            .removeUntilSubstring("T{", false).untilSubstring("}");
                    step = _base_character_speed * float.Parse(step_mult_string);
                }
                
                time += step;
                
                // e counts characters from 1, so the last key's value is exactly 1.
                keyframes.add(new Keyframe(time, e/charCount));
                e++;
            }
            
            return new(keyframes.ToArray());
        }
        
        /// <summary>
        /// Collects the index of every character inside a link whose ID contains _link as a
        /// substring; overlapping links can add an index twice. It reads textInfo as of the last
        /// mesh update.
        /// </summary>
        public static List<int> getCharacterIndexesMatchingLink(this TMP_Text _text, string _link){
            List<int> res = new();
            
            for(int _l = 0; _l < _text.textInfo.linkCount; _l++){
                if(_text.textInfo.linkInfo[_l].GetLinkID().Contains(_link)){
                    int _first_char = _text.textInfo.linkInfo[_l].linkTextfirstCharacterIndex;
                    for(int _c = 0; _c < _text.textInfo.linkInfo[_l].linkTextLength; _c++){
                        res.Add(_first_char + _c);
                    }
                }
            }
            
            return res;
        }
        
        //very slow. Only for specific one off tasks like run time alterin write speed of text
        public static List<string> getListOfLinksEffectingCharacter(this TMP_Text _text, int _character_index){
            // Returns the IDs of every link whose character range includes the index, in link
            // order; with no links it returns an empty list at once.
            if(_text.textInfo.linkCount == 0){
                return new();
            }
            
            List<string> links = new();
            
            for(int _l = 0; _l < _text.textInfo.linkCount; _l++){
                var _link = _text.textInfo.linkInfo[_l];
                
                if(_character_index >= _link.linkTextfirstCharacterIndex &&
                    _character_index < _link.linkTextfirstCharacterIndex + _link.linkTextLength){
                    links.add(_link.GetLinkID());
                }
            }
            
            return links;
        }
        
        /// <summary>
        /// These are the tag prefixes bakeCurveFromString looks for in link IDs.
        /// </summary>
        public static string AbnormalTimeLink = "T{"; 
        public static string WaitingTimeLink = "T_Wait{"; 
        
        /// <summary>
        /// Example: 1.5 gives T{1.5} without the wrapper and &lt;link="T{1.5}"&gt; with it. Only
        /// the opening tag is produced, so the caller must close the link.
        /// </summary>
        public static string createAbnormalTimeLink(float _time, bool _with_link = true){
            if(!_with_link)
                return (DialogueTextWriter.AbnormalTimeLink) + _time + "}";
            return $"<link={'"'}{createAbnormalTimeLink(_time, false)}{'"'}>";
        }
        /// <summary>
        /// Same shape with the T_Wait{ prefix; here the value is extra seconds added to a
        /// character's step rather than a multiplier.
        /// </summary>
        public static string createWaitingTimeLink(float _time, bool _with_link = true){
            if(!_with_link)
                return (WaitingTimeLink) + _time + "}";
            return $"<link={'"'}{createWaitingTimeLink(_time, false)}{'"'}>";
        }
    }
}
