/*
 * Defines a lead event that lengthens the current lead by one case, reported through
 * case_length_offset and shown with a PLUS_ONE_CASE stamp. It makes no random choice, so its text
 * does not vary with show_exact and it saves no data. tryCreateEvent keeps it only while the
 * lead's max_case is at most 10.
 */
using System;
using System.Collections.Generic;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
using UnityEngine;

namespace Leads {
  public class PlusOneCaseEvent : LeadEvent {
    public override LeadEventType event_type => LeadEventType.PLUS_ONE_CASE;

    /// <summary>
    /// Returns an empty Maybe if the lead fails the check or construction throws.
    /// </summary>
    public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, bool _show_exact = false) {
      try {
        var evt = new PlusOneCaseEvent(_rng, _lead, _show_exact);

        if (evt.isValidForCurrentLead(_lead)) {
          return ((LeadEvent)evt).maybe();
        }
        else {
          return new Maybe<LeadEvent>();
        }
      }
      catch {
        return new Maybe<LeadEvent>();
      }

    }

    public PlusOneCaseEvent() : base(null, null, false) { }
    public PlusOneCaseEvent(System.Random _rng, Lead _lead, bool _show_exact) : base(_rng, _lead, _show_exact)
    {
    }

    public PlusOneCaseEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) { }

    /// <summary>
    /// There is no exact variant, so the empty name is just the normal name.
    /// </summary>
    public override string empty_name => name;

    public override string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

    private string englishName() {
      return "DEADLINE EXTENSION";
    }

    public  override string description => LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc);

    private string englishDesc() {
      return $"The current {TextHelper.toString(Keywords.LEAD)} requires an extra {TextHelper.toString(Keywords.CASE)} to be completed.";
    }

    public override List<CaseType> event_case_type => new List<CaseType>{ CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO };

    /// <summary>
    /// One extra case is added to the lead's length.
    /// </summary>
    public override int case_length_offset => 1;

    protected override List<string> english_event_quote_text {
      get {
        var quote_text = new List<string>();

        quote_text.Add("This is bigger than we thought...");
        quote_text.Add("I need more time!");

        return quote_text;
      }
    }

    /// <summary>
    /// Caps how far leads can be extended: a lead with max_case 10 still qualifies, one with 11
    /// does not.
    /// </summary>
    public override bool isValidForCurrentLead(Lead _lead) => _lead.max_case <= 10;

    public override List<StampReference> getStamps(Lead _lead) {
      var stamps = new List<StampReference>();

      stamps.Add(new StampReference(StampType.PLUS_ONE_CASE));

      return stamps;
    }

    public override void helpFacade(LeadEventFacade _facade) {
      _facade.setStamp(StampType.PLUS_ONE_CASE, true);
    }

    /// <summary>
    /// Nothing to persist, because the event's effect is fixed by its type.
    /// </summary>
    protected override string getSaveData() => "";

    private string loc_name_key => $"{event_type} [name]";

    private string loc_desc_key => $"{event_type} [desc]";
  }
}
