/*
 * Defines a cherries item: a static-sprite food pickup. It counts itself toward the level's cherry
 * total and records a cherry hit when eaten before calling base.Eaten. SpriteScaleEffect grows the
 * sprite while fading it out. Normal and bonus scoring both add 100 points and 0.15 energy and
 * differ only in the sound played.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Items
{
	public class Cherries : Item
	{
		public Cherries(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
		{
			Sprite = new CCSprite(filename);
			AddChild(Sprite);
            // The level total counted here pairs with IncrementHitNumberOfCherries in Eaten for
            // achievements.
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfCherries++;

            InitItem();

            Schedule(Tick);
        }

		public override void Tick(float dt)
		{
			base.Tick(dt);
		}

        public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfCherries();

            base.Eaten();
        }

        public override void SpriteScaleEffect(float dt)
		{
            // Uniform scale grows by 4 per unit of fade time; at 0.25 the sprite is twice its
            // size.
            Sprite.Scale = 1f + 4f * CurrentFadeOutTime;
            // Opacity drops linearly from 255 to 0 over TotalFadeOutTime, in the same way as the
            // candy cane fade.
            Sprite.Opacity = (byte)((TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime * 255f);
        }


        public override void IncreaseScoreAndEnergyNormal()
        {
            // The normal case plays the vegetables sound, while the bonus case plays the food
            // bonus sound.
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_vegetables.wav", false);

            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.15f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);

            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.15f);
        }
    }
}
