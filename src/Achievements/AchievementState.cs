/*
 * Holds the counters that achievement checks read during a run: per-level counts of things in the
 * level, per-level hits, run totals, jump counts, timers, and an insect streak that drives super
 * flow. Each Increment method raises the per-level counter and its run total together. ResetState
 * clears the whole run. ResetLevelState clears only per-level values, so totals, the streak and
 * the super flow flag carry over between levels.
 */
using System;
using System.Linq;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementState
    {
        /// <summary>
        /// Nothing in this class raises the levelNumberOf counters; they are only zeroed here, so
        /// the caller sets them.
        /// </summary>
        public int levelNumberOfMosquitos { get; set; }
        public int levelNumberOfBees { get; set; }
        public int levelNumberOfDragonflies {get;set;}
        public int levelNumberOfCherries {get;set;}
        public int levelNumberOfLemons {get;set;}
        public int levelNumberOfCandyCanes {get;set;}
        public int levelNumberOfPlums {get;set;}
        public int levelNumberOfBalloons {get;set;}
        public int levelNumberOfPonds { get; set; }
        public int levelNumberOfSoaps { get; set; }
        /// <summary>
        /// These per-level hit counts are cleared by ResetLevelState. The matching Total counters
        /// are cleared only by ResetState.
        /// </summary>
        public int hitNumberOfMosquitos {get;set;}
        public int hitNumberOfBees {get;set;}
        public int hitNumberOfDragonflies {get;set;}
        public int hitNumberOfCherries {get;set;}
        public int hitNumberOfLemons {get;set;}
        public int hitNumberOfCandyCanes {get;set;}
        public int hitNumberOfPlums {get;set;}
        public int hitNumberOfBalloons {get;set;}
        public int hitNumberOfPonds {get;set;}
        public int hitNumberOfSoaps {get;set;}
        public int hitNumberOfMosquitosTotal {get;set;}
        public int hitNumberOfBeesTotal {get;set;}
        public int hitNumberOfDragonfliesTotal {get;set;}
        public int hitNumberOfCherriesTotal {get;set;}
        public int hitNumberOfLemonsTotal {get;set;}
        public int hitNumberOfCandyCanesTotal {get;set;}
        public int hitNumberOfPlumsTotal {get;set;}
        public int hitNumberOfBalloonsTotal {get;set;}
        public int hitNumberOfPondsTotal {get;set;}
        public int hitNumberOfSoapsTotal {get;set;}
        /// <summary>
        /// Stores the longest streak seen in the run, measured beyond the super flow threshold
        /// rather than as the raw streak length.
        /// </summary>
        public int maxNumberOfInsectsInARowTotal {get;set;}
        /// <summary>
        /// Holds the current streak. ResetLevelState does not touch it, so a streak can continue
        /// into the next level.
        /// </summary>
        public int hitNumberOfInsectsInARow {get;set;}
        public int numberOfBalloonTricksTotal { get; set; }
        public int numberOfJumpsTotal { get; set; }
        public int numberOfJumps { get; set; }
        public float lastBounce { get; set; }
        /// <summary>
        /// Set by ResetSuperFlowMode and cleared only by ResetState. A single break at any earlier
        /// point in the run blocks the level 3 check in Achievement27.
        /// </summary>
        public bool superFlowBrokeTotal { get; set; }
        public float time {get;set;}
        public float timeTotal { get; set; }

        /// <summary>
        /// Streak length at which super flow starts. IsInSuperFlowMode and the max-streak
        /// calculation both rely on it.
        /// </summary>
        private const int superFlowStartingPoint = 10;

        /// <summary>
        /// Clears the run totals and then the level values, so after this call every property is
        /// zero or false.
        /// </summary>
        public void ResetState()
        {
            hitNumberOfInsectsInARow = 0;
            numberOfBalloonTricksTotal = 0;
            numberOfJumpsTotal = 0;
            hitNumberOfMosquitosTotal = 0;
            hitNumberOfBeesTotal = 0;
            hitNumberOfDragonfliesTotal = 0;
            hitNumberOfCherriesTotal = 0;
            hitNumberOfLemonsTotal = 0;
            hitNumberOfCandyCanesTotal = 0;
            hitNumberOfPlumsTotal = 0;
            hitNumberOfBalloonsTotal = 0;
            hitNumberOfPondsTotal = 0;
            hitNumberOfSoapsTotal = 0;
            maxNumberOfInsectsInARowTotal = 0;
            superFlowBrokeTotal = false;
            timeTotal = 0;
            ResetLevelState();
        }
        /// <summary>
        /// Used between levels. It leaves the streak, superFlowBrokeTotal and every Total counter
        /// unchanged.
        /// </summary>
        public void ResetLevelState()
        {
            levelNumberOfMosquitos = 0;
            levelNumberOfBees = 0;
            levelNumberOfDragonflies = 0;
            levelNumberOfCherries = 0;
            levelNumberOfLemons = 0;
            levelNumberOfCandyCanes = 0;
            levelNumberOfPlums = 0;
            levelNumberOfBalloons = 0;
            levelNumberOfPonds = 0;
            levelNumberOfSoaps = 0;
            hitNumberOfMosquitos = 0;
            hitNumberOfBees = 0;
            hitNumberOfDragonflies = 0;
            hitNumberOfCherries = 0;
            hitNumberOfLemons = 0;
            hitNumberOfCandyCanes = 0;
            hitNumberOfPlums = 0;
            hitNumberOfBalloons = 0;
            hitNumberOfPonds = 0;
            hitNumberOfSoaps = 0;
            numberOfJumps = 0;
            time = 0;
            lastBounce = 0;
        }
        public void IncrementHitNumberOfMosquitos()
        {
            hitNumberOfMosquitos++;
            hitNumberOfMosquitosTotal++;
        }
        public void IncrementHitNumberOfBees()
        {
            hitNumberOfBees++;
            hitNumberOfBeesTotal++;
        }
        public void IncrementHitNumberOfDragonflies()
        {
            hitNumberOfDragonflies++;
            hitNumberOfDragonfliesTotal++;
        }
        public void IncrementHitNumberOfCherries()
        {
            hitNumberOfCherries++;
            hitNumberOfCherriesTotal++;
        }
        public void IncrementHitNumberOfLemons()
        {
            hitNumberOfLemons++;
            hitNumberOfLemonsTotal++;
        }
        public void IncrementHitNumberOfCandyCanes()
        {
            hitNumberOfCandyCanes++;
            hitNumberOfCandyCanesTotal++;
        }
        public void IncrementHitNumberOfPlums()
        {
            hitNumberOfPlums++;
            hitNumberOfPlumsTotal++;
        }
        public void IncrementHitNumberOfBalloons()
        {
            hitNumberOfBalloons++;
            hitNumberOfBalloonsTotal++;
        }
        public void IncrementHitNumberOfPonds()
        {
            hitNumberOfPonds++;
            hitNumberOfPondsTotal++;
        }
        public void IncrementHitNumberOfSoaps()
        {
            hitNumberOfSoaps++;
            hitNumberOfSoapsTotal++;
        }
        public void IncrementNumberOfJumps()
        {
            numberOfJumps++;
            numberOfJumpsTotal++;
        }
        public void IncrementHitNumberOfInsectsInARow()
        {
            hitNumberOfInsectsInARow++;
            // For example, streaks of 9, 10 and 13 give -1, 0 and 3. Because the value starts at
            // 0, only hits beyond the tenth in a row are recorded.
            maxNumberOfInsectsInARowTotal = Math.Max(maxNumberOfInsectsInARowTotal, hitNumberOfInsectsInARow - superFlowStartingPoint);
        }
        /// <summary>
        /// Adds the same delta to the level clock and the run clock, so timeTotal is the sum of
        /// level times since ResetState as long as only this method changes them.
        /// </summary>
        public void IncreaseTime(float deltaTime)
        {
            time += deltaTime;
            timeTotal += deltaTime;
        }
        /// <summary>
        /// Returns true from the tenth hit in a row onward, until ResetSuperFlowMode sets the
        /// streak back to 0.
        /// </summary>
        public bool IsInSuperFlowMode()
        {
            if (hitNumberOfInsectsInARow >= superFlowStartingPoint)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Marks the run as broken even when the streak had not reached super flow, which blocks
        /// the level 3 achievement.
        /// </summary>
        public void ResetSuperFlowMode()
        {
            hitNumberOfInsectsInARow = 0;
            superFlowBrokeTotal = true;
        }
        
   }
}
