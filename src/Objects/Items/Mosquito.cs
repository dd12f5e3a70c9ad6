/*
 * A mosquito item bobs up and down near its spawn height and flaps through a three-frame looping
 * animation. Its constructor builds the sprite and animation, counts the mosquito for the level,
 * calls InitItem and schedules Tick every frame. Tick relies on the base Tick for the position,
 * visibility and fade. It animates and moves the mosquito only while the body is awake and the
 * frog is not in power mode. Eating it updates insect counters before the shared reward logic, and
 * it gives less energy than the base item.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System;
using System.Collections.Generic;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Mosquito : Item
    {
        private CCPoint _originalPosition;
        private bool _moveUp;
        private CCRepeatForever _spriteAction;

        public Mosquito(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
        {
            _originalPosition.X = position.X;
            _originalPosition.Y = position.Y;
            _moveUp = true;

            // Random.Next() is non-negative, so the index falls in 1 to 3.
            var index = SceneManager.Random.Next() % 3 + 1;
            Sprite = new CCSprite($"sprite_mosquito_{index}.png");
            AddChild(Sprite);

            var frames = new List<CCSpriteFrame>();

            // Frames run cyclically from the starting index: a start of 2 gives frames 2, 3, 1.
            for (var i = 1; i <= 3; i++)
            {
                frames.Add(CCSpriteFrameCache.SharedSpriteFrameCache[$"sprite_mosquito_{index}.png"]);
                index++;
                if (index > 3)
                {
                    index = 1;
                }
            }

            // Three frames at 0.04 s each make one 0.12 s cycle.
            var animation = new CCAnimation(frames, 0.04f) { RestoreOriginalFrame = false };
            _spriteAction = new CCRepeatForever(new CCAnimate(animation));

            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfMosquitos += 1;
            // Sprite must be assigned before InitItem, which sizes the body from it.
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
                    // The gap is in pixels below the spawn point. The mosquito rises once it is
                    // more than 60 px below and falls once it goes above, keeping its direction in
                    // between. This holds it around the band from spawn Y down to 60 px below.
                    var yDiff = _originalPosition.Y - (CurrentPosition.y * World.PTM_RATIO);
                    if (yDiff > 60)
                    {
                        _moveUp = true;
                    }
                    else if (yDiff < 0)
                    {
                        _moveUp = false;
                    }

                    if (_moveUp)
                    {
                        // Moves one world unit per second, which is PTM_RATIO pixels per second.
                        CurrentPosition.y += 1f * dt;
                    }
                    else
                    {
                        CurrentPosition.y -= 1f * dt;
                    }

                    Body.SetTransform(CurrentPosition, 0);
                }
                else
                {
                    // In power mode the mosquito freezes, and its animation stops until power mode
                    // ends.
                    Sprite.StopAllActions();
                }

                // The miss check runs only while the body is awake.
                CheckIfMissed();
            }
            else
            {
                // The animation also stops whenever the body is asleep.
                if (Sprite.NumberOfRunningActions > 0)
                {
                    Sprite.StopAllActions();
                }
            }
        }

        /// <summary>
        /// The insect counters are incremented before base.Eaten applies the rewards.
        /// </summary>
        public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfMosquitos();
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfInsectsInARow();
            base.Eaten();
        }

        /// <summary>
        /// Energy here is 0.025 and 0.05, below the base values; the bounce bonus is inherited
        /// unchanged.
        /// </summary>
        public override void IncreaseScoreAndEnergyNormal()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food.wav", false);
            SceneManager.Current.GetScore().AddScore(25);
            SceneManager.Current.GetScore().AddEnergy(0.025f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.05f);
        }
    }
}
