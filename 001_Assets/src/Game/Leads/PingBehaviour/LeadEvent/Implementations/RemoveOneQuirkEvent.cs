/*
 * Defines a lead event that removes one randomly chosen in-play quirk clue from the lead.
 * Construction filters the preview's changeable QUIRK_IN_PLAY clues and drops any clue that
 * another event in the list refuses through IClueRemovalFilterEvent. It then picks one clue with
 * the supplied random source; the save constructor rebuilds that choice by matching the stored
 * clue. The event in turn acts as a removal filter, limiting removal events built after it to its
 * own target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Extensions.Random;
using GaldeRex.Maybe;
using Localisation;
using UnityEngine;

namespace Leads {
  public class RemoveOneQuirkEvent : LeadEvent, IClueRemovalFilterEvent {
    /// <summary>
    /// Clue to remove; the exact text, stamp, clue and save members need it to be set.
    /// </summary>
    private Clue selected_clue;

    public override LeadEventType event_type => LeadEventType.REMOVE_QUIRK_CLUE;

    /// <summary>
    /// Set when no clue survives the filters; this makes isValidForCurrentLead fail and makes this
    /// event's filter allow every clue.
    /// </summary>
    public bool initialisation_failed { get; private set; }

    public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact = false) {
      try {
        var evt = new RemoveOneQuirkEvent(_rng, _lead, _events, _show_exact);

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

    public RemoveOneQuirkEvent() : base(null, null, false) { }
    public RemoveOneQuirkEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact) : base(_rng, _lead, _show_exact)
    {
      // An invalid lead returns early without setting initialisation_failed; the validity check in
      // tryCreateEvent still rejects the event.
      if (!isValidForCurrentLead(_lead)) {
        return;
      }

      // A clue is dropped if any event in _events is a removal filter that refuses it. Example: if
      // an earlier removal event chose clue A, its canClueBeRemoved is false for every other clue,
      // so only A can remain, and only if A is a changeable in-play quirk.
      var valid_clues = lead_preview.clues.Where(_c => _c.can_be_changed && _c.clue_type == ClueTypes.QUIRK_IN_PLAY && !_events.Any(_e => _e is IClueRemovalFilterEvent filter_event && !filter_event.canClueBeRemoved(_c))).ToList();

      if (valid_clues.Count == 0) {
        initialisation_failed = true;
        return;
      }

      selected_clue = valid_clues.getRandomElementFromList(_rng);
    }

    /// <summary>
    /// Finds the stored clue among the lead's current clues with isSameAs; on an error the failure
    /// is logged and selected_clue stays null.
    /// </summary>
    public RemoveOneQuirkEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
      try {
        var save_clue = Clue.load(JsonUtility.FromJson<Save.ClueSaveData>(_save.data));

        selected_clue = _lead.clues.Find(_c => save_clue.isSameAs(_c));
      }
      catch (Exception _e) {
        Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_e}");
      }
    }

    public override List<CaseType> event_case_type => new List<CaseType>{ CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO };

    public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName);

    public override string name {
      get {
        if (!show_exact) {
          return LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName);
        }
        return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_name_exact_key, englishNameExact, selected_clue.getName().ToUpper());
      }
    }

    private string englishName() {
      return "ELIMINATE ODDITY";
    }

    private string englishNameExact(string _data) {
      return $"REMOVE {_data}";
    }

    public override string description {
      get {
        if (!show_exact) {
          return LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc);
        }
        return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_desc_exact_key, englishDescExact, selected_clue.getName());
      }
    }

    private string englishDesc() {
      return $"Removes one random {TextHelper.toString(Keywords.QUIRK)} {TextHelper.toString(Keywords.STAMP)}.";
    }

    private string englishDescExact(string _data) {
      return $"Removes {_data}.";
    }

    protected override List<string> english_event_quote_text {
      get {
        var quote_text = new List<string>();

        quote_text.Add("Perhaps we got this wrong, detective?");
        quote_text.Add("We must have been duped at some point along the line.");

        return quote_text;
      }
    }

    /// <summary>
    /// Removal adds no stamp; the removed quirk's stamp is faded instead.
    /// </summary>
    public override List<StampReference> getStamps(Lead _lead) => new List<StampReference>();

    public override List<StampReference> getStampsToFade(Lead _lead) {
      var stamps = new List<StampReference>();

      // Casts the selected clue to QuirkClue to get the quirk that the faded stamp refers to.
      stamps.Add(new StampReference(LeadHelper.toStampType(selected_clue.clue_type), (selected_clue as QuirkClue).quirk_in_focus));

      return stamps;
    }

    public override List<Clue> clues(Lead _lead) => _lead.clues.removeFirst(_c => _c.isSameAs(selected_clue));

    /// <summary>
    /// Fails once initialisation has failed; otherwise the lead needs at least one non-immutable
    /// QUIRK_IN_PLAY clue.
    /// </summary>
    public override bool isValidForCurrentLead(Lead _lead) {
      if (initialisation_failed) {
        return false;
      }

      return _lead.clues.Where(_w => !_w.immutable && _w.clue_type == ClueTypes.QUIRK_IN_PLAY).Count() > 0;
    }

    protected override string getSaveData() => JsonUtility.ToJson(new Save.ClueSaveData(selected_clue));

    /// <summary>
    /// Filter consulted by other events: a failed event blocks nothing, otherwise only the selected
    /// clue may be removed.
    /// </summary>
    public bool canClueBeRemoved(Clue _clue) => initialisation_failed || _clue.isSameAs(selected_clue);

    private string loc_name_key => $"{event_type} [name]";

    private string loc_name_exact_key => $"{event_type} [name_e]";

    private string loc_desc_key => $"{event_type} [desc]";

    private string loc_desc_exact_key => $"{event_type} [desc_e]";
  }
}
