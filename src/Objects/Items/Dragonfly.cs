/*
 * Defines a dragonfly that behaves like the bee. While awake it flaps through three frames and
 * drifts between its spawn height and 60 px below it, pinned by SetTransform. It holds still
 * during power mode and stops its animation when the body sleeps. It is worth more: 75 points and
 * 0.06 energy normally, or 300 and 0.12 as a bonus. It counts toward the dragonfly and
 * insects-in-a-row tallies.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Objects.Items
{
	public class Dragonfly : Item
	{
		/// <summary>
		/// Spawn position in pixels; only its Y is read, as the top of the hover band.
		/// </summary>
		private CCPoint _originalPosition;

		private bool _moveUp;
		private CCRepeatForever _spriteAction;

		public Dragonfly(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
		{
			_originalPosition.X = position.X;
			_originalPosition.Y = position.Y;

			_moveUp = true;

			Sprite = new CCSprite("sprite_dragonfly_1.png");
			AddChild(Sprite);

			List<CCSpriteFrame> frames = new List<CCSpriteFrame>();

			for (int i = 1; i <= 3; i++)
			{
				// Frames come from the shared cache, so their spritesheet must be loaded before a
				// dragonfly is built.
				frames.Add(CCSpriteFrameCache.SharedSpriteFrameCache[string.Format("sprite_dragonfly_{0}.png", i)]);
			}

			CCAnimation animation = new CCAnimation(frames, 0.04f) { RestoreOriginalFrame = false };
			_spriteAction = new CCRepeatForever(new CCAnimate(animation));
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfDragonflies++;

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
					// Positive when below the spawn point. The body's y is in world units and is
					// scaled by PTM_RATIO into pixels before comparing.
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

					// Angle 0 keeps it upright, and placing the body directly overrides whatever
					// the physics step did to it.
					Body.SetTransform(CurrentPosition, 0f);
				}
				else
				{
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
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfDragonflies();
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfInsectsInARow();

            base.Eaten();
        }


        public override void IncreaseScoreAndEnergyNormal()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food.wav", false);

            SceneManager.Current.GetScore().AddScore(75);
            SceneManager.Current.GetScore().AddEnergy(0.06f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);

            SceneManager.Current.GetScore().AddScore(300);
            SceneManager.Current.GetScore().AddEnergy(0.12f);
        }
    }
}
