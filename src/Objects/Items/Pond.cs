/*
 * A tagged marker node for ponds that tallies them per level and records a pond bounce each time
 * it is hit.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Pond : CCNode
    {
        public const int POND_TAG = 4;
        const int POND_BOUNCE = 2;

        private bool _hitPond;

        public Pond()
        {
            _hitPond = false;
            Tag = POND_TAG;

            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfPonds += 1;
        }

        public void HitPond()
        {
            // Only the first hit on each pond counts toward the hit total, but every hit sets
            // lastBounce to 2.
            if (!_hitPond)
            {
                _hitPond = true;
                SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfPonds();
            }
            SceneManager.Current.GetScore().GetAchievementState().lastBounce = POND_BOUNCE;
        }
    }
}
