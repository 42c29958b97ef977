/*
 * Holds meta-progression that lasts across runs: per-region tier, xp and run counts, the
 * custom-mode unlock, and the chosen difficulty. A finished run enters through
 * GameMetaData.onRunEnd, which fires achievements, passes the stats to that region's
 * RegionProgressionSaveData to update counters and xp, and then runs checkUnlocks to add regions
 * whose thresholds are now met. Regions are unlocked by adding them to region_progression at tier
 * 1. A region can be played at a lower selected tier, but xp is gained only when playing at its
 * highest tier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Serializable;
using Save;
using UnityEngine;

namespace Save
{
    /// <summary>
    /// Saving progression, unlocks and difficulty metadata
    /// </summary>
    [Serializable]
    public class GameMetaData
    {
        public bool intro_cutscene_played;
        
        /// <summary>
        /// Only regions present here can record runs; regionUnlocked also needs a tier above zero.
        /// </summary>
        public SerializableDictionary<Regions, RegionProgressionSaveData> region_progression;

        public bool custom_mode_unlocked;

        public static int custom_mode_unlock_tier => 3;

        public static int casino_unlock_tier => 3;
        public static int docks_unlock_tier => 3;

        public static int syndicate_unlock_tier => 12;

        /// <summary>
        /// The explicit values put EASY below and CHALLENGE above DEFAULT.
        /// </summary>
        public enum Difficulty
        {
            EASY = -1,
            DEFAULT = 0,
            CHALLENGE = 1
        }
        
        public string file_name = "";

        public Difficulty difficulty;

        /// <summary>
        /// A fresh profile starts with only the office, at tier 1 with 0 xp.
        /// </summary>
        public GameMetaData() : this(new Dictionary<Regions, RegionProgressionSaveData> { { Regions.OFFICE, new RegionProgressionSaveData(1, 0) } }) { }

        public GameMetaData(Dictionary<Regions, RegionProgressionSaveData> _prog)
        {
            region_progression = _prog.makeSerializable();
        }

        public Dictionary<Regions, RegionProgressionSaveData> getProgressionUnserialized()
        {
            return region_progression.unserialize();
        }

        public bool regionUnlocked(Regions _region)
        {
            return region_progression.ContainsKey(_region) && region_progression[_region].tier > 0;
        }

        public int getSummedTiers()
        {
            // Sums the highest reached tier, not the selected tier: office 9, casino 9, docks 9
            // and syndicate 1 give 28.
            return getProgressionUnserialized().Aggregate(0, (_a, _p) => _a + _p.Value.tier);
        }

        public int getTierOfRegion(Regions _region)
        {
            if (!region_progression.ContainsKey(_region)) return 0;
            // Returns the selected tier, or 0 for a region that is not present.
            return region_progression[_region].using_tier;
        }
        
        public void setTierOfRegion(Regions _region, int _tier)
        {
            if (!region_progression.ContainsKey(_region)) return;
            region_progression[_region].setUsingTier(_tier);
        }

        public bool isRegionUsingCustomTier(Regions _region)
        {
            if (!region_progression.ContainsKey(_region)) return false;

            // True exactly when the selected tier equals the region's highest reached tier; false
            // for a missing region.
            return region_progression[_region].using_tier == region_progression[_region].tier;
        }

        public bool regionWantsNewSets(Regions _region)
        {
            if (!region_progression.ContainsKey(_region)) return false;
            return region_progression[_region].force_new;
        }

        public void resetRegionWantsNewSet(Regions _region)
        {
            if (!region_progression.ContainsKey(_region)) return;
            region_progression[_region].force_new = false;
        }

        /// <summary>
        /// Returns true only when the run raised the region's tier; custom runs and regions that
        /// are not present return false without changing anything.
        /// </summary>
        public bool onRunEnd(GameStats.RunStats _stats)
        {
            if (_stats.run_region == Regions.CUSTOM) return false;

            if (!region_progression.ContainsKey(_stats.run_region))
            {
                Debug.LogError($"Finished run in {_stats.run_region} that is not unlocked!");
                return false;
            }

            if (_stats.run_region == Regions.SYNDICATE && _stats.run_won)
            {
                SteamHelper.tryAchieve(Achiements.BEAT_SYNDICATE);
                if (difficulty == Difficulty.CHALLENGE && getSummedTiers() >= 28)
                {
                    SteamHelper.tryAchieve(Achiements.CHALLENGE_ACCEPTED);
                }
            }

            // Tested before the run is applied, so it uses the tier the run was played at.
            if (region_progression[_stats.run_region].using_tier >= RegionProgressionSaveData.max_tier)
            {
                SteamHelper.tryAchieveCompletion(_stats.run_region);
            }

            var _gained_xp = region_progression[_stats.run_region].onRunEnd(_stats);

            
            // A tier-up flags the region as wanting new sets until resetRegionWantsNewSet clears
            // it.
            region_progression[_stats.run_region].force_new = _gained_xp;
            // Runs after the tier change, so a tier-up from this run can unlock a region at once.
            checkUnlocks();
            return _gained_xp;
        }

        void checkUnlocks()
        {
            var _prog = getProgressionUnserialized();
            
            // Unlock Custom
            if (!custom_mode_unlocked)
            {
                // Once set this is never cleared here.
                custom_mode_unlocked = _prog.ContainsKey(Regions.OFFICE) && _prog[Regions.OFFICE].tier >= custom_mode_unlock_tier;
            }
            
            // Unlock Casino
            if (!_prog.ContainsKey(Regions.CASINO) && _prog.ContainsKey(Regions.OFFICE) && _prog[Regions.OFFICE].tier >= casino_unlock_tier)
            {
                region_progression[Regions.CASINO] = new RegionProgressionSaveData(1, 0);
                SteamHelper.tryAchieve(Achiements.UNLOCK_CASINO);
            }
            
            // Unlock Docks
            if (!_prog.ContainsKey(Regions.DOCKS) && _prog.ContainsKey(Regions.CASINO) && _prog[Regions.CASINO].tier >= docks_unlock_tier)
            {
                region_progression[Regions.DOCKS] = new RegionProgressionSaveData(1, 0);
                SteamHelper.tryAchieve(Achiements.UNLOCK_DOCKS);
            }
            
            // Unlock Syndicate
            if (!_prog.ContainsKey(Regions.SYNDICATE) && _prog.ContainsKey(Regions.DOCKS) && _prog[Regions.DOCKS].tier >= 2
                && getTotalTier(_prog) >= syndicate_unlock_tier)
            {
                region_progression[Regions.SYNDICATE] = new RegionProgressionSaveData(1, 0);
                SteamHelper.tryAchieve(Achiements.UNLOCK_SYNDICATE);
            }
        }

        /// <summary>
        /// Missing regions count as 0, and the syndicate tier is left out.
        /// </summary>
        private int getTotalTier(Dictionary<Regions, RegionProgressionSaveData> _prog)
        {
            return ( _prog.ContainsKey(Regions.OFFICE) ? _prog[Regions.OFFICE].tier : 0)
                   + (_prog.ContainsKey(Regions.CASINO) ? _prog[Regions.CASINO].tier : 0)
                   + (_prog.ContainsKey(Regions.DOCKS) ? _prog[Regions.DOCKS].tier : 0);
        }

        public void setDifficulty(Difficulty _diff)
        {
            difficulty = _diff;
        }
    }

    [Serializable]
    public class RegionProgressionSaveData
    {
        public const int max_tier = 9;
        public int tier;

        public int xp;

        public bool force_new;
        /// <summary>
        /// Any value of 0 or below means no override, so using_tier falls back to tier.
        /// </summary>
        public int m_using_tier = -1;
        public int using_tier => m_using_tier > 0 ? m_using_tier : tier;
        public int runs_attempted;
        public int runs_succeeded;

        public int current_streak;

        public RegionProgressionSaveData(int _tier, int _xp)
        {
            // m_using_tier keeps its -1 initializer and force_new stays false.
            var _z = _tier;
            var _x = _xp;
            tier = _z;
            xp = _x;
            runs_attempted = 0;
            runs_succeeded = 0;
            current_streak = 0;
        }

        /// <summary>
        /// A value equal to tier clears the override; any other value is clamped to between 1 and
        /// tier, so with tier 5 a request for 0 stores 1.
        /// </summary>
        public void setUsingTier(int _tier)
        {
            // Dont save if same as tier (which is default)
            if (_tier == tier)
            {
                m_using_tier = -1;
                return;
            }
            m_using_tier = Mathf.Clamp(_tier, 1, tier);
        }

        public bool onRunEnd(GameStats.RunStats _stats)
        {
            runs_attempted++;
            runs_succeeded += _stats.run_won ? 1 : 0;
            // A loss resets the win streak to zero.
            current_streak = _stats.run_won ? current_streak + 1 : 0;
            return gainXp(_stats);
        }

        bool gainXp(GameStats.RunStats _stats)
        {
            // No xp at max tier, on a loss, or when playing below the highest reached tier.
            if (tier >= max_tier || !_stats.run_won || tier != using_tier) return false;
            // Up to tier 5 each win gives 100 xp and so one tier; above that 50, so tier 6 with 0
            // xp goes to 50, then the next win makes 100 and tier 7.
            xp += tier <= 5 ? 100 : 50;
            if (xp >= 100)
            {
                // xp goes back to 0 rather than carrying any excess.
                xp = 0;
                tier++;
                return true;
            }
            return false;
        }
    }
}
