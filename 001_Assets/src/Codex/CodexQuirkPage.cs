/*
 * Fills an entry page for one quirk, using data built by CaseQuirkHelper and visuals looked up by
 * quirk. A non-empty extra description becomes a single SPECIAL entry. Credit text longer than one
 * character is shown in white.
 */
using GaldeRex;
using GaldeRex.Maybe;
using Quirks;
using System.Collections.Generic;
using UnityEngine;

namespace Codex {

    public class CodexQuirkPage : CodexEntryPage {

        [Space]
        [SerializeField] private CaseQuirksVisualDataSO quirk_visuals;

        public void setUpPage(CaseQuirks _quirk) {
            CaseQuirkData quirk = CaseQuirkHelper.createQuirk(_quirk, false);
            setUp(quirk_visuals[_quirk], quirk.name, quirk.description, quirk.extra_description == "" ? new List<(DescriptionType, string)>() : new List<(DescriptionType, string)> { (DescriptionType.SPECIAL, quirk.extra_description) },
                quirk.credit.Length > 1 ? new Maybe<(string, Color)>((quirk.credit, Color.white)) : new Maybe<(string, Color)>());
        }

    }
}
