/*
 * Defines a lead event that picks one role clue on a lead and flips it between in play and not in
 * play. Creation goes through tryCreateEvent, which builds the event with a random choice and
 * keeps it only if isValidForCurrentLead still passes afterwards. A save constructor rebuilds the
 * same choice by matching the stored clue against the lead's clues. The chosen clue drives the
 * exact name and description text, the stamps shown and faded, and the clue list returned by
 * clues.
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
  public class InvertRandomRoleStatusEvent : LeadEvent {
    /// <summary>
    /// Clue picked to be inverted, set by the random or save constructor; the exact text, stamp,
    /// clue and save members all need it to be set.
    /// </summary>
    private RoleClue selected_clue;
    /// <summary>
    /// Read first by isValidForCurrentLead; it defaults to false, so an instance whose constructor
    /// never sets it, such as one from a failed load or the parameterless constructor, reports
    /// itself invalid.
    /// </summary>
    private bool valid_event;

    public override LeadEventType event_type => LeadEventType.INVERT_RANDOM_ROLE_CLUE;

    /// <summary>
    /// Returns an empty Maybe when the new event fails the validity check or construction throws,
    /// so a returned event has passed that check after its clue was chosen.
    /// </summary>
    public static Maybe<LeadEvent> tryCreateEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact = false) {
      try {
        var evt = new InvertRandomRoleStatusEvent(_rng, _lead, _events, _show_exact);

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

    public InvertRandomRoleStatusEvent() : base(null, null, false) {
    }

    public InvertRandomRoleStatusEvent(System.Random _rng, Lead _lead, List<LeadEvent> _events, bool _show_exact) : base(_rng, _lead, _show_exact) {
      // Set before the validity check because isValidForCurrentLead returns false while this flag
      // is still at its default.
      valid_event = true;
      if (!isValidForCurrentLead(_lead)) {
        return;
      }

      // This filter, can_be_changed plus RoleClue.canBeInverted against the lead's roles, prime
      // suspect roles and clues, is not the one isValidForCurrentLead uses, so an empty result is
      // handled separately below.
      var valid_clues = getInvertableClues(_lead);


      if (valid_clues.Count == 0) {
        // Clearing the flag makes the later isValidForCurrentLead call in tryCreateEvent fail, so
        // the event is discarded.
        valid_event = false;
        return;
      }

      var clue_to_change = valid_clues.getRandomElementFromList(_rng);


      selected_clue = clue_to_change;

      valid_event = true;
    }

    /// <summary>
    /// Deserialises the stored clue and looks up the lead's own matching clue with isSameAs, so
    /// selected_clue refers to an instance in the lead's list; on any exception the error is logged
    /// and valid_event stays false.
    /// </summary>
    public InvertRandomRoleStatusEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) {
      try {
        var save_clue = Clue.load(JsonUtility.FromJson<Save.ClueSaveData>(_save.data)) as RoleClue;

        selected_clue = _lead.clues.Find(_c => save_clue.isSameAs(_c)) as RoleClue;

        valid_event = true;
      }
      catch (Exception _e) {
        Debug.LogError($"Failed to load lead event {event_type}!\nData: {_save.data}\nError: {_e}");
      }
    }

    public override string empty_name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName);

    public override string name {
      get {
        if(!show_exact) {
          return LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName);
        }

        // The exact name upper-cases the selected role's facade name and fills it into the
        // template.
        return LocalisationHelper.checkTranslationWithData(localisation_asset, loc_name_exact_key, englishNameExact, selected_clue.facade.name.ToUpper());
      }
    }

    private string englishName() {
      return "CLERICAL MISTAKE";
    }

    private string englishNameExact(string _data) {
      return $"INVERT {_data}'S STATUS";
    }


    public override string description {
      get {
        if (!show_exact) {
          return LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDesc);
        }
        // The second value names the state after inversion: a clue that is currently ROLE_IN_PLAY
        // is described as becoming NOT_IN_PLAY, and any other type as becoming IN_PLAY; the
        // English fallback builds the same pair.
        return LocalisationHelper.checkTranslationWithReplace(localisation_asset, loc_desc_exact_key, englishDescExactWithDataFilled, true, new string[] { selected_clue.facade.name, selected_clue.clue_type == ClueTypes.ROLE_IN_PLAY ? TextHelper.toString(Keywords.NOT_IN_PLAY) : TextHelper.toString(Keywords.IN_PLAY) });
      }
    }

    private string englishDesc() {
      return $"A random {TextHelper.toString(Keywords.ROLE)} {TextHelper.toString(Keywords.STAMP)} is inverted, making a {TextHelper.notInPlayRole} {TextHelper.toString(Keywords.IN_PLAY)}, or an {TextHelper.inPlayRole} {TextHelper.toString(Keywords.NOT_IN_PLAY)}.";
    }

    private string englishDescExactWithDataFilled() => englishDescExact(selected_clue.facade.name, selected_clue.clue_type == ClueTypes.ROLE_IN_PLAY ? TextHelper.toString(Keywords.NOT_IN_PLAY) : TextHelper.toString(Keywords.IN_PLAY));

    private string englishDescExact(string _data, string _data_2) {
      return $"The {_data} will now always be {_data_2}.";
    }

    public override List<CaseType> event_case_type => new List<CaseType> { CaseType.CLOCK, CaseType.DOCKS, CaseType.CASINO };

    protected override List<string> english_event_quote_text {
      get {
        var quote_text = new List<string>();

        quote_text.Add("The Syndicate's been messing with our reports!");
        quote_text.Add("I can't have made a mistake, the Syndicate must be responsible!");

        return quote_text;
      }
    }

    public override bool isValidForCurrentLead(Lead _lead) {
      if (!valid_event) {
        return false;
      }

      return _lead.clues.Where(_c => !_c.immutable && (_c.clue_type == ClueTypes.ROLE_IN_PLAY || _c.clue_type == ClueTypes.ROLE_NOT_IN_PLAY)).ToList().Count > 0;

    }

    /// <summary>
    /// Keeps only changeable RoleClue instances that pass canBeInverted; the cast in Select cannot
    /// yield null because the Where already required a RoleClue.
    /// </summary>
    private List<RoleClue> getInvertableClues(Lead _lead) => _lead.clues.Where(_c => {
      if (_c.can_be_changed) {
        if (_c is RoleClue role_clue) {
          return role_clue.canBeInverted(_lead.lead_roles, _lead.prime_suspect_set.set_roles, _lead.clues);
        }
      }

      return false;
    }).Select(_c => _c as RoleClue).ToList();


    public override List<StampReference> getStamps(Lead _lead) {
      var stamps = new List<StampReference>();

      // Shows the stamp for the flipped status, e.g. a ROLE_IN_PLAY clue yields a ROLE_NOT_IN_PLAY
      // stamp for the same role.
      stamps.Add(new StampReference(selected_clue.clue_type == ClueTypes.ROLE_IN_PLAY ? StampType.ROLE_NOT_IN_PLAY : StampType.ROLE_IN_PLAY, selected_clue.role_in_focus));

      return stamps;
    }
    public override List<StampReference> getStampsToFade(Lead _lead) {
      var stamps = new List<StampReference>();

      // Fades the stamp for the clue's current type, which is the status being replaced.
      stamps.Add(new StampReference(LeadHelper.toStampType(selected_clue.clue_type), selected_clue.role_in_focus));

      return stamps;
    }

    public override List<Clue> clues(Lead _lead) {
      // Example: a ROLE_NOT_IN_PLAY clue becomes ROLE_IN_PLAY, and any other type becomes
      // ROLE_NOT_IN_PLAY.
      var new_clue_type = selected_clue.clue_type == ClueTypes.ROLE_IN_PLAY ? ClueTypes.ROLE_NOT_IN_PLAY : ClueTypes.ROLE_IN_PLAY;  


      var roleClue = new RoleClue(false, selected_clue.role_in_focus, new_clue_type);

      // Removes the first clue matching the selected one, then appends the inverted clue for the
      // same role.
      return _lead.clues.removeFirst(_c => _c.isSameAs(selected_clue)).add(roleClue);
    }

    /// <summary>
    /// Read back by the save constructor, which matches this clue against the lead's clues.
    /// </summary>
    protected override string getSaveData() => JsonUtility.ToJson(new Save.ClueSaveData(selected_clue));

    /// <summary>
    /// Keys are built from the enum name, e.g. "INVERT_RANDOM_ROLE_CLUE [name]"; the exact variants
    /// use the [name_e] and [desc_e] suffixes.
    /// </summary>
    private string loc_name_key => $"{event_type} [name]";

    private string loc_name_exact_key => $"{event_type} [name_e]";

    private string loc_desc_key => $"{event_type} [desc]";

    private string loc_desc_exact_key => $"{event_type} [desc_e]";
  }
}
