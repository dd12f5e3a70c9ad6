/*
 * Defines a floating balloon. InitItem gives it a bouncy dynamic Box2D circle that stays asleep
 * until Tick finds it within WinSizeWidth of the player's x. From then on, Tick wobbles the
 * balloon and pushes it upward with a swaying sideways force. Each contact calls Eaten, which,
 * unlike in the insects, never calls base.Eaten.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Balloon : Item
    {
        public const int BALLOON_BOUNCE = 3;

        /// <summary>
        /// Phase in radians, started at a random point in one cycle so balloons do not wobble in
        /// step. It advances only while the body is awake.
        /// </summary>
        private float _phase;
        /// <summary>
        /// Lets the balloon hit count rise once per balloon, although Eaten runs on every contact.
        /// </summary>
        private bool _balloonHit;

        public Balloon(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
        {
            // Tagged as an item, so a contact with the frog calls Eaten.
            Tag = ITEM_TAG;
            Position = position;
            Visible = false;
            _balloonHit = false;

            _phase = (float)(6.28f * SceneManager.Random.NextDouble()); //Random init

            Sprite = new CCSprite(filename);
            AddChild(Sprite);
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfBalloons++;

            InitItem();

            Schedule(Tick);
        }

        public override void InitItem()
        {
            // Define the dynamic body.
            // Set its position and call the body factory.
            b2World b2World = World.b2World();
            b2BodyDef bodyDef = new b2BodyDef();
            bodyDef.type = b2BodyType.b2_dynamicBody;
            bodyDef.position.Set(Position.X / World.PTM_RATIO, Position.Y / World.PTM_RATIO);
            bodyDef.userData = this;
            bodyDef.fixedRotation = false;

            // Define a circle shape for our dynamic body.
            b2CircleShape dynamicCircle = new b2CircleShape();
            // Half the sprite width in world units, so Sprite must be set before InitItem runs.
            dynamicCircle.Radius = Sprite.ContentSize.Width / World.PTM_RATIO / 2f;

            // Define the dynamic body fixture.
            b2FixtureDef fixtureDef = new b2FixtureDef();
            fixtureDef.shape = dynamicCircle;
            fixtureDef.density = 10.5f;
            fixtureDef.friction = 1.0f;
            fixtureDef.restitution = 0.9f;

            // Add the fixture to the body.
            Body = b2World.CreateBody(bodyDef);
            Body.CreateFixture(fixtureDef);
            // Starts asleep; Tick wakes it once the player comes in range.
            Body.SetAwake(false);
        }

        public override void Tick(float dt)
        {
            CurrentPosition = Body.Position;

            float playerBodyPositionX = World.GetPlayerBodyPositionX();

            bool isVisible = CurrentPosition.x < playerBodyPositionX + WinSizeWidth
                && CurrentPosition.x > playerBodyPositionX - WinSizeWidth;

            Visible = isVisible;

            if (isVisible && !Body.IsAwake())
            {
                Body.SetAwake(isVisible);
            }

            if (Body.IsAwake())
            {
                //Apply forces

                _phase += (dt * 4);

                // Both scales stay between 1.0 and 1.1. ScaleY follows the negated sine slightly
                // later, so the balloon widens as it flattens.
                float scaleX = 1.05f + (0.05f * (float)Math.Sin(_phase));
                float scaleY = 1.05f + (0.05f * -(float)Math.Sin(_phase + 0.1f));

                ScaleX = scaleX;
                ScaleY = scaleY;

                Rotation = -(float)Math.Sin((_phase / 2f)) * 20f;

                // Lift is dt * 80, about 1.33 at dt = 1/60, so the push grows with frame time. The
                // sideways part follows sin(phase / 4), a sway four times slower than the wobble.
                b2Vec2 force = new b2Vec2((float)Math.Sin(_phase / 4f) * dt * 80, dt * 80);
                Body.ApplyForce(force, Body.Position);
            }
        }

        public override void Eaten()
        {
            CocosSharp.CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_balloon_collision.wav", false);

            if (!_balloonHit)
            {
                _balloonHit = true;
                SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfBalloons();
            }

            // Set on every contact, not only the first.
            SceneManager.Current.GetScore().GetAchievementState().lastBounce = BALLOON_BOUNCE;
        }
    }
}
