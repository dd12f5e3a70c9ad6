/*
 * Defines a bee that hovers in a vertical band below its spawn point while its body is awake,
 * flapping through a three-frame animation. Tick moves it by setting the body's transform
 * directly, freezes it while the frog is in power mode, and stops the animation while the body
 * sleeps. Eaten updates the hit and streak counters before handing over to base.Eaten. The two
 * score methods give 50 points and 0.05 energy, or 200 and 0.1.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Objects.Items
{
	public class Bee : Item
	{
		private CCPoint _originalPosition;

		private bool _moveUp;
		private CCRepeatForever _spriteAction;

		public Bee(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
		{
			_originalPosition.X = position.X;
			_originalPosition.Y = position.Y;

			_moveUp = true;

			Sprite = new CCSprite("sprite_bee_1.png");
			AddChild(Sprite);

			List<CCSpriteFrame> frames = new List<CCSpriteFrame>();

			for (int i = 1; i <= 3; i++)
			{
				frames.Add(CCSpriteFrameCache.SharedSpriteFrameCache[$"sprite_bee_{i}.png"]);
			}

			CCAnimation animation = new CCAnimation(frames, 0.04f) { RestoreOriginalFrame = false };
			// One looping action is reused on every restart. Each frame lasts 0.04 s, so a flap
			// cycle takes 0.12 s.
			_spriteAction = new CCRepeatForever(new CCAnimate(animation));

            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfBees++;

            InitItem();

            Schedule(Tick);
        }

		public override void Tick(float dt)
		{
			base.Tick(dt);
			// Eaten destroyed the body; only the fade in Item.Tick runs from then on.
			if (_eaten) return;

			if (Body.IsAwake())
			{
				if (Sprite.NumberOfRunningActions == 0)
				{
					Sprite.RunAction(_spriteAction);
				}

				if (!Frog.IsInPowerMode)
				{
					// Pixels the bee sits below its spawn point. It turns upward once more than 60
					// px below and downward once above the spawn point, so it swings within that
					// band at 1 world unit per second.
					float distance = _originalPosition.Y - CurrentPosition.y * World.PTM_RATIO;

					if (distance > 60)
					{ _moveUp = true; }
					else if (distance < 0)
					{ _moveUp = false; }

					if (_moveUp)
					{
						CurrentPosition.y += 1f * dt;
					}
					else
					{
						CurrentPosition.y -= 1f * dt;
					}

					Body.SetTransform(CurrentPosition, 0f);
				}
				else
				{
					// Once power mode ends, the empty action list lets the next Tick restart the
					// flapping.
					Sprite.StopAllActions();
				}

				CheckIfMissed();
			}
			else
			{
				if (Sprite.NumberOfRunningActions > 0)
				{
					Sprite.StopAllActions();
				}
			}
		}

        public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfBees();
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfInsectsInARow();

            base.Eaten();
        }


        public override void IncreaseScoreAndEnergyNormal()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food.wav", false);

            SceneManager.Current.GetScore().AddScore(50);
            SceneManager.Current.GetScore().AddEnergy(0.05f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);

            SceneManager.Current.GetScore().AddScore(200);
            SceneManager.Current.GetScore().AddEnergy(0.1f);
        }
    }
}
