/*
 * Shows one lead event as a clickable card. setUp stores the event and the selection callback,
 * then fills the name, the description and a quoted quote picked with the shared Random. It then
 * passes the card to the event's helpFacade. The icon can be set from role or quirk art, or
 * covered with a stamp. Hovering scales the card through a single coroutine runner, and clicking
 * hands the stored event back to the owning manager's callback.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using GaldeRex.Coroutines;

using GaldeRex.Extensions.Unity;

using System;

using Save;
using GaldeRex.Maybe;
using Visual;

public class LeadEventFacade : MonoBehaviour
{
    [SerializeField] CaseQuirksVisualDataSO quirk_data;
    [SerializeField] RoleVisualDataSO role_data;
    [SerializeField] StampVisualDataSO stamps_data;

    [Header("References")]
    [SerializeField] Image icon;
    [SerializeField] TMP_Text event_name;
    [SerializeField] TMP_Text description;
    [SerializeField] TMP_Text extra_event_text;
    [SerializeField] Button button;

    [Header("Settings")] 
    [SerializeField] Sprite unknown_sprite;
    [SerializeField] Material invert_colours_mat;

    /// <summary>
    /// Both are set only in setUp, so onSelected relies on setUp having run first.
    /// </summary>
    Leads.LeadEvent lead_event;
    Action<Leads.LeadEvent> on_selected;

    CoroutineRunner hovering_runner;

    void Awake()
    {
        // Created in Awake so the runner exists before any pointer event reaches the card.
        hovering_runner = new CoroutineRunner(this);
    }

    public void setUp(Leads.LeadEvent _event, System.Random _random, Action<Leads.LeadEvent> _on_selected)
    {
        lead_event = _event;
        on_selected = _on_selected;
        
        event_name.text = _event.name;
        // LeadEventManager passes the same Random to every card, so which quote each card gets
        // depends on the order the cards are set up in.
        extra_event_text.text = Localisation.LocalisationHelper.inQuotes(_event.getRandomEventQuoteText(_random));
        description.text = _event.description;

        _event.helpFacade(this);
    }

    public void setUpControllerSupport(Selectable _left, Selectable _right)
    {
        button.setNavigationHorizontal(_left, _right);
    }

    public Selectable getSelectable()
    {
        return button;
    }

    public void setIconAsRole(Roles _role)
    {
        icon.sprite = role_data[_role];
    }

    public void setIconAsQuirk(CaseQuirks _quirk)
    {
        icon.sprite = quirk_data[_quirk];
    }
    
    public void setStamp(Leads.StampType _stamp, bool _fade_icon = true)
    {
        // The stamp is built with unknown_sprite as its custom icon and parented under the icon.
        // Its local position is then zeroed so it sits centred on the icon.
        StampFacade stamp = stamps_data.createStampWithCusomIcon(new Leads.StampReference(_stamp), unknown_sprite,
            icon.transform, 0.6f);
        stamp.setBackgroundMaterial(invert_colours_mat);
        stamp.removeIconMaterial();
        stamp.transform.localPosition = Vector3.zero;

        // By default the icon is kept white but made fully transparent, so only the stamp is
        // visible.
        if (_fade_icon)
        {
            icon.color = new Color(1f, 1f, 1f, 0f);    
        }
    }

    public void onPointerEnter()
    {
        // Grows to 1.06 over 0.35 seconds on enter and eases back to 1 over 0.25 seconds on exit,
        // both through the same runner.
        hovering_runner.run(CoroutineLibrary.scaleTransform(transform, 1.06f, 0.35f, CoroutineExtensions.easeInOutFunc));
    }

    public void onPointerExit()
    {
        hovering_runner.run(CoroutineLibrary.scaleTransform(transform, 1f, 0.25f, CoroutineExtensions.easeInOutFunc));
    }

    public void onSelected()
    {
        on_selected(lead_event);
    }

    public TMP_Text getDescriptionText()
    {
        return description;
    }
}
