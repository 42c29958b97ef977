/*
 * Builds the between-cases screen for the current lead: the lead card, the clue quirks, the region
 * panel and gamepad focus on the continue button. Pressing continue loads the game scene.
 */
using UnityEngine;

using Save;
using ControllerSupport;
using UnityEngine.UI;

using GaldeRex.Extensions.Random;
using GaldeRex.Serializable;
using Leads;
using System;
using UnityEngine.InputSystem;
using CaseSelection;
using Visual;

public class LeadStasisManager : MonoBehaviour
{
    [SerializeField] RegionsSO regions_data;
    
    [Header("References")]
    [SerializeField] LeadFacade facade;
    [SerializeField] QuirksStasisViewer quirks_viewer;
    [SerializeField] LeadStasisRegionManager regional_manager;
    [SerializeField] Button continue_button;

    void Start()
    {
        Lead current_lead = GameHandler.State.current_lead.value;

        System.Random random = RandomExtensions.freshRandom();
        
        // The region name comes from regions data indexed by the lead's case type after fromType.
        facade.setCurrentLead(current_lead, regions_data[current_lead.case_type.fromType()].region_name);

        quirks_viewer.setUpClues(current_lead.clues, random);
        
        quirks_viewer.setUpControllerSupport(continue_button);
        
        regional_manager.setUpLead(current_lead);
        
        if(GameHandler.instance.using_gamepad) {continue_button.Select();}
    }

    public void continueLead()
    {
        GameHandler.instance.moveToScene("GameScene", false);
    }

    /// <summary>
    /// Every switch to a gamepad selects continue, replacing any current selection.
    /// </summary>
    public void onInputChange(PlayerInput _input)
    {
        if (_input.isUsingGamepad())
        {
            continue_button.Select();
        }
    }
}
