/*
 * Runs the tutorial overlay. A menu-controller component starts a story graph for a chosen case,
 * and a navigator walks that graph, writing dialogue into per-speaker boxes and tinting speaker
 * portraits. Event nodes go to an events runner, which runs them as coroutines on the handler
 * under one of several trigger modes. The runner also moves UI elements into tutorial layers and
 * back, and tracks spawned objects by string key. The handler can hand control back to the player
 * until checkState sees a case snapshot that passes a stored predicate. setUp must run before a
 * tutorial starts, because it builds the navigator and records the default background material.
 */
using Nodes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tutorial {
    /// <summary>
    /// Holds the state shared by tutorial events: running coroutines keyed by event id, the
    /// original hierarchy slots of moved UI elements, and spawned objects keyed by string. The
    /// navigator builds a fresh runner in its constructor, so each setUp starts with empty tables.
    /// </summary>
    public class TutorialEventsRunner : IEventsRunner
    {
        /// <summary>
        /// An entry is added by startEvent and removed by that coroutine's attached callback, so a
        /// key is present only while its event is running. A second start under the same id
        /// replaces the entry.
        /// </summary>
        Dictionary<string,Coroutine> event_coroutines = new Dictionary<string, Coroutine>();
        /// <summary>
        /// Stores the parent and sibling index each element had before displace moved it. Entries
        /// are overwritten by a later displace and are not removed on reset.
        /// </summary>
        Dictionary<RectTransform,(Transform,int)> initial_hierachal_position = new Dictionary<RectTransform,(Transform,int)>();

        /// <summary>
        /// Default layer for displaced elements and created objects, used when _above is false.
        /// </summary>
        private RectTransform tutorial_parent;
        /// <summary>
        /// Layer used instead when _above is true.
        /// </summary>
        private RectTransform tutorial_parent_above;

        /// <summary>
        /// Maps caller keys to spawned instances. createObject refuses a key that is already
        /// present, and deleteObject and messageObjectForRemoval both drop the entry.
        /// </summary>
        private Dictionary<string,GameObject> tutorial_objects = new Dictionary<string,GameObject>();

        /// <summary>
        /// Speakers whose portraits closeExcept leaves untouched, in both the grey and the white
        /// branch.
        /// </summary>
        public HashSet<DialogueSpeachers> to_ignore = new HashSet<DialogueSpeachers>();

        /// <summary>
        /// Exposes the handler as the MonoBehaviour that hosts event coroutines.
        /// </summary>
        public MonoBehaviour coroutine_mono {get{return tutorial_handler;}}

        public TutorialHandler tutorial_handler {get; private set;}

        public TutorialReferences tutorial_references {get; private set;}
        /// <summary>
        /// Each runner gets its own instance from freshRandom when it is constructed.
        /// </summary>
        public System.Random random { get; private set; } = GaldeRex.Extensions.Random.RandomExtensions.freshRandom();

        public TutorialEventsRunner(TutorialHandler _handler,TutorialReferences _references,RectTransform _tutorial_parent,RectTransform _parent_above){
              tutorial_handler = _handler;
              tutorial_references = _references;
              tutorial_parent = _tutorial_parent;
              tutorial_parent_above = _parent_above;
        }

        /// <summary>
        /// This method does not wait for the events itself. _callback is attached to the
        /// multiEventsAnim coroutine instead, and that coroutine is started on the handler.
        /// </summary>
        public void doEvents(List<StoryEventNodeBase> _event_nodes, EventTrigger _trigger, Action _callback)
        {
            GaldeRex.Coroutines.CoroutineLibrary.start<TutorialHandler>(GaldeRex.Coroutines.CoroutineLibrary.addCallback(multiEventsAnim(_event_nodes,_trigger),_callback),tutorial_handler);
        }

        /// <summary>
        /// ALL_IMMIDIATE and ALL_NO_WAIT call every node synchronously in list order, and the
        /// enumerator ends without yielding. The three waiting modes start a child coroutine on the
        /// handler and yield on it, so anything attached after this enumerator waits for the child.
        /// An unknown trigger logs an error and ends without running any node.
        /// </summary>
        public IEnumerator multiEventsAnim(List<StoryEventNodeBase> _event_nodes,EventTrigger _trigger){
            switch (_trigger)
            {
                case EventTrigger.ALL_IMMIDIATE:
                    _event_nodes.ForEach((_e) => { _e.immidiateEvent(this); });
                    break;
                case EventTrigger.ALL_NO_WAIT:
                    _event_nodes.ForEach((_e) => { _e.doEvent(this); });
                    break;
                case EventTrigger.SEQUENTIAL:
                    yield return GaldeRex.Coroutines.CoroutineLibrary.start<TutorialHandler>(doEventsSequential(_event_nodes), tutorial_handler); 
                    break;
                case EventTrigger.ALL_WAIT_FIRST_FINISH:
                    yield return GaldeRex.Coroutines.CoroutineLibrary.start<TutorialHandler>(doEventsAllWaitFirstFinish(_event_nodes), tutorial_handler);
                    break;
                case EventTrigger.ALL_WAIT_ALL_FINISH:
                    yield return GaldeRex.Coroutines.CoroutineLibrary.start<TutorialHandler>(doEventsAllWaitAllFinish(_event_nodes), tutorial_handler);
                    break;
                default:
                      Debug.LogError($"No doEvents function set up for trigger type {_trigger}!");
                      break;
            }
        }

        /// <summary>
        /// Yields on each node's eventCoroutine in turn, so a node starts only after the previous
        /// one ends. An empty list ends at once.
        /// </summary>
        private IEnumerator doEventsSequential(List<StoryEventNodeBase> _event_nodes){
            for (int i = 0; i < _event_nodes.Count; i++)
                yield return _event_nodes[i].eventCoroutine(this);
        }

        /// <summary>
        /// Starts every node together and ends as soon as any one of them completes. The others
        /// keep running and stay in event_coroutines. move_on is captured by every callback, so the
        /// first finish releases the wait. With an empty list no callback is attached, and the loop
        /// keeps yielding.
        /// </summary>
        private IEnumerator doEventsAllWaitFirstFinish(List<StoryEventNodeBase> _event_nodes){
            bool move_on = false;
            _event_nodes.ForEach((_e) => 
            startEvent(_e,GaldeRex.Coroutines.CoroutineLibrary.addCallback(_e.eventCoroutine(this),()=>{ move_on = true; }))
        );
            // Polls once per frame until one of the callbacks sets move_on.
            while (move_on == false)
                yield return null;}

        /// <summary>
        /// Starts every node and ends only when none of their event ids remain in event_coroutines.
        /// Each completion callback from startEvent removes its id. An empty list ends at once.
        /// </summary>
        private IEnumerator doEventsAllWaitAllFinish(List<StoryEventNodeBase> _event_nodes){
            _event_nodes.ForEach((_e) => 
            startEvent(_e,_e.eventCoroutine(this))
        );
            // The check is by id, not by coroutine, so another event started under the same id
            // also keeps this loop waiting.
            while (_event_nodes.Exists((_e) => event_coroutines.ContainsKey(_e.event_id)))
                yield return null;
        }

        /// <summary>
        /// Starts _coroutine on the handler and stores the result under the node's event_id. The
        /// attached callback removes that id, and doEventsAllWaitAllFinish polls for exactly that
        /// removal.
        /// </summary>
        public void startEvent(StoryEventNodeBase _node,IEnumerator _coroutine){
            event_coroutines[_node.event_id] = GaldeRex.Coroutines.CoroutineLibrary.start<TutorialHandler>(GaldeRex.Coroutines.CoroutineLibrary.addCallback(_coroutine,
            () => event_coroutines.Remove(_node.event_id)), tutorial_handler);
        } 
        
        /// <summary>
        /// Moves the given <paramref name="_trans"/> into or out of the <see cref="tutorial_parent"/> transform, recording the original parent and position.
        /// </summary>
        public void displace(RectTransform _trans, bool _reset,bool _above){
            // _above is read only when moving in. A reset always returns the element to its
            // recorded slot.
            if (_reset){
                // Resetting an element that was never displaced only logs an error; the element
                // stays where it is.
                if (!initial_hierachal_position.ContainsKey(_trans)){
                    Debug.LogError("Cannot reset transform giving to initial position as it is not set!");
                    return;
                }
                var initial_position = initial_hierachal_position[_trans];
                _trans.SetParent(initial_position.Item1);
                // SetParent puts the child last, so the recorded index is applied again. For
                // example, an element that was the third child (index 2) goes back to index 2
                // instead of staying at the end.
                _trans.SetSiblingIndex(initial_position.Item2);

            } else {
                // The slot is recorded before the move. If the same element is displaced twice,
                // the second call records the tutorial layer, and a reset then returns it there
                // instead of to its first home.
                initial_hierachal_position[_trans] = (_trans.parent,_trans.GetSiblingIndex());
                // SetParent with one argument keeps the world position, so the element stays where
                // it is on screen while changing layer.
                _trans.SetParent(_above ? tutorial_parent_above : tutorial_parent);
            }
        }

        /// <summary>
        /// Instantiates a new <see cref="GameObject"/> from the given <paramref name="_prefab"/>. The object is placed into the transform referenced by <paramref name="_above"/>. The instantiated asset is recorded in <see cref="tutorial_objects"/> using the given <paramref name="_key"/>.
        /// </summary>
        public GameObject createObject(GameObject _prefab,string _key,bool _above = false){
            // A duplicate key logs an error and returns the existing instance without
            // instantiating, so callers get the same object back.
            if (tutorial_objects.ContainsKey(_key)){
                Debug.LogError($"Object with key {_key} already exists!");
                return tutorial_objects[_key];
            }
            // The instance is created directly under the chosen layer and stored under _key.
            var obj = GameObject.Instantiate(_prefab,_above ? tutorial_parent_above : tutorial_parent);
            tutorial_objects[_key] = obj;
            return obj;
        }

        /// <summary>
        /// Destroys the <see cref="GameObject"/> that has been given the <paramref name="_key"/>.
        /// </summary>
        public void deleteObject(string _key){
            // An unknown key logs an error and changes nothing.
            if (!tutorial_objects.ContainsKey(_key)){
                Debug.LogError($"Object with key {_key} does not exist. Cannot delete it!");
                return;
            }
            // Unity destroys the object at the end of the frame, but the key is freed immediately
            // and can be reused by createObject in the same frame.
            GameObject.Destroy(tutorial_objects[_key]);
            tutorial_objects.Remove(_key);
        }


        /// <summary>
        /// Sends <paramref name="_message"/> to the mapped object, then removes the <see cref="GameObject"/> that has been given the <paramref name="_key"/> from <see cref="tutorial_objects"/>.
        /// </summary>
        public void messageObjectForRemoval(string _key,string _message){
            if (!tutorial_objects.ContainsKey(_key)){
                Debug.LogError($"Object with key {_key} does not exist. Cannot delete it!");
                return;
            }
            // SendMessage invokes the named method on the object's components. The object is not
            // destroyed here, only forgotten, so a later deleteObject with this key logs an error.
            tutorial_objects[_key].SendMessage(_message);
            tutorial_objects.Remove(_key);
        }

        /// <summary>
        /// Returns true for speakers in to_ignore; closeExcept uses it to skip portrait tints.
        /// </summary>
        public bool ignoreSpeacher(DialogueSpeachers _speacher) => to_ignore.Contains(_speacher);
    }

    /// <summary>
    /// Carries the player input and a default text colour for string fetching. The navigator builds
    /// it from the lieutenant text box colour.
    /// </summary>
    public class TutorialGraphStringFetcher : IStringFetcher
    {

        public UnityEngine.Color default_text_colour;

        public UnityEngine.InputSystem.PlayerInput player_input {get; private set;}

        public TutorialGraphStringFetcher(UnityEngine.InputSystem.PlayerInput _input, UnityEngine.Color _text_colour)
        {
            player_input = _input;
            default_text_colour = _text_colour;
        }
    }

    /// <summary>
    /// Owns the tutorial UI. setUp builds the navigator, a graph run is wrapped in openMenu and
    /// closeMenu, and the handler switches between tutorial control and player control while
    /// waiting for a case state. in_tutorial, the raycast block and selection of the continue
    /// button change together in startWait and endWait.
    /// </summary>
    public class TutorialHandler : GaldeRex.Menus.MenuController
    {


        
        [Header("Tutorial References")]

        [SerializeField]
        private TutorialDataSO tutorial_data_so;

        /// <summary>
        /// Turned off in startWait and back on in endWait.
        /// </summary>
        [SerializeField]
        private GameObject raycast_block;

        /// <summary>
        /// Receives UI selection in forceSelect and endWait. It is also passed to the navigator,
        /// which selects it on every dialogue line.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Selectable continue_selectable;

        [SerializeField]

        private UnityEngine.UI.Image lieutenant;
        [SerializeField]
        private UnityEngine.UI.Image detective;

        /// <summary>
        /// Maps NARRATOR to the lieutenant box and OTHER to the detective box. writeDialogue
        /// indexes this map by speaker, so a speaker missing here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<DialogueSpeachers,DialogueBox> getSpeacherBoxes(){
            var mapping = new Dictionary<DialogueSpeachers, DialogueBox>();
            mapping.Add(DialogueSpeachers.NARRATOR,lieutenant_text_box);
            mapping.Add(DialogueSpeachers.OTHER,detective_text_box);
            return mapping;
        }

        
        /// <summary>
        /// Uses the same speaker keys as getSpeacherBoxes. closeExcept greys non-speaking portraits
        /// by each box key without checking, so every box key needs a portrait unless that speaker
        /// is ignored.
        /// </summary>
        private Dictionary<DialogueSpeachers,UnityEngine.UI.Image> getSpeacherImages(){
            var mapping = new Dictionary<DialogueSpeachers, UnityEngine.UI.Image>();
            mapping.Add(DialogueSpeachers.NARRATOR,lieutenant);
            mapping.Add(DialogueSpeachers.OTHER,detective);
            return mapping;
        }

        [SerializeField]
        private DialogueBox lieutenant_text_box;
        [SerializeField]
        private DialogueBox detective_text_box;

        [SerializeField]
        private RectTransform tutorial_object_parent;
        
        [SerializeField]
        private RectTransform tutorial_object_parent_above;

        [SerializeField]
        private UnityEngine.UI.Image tutorial_background;
        [Header("Settings")]
        [SerializeField]
        private Material background_mat;
        
        /// <summary>
        /// Recorded in setUp and restored by removeBackgroundMaterial.
        /// </summary>
        private Material default_background_mat;

        [Header("Debug")]
        [SerializeField]
        private TMPro.TMP_Text debug_progress_text;

        private TutorialStoryGraphNavigator graph_nav;

        /// <summary>
        /// Called when the tutorial ends and when a case-state wait starts, that is, each time
        /// control returns to the player.
        /// </summary>
        private Action on_end_selection;

        public UnityEngine.InputSystem.PlayerInput player_input {get; private set;}

        /// <summary>
        /// True while the graph drives the UI. It is false before start, after endTutorial and
        /// during a case-state wait.
        /// </summary>
        public bool in_tutorial { get; private set; } = false;

        public RectTransform getTextBoxTransform() => lieutenant_text_box.rect_trans;

        /// <summary>
        /// Puts the handler's own background image into _references so events can reach it.
        /// endTutorial is passed as the navigator's finish action. Must run before startTutorial or
        /// onClick, because both use graph_nav.
        /// </summary>
        public void setUp(TutorialReferences _references,UnityEngine.InputSystem.PlayerInput _player_input,Action _on_end_selection){
            player_input = _player_input;
            _references.background_image = tutorial_background;
            graph_nav = new TutorialStoryGraphNavigator(this,getSpeacherBoxes(),lieutenant_text_box.getTextColour(),getSpeacherImages(),_references,_player_input,tutorial_object_parent,tutorial_object_parent_above,debug_progress_text,endTutorial,continue_selectable);
            on_end_selection = _on_end_selection;

            // Read once here, so whatever material the background has at setUp counts as the
            // default from then on.
            default_background_mat = tutorial_background.material;
        }

        public void forceSelect() => continue_selectable.Select();

        /// <summary>
        /// Looks up a graph by case type and number. If none exists, the method returns without
        /// opening the menu or calling on_end_selection.
        /// </summary>
        public void startTutorialLevel(CaseType _case_type,int _case){
            var graph = tutorial_data_so[_case_type,_case];
            if (!graph.is_some)
            {
                return;
            }
            startTutorial(graph.value);
        }

        /// <summary>
        /// The menu is opened and in_tutorial is set before the start node progresses, so the first
        /// node runs with the overlay already open.
        /// </summary>
        public void startTutorial(StoryNodeGraph _tutorial_graph){
            openMenu();
            in_tutorial = true;
            _tutorial_graph.fetchStartNode().progress(graph_nav);
        }

        /// <summary>
        /// Reached through the navigator's onStoryFinish. Clears the flag and runs on_end_selection
        /// before the menu closes.
        /// </summary>
        public void endTutorial(){
            in_tutorial = false;
            on_end_selection();
            closeMenu();
        }

        public void disableRaycastBlock()
        {
            raycast_block.gameObject.SetActive(false);
        }

        public void enableRaycastBlock()
        {
            raycast_block.gameObject.SetActive(true);
        }

        /// <summary>
        /// Compares by reference, so this is true only while background_mat itself is assigned.
        /// </summary>
        public bool hasBackgroundMaterial() => tutorial_background.material == background_mat;

        public void addBackgroundMaterial(){
            tutorial_background.material = background_mat;
        }
        
        public void removeBackgroundMaterial(){
            tutorial_background.material = default_background_mat;
        }

        public UnityEngine.UI.Image getLieutenantImage() => lieutenant;

        /// <summary>
        /// Forwards a UI click to the navigator, which either ends a click wait or skips dialogue.
        /// </summary>
        public void onClick()
        {
            graph_nav.onClick();
        }

        /// <summary>
        /// Holds the pending predicate and callback; empty means no wait is active. Only one wait
        /// exists at a time, and a new waitForCaseState replaces it.
        /// </summary>
        private GaldeRex.Maybe.Maybe<(Func<CaseSnapshot,bool>,Action<CaseSnapshot>)> case_check = new GaldeRex.Maybe.Maybe<(Func<CaseSnapshot, bool>, Action<CaseSnapshot>)>();

        /// <summary>
        /// Returns false when no wait is pending or the predicate fails. On a match it runs the
        /// callback with the same snapshot, clears the wait and then resumes the tutorial, so a
        /// second call with that snapshot returns false.
        /// </summary>
        public bool checkState(CaseSnapshot _snap){
            if (!case_check.is_some)
                 return false;
            if (case_check.value.Item1(_snap))
            {
                case_check.value.Item2(_snap);
                case_check = new GaldeRex.Maybe.Maybe<(Func<CaseSnapshot, bool>, Action<CaseSnapshot>)>();
                endWait();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reached through the navigator's waitForCaseState. Stores the pair, then hands control to
        /// the player.
        /// </summary>
        public void waitForCaseState(Func<CaseSnapshot,bool> _check, Action<CaseSnapshot> _callback){
            case_check = GaldeRex.Maybe.MaybeExtensions.maybe<(Func<CaseSnapshot,bool>,Action<CaseSnapshot>)>((_check,_callback));
            startWait();
        }

        /// <summary>
        /// Same hand-back as endTutorial, except that the menu stays open.
        /// </summary>
        public void startWait()
        {
            in_tutorial = false;
            disableRaycastBlock();
            on_end_selection();
        }

        /// <summary>
        /// Restores tutorial control and puts focus back on the continue button.
        /// </summary>
        public void endWait(){
            in_tutorial = true;
            enableRaycastBlock();
            continue_selectable.Select();
        }
    }
    [Serializable]
    public class TutorialReferences {
        public RectTransform suspect_list;
        public RectTransform ratio;
        public RectTransform board;
        public RectTransform magnifying_glass;

        public UnityEngine.UI.Image background_image;

        public RectTransform clock;
        public RectTransform newspaper;

        public RectTransform dock_lever;
        public RectTransform dock_finish;
        public RectTransform cost_multi_parent;

        public RectTransform cards_parent;

        public Visual.PenManager pen_manager;
        public RubberManager rubber_manager;
        public Visual.PinsController pins_controller;

        /// <summary>
        /// Private base that sets the fields shared by the first two public constructors.
        /// </summary>
        private TutorialReferences(RectTransform _sl,RectTransform _rat, RectTransform _board, RectTransform _magn,Visual.PenManager _pen,RubberManager _rubber, Visual.PinsController _pins){
            suspect_list = _sl;
            ratio = _rat;
            board = _board;
            magnifying_glass = _magn;
            pen_manager = _pen;
            rubber_manager = _rubber;
            pins_controller = _pins;
        }

        public TutorialReferences(RectTransform _sl,RectTransform _rat,RectTransform _clock, RectTransform _board, RectTransform _magn,RectTransform _news,Visual.PenManager _pen,RubberManager _rubber, Visual.PinsController _pins) : this(_sl,_rat,_board, _magn,_pen,_rubber,_pins) {
            clock = _clock;
            newspaper = _news;
        }

        public TutorialReferences(RectTransform _sl,RectTransform _rat, RectTransform _board,RectTransform _magn,Visual.PenManager _pen,RubberManager _rubber, Visual.PinsController _pins,RectTransform _lever,RectTransform _finish) : this(_sl,_rat,_board,_magn,_pen,_rubber,_pins){
            dock_lever = _lever;
            dock_finish = _finish;
        }
        /// <summary>
        /// Passes null for suspect_list, ratio, board and magnifying_glass. Only the two parents
        /// and the three tools are set.
        /// </summary>
        public TutorialReferences(RectTransform _cost_multi_parent,RectTransform _cards_parent,Visual.PenManager _pen,RubberManager _rubber, Visual.PinsController _pins) : this(null,null,null,null,_pen,_rubber,_pins) {
            cost_multi_parent = _cost_multi_parent;
            cards_parent = _cards_parent;
        }

    }
    public partial class TutorialStoryGraphNavigator : IStoryGraphNavigator
    {

        private Dictionary<DialogueSpeachers,DialogueBox> text_boxes;

        private Dictionary<DialogueSpeachers, UnityEngine.UI.Image> speacher_images;

        public TutorialReferences tutorial_references {get; private set;} 

        TMPro.TMP_Text debug_progress_text;

        private Action graph_finish;

        private UnityEngine.UI.Selectable text_box_selectable;

        /// <summary>
        /// Builds its own events runner and string fetcher from the handler's layers, input and
        /// text colour.
        /// </summary>
        public TutorialStoryGraphNavigator(TutorialHandler _handler,Dictionary<DialogueSpeachers,DialogueBox> _boxes, Color _text_colour,Dictionary<DialogueSpeachers,UnityEngine.UI.Image> _speachers,TutorialReferences _references ,UnityEngine.InputSystem.PlayerInput _player_input,RectTransform _parent, RectTransform _parent_above, TMPro.TMP_Text _debug_prog, Action _on_finish,UnityEngine.UI.Selectable _selectable)
        {
            text_boxes = _boxes;
            speacher_images = _speachers;
            tutorial_references = _references;
            debug_progress_text = _debug_prog;
            graph_finish = _on_finish;
            events_runner = new TutorialEventsRunner(_handler,_references,_parent,_parent_above);
            string_fetcher = new TutorialGraphStringFetcher(_player_input,_text_colour);
            handler = _handler;
            text_box_selectable = _selectable;
        }

        public TutorialHandler handler;

        public IStringFetcher string_fetcher { get; private set; }
        public IEventsRunner events_runner { get; private set; }

        /// <summary>
        /// Each portrait's running coroutines are stopped before the fade starts, so an earlier
        /// tint or fade cannot compete with it.
        /// </summary>
        public void closeText()
        {
            foreach (var box in text_boxes)
            {
                box.Value.close();
            }

            foreach (var speacher in speacher_images)
            {
                speacher.Value.StopAllCoroutines();
                GaldeRex.Coroutines.CoroutineLibrary.start<UnityEngine.UI.Image>(GaldeRex.Coroutines.CoroutineLibrary.fade(speacher.Value,0f,0.15f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),speacher.Value);
            }
        }

        /// <summary>
        /// Closes every other box and greys its portrait, unless that speaker is ignored. The
        /// speaker's own portrait is tinted white if it exists and is not ignored. For example,
        /// with NARRATOR speaking, the detective box closes and its portrait greys, and the
        /// lieutenant portrait goes white.
        /// </summary>
        public void closeExcept(DialogueSpeachers _speacher)
        {
            foreach (var box in text_boxes)
            {
                if (box.Key != _speacher)
                {
                    box.Value.close();
                    if (!events_runner.ignoreSpeacher(box.Key))
                    {
                        speacher_images[box.Key].StopAllCoroutines();
                        GaldeRex.Coroutines.CoroutineLibrary.start<UnityEngine.UI.Image>(GaldeRex.Coroutines.CoroutineLibrary.fadeToColour(speacher_images[box.Key],Color.grey,0.15f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),speacher_images[box.Key]);
                    }
                } else if (speacher_images.ContainsKey(box.Key) && !events_runner.ignoreSpeacher(box.Key))
                {
                    speacher_images[box.Key].StopAllCoroutines();
                    GaldeRex.Coroutines.CoroutineLibrary.start<UnityEngine.UI.Image>(GaldeRex.Coroutines.CoroutineLibrary.fadeToColour(speacher_images[box.Key],Color.white,0.15f, GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),speacher_images[box.Key]);
                }
            }
        }
        /// <summary>
        /// Shows the graph name and node UID in the debug text.
        /// </summary>
        public void debugProgress(StoryNodeBase _node)
        {
            debug_progress_text.text = $"{_node.graph.name} | Node [{_node.UID}]";
        }

        public void onStoryFinish()
        {
            graph_finish();
        }

        /// <summary>
        /// Other boxes close and portraits tint first. The speaker's box then writes the text, and
        /// its callback resumes the graph with this navigator. Events are sorted by at_char and
        /// then all fired at once through doEvent. OrderBy is stable, so at_char values 5, 0, 5 run
        /// as 0 and then the two 5s in their list order.
        /// </summary>
        public void writeDialogue(DialogueSpeachers _speacher, string _content, List<StoryEventNodeBase> _events, Action<IStoryGraphNavigator> _callback, bool _can_skip, bool _wait_for_click)
        {
            closeExcept(_speacher);
            text_boxes[_speacher].writeDialogue(_content, () => _callback(this),_can_skip,_wait_for_click,false);
            text_box_selectable.Select();
            _events = _events.OrderBy((_e) => _e.at_char).ToList();
            _events.ForEach((_e) => _e.doEvent(events_runner));
        }

        /// <summary>
        /// If tryEndClickWait consumes the click, nothing else happens. Otherwise each open box is
        /// asked to skip, with empty callbacks.
        /// </summary>
        public void onClick()
        {
            if (tryEndClickWait()) return;
            foreach (var b in text_boxes)
            {
                if (b.Value.is_open)
                    b.Value.trySkipDialogue(()=>{},()=>{});
            }
        }

        /// <summary>
        /// Delegates to the handler, which stores the check and hands control to the player.
        /// </summary>
        public void waitForCaseState(Func<CaseSnapshot, bool> _state_check, Action<CaseSnapshot> _callback)
        {
            handler.waitForCaseState(_state_check,_callback);
        }
    }

    /// <summary>
    /// Shows a localised hint in which every {1} is replaced with the prompt text for the current
    /// input. The text is rebuilt whenever the input type changes. setUpAndStart must run before
    /// any fade, because it creates menuing_runner.
    /// </summary>
    public class TutorialTooltip : MonoBehaviour,BraleRo.IAmLocalised {

        [Header("References")]
        [SerializeField]
        private CanvasGroup group;

        [SerializeField]
        private TMPro.TMP_Text text;

        [Header("Settings")]
        [SerializeField]
        private InputAssetPerType input;
        /// <summary>
        /// Fallback text, used when no translation is needed or the lookup fails.
        /// </summary>
        [SerializeField]
        private string tutorial;
        [SerializeField]
        private string localisation_key;

        /// <summary>
        /// Runs the fade coroutines. It is created in setUpAndStart, so fadeIn and the fade-out
        /// methods need that call first.
        /// </summary>
        private GaldeRex.Coroutines.CoroutineRunner menuing_runner;

        private UnityEngine.InputSystem.PlayerInput player_input;

        /// <summary>
        /// Sets up the <see cref="TutorialTooltip"/>, including starting the input checking <see cref="Coroutine"/>. The tooltip fades in when set up.
        /// </summary>
        public void setUpAndStart(UnityEngine.InputSystem.PlayerInput _input){
            player_input = _input;

            menuing_runner = new GaldeRex.Coroutines.CoroutineRunner(this);

            // The text is set before the fade-in starts, so the tooltip never appears without its
            // prompt.
            setToolTipText();

            menuing_runner.run(GaldeRex.Coroutines.CoroutineLibrary.fade(group,1f,0.25f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));

            // checkInput is started on this component directly, not through menuing_runner.
            GaldeRex.Coroutines.CoroutineLibrary.start<TutorialTooltip>(checkInput(),this);
        }

        private void setToolTipText(){
            // string.Replace substitutes every occurrence. For example, "Press {1} to zoom"
            // becomes "Press ", then the input text, then " to zoom".
            text.text = checkTransalte().Replace("{1}",input.getText(player_input, false));
        }

        /// <summary>
        /// Fades out the <see cref="TutorialTooltip"/> using <see cref="GaldeRex.Coroutines.CoroutineLibrary.fade(CanvasGroup, float, float, System.Func{float, float})"/>.
        /// </summary>
        public void fadeOutWithoutDestroy(){
            menuing_runner.run(GaldeRex.Coroutines.CoroutineLibrary.fade(group,0f,0.25f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
        }

        public void fadeIn(){
            menuing_runner.run(GaldeRex.Coroutines.CoroutineLibrary.fade(group,1f,0.25f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc));
        }

        /// <summary>
        /// Fades out the <see cref="TutorialTooltip"/> using <see cref="GaldeRex.Coroutines.CoroutineLibrary.fade(CanvasGroup, float, float, System.Func{float, float})"/>, then destroys the <see cref="GameObject"/>.
        /// </summary>
        public void fadeAndDestroy(){
            // Destroy is attached as the fade's callback, so the object is removed only after it
            // has faded.
            menuing_runner.run(GaldeRex.Coroutines.CoroutineLibrary.addCallback(GaldeRex.Coroutines.CoroutineLibrary.fade(group,0f,0.25f,GaldeRex.Coroutines.CoroutineExtensions.easeInOutFunc),()=>{Destroy(gameObject);}));
        }

        /// <summary>
        /// Checks for changes in the current input, and calls <see cref="setToolTipText"/> when necessary.
        /// </summary>
        private IEnumerator checkInput(){
            // The starting input type is recorded so the text is rebuilt only on an actual change.
            InputType last_input = InputsHelper.getInputType(player_input);
            // Loops for the component's lifetime and checks once per frame.
            while (true){
                var tmp = InputsHelper.getInputType(player_input);
                if (last_input != tmp){
                    last_input = tmp;
                    setToolTipText();
                }
                yield return null;
            }
        }

        private string checkTransalte(){
            string r;
            // Short-circuit evaluation means the translator instance is used only when
            // needs_translation is true. The lookup uses the UI asset and the suffixed key.
            if (BraleRo.BraleRoHandler.needs_translation && BraleRo.BraleRoHandler.instance.translate(localisation_asset,loc_tuto_key,out r))
                return r;
            return tutorial;
        }

        /// <summary>
        /// For example, a localisation_key of "zoom" becomes "zoom [tuto]".
        /// </summary>
        private string loc_tuto_key => localisation_key + " [tuto]";
        BraleRo.AssetKey localisation_asset => Localisation.LocalisationHelper.ui_asset;
    }
}
