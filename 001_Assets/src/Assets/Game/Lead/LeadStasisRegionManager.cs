/*
 * Adds one region panel for the lead: a reputation panel for office and docks leads, casino chips
 * for casino leads, and nothing for other lead types. The early returns make sure at most one
 * panel is made.
 */
using CaseSelection;
using Leads;
using UnityEngine;
using Visual;

public class LeadStasisRegionManager : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] CaseSelectionReputationManager reputation_manager_prefab;
    [SerializeField] CasinoChipsManager chips_manager_prefab;

    public void setUpLead(Lead _lead)
    {
        if (_lead is OfficeLead office_lead)
        {
            // The reputation panel is placed at the parent's anchor with a zero anchored position.
            CaseSelectionReputationManager manager = Instantiate(reputation_manager_prefab, transform);

            manager.setReputation(office_lead.reputation);

            (manager.transform as RectTransform).anchoredPosition = new Vector3(0f, 0f, 0f);
            
            return;
        }

        if (_lead is CasinoLead casino_lead)
        {
            CasinoChipsManager manager = Instantiate(chips_manager_prefab, transform);
            
            // setUp runs before the chip count is set.
            manager.setUp();
            manager.setChips(casino_lead.chips, false, true);
            
            return;
        }

        if (_lead is DocksLead docks_lead)
        {
            // Docks leads reuse the office reputation prefab with their own reputation value and
            // the same centring.
            CaseSelectionReputationManager manager = Instantiate(reputation_manager_prefab, transform);

            manager.setReputation(docks_lead.reputation);

            (manager.transform as RectTransform).anchoredPosition = new Vector3(0f, 0f, 0f);
        }
    }
}
