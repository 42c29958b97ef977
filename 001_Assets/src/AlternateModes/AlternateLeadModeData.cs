/*
 * Splits starting an alternate mode that plays as a lead into two steps, which subclasses supply:
 * build a LeadProgressionManager, then build the Lead. The manager is passed into the lead step so
 * it can read state such as the region. startMode runs the two steps in that order and hands both
 * results to GameHandler.instance.startMode. On success, completion reports the mode to the stats
 * with a region derived from the current lead's case type.
 */
using System;
using GaldeRex.Maybe;
using GaldeRex.Generic;
using Leads;
using Save;
using Random = System.Random;


namespace AlternateModes {
    public abstract class AlternateLeadModeData : AlternateModeData {

        public abstract LeadProgressionManager createLeadProgressionManager(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng);

        public abstract Lead createLead(LeadProgressionManager _manager, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng);

        public override void startMode(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression, Random _rng) {
            LeadProgressionManager manager = createLeadProgressionManager(_region, _regions_data, _progression, _rng);
            Lead lead = createLead(manager, _regions_data, _progression, _rng);
            GameHandler.instance.startMode(this, lead, manager.maybe());
        }


        public override void onModeCompleted(GameState _state, bool _success) {
            // Failed runs leave the stats untouched.
            if (!_success) { return; }
            
            // With no current lead, Regions.NONE is recorded instead.
            GameHandler.StatsData.onAltModeFinished(mode_type, _state.current_lead.is_some ? StaticHelper.fromType(_state.current_lead.value.case_type) : Regions.NONE);
        }


        /// <summary>
        /// Maps the three supported regions to their progression managers at the save's current
        /// tier; any other region throws ArgumentException.
        /// </summary>
        protected LeadProgressionManager createBasicProgressionManager(Regions _region, RegionsSO _regions_data, RegionProgressionSaveData _progression) {
            return _region switch {
                Regions.OFFICE => new OfficeLeadProgressionManager(_regions_data, _progression.using_tier),
                Regions.CASINO => new CasinoLeadProgressionManager(_regions_data, _progression.using_tier),
                Regions.DOCKS => new DocksLeadProgressionManager(_regions_data, _progression.using_tier),
                _ => throw new ArgumentException($"Not sure how to create custom lead of region {_region}!")
            };
        }

    }

}
