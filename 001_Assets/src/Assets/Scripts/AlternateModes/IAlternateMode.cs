/*
 * Declares the alternate mode kinds and three interfaces a mode may implement: custom lead events,
 * hooks for case start, interaction and end, and saving its own data as a string.
 */
using Visual;
using Leads;
using System.Collections.Generic;
using System;

namespace AlternateModes{
    /// <summary>
    /// Values are spaced out rather than contiguous, so none can be derived by index.
    /// </summary>
    public enum AlternateModeTypes{
        ONLY_QUIRKS = 100,
        RANDOM_QUIRKS = 101,
        SPECTRES_DREAM = 102,
        TRAITOR_ONLY = 103,
        SURVIVAL = 104,
        COUNTDOWN = 500,
        BANKRUPT_HERO = 600,
        HIDE_AND_SEEK = 700
    }

    public interface IChangeEvents{
        List<LeadEvent> getCustomEvent(LeadProgressionManager _progression, int _case_nb, Lead _lead, System.Random _rng);
    }

    public interface IMessWithCases{
        void onCaseStart(Case _case, GameVisualManager _world);

        void onInteraction(Case _case, GameVisualManager _world);

        void onCaseEnd(Case _case, CaseSnapshot _snap, bool _solved);
   }

   public interface IModeWithData{
        string toSave();
   }

}
