/*
 * A soap bubble drifts upward and wobbles, and when the frog touches it, the frog is trapped
 * inside and carried along. Eaten only raises a flag, and the next Tick captures the frog if it is
 * not already in a soap. From then on, each Tick pins the frog's body to the bubble. The bubble is
 * killed when the frog leaves it or when it rises above a fixed height. A killed bubble keeps its
 * inactive body, and later Ticks just keep it hidden.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;
using System;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Soap : Item
    {
        private float _phase;
        private bool _wasInSoap;
        private bool _hasBeenEaten;

        public Soap(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
        {
            Sprite = new CCSprite(filename);
            AddChild(Sprite);

            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfSoaps += 1;
            // A random starting phase in [0, 2π) puts separate soaps at different points of the
            // wobble.
            _phase = (float)(SceneManager.Random.NextDouble() * 6.28f);
            _wasInSoap = false;

            InitItem();

            Schedule(Tick);
        }

        public override void InitItem()
        {
            var b2World = World.b2World();

            var bodyDef = new b2BodyDef { type = b2BodyType.b2_staticBody};
            bodyDef.position.Set(Position.X / World.PTM_RATIO, Position.Y / World.PTM_RATIO);
            bodyDef.userData = this;
            bodyDef.fixedRotation = true;

            // The radius is an eighth of the sprite width, half the base item's. No bonus sprite
            // is made, and since Eaten never calls the base or sets _eaten, the base fade branch
            // never runs.
            var dynamicCircle = new b2CircleShape { Radius = Sprite.ContentSize.Width / World.PTM_RATIO / 8 };

            var fixtureDef = new b2FixtureDef
            {
                shape = dynamicCircle,
                density = 0.1f,
                friction = 1.0f,
                restitution = 0.9f,
                isSensor = true
            };

            Body = b2World.CreateBody(bodyDef);
            Body.CreateFixture(fixtureDef);
            Body.SetAwake(false);
            Body.SetActive(true);
        }

        public override void Tick(float dt)
        {
            base.Tick(dt);

            // After KillSoap deactivates the body, this overrides the visibility that base.Tick
            // just set.
            if (!Body.IsActive())
            {
                Visible = false;
                return;
            }

            if (Body.IsAwake() && Visible)
            {
                // The bubble rises 0.75 units per second and sways sideways with a slower sine of
                // a quarter of the phase, while the phase advances by 4 radians per second.
                CurrentPosition.y += dt * 0.75f;
                CurrentPosition.x += ((float)Math.Sin(_phase / 4)) * dt;
                _phase += dt * 4;

                // The axes wobble in near opposition: at a phase of π/2, xScale is 1.1 and yScale
                // is about 1.0.
                var xScale = 1.05f + 0.05f * ((float)Math.Sin(_phase));
                var yScale = 1.05f + 0.05f * (-(float)Math.Sin(_phase + 0.1f));

                ScaleX = xScale;
                ScaleY = yScale;

                Body.SetTransform(CurrentPosition, 0);
            }

            if (Body.IsAwake())
            {
                // While the frog is captured, its velocity is zeroed and it is moved onto the
                // bubble each tick. Once the frog is no longer InSoap, the bubble is killed.
                if (_wasInSoap)
                {
                    if (Frog.InSoap)
                    {
                        var frogBody = Frog.FrogBody();
                        frogBody.LinearVelocity = new b2Vec2(0, 0);
                        frogBody.SetTransform(CurrentPosition, 0);
                    }
                    else
                    {
                        KillSoap();
                    }

                    // Above 8.5 world units, a visible bubble pops with a sound and releases the
                    // frog.
                    if (CurrentPosition.y > 8.5 && Visible)
                    {
                        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_bubble_kill.wav", false);
                        KillSoap();
                    }
                }
            }

            // Capture needs the bubble visible and the frog not already in a soap. The flag is
            // cleared either way, so a touch that fails these checks is dropped.
            if (_hasBeenEaten)
            {
                if (!Frog.InSoap && Visible)
                {
                    SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfSoaps();
                    Frog.SetInSoap();
                    _wasInSoap = true;
                    var frogBody = Frog.FrogBody();
                    CurrentPosition = frogBody.Position;
                    Body.SetTransform(CurrentPosition, 0);
                }
                _hasBeenEaten = false;
            }
        }

        /// <summary>
        /// Only sets a flag, deferring capture to the next Tick.
        /// </summary>
        public override void Eaten()
        {
            _hasBeenEaten = true;
        }

        /// <summary>
        /// Hides the bubble, frees the frog and deactivates the body, which stays in the world.
        /// </summary>
        public void KillSoap()
        {
            Visible = false;
            Frog.SetNotInSoap();
            Body.SetActive(false);
        }
    }
}
