/*
 * Defines a lead event that adds a PUBLIC_UNREST quirk clue to the lead, described to the player
 * as stopping reputation from being regained when a case is solved. It makes no random choice and
 * saves no data. It is valid only while the lead does not already hold that quirk, so it applies
 * at most once per lead.
 */
using System.Collections.Generic;
using System.Linq;
using Localisation;
using GaldeRex.Extensions.Collections;

namespace Leads {
  public class PublicUnresetEvent : LeadEvent {
    public override LeadEventType event_type => LeadEventType.PUBLIC_UNREST;

    public override List<CaseType> event_case_type => new List<CaseType> { CaseType.DOCKS, CaseType.CLOCK };

    public PublicUnresetEvent() : base(null, null, false) { }
    /// <summary>
    /// Always passes true for show_exact, though the name and description here do not depend on it.
    /// </summary>
    public PublicUnresetEvent(System.Random _rng, Lead _lead) : base(_rng, _lead, true) { }

    public PublicUnresetEvent(Save.LeadEventSaveData _save, Lead _lead, System.Random _rng) : base(_save, _lead, _rng) { }

    public override string empty_name => name;

    public override string name => LocalisationHelper.checkTranslation(localisation_asset, loc_name_key, englishName, false);

    private string englishName() {
      return "Public Unrest";
    }

    public override string description => LocalisationHelper.checkTranslation(localisation_asset, loc_desc_key, englishDescription);

    private string englishDescription() {
      return $"You no longer regain {TextHelper.toString(Keywords.REPUTATION)} when solving a {TextHelper.toString(Keywords.CASE)}.";
    }

    protected override List<string> english_event_quote_text {
      get {
        var quote_text = new List<string>();

        quote_text.Add("If we don't stop the Syndicate soon, the papers will eat us alive!");
        quote_text.Add("Riots have started in the streets! They want the Syndicate gone.");

        return quote_text;
      }
    }
    /// <summary>
    /// Appends the quirk clue to the lead's clues; isValidForCurrentLead is what keeps a second
    /// copy from being added.
    /// </summary>
    public override System.Collections.Generic.List<Clue> clues(Lead _lead) => _lead.clues.add(new QuirkClue(false, CaseQuirks.PUBLIC_UNREST));
    public override List<StampReference> getStamps(Lead _lead) {
      var stamps = new List<StampReference>();

      stamps.Add(new StampReference(StampType.PUBLIC_UNREST));

      return stamps;
    }
    public override void helpFacade(LeadEventFacade _facade) {
      _facade.setStamp(StampType.PUBLIC_UNREST, true);
    }

    /// <summary>
    /// Any QuirkClue whose quirk is PUBLIC_UNREST makes the event invalid; clues of other types are
    /// ignored.
    /// </summary>
    public override bool isValidForCurrentLead(Lead _lead) {
      return !_lead.clues.Any(_c => {
        if (_c is QuirkClue quirk_clue) {
          return quirk_clue.quirk_in_focus == CaseQuirks.PUBLIC_UNREST;
        }
        else {
          return false;
        }
      });
    }

    /// <summary>
    /// There is no state beyond the type, so the save data is empty.
    /// </summary>
    protected override string getSaveData() => "";

    private string loc_name_key => $"{event_type} [name]";

    private string loc_desc_key => $"{event_type} [desc]";
  }
}
