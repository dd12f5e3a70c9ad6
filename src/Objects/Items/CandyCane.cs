/*
 * Defines a candy cane pickup that starts the frog's power mode when eaten. Whichever score method
 * is chosen, it awards 150 points and 0.075 energy with the power-up sound. It reshapes its
 * fade-out by overriding SpriteScaleEffect.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;

namespace Obnelio.ToadsWorld.Objects.Items
{
	public class CandyCane : Item
	{
		public CandyCane(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
		{
			Sprite = new CCSprite(filename);
			AddChild(Sprite);
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfCandyCanes++;

            InitItem();

            Schedule(Tick);
        }

		public override void Tick(float dt)
		{
			base.Tick(dt);
		}

		public override void SpriteScaleEffect(float dt)
		{
			// Opacity and width shrink linearly to zero while height grows with elapsed fade time.
			// For example, with TotalFadeOutTime 0.5 and CurrentFadeOutTime 0.25, opacity is 127,
			// ScaleX is 0.5 and ScaleY is 2.5.
			Sprite.Opacity = (byte)((TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime * 255f);
			Sprite.ScaleX = (TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime;
			Sprite.ScaleY = 1 + 6f * CurrentFadeOutTime;
		}

		public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfCandyCanes();
            // Eating it starts the frog's power mode, which freezes the insects.
            Frog.StartPowerMode();

            base.Eaten();
        }


        public override void IncreaseScoreAndEnergyNormal()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_power_up.wav", false);

            SceneManager.Current.GetScore().AddScore(150);
            SceneManager.Current.GetScore().AddEnergy(0.075f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_power_up.wav", false);

            SceneManager.Current.GetScore().AddScore(150);
            SceneManager.Current.GetScore().AddEnergy(0.075f);
        }
    }
}
