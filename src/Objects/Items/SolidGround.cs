/*
 * A tagged marker node for solid ground; each hit sets lastBounce to 1, which never triggers the
 * item bounce bonus.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class SolidGround : CCNode
    {
        public const int SOLID_GROUND_TAG = 3;
        const int SOLID_GROUND_BOUNCE = 1;

        public SolidGround()
        {
            Tag = SOLID_GROUND_TAG;
        }

        public void HitGround()
        {
            SceneManager.Current.GetScore().GetAchievementState().lastBounce = SOLID_GROUND_BOUNCE;
        }
    }
}
