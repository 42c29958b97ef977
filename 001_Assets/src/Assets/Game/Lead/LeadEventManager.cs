/*
 * Runs the scene where the player picks an event for the current lead. Start reuses saved choices
 * if any exist. Otherwise it asks the region's progression manager for new ones, stores their save
 * form and saves, so a reload offers the same choices. Picking an event fades the stamps the event
 * names. If the event brings new stamps, the cards fade out, the lead card moves to the centre and
 * the player places each stamp in turn. The event is then applied and the stasis scene loads.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.InputSystem;

using GaldeRex.Coroutines;

using Leads;

using GaldeRex.Extensions.Random;
using GaldeRex.Extensions.Unity;

using Hover;
using ControllerSupport;
using Save;
using System;
using Localisation;
using Visual;

public class LeadEventManager : MonoBehaviour
{
    [SerializeField] RegionsSO regions_data;
    
    [Header("References")]
    [SerializeField] RectTransform events_parent;
    [SerializeField] LeadFacade lead_to_stamp;
    [SerializeField] CanvasGroup event_group;
    [SerializeField] BaseInputHandler controller_support;
    [SerializeField] ControllerKeySearchHandler controller_key_search;
    
    [Header("Prefabs")]
    [SerializeField] LeadEventFacade facade_prefab;

    /// <summary>
    /// Rebuilt by setUp. onInputDeviceChange and controllerFocus read element 0, which needs at
    /// least one card.
    /// </summary>
    List<LeadEventFacade> event_facades = new List<LeadEventFacade>();

    /// <summary>
    /// Set on the first accepted pick and never cleared in this class, so every later click on any
    /// card is ignored.
    /// </summary>
    bool selection_made;

    MultiCoroutineRunner lead_mover_runner;
    CoroutineRunner event_fade_runner;

    void Awake()
    {
        lead_mover_runner = new MultiCoroutineRunner(this);
        event_fade_runner = new CoroutineRunner(this);
    }

    void Start()
    {
        Lead current_lead = GameHandler.State.current_lead.value;
        
        // One fresh Random serves loading, choice generation and the cards' quote picks.
        System.Random random = RandomExtensions.freshRandom();

        // A non-empty list means choices were generated and saved but not yet applied, because
        // applyEventAndMoveOn clears it.
        if (GameHandler.State.available_event_choices.Count > 0)
        {
            setUp(GameHandler.State.available_event_choices
                .Select(_s => LeadEvent.load(_s, current_lead, random)).ToList(), random
            );
        }
        else
        {
            LeadProgressionManager manager;

            if (GameHandler.State.current_region == Regions.CUSTOM)
            {
                if (!GameHandler.State.custom_progression_manager.is_some)
                {
                    Debug.LogError("No custom progression manager set but in custom region!");
                }

                manager = GameHandler.State.custom_progression_manager.value;
            }
            else if (GameHandler.State.current_region == Regions.SYNDICATE)
            {
                manager = LeadHelper.getSyndicateProgressionManager(GameHandler.State, regions_data);
            }
            else
            {
                manager = LeadHelper.getLeadProgressionManager(GameHandler.State.current_region, regions_data);
            }
            
            List<LeadEvent> events = manager.getEventChoices(current_lead, random);

            // Choices are stored before saving, so reloading this scene takes the branch above
            // instead of drawing new events.
            GameHandler.State.available_event_choices = events.Select(_e => _e.toSave()).ToList();

            setUp(events, random);

            GameHandler.instance.saveGame(false, "");
        }
    }

    public void setUp(List<LeadEvent> _events, System.Random _rnd)
    {
        event_facades = new List<LeadEventFacade>();

        for (int i = 0; i < _events.Count; i++)
        {
            LeadEventFacade facade = Instantiate(facade_prefab, events_parent);
            facade.setUp(_events[i], _rnd, onEventSelected);
            event_facades.Add(facade);
        }

        setUpControllerSupport(event_facades);
    }

    void setUpControllerSupport(List<LeadEventFacade> _facades)
    {
        for (int i = 0; i < _facades.Count; i++)
        {
            // Each card's left neighbour is the previous card and its right neighbour is the next;
            // the ends get null. With three cards, card 1 links to cards 0 and 2, and card 0 has
            // no left link.
            _facades[i].setUpControllerSupport(i == 0 ? null : _facades[i-1].getSelectable(), 
                i + 1 < _facades.Count ? _facades[i+1].getSelectable() : null
            );
        }
        
        // On a gamepad the first card takes focus right away.
        if(GameHandler.instance.using_gamepad) {_facades[0].getSelectable().Select();}
    }

    public void onInputDeviceChange(PlayerInput _input)
    {
        // Focus is only grabbed when switching to a gamepad with nothing selected, so an existing
        // selection is kept.
        if (_input.isUsingGamepad() && !controller_support.isAnythingSelected())
        {
            event_facades[0].getSelectable().Select();
        }
    }

    void onEventSelected(LeadEvent _event)
    {
        // Clicks during a scene transition or after a pick are dropped, so at most one event is
        // applied.
        if(TransitionHandler.instance.is_transitioning || selection_made) return;

        selection_made = true;
        
        Lead current_lead = GameHandler.State.current_lead.value;

        // Stamps the event marks for fading are faded on the lead before any new ones are asked
        // for.
        _event.getStampsToFade(current_lead).ForEach(_s => current_lead.fadeStamp(_s));
        List<StampReference> new_stamps = _event.getStamps(current_lead);
        
        // With no new stamps, the event applies at once and the scene changes without the stamping
        // animation.
        if(new_stamps.Count <= 0) {applyEventAndMoveOn(current_lead, _event); return;}
        
        event_fade_runner.run(CoroutineLibrary.fade(event_group, 0f, 0.75f, CoroutineExtensions.easeInOutFunc));
        
        // The stamping card gets the current lead and its region name. The first stamp starts
        // while the card moves to the centre and rotates back to zero over 0.85 seconds.
        lead_to_stamp.setCurrentLead(GameHandler.State.current_lead.value, regions_data[GameHandler.State.current_lead.value.case_type.fromType()].region_name);
        playerStamp(new_stamps, 0, current_lead, _event);
        lead_mover_runner.run(new []
            {
                CoroutineLibrary.moveTransform(lead_to_stamp.transform, Vector2.zero, 0.85f, CoroutineExtensions.easeOutFunc),
                CoroutineLibrary.rotateTransformSmart(lead_to_stamp.transform, 0f, 0.85f, CoroutineExtensions.easeOutFunc)
            }
        );
    }

    /// <summary>
    /// Places stamps one at a time. Each prepareForStamp callback starts the next index, or applies
    /// the event after the last one. With two stamps, finishing index 0 starts index 1; finishing
    /// index 1 gives 1 + 1 &gt;= 2, so the event is applied.
    /// </summary>
    void playerStamp(List<StampReference> _stamps, int _stamp_id, Lead _lead, LeadEvent _event)
    {
        lead_to_stamp.prepareForStamp(_stamps[_stamp_id],
            () =>
            {
                if (_stamp_id + 1 >= _stamps.Count)
                {
                    applyEventAndMoveOn(_lead, _event);
                }
                else
                {
                    playerStamp(_stamps, _stamp_id + 1, _lead, _event);
                }
            }
        );
    }

    /// <summary>
    /// Applies the event to the lead and empties the saved choices, so the next visit to the event
    /// scene draws new ones. Then the stasis scene loads.
    /// </summary>
    void applyEventAndMoveOn(Lead _lead, LeadEvent _event)
    {
        _lead.applyEvent(_event);
        GameHandler.State.available_event_choices = new List<LeadEventSaveData>();

        GameHandler.instance.moveToScene("StasisScene", true);
    }

    /// <summary>
    /// Acts on button release. If the keyword search menu is open, it closes and focus returns to
    /// the first card. Otherwise it opens and is given every card's description text.
    /// </summary>
    public void controllerFocus(InputAction.CallbackContext _context)
    {
        if (_context.canceled)
        {
            if (!controller_key_search.is_closed)
            {
                controller_key_search.closeMenu();
                event_facades[0].getSelectable().Select();
            }
            else
            {
                controller_key_search.openMenu();
            
                controller_key_search.setUpPageKeywordsLinks(event_facades.Select(_e => _e.getDescriptionText()).ToList());
            }
        }
    }
}
