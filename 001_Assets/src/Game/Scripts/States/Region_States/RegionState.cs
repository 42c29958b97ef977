/*
 * Base for per-region state. Each subclass names its case type, reacts to a solved case and turns
 * its own values into the string kept in save data. The base keeps the region's quirks together
 * with every quirk those quirks veto, so allowedQuirk can refuse a quirk that is already present
 * or ruled out.
 */
using UnityEngine;
using System.Linq;
using GaldeRex.Extensions.Random;
using System.Collections.Generic;
using GaldeRex.Maybe;

using Random = UnityEngine.Random;

public abstract class _dep_RegionState {
    public Regions                  region;
    public List<CaseQuirks>         case_quirks     { get; protected set; } = new();
    protected List<CaseQuirks>      vetoed_quirks   = new();

    protected Nodes.Logic.RegionDataGraph region_graph;
    public    RegionDataGraphNavigator region_navigator;

    public RegionEventsType     wanted_event;

    public abstract CaseType case_type { get; }

    public _dep_RegionState(Nodes.Logic.RegionDataGraph _graph) {
        region              = _graph.region;
        region_graph        = _graph;
        region_navigator    = new RegionDataGraphNavigator(_graph.fetchStartNode());
    }
    
    public _dep_RegionState(Save._dep_RegionSaveData _save_data) {
        region = _save_data.region;
        setQuirks(_save_data.quirks);
    }

    public virtual void setQuirks(List<CaseQuirks> _quirks) {
        // Both lists are cleared first so vetoes from earlier quirks do not outlive them.
        case_quirks.Clear();
        vetoed_quirks.Clear();
        _quirks.ForEach(addQuirk);
    }

    /// <summary>
    /// Adds the quirk without calling allowedQuirk, so a vetoed or repeated quirk can still be
    /// added here, and repeated vetoes pile up in the list.
    /// </summary>
    public virtual void addQuirk(CaseQuirks _quirk) {
        case_quirks.Add(_quirk);
        Maybe<List<CaseQuirks>>    quirk_vetos = _quirk.getQuirkVetos();
        if (quirk_vetos.is_some)
            vetoed_quirks.AddRange(quirk_vetos.value);
    }

    public virtual bool allowedQuirk(CaseQuirks _quirk) {
        if (case_quirks.Contains(_quirk))
            return (false);

        return (!vetoed_quirks.Contains(_quirk));
    }

    public abstract void onCaseSolve(GameState _state, CaseActionPayload _payload);

    public virtual void onTutorialSolve() {
        case_quirks.Clear();
        vetoed_quirks.Clear();
    }

    public abstract string getUniqueData();
}
