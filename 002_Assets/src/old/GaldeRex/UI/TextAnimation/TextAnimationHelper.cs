/*
 * Animates TextMeshPro text by moving each visible character's quad vertices every frame. Manager
 * objects each own a character range and turn an original vertex position into a displaced one.
 * updateGeometry walks each manager's range and feeds every vertex through the managers in list
 * order, so their offsets stack. It then calls each manager's onUpdate to advance its clock,
 * pushes the vertices to the meshes and regenerates the text info, so the next frame starts from
 * undisplaced positions. The endless animateText coroutines call updateGeometry once per frame.
 * The bake family reads link tags whose ids contain a marker such as "A_", asks a getter for one
 * manager per link and sizes each manager's range to that link's text.
 */
using GaldeRex.Extensions.Vector;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Coroutines;
using GaldeRex.Maybe;

using System.Linq;
using System.Collections.Generic;

using System.Collections;

using TMPro;
using UnityEngine;

namespace GaldeRex
{
namespace TextAnimation
{
    /// <summary>
    /// Base for per-frame vertex displacement. start_index is inclusive and end_index exclusive,
    /// and -1 means up to textInfo.characterCount, resolved in updateGeometry. VertexOffset runs
    /// for all four vertices of each visible character in range, then onUpdate runs once after that
    /// pass.
    /// </summary>
    public abstract class TextAnimationManager 
    {
        public TextAnimationManager(
            TMP_Text _text,
            int _start_index = 0,
            int _end_index = -1)
        {
            text = _text;
            start_index = _start_index;
            end_index = _end_index;
        }

        public TMP_Text text;

        public int start_index;
        public int end_index = -1;

        /// <summary>
        /// Must return the full new position, not only the delta: updateGeometry writes the result
        /// straight back into the vertex array, and chained managers receive each other's results
        /// as _vert_origin.
        /// </summary>
        public abstract Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index);
        public virtual void onUpdate(){}
    }

    /// <summary>
    /// Moves characters vertically by sampling the curve at a phase that grows with character index
    /// plus elapsed time. Neighbouring characters therefore sit at different points of the curve,
    /// and the shape travels along the line.
    /// </summary>
    public class CurveTextAnimationManager : TextAnimationManager
    {
        public AnimationCurve curve;
        public float speed = 1;
        public float strength = 1;
        public int loop_after = 2;
        /// <summary>
        /// Elapsed curve time, scaled by speed and wrapped in onUpdate.
        /// </summary>
        float animate_time;
        /// <summary>
        /// Length of the raw text string, including any rich-text tags, refreshed every frame; used
        /// only to spread character indices over about one unit of curve time.
        /// </summary>
        int char_count = 0;

        public CurveTextAnimationManager(
            TMP_Text _text, 
            AnimationCurve _curve, 
            float _speed = 1, 
            float _strength = 1, 
            int _loop_after = 2,
            int _start_index = 0, 
            int _end_index = -1) 
            : base (_text, _start_index, _end_index) 
        {
            curve = _curve;
            speed = _speed;
            strength = _strength;
            loop_after = _loop_after;
            // Reads text.text, which works because the base constructor has already assigned text.
            char_count = text.text.Length ;
        }
        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            // Example: character 3 of a 12-character string at animate_time 0.5 samples the curve
            // at 0.25 + 0.5 = 0.75 and lifts the vertex by that value times strength.
            float offset = curve.Evaluate((float)_char_id/(float)char_count + animate_time) * strength;
            return _vert_origin + new Vector3(0,offset,0);
        }

        public override void onUpdate()
        {
            base.onUpdate();
            char_count = text.text.Length;
            animate_time += Time.deltaTime * speed;
            // Wraps time at the last key's time times loop_after. With
            // createLoopingAnimationCurve(0.3f) the last key is at 1.2, so loop_after 2 resets the
            // time at 2.4. Reading curve[length-1] requires the curve to have at least one key.
            animate_time %= (curve[curve.length-1].time * loop_after);
        }
    }

    /// <summary>
    /// Steps characters diagonally through four discrete stages instead of moving them smoothly.
    /// Each character gets its own random direction, redrawn whenever the stage changes.
    /// </summary>
    public class WobbleTextAnimationManager : TextAnimationManager
    {
        public System.Random rng;
        public float speed;
        public float strength;

        /// <summary>
        /// Per character index: the stage offset last seen and the +1 or -1 sign chosen for it.
        /// </summary>
        Dictionary<int, (float, float)> long_term_random_offset_storage = new Dictionary<int, (float, float)>();
        
        /// <summary>
        /// Random phase from rng.nextFloat(0, 1), or 0 when _no_offset is set, so separate
        /// instances can step at different moments.
        /// </summary>
        float base_offset;
        float previous_offset;

        public WobbleTextAnimationManager(
            TMP_Text _text,
            System.Random _rng,
            float _speed, 
            float _strength, 
            bool _no_offset = false, 
            int _start_index = 0, int _end_index = -1) 
            : base (_text, _start_index, _end_index) 
        {
            rng = _rng;
            speed = _speed;
            strength = _strength;
            base_offset = _no_offset ? 0 : rng.nextFloat(0,1);
        }

        /// <summary>
        /// Returns the current stage, 0 to 3, using the same formula as VertexOffset. Example:
        /// base_offset 0.5, speed 4 and Time.time 1.2 give 5.3 % 4 = 1.3, which is stage 1. Callers
        /// compare successive values to detect a stage change.
        /// </summary>
        public int getOffsetModulos()
        {
            float offset = base_offset + Time.time  * speed;
            offset %= 4;
            return Mathf.FloorToInt(offset);
        }

        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            //speed here is just full steps per second.
            float offset = base_offset + Time.time  * speed;

            // The floor of the wrapped value gives 0, 1, 2 or 3. Dividing by 4 maps these to 0,
            // 0.25, 0.5 and 0.75 before scaling, so with strength 0.03 stage 2 moves 0.015 units.
            offset %= 4;
            offset = Mathf.Floor(offset);

            offset /= 4; //<- normalized to single steps

            offset *= strength;

            // (-1, -1) marks a character not seen before; a non-negative stage offset differs from
            // -1, so the first visit draws a sign.
            if (!long_term_random_offset_storage.ContainsKey(_char_id))
                long_term_random_offset_storage[_char_id] = (-1, -1);

            // A sign is drawn only when the stage changes. All four vertices of a character are
            // visited in the same frame at the same stage, so they share one direction.
            if (long_term_random_offset_storage[_char_id].Item1 != offset)
                long_term_random_offset_storage[_char_id] = (offset, strength * rng.Next(0, 2) == 0 ? 1 : -1);

            Vector3 new_offset = new Vector3(offset * long_term_random_offset_storage[_char_id].Item2, offset * long_term_random_offset_storage[_char_id].Item2, 0); // Need to use both in each vector, because gradient is needed at some point in time

            return _vert_origin + new_offset;
        }
    }

    /// <summary>
    /// Jitters text by random points inside a circle of radius power. Per-vertex mode distorts each
    /// quad. Per-character mode moves the whole quad together by caching one offset per character
    /// index for the frame.
    /// </summary>
    public class ShakeTextAnimationManager : TextAnimationManager
    {
        public float power;
        public bool shake_vertices_seperatly;
        /// <summary>
        /// Per-character offsets for the current frame; empty until VertexOffset first needs it.
        /// </summary>
        Maybe<Dictionary<int, Vector2>> shake_pos = new Maybe<Dictionary<int, Vector2>>();

        public ShakeTextAnimationManager(TMP_Text _text, float _power, bool _shake_vertices_seperatly = false, int _start_index = 0, int _end_index = -1) : base(_text, _start_index, _end_index)
        {
            power = _power;
            shake_vertices_seperatly = _shake_vertices_seperatly;
        }

        public override void onUpdate()
        {
            base.onUpdate();
            // Once the cache exists, swapping in an empty dictionary after each frame's pass makes
            // the next frame draw fresh offsets.
            if (shake_pos.is_some)
                shake_pos = new Dictionary<int, Vector2>().maybe();
        }

        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            // Draws a new point on every call, so the four corners of one character move
            // independently and nothing is cached.
            if(shake_vertices_seperatly)
                return _vert_origin.addVector2(Random.insideUnitCircle * power);

            if(!shake_pos.is_some)
                shake_pos = new Dictionary<int, Vector2>().maybe();
                
            Vector2 shake_change = Vector2.zero;
            // The first vertex of a character draws and stores the offset; the other three reuse
            // it.
            if(shake_pos.value.ContainsKey(_char_id))
                shake_change = shake_pos.value[_char_id];
            else {
                shake_change = Random.insideUnitCircle * power; 
                shake_pos.value[_char_id] = shake_change;
            }

            return _vert_origin.addVector2(shake_change);
        }
    }

    // This is supposed to randomly shake without an offset, so we don't resync wiggle when getting the first shake.
    public class WiggleAndRandomShakes : CurveTextAnimationManager
    {
        /// <summary>
        /// Each shake lasts shake_time seconds, and the wait between shakes is drawn between these
        /// two bounds. The text therefore alternates between plain curve motion and bursts of curve
        /// motion plus shaking.
        /// </summary>
        static float min_time_between_shakes = 0.4f;
        static float max_time_between_shakes = 0.75f;
        static float shake_time = 0.3f;

        /// <summary>
        /// Used only through VertexOffset and onUpdate, so its own start and end indices are
        /// ignored; this manager's range decides which characters shake.
        /// </summary>
        ShakeTextAnimationManager shake_manager;

        System.Random rng = RandomExtensions.freshRandom();

        /// <summary>
        /// Seconds left in the current phase, whether shaking or waiting.
        /// </summary>
        float time_remaining;
        bool shake;


        /// <summary>
        /// The base constructor gets default speed 1, strength 1 and loop_after 2 over the whole
        /// text. The manager starts in a waiting phase.
        /// </summary>
        public WiggleAndRandomShakes(TMP_Text _text, ShakeTextAnimationManager _shake_manager, AnimationCurve _curve) : base(_text, _curve){
            time_remaining = rng.nextFloat(min_time_between_shakes, max_time_between_shakes);
            shake = false;
            shake_manager = _shake_manager;
        }


        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            // The shake displaces the vertex first and the curve offset is added on top, so the
            // shaking rides along with the wave.
            if(shake)
                _vert_origin = shake_manager.VertexOffset(_vert_origin, _mesh, _char_id, _vertex_index);
            return base.VertexOffset(_vert_origin, _mesh, _char_id, _vertex_index);
        }

        public override void onUpdate()
        {
            time_remaining -= Time.deltaTime;
            // Phase switch: after a shake a new random wait begins, and after a wait a shake of
            // shake_time seconds begins. Example: a 0.5 s wait, then a 0.3 s shake, then another
            // random wait.
            if(time_remaining <= 0){
                if(shake)
                    time_remaining = rng.nextFloat(min_time_between_shakes, max_time_between_shakes);
                else
                    time_remaining = shake_time;
                shake = !shake;
            }
            // The shake manager's cache is refreshed only while shaking, so the first frame of a
            // new burst reuses the offsets cached on the last frame of the previous one.
            if(shake)
                shake_manager.onUpdate();
            base.onUpdate();
        }
    }

    /// <summary>
    /// Applies several managers as one. Each vertex passes through them in array order, each one
    /// receiving the previous result, and every manager is updated each frame. The inner managers'
    /// own ranges are ignored; only this manager's range counts.
    /// </summary>
    public class CombineAnimationsManager : TextAnimationManager
    {
        TextAnimationManager[] managers;
        /// <summary>
        /// The range is the whole text until a caller or getTextAnimationManagers overwrites it.
        /// </summary>
        public CombineAnimationsManager(TMP_Text _text, params TextAnimationManager[] _managers) : base (_text)
        {
            managers = _managers;
        }

        public override Vector3 VertexOffset(Vector3 _vert_origin, TMP_MeshInfo _mesh, int _char_id, int _vertex_index)
        {
            Vector3 new_vert = _vert_origin;
            foreach (TextAnimationManager manager in managers)
                new_vert = manager.VertexOffset(new_vert, _mesh, _char_id, _vertex_index);
            return new_vert;
        }        

        public override void onUpdate()
        {
            base.onUpdate();
            foreach (TextAnimationManager manager in managers)
                manager.onUpdate();
        }
    }

    public static class TextAnimationHelper
    {
        /// <summary>
        /// Preset curve choices; toLinkText maps each one to the link id that selects it.
        /// </summary>
        public enum PresetTextAnimationCurves
        {
            NONE,
            SLOW,
            NORMAL,
            FAST,
            SLOW_EXAGERATED,
            NORMAL_EXAGERATED,
            FAST_EXAGERATED,
        }

        /// <summary>
        /// A continous Coroutine that animates.
        /// So only needs to be started once.
        /// Use the _managers to control how animation is actually done.
        /// 
        /// For convinience, its in a style I call chainable.
        /// Meaning it returns its input, which allows for further manipulation of that input.
        /// To make it chainable, we need to make the coroutine non-generic.
        /// So we can't return information from the coroutine to change what *we* do while *it* is animating.
        /// </summary>
        /// <param name="_text_base"></param>
        /// <param name="_managers">List to control how animation is actually done</param>
        /// <returns></returns>
        public static IEnumerator animateText(this TMP_Text _text_base, params TextAnimationManager[] _managers)
        {
            return _text_base.animateText(_managers.ToList());
        }

        /// <summary>
        /// <see cref="animateText"/>
        /// </summary>
        /// <param name="_text_base"></param>
        /// <param name="_managers"><see cref="animateText"/></param>
        /// <returns><see cref="animateText"/></returns>
        public static IEnumerator animateText(this TMP_Text _text_base, List<TextAnimationManager> _managers)
        {
            // Never finishes on its own. It stops only when its host stops it, for example through
            // StopAllCoroutines in bake or unbake. Yielding null gives one geometry update per
            // frame.
            while(true) {
                _text_base.updateGeometry(_managers);
                yield return null;
            }
        }

        /// <summary>
        /// <see cref="animateText"/>
        /// 
        /// Allows to use the identifiers of animations in the text.
        /// This is option is somewhat heavy because it checks if the animation managers are still up to date every frame.
        /// </summary>
        /// <param name="_text_base"></param>
        /// <param name="_text_animation_manager_getter">Used to check if there are managers for getting new text animations</param>
        /// <returns></returns>
        public static IEnumerator animateText(this TMP_Text _text_base, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter) {
            
            // Makes TextMeshPro parse the current text first, so textInfo.linkInfo is filled
            // before managers are built from it.
            _text_base.ForceMeshUpdate();
            List<TextAnimationManager> animation_managers = _text_base.getTextAnimationManagers(_text_animation_manager_getter);
            string previous_text = _text_base.text;

            while(true){
                _text_base.updateGeometry(animation_managers);
                yield return null;

                // Managers are rechecked only when the text string changes. If the same sequence
                // of manager types results, the existing instances keep their timers and get new
                // ranges. Otherwise the list is rebuilt and the animation state starts over.
                if(previous_text != _text_base.text){
                    previous_text = _text_base.text;
                    if(!animation_managers.checkAnimationManagers(_text_base, _text_animation_manager_getter))
                        animation_managers = _text_base.getTextAnimationManagers(_text_animation_manager_getter);
                }
            }
        }

        public static void updateGeometry(this TMP_Text _text_base, params TextAnimationManager[] _animation_managers)
        {
            _text_base.updateGeometry(_animation_managers.ToList());
        }

        public static void updateGeometry(this TMP_Text _text_base, List<TextAnimationManager> _animation_managers)
        {
            // With DontRender, TextMeshPro regenerates textInfo without replacing the displayed
            // mesh. The ForceMeshUpdate at the end therefore refreshes undisplaced vertices for
            // the next frame instead of overwriting this frame's result, and normal rendering is
            // restored only after it.
            _text_base.renderMode = TextRenderFlags.DontRender;
            
            TMP_TextInfo textInfo = _text_base.textInfo;
            foreach (TextAnimationManager manager in _animation_managers)
            {
                int end_index = manager.end_index;
                // Example: a text with 10 generated characters makes the loop run from start_index
                // to index 9.
                if(end_index == -1)
                    end_index = textInfo.characterCount;
                
                for (int i = manager.start_index; i < end_index; i++)
                {
                    TMP_CharacterInfo charInfo = textInfo.characterInfo [i];
                    // Invisible characters such as spaces have no quad to move.
                    if (!charInfo.isVisible)
                        continue;

                    // Characters using different fonts or materials live in separate sub-meshes,
                    // selected by materialReferenceIndex.
                    Vector3[] vertices = textInfo.meshInfo [charInfo.materialReferenceIndex].vertices;

                    // Each character is a quad of four consecutive vertices starting at
                    // vertexIndex. The vertices are written back in place, so a later manager
                    // covering the same character sees this one's result and the offsets add up.
                    for (int v = 0; v < 4; v++)
                    {
                        Vector3 orig = vertices [charInfo.vertexIndex + v];
                        vertices [charInfo.vertexIndex + v] = manager.VertexOffset(orig, textInfo.meshInfo [charInfo.materialReferenceIndex], i, charInfo.vertexIndex + v);
                    }
                }
                // Runs after the manager's whole range is done, so timers and caches change
                // between frames rather than partway through a character.
                manager.onUpdate();
            }

            // Push changes into meshes
            for (int i = 0; i < textInfo.meshInfo.Length; i++)
            {
                TMP_MeshInfo meshInfo = textInfo.meshInfo [i];
                meshInfo.mesh.vertices = meshInfo.vertices;
                // Sends each sub-mesh's edited vertices to the mesh TextMeshPro draws.
                _text_base.UpdateGeometry(meshInfo.mesh, i);
            }
            // Also copies sub-mesh 0's data into the component's own mesh.
            updateTextMesh(_text_base, 0);
            _text_base.ForceMeshUpdate();
            _text_base.renderMode = TextRenderFlags.Render;
        }
        /// <summary>
        /// These helpers wrap one manager in the endless animateText coroutine and pass it to start
        /// with the text as host.
        /// </summary>
        public static void wobbleText(this TMP_Text _text, System.Random _rng, float _speed, float _strength, int _start_index = 0, int _end_index = -1){
            _text.animateText(new WobbleTextAnimationManager(_text, _rng, _speed, _strength, false, _start_index, _end_index)).start(_text);
        }
        /// <summary>
        /// _curve_output_multi becomes the curve manager's strength.
        /// </summary>
        public static void animateText(this TMP_Text _text, AnimationCurve _curve, 
        float _animation_speed = 1, float _curve_output_multi = 1, 
        int _loop_after = 2, int _start_index = 0, int _end_index = -1)
        {
            _text.animateText(new CurveTextAnimationManager(_text,_curve, _animation_speed, _curve_output_multi, _loop_after, _start_index, _end_index)).start(_text);
        }
        /// <summary>
        /// Per-vertex shaking: each corner moves on its own.
        /// </summary>
        public static void shakeTextVertices(this TMP_Text _text, float _power, int _start_index = 0, int _end_index = -1){
            _text.animateText(new ShakeTextAnimationManager(_text, _power, true, _start_index, _end_index)).start(_text);
        }
        /// <summary>
        /// Per-character shaking: each quad moves as a whole.
        /// </summary>
        public static void shakeTextCharacters(this TMP_Text _text, float _power, int _start_index = 0, int _end_index = -1){
            _text.animateText(new ShakeTextAnimationManager(_text, _power, false, _start_index, _end_index)).start(_text);
        }

        /// <summary>
        /// A bake where the text is always animated,
        /// even if we don't have any managers.
        /// Used mainly to debug
        /// </summary>
        /// <param name="_text">we bake for</param>
        /// <param name="_text_animation_manager_getter">used to retrieve the correct manager for a given id</param>
        public static void bakeAlways(this TMP_Text _text, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter)
        {
            // Stops every coroutine on this text component, not only earlier animations. It then
            // starts one that animates even when no link matches.
            _text.StopAllCoroutines();
            _text.StartCoroutine(_text.animateText(_text_animation_manager_getter));
        }

        /// <summary>
        /// uses default link id and animation manager to bake.
        /// see <see cref="bake"/>
        /// </summary>
        /// <param name="_text">we bake for</param>
        public static void bake(this TMP_Text _text)
        {
            // "A_" is contained in every non-empty preset id from toLinkText, and
            // tryGetPresetAnimationManagers turns those ids into curve managers.
            _text.bake("A_", tryGetPresetAnimationManagers);
        }

        /// <summary>
        /// There exist this special kind of tag/meta data tag: link, which we use to set text animation.
        /// 
        /// This bakes that and marks the text for animation.
        /// see <see cref="animateText"/>
        /// </summary>
        /// <param name="_text">we bake for</param>
        /// <param name="_text_animation_manager_getter">used to retrieve the correct manager for a given id</param>
        public static void bake(this TMP_Text _text, string _animation_link_identifier, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter, bool _always_animate = false) 
        {
            // Stopping first means a rebake cannot leave two animation loops moving the same
            // vertices.
            _text.StopAllCoroutines();

            // When no link matches, no coroutine runs, so normal rendering is set explicitly.
            if(_always_animate || _text.getContainsLinkSegment(_animation_link_identifier)){
                _text.StartCoroutine(_text.animateText(_text_animation_manager_getter));
            } else {
                _text.renderMode = TextRenderFlags.Render;
            }
        }

        public static void unbake(this TMP_Text _text)
        {
            _text.StopAllCoroutines();
            _text.renderMode = TextRenderFlags.Render;
        }

        public static void bakeString(this TMP_Text _text, params string[] _content){
            // Joins the pieces in order with no separator.
            string text_content = _content.ToList().Aggregate("", (_a, _b) => { return _a += _b; });
            _text.bakeString(text_content);
        }

        public static void bakeString(this TMP_Text _text, string _content){
            _text.bakeString(_content, "A_", tryGetPresetAnimationManagers);
        }
        public static void bakeString(this TMP_Text _text, string _content, string _animation_link_identifier, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter){
            string local_content = _content;
            // Turns the literal two-character sequences backslash-n and backslash-quote into a
            // real newline and a quote before assigning the text.
            local_content = local_content.Replace("\\n", "\n");
            local_content = local_content.Replace("\\\"", "\"");
            _text.text = local_content;
            
            _text.StopAllCoroutines();

            // getContainsLinkSegment forces a mesh update, so the check uses the links of the text
            // just assigned.
            if(_text.getContainsLinkSegment(_animation_link_identifier)){
                _text.StartCoroutine(_text.animateText(_text_animation_manager_getter));
            } else {
                _text.renderMode = TextRenderFlags.Render;
            }
        }

        /// <summary>
        /// Builds one manager for each link whose id the getter accepts, in link order; rejected
        /// links are skipped. Example: a link whose text starts at character 5 and is 4 characters
        /// long gives start 5 and end 9, so characters 5 to 8 animate. Any range the getter set is
        /// overwritten.
        /// </summary>
        static List<TextAnimationManager> getTextAnimationManagers(this TMP_Text _text, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter){
            List<TextAnimationManager> managers = new List<TextAnimationManager>();
            for (int link_index = 0; link_index < _text.textInfo.linkCount; link_index++) {
                var manager_produced_by_link = _text_animation_manager_getter(_text.textInfo.linkInfo[link_index].GetLinkID(), _text);

                if(manager_produced_by_link.is_some){
                    TextAnimationManager new_manager = manager_produced_by_link.value;
                    new_manager.start_index = _text.textInfo.linkInfo[link_index].linkTextfirstCharacterIndex;
                    new_manager.end_index = _text.textInfo.linkInfo[link_index].linkTextLength + new_manager.start_index;
                    managers.Add(new_manager);
                }
            }
            return managers;
        }

        /// <summary>
        /// Walks the links in the same order as getTextAnimationManagers and compares only the type
        /// of each freshly produced manager with the existing one at that position. While the types
        /// match, ranges are updated in place. A type mismatch or an extra manager returns false.
        /// The getter runs again for every link, and the managers it returns here are discarded.
        /// </summary>
        static bool checkAnimationManagers(this List<TextAnimationManager> _current, TMP_Text _text, System.Func<string, TMP_Text, Maybe<TextAnimationManager>> _text_animation_manager_getter){
            int _index = 0;
            for (int link_index = 0; link_index < _text.textInfo.linkCount; link_index++) {
                var manager = _text_animation_manager_getter(_text.textInfo.linkInfo[link_index].GetLinkID(), _text);
                if(!manager.is_some)
                    continue;

                TextAnimationManager new_manager = manager.value;
                
                if(_current.Count <= _index || new_manager.GetType() != _current[_index].GetType())
                    return false;
                
                _current[_index].start_index = _text.textInfo.linkInfo[link_index].linkTextfirstCharacterIndex;
                _current[_index].end_index = _text.textInfo.linkInfo[link_index].linkTextLength + _current[_index].start_index;
                
                _index++;
            }

            // Equal counts mean every existing manager was matched; for example, three managers
            // with only two accepted links return false.
            return _index == _current.Count;
        }

        /// <summary>
        /// Turns the ArgumentException from getPresetAnimationCurve into an empty Maybe when the
        /// link holds no preset id.
        /// </summary>
        public static Maybe<AnimationCurve> tryGetPresetAnimationCurve(string _link)
        {
            try {
                return getPresetAnimationCurve(_link).maybe();
            }catch (System.Exception ){
                return new Maybe<AnimationCurve>();
            }
        }

        /// <summary>
        /// NONE maps to an empty id; values outside the enum throw.
        /// </summary>
        public static string toLinkText(this PresetTextAnimationCurves _curve_type)
        {
            switch(_curve_type){
                case PresetTextAnimationCurves.NONE: return "";
                case PresetTextAnimationCurves.SLOW: return "A_W0";
                case PresetTextAnimationCurves.NORMAL: return "A_W1";
                case PresetTextAnimationCurves.FAST: return "A_W2";
                case PresetTextAnimationCurves.SLOW_EXAGERATED: return "A_W3";
                case PresetTextAnimationCurves.NORMAL_EXAGERATED: return "A_W4";
                case PresetTextAnimationCurves.FAST_EXAGERATED: return "A_W5";
                default: throw new System.ArgumentException($"No link text set up for curve type {_curve_type}");
            }
        }

        /// <summary>
        /// Ids are tested in enum order by substring, so "X_A_W4" selects NORMAL_EXAGERATED, and if
        /// an id holds several codes the first one in that order wins. The slow, normal and fast
        /// presets use 0.6, 0.3 and 0.15 per step; the exaggerated presets raise the peak from 3 to
        /// 7.5.
        /// </summary>
        static AnimationCurve getPresetAnimationCurve(string _link)
        {
            if(_link.Contains(PresetTextAnimationCurves.SLOW.toLinkText()))
                return createLoopingAnimationCurve(0.6f, 3f);
            if(_link.Contains(PresetTextAnimationCurves.NORMAL.toLinkText()))
                return createLoopingAnimationCurve(0.3f, 3f);
            if(_link.Contains(PresetTextAnimationCurves.FAST.toLinkText()))
                return createLoopingAnimationCurve(0.15f, 3f);
            if(_link.Contains(PresetTextAnimationCurves.SLOW_EXAGERATED.toLinkText()))
                return createLoopingAnimationCurve(0.6f, 7.5f);
            if(_link.Contains(PresetTextAnimationCurves.NORMAL_EXAGERATED.toLinkText()))
                return createLoopingAnimationCurve(0.3f, 7.5f);
            if(_link.Contains(PresetTextAnimationCurves.FAST_EXAGERATED.toLinkText()))
                return createLoopingAnimationCurve(0.15f, 7.5f);
            
            throw new System.ArgumentException("No animation curve found in link " + _link);
        }

        /// <summary>
        /// Two peaks of height _y_max over four steps: keys at 0, x, 2x, 3x and 4x with values 0,
        /// max, 0, max and 0. With x = 0.3 the curve ends at 1.2. PingPong reflects it outside that
        /// span, so evaluating at 1.5 gives the value at 0.9.
        /// </summary>
        public static AnimationCurve createLoopingAnimationCurve(float _x_per_step, float _y_max = 3)
        {
            return new AnimationCurve(
                new Keyframe(0,0),
                new Keyframe(_x_per_step, _y_max),
                new Keyframe(2 * _x_per_step, 0),
                new Keyframe(3 * _x_per_step, _y_max),
                new Keyframe(4 * _x_per_step, 0)
                ) {preWrapMode = WrapMode.PingPong, postWrapMode = WrapMode.PingPong};
        }


        /// <summary>
        /// Uses speed 1, strength 1 and loop_after 2. The 0 to -1 range is replaced by
        /// getTextAnimationManagers with the link's characters.
        /// </summary>
        public static Maybe<TextAnimationManager> tryGetPresetAnimationManagers(string _link, TMP_Text _text){
            var curve = tryGetPresetAnimationCurve(_link);
            if(curve.is_some)
                return new CurveTextAnimationManager(_text, curve.value, 1,1,2,0,-1).maybe<TextAnimationManager>();
            return new Maybe<TextAnimationManager>();
        }

        /// <summary>
        /// Matches by substring on each link id, after ForceMeshUpdate so linkInfo reflects the
        /// current text.
        /// </summary>
        public static bool getContainsLinkSegment(this TMP_Text _text, string _link_segment){
            
            _text.ForceMeshUpdate();
            for (int link_index = 0; link_index < _text.textInfo.linkCount; link_index++)
                if(_text.textInfo.linkInfo[link_index].GetLinkID().Contains(_link_segment))
                    return true;

            return false;
        }

        /// <summary>
        /// Copies one sub-mesh's generated data into the component's mesh. Each uvs0 entry is cast
        /// to Vector2 because the mesh's uv channel takes two components.
        /// </summary>
        static void updateTextMesh(this TMP_Text _text, int _index){
            _text.mesh.vertices = _text.textInfo.meshInfo[_index].vertices;
            _text.mesh.triangles = _text.textInfo.meshInfo[_index].triangles;
            _text.mesh.uv = System.Array.ConvertAll(_text.textInfo.meshInfo[_index].uvs0, _uv => (Vector2)_uv);
            _text.mesh.uv2 = _text.textInfo.meshInfo[_index].uvs2; //not sure this does anything, uv2 should be the distance to the converted world space of the text. (mesh uv2 seems to be used for lightmaps, so might be intended)
            _text.mesh.colors32 = _text.textInfo.meshInfo[_index].colors32;
        }
    }
}
}
