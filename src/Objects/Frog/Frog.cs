/*
 * Builds the player frog as a node holding three stacked sprites (normal, eating, blinking) and a
 * Box2D dynamic body in the shared world. A per-frame Tick applies a custom downward force, runs
 * the sprite logic while the frog is alive and times out power mode, while Jump, Swim, Eat and the
 * soap and game-over calls are driven from outside. Jump and landing animations start on all three
 * sprites together, so switching which one is visible keeps the frame in step. TickSpriteMode
 * picks the visible sprite each frame from two timers, and sign changes of vertical velocity drive
 * IsFalling and start the landing animation.
 */
using System.Collections.Generic;
using Obnelio.ToadsWorld.Shared;
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Frog
{
    public class Frog : CCNode
    {
        /// <summary>
        /// Assigned as the node's Tag in the constructor, so the frog can be found among other
        /// nodes by this value.
        /// </summary>
        public const int FROG_TAG = 1;

        /// <summary>
        /// Each CCAnimate below is built once and rerun on every jump or landing; the jump sets
        /// last 6 frames at 0.06 s (0.36 s), the landing sets 9 frames at 0.1 s (0.9 s).
        /// </summary>
        private CCAnimate jumpAction;
        private CCAnimate jumpFoodAction;
        private CCAnimate jumpBlinkAction;
        private CCAnimate landingAction;
        private CCAnimate landingFoodAction;
        private CCAnimate landingBlinkAction;
        private CCAnimate gameOverAction;

        private World _world;

        /// <summary>
        /// Seconds since the last blink started; TickSpriteMode resets it after 10 s.
        /// </summary>
        private float _blinkCounter;
        /// <summary>
        /// This and _eatDurationCounter count seconds since a blink or an eat began; starting them
        /// at 1000 keeps the blink and eat sprites hidden until the first real blink or Eat call.
        /// </summary>
        private float _blinkDurationCounter;
        private float _eatDurationCounter;
        /// <summary>
        /// Seconds spent in power mode; Tick ends power mode once it passes 3.
        /// </summary>
        private float _powerModeCounter;

        /// <summary>
        /// Velocity from the last frame that TickFallingAnimation accepted, used to detect the sign
        /// change at take-off and at the top of a jump.
        /// </summary>
        private b2Vec2 _previousVelocity;
        private CCSprite _frogSprite;
        private CCSprite _frogSpriteEat;
        private CCSprite _frogSpriteBlink;
        /// <summary>
        /// Applied by Tick as a force on the frog's body each frame unless InSoap, so soap suspends
        /// it for the frog alone.
        /// </summary>
        private float _frogGravity;
        private float _jumpImpulse;
        private b2Body _frogBody;

        public bool IsSwimming { get; set; }
        public bool InSoap { get; set; }
        public bool IsFalling { get; set; }
        public bool IsDead { get; set; }
        public bool IsSuperFlowEnabled { get; set; }
        public bool IsInPowerMode { get; set; }

        public Frog(World world)
        {
            Tag = FROG_TAG;
            _world = world;
            _blinkCounter = 0f;
            _blinkDurationCounter = 1000f;
            _eatDurationCounter = 1000f;
            _powerModeCounter = 0f;
            _previousVelocity = new b2Vec2(0, 0);

            // The three sprites overlap at the node origin; only the normal one starts visible.
            _frogSprite = new CCSprite("sprite_frog_1.png");
            _frogSpriteEat = new CCSprite("sprite_frog_7.png");
            _frogSpriteBlink = new CCSprite("sprite_frog_13.png");

            _frogSprite.Visible = true;
            _frogSpriteEat.Visible = false;
            _frogSpriteBlink.Visible = false;

            AddChild(_frogSprite, 0);
            AddChild(_frogSpriteEat, 0);
            AddChild(_frogSpriteBlink, 0);

            // Frame 3 is repeated three times so the mid-air pose holds for 0.18 s of the 0.36 s
            // jump.
            List<CCSpriteFrame> jumpFrames = new List<CCSpriteFrame>();
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_1.png"]);
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_2.png"]);
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_3.png"]);
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_3.png"]);
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_3.png"]);
            jumpFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_4.png"]);
            // RestoreOriginalFrame false leaves the last frame showing when the animation ends, so
            // the sprite keeps its final jump pose until landing starts.
            CCAnimation jumpAnimation = new CCAnimation(jumpFrames, 0.06f)
            {
                RestoreOriginalFrame = false
            };
            jumpAction = new CCAnimate(jumpAnimation);

            // Same frame count and timing as the jump set, so the eating sprite stays
            // frame-aligned with the normal one.
            List<CCSpriteFrame> jumpFoodFrames = new List<CCSpriteFrame>();
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_7.png"]);
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_8.png"]);
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_9.png"]);
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_9.png"]);
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_9.png"]);
            jumpFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_10.png"]);
            CCAnimation jumpFoodAnimation = new CCAnimation(jumpFoodFrames, 0.06f)
            {
                RestoreOriginalFrame = false
            };
            jumpFoodAction = new CCAnimate(jumpFoodAnimation);

            List<CCSpriteFrame> jumpBlinkFrames = new List<CCSpriteFrame>();
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_13.png"]);
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_14.png"]);
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_15.png"]);
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_15.png"]);
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_15.png"]);
            jumpBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_16.png"]);
            CCAnimation jumpBlinkAnimation = new CCAnimation(jumpBlinkFrames, 0.06f)
            {
                RestoreOriginalFrame = false
            };
            jumpBlinkAction = new CCAnimate(jumpBlinkAnimation);

            // Plays the jump frames in reverse, then alternates frames 5 and 6 as a settling
            // wobble.
            List<CCSpriteFrame> landingFrames = new List<CCSpriteFrame>();
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_4.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_3.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_2.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_5.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_6.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_6.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_5.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_6.png"]);
            landingFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_5.png"]);
            CCAnimation landingAnimation = new CCAnimation(landingFrames, 0.1f)
            {
                RestoreOriginalFrame = false
            };
            landingAction = new CCAnimate(landingAnimation);

            List<CCSpriteFrame> landingFoodFrames = new List<CCSpriteFrame>();
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_10.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_9.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_8.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_11.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_12.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_12.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_11.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_12.png"]);
            landingFoodFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_11.png"]);
            CCAnimation landingFoodAnimation = new CCAnimation(landingFoodFrames, 0.1f)
            {
                RestoreOriginalFrame = false
            };
            landingFoodAction = new CCAnimate(landingFoodAnimation);

            List<CCSpriteFrame> landingBlinkFrames = new List<CCSpriteFrame>();
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_16.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_15.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_14.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_17.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_18.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_18.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_17.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_18.png"]);
            landingBlinkFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_17.png"]);
            CCAnimation landingBlinkAnimation = new CCAnimation(landingBlinkFrames, 0.1f)
            {
                RestoreOriginalFrame = false
            };
            landingBlinkAction = new CCAnimate(landingBlinkAnimation);

            // A single frame held for 0.5 s.
            List<CCSpriteFrame> gameOverFrames = new List<CCSpriteFrame>();
            gameOverFrames.Add(CCSpriteFrameCache.SharedSpriteFrameCache["sprite_frog_19.png"]);
            CCAnimation gameOverAnimation = new CCAnimation(gameOverFrames, 0.5f)
            {
                RestoreOriginalFrame = false
            };
            gameOverAction = new CCAnimate(gameOverAnimation);

            // World stuff
            _frogGravity = -200;
            _jumpImpulse = 80;
            // The body is created in the b2World owned by the game's World object.
            b2World w = _world.b2World();

            b2BodyDef bd = new b2BodyDef();
            bd.type = b2BodyType.b2_dynamicBody;
            // World units here are the pixel values in the trailing comment divided by 12 (25 / 12
            // = 2.0833, 75 / 12 = 6.25).
            bd.position.Set(2.0833333f, 6.25f); // 25, 75
            // Storing the frog as userData lets code that only holds the b2Body get back to this
            // Frog.
            bd.userData = this;
            // Fixed rotation keeps the box upright whatever it hits.
            bd.fixedRotation = true;

            b2PolygonShape shape = new b2PolygonShape();
            // SetAsBox takes half extents, so the box is about 0.667 by 1.25 units.
            shape.SetAsBox(0.333333343f, 0.625f);

            b2FixtureDef fixtureDef = new b2FixtureDef();
            fixtureDef.shape = shape;
            fixtureDef.density = 18;
            fixtureDef.friction = 0.05f;
            fixtureDef.restitution = 0.3f;

            _frogBody = w.CreateBody(bd);
            _frogBody.CreateFixture(fixtureDef);

            IsSwimming = false;
            // IsFalling starts true; since _previousVelocity starts at zero, the first downward
            // frame also passes the apex test in TickFallingAnimation.
            IsFalling = true;
            InSoap = false;
            IsDead = false;
            IsSuperFlowEnabled = false;

            // Tick runs every frame from here on, for as long as the node stays scheduled.
            Schedule(Tick);
        }

        public void Tick(float dt)
        {
            // Animation and sprite switching freeze once dead so the game-over frame stays shown,
            // but gravity and the power timer keep running.
            if (!IsDead)
            {
                TickAnimation(dt);
            }
            if (!InSoap)
            {
                // Applied at the body's own position, so it adds no torque.
                _frogBody.ApplyForce(new b2Vec2(0, _frogGravity), _frogBody.Position);
            }
            if (IsInPowerMode)
            {
                _powerModeCounter += dt;
                // Example: at 60 frames per second power mode ends on about the 181st tick after
                // StartPowerMode.
                if (_powerModeCounter > 3)
                {
                    IsInPowerMode = false;
                }
            }
        }

        /// <summary>
        /// Only sets the flag; SuperFlowMode polls it through IsSuperFlowModeEnabled every 0.07 s
        /// to spawn particles.
        /// </summary>
        public void SetSuperFlowMode(bool isSuperFlowEnabled)
        {
            if (isSuperFlowEnabled)
            {
                IsSuperFlowEnabled = true;
            }
            else
            {
                IsSuperFlowEnabled = false;
            }
        }

        public bool IsSuperFlowModeEnabled()
        {
            return IsSuperFlowEnabled;
        }

        public void TickAnimation(float dt)
        {
            // Runs only while the frog is alive, called from Tick.
            TickFallingAnimation(dt);
            TickSpriteMode(dt);
        }

        public void TickFallingAnimation(float dt)
        {
            b2Vec2 velocity = _frogBody.LinearVelocity;
            // Take-off: vertical velocity turns positive from zero or below.
            if (_previousVelocity.y <= 0 && velocity.y > 0)
            {
                IsFalling = false;

            }
            // Apex: vertical velocity turns negative. The landing animation starts only once the
            // jump animation has finished on the main sprite; until then _previousVelocity is left
            // unchanged so this test passes again next frame, delaying the landing rather than
            // skipping it. Example: a hop that peaks 0.2 s after Jump waits another 0.16 s for the
            // 0.36 s jump animation to end.
            if (_previousVelocity.y >= 0 && velocity.y < 0)
            {
                IsFalling = true;

                if (_frogSprite.NumberOfRunningActions == 0)
                {
                    // Clears the finished jump actions on this node and all sprites before
                    // starting the three landing animations together.
                    StopAllActions();
                    _frogSprite.RunAction(landingAction);
                    _frogSpriteEat.RunAction(landingFoodAction);
                    _frogSpriteBlink.RunAction(landingBlinkAction);

                    _previousVelocity = velocity;
                }
            }
            else
            {
                // Reached on every frame that is not a pending apex, including take-off frames.
                _previousVelocity = velocity;
            }
        }

        public void TickSpriteMode(float dt)
        {
            // All three timers advance every frame; the eat and blink durations simply keep
            // growing while idle.
            _blinkCounter += dt;
            _eatDurationCounter += dt;
            _blinkDurationCounter += dt;
            // Every 10 s a 0.2 s blink starts by zeroing the blink duration.
            if (_blinkCounter > 10)
            {
                _blinkDurationCounter = 0;
                _blinkCounter = 0;
            }
            // Eating wins over blinking: for 0.1 s after Eat only the eating sprite shows.
            if (_eatDurationCounter < 0.1f)
            {
                _frogSprite.Visible = false;
                _frogSpriteEat.Visible = true;
                _frogSpriteBlink.Visible = false;
                return;
            }
            if (_blinkDurationCounter < 0.2f)
            {
                _frogSprite.Visible = false;
                _frogSpriteEat.Visible = false;
                _frogSpriteBlink.Visible = true;
                return;
            }
            // Default: only the normal sprite is visible.
            _frogSprite.Visible = true;
            _frogSpriteEat.Visible = false;
            _frogSpriteBlink.Visible = false;
        }

        public void Jump()
        {
            // A dead frog ignores input.
            if (IsDead)
            {
                return;
            }
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_jump.wav", false);
            // Any landing animation still running is cut off so the jump animation restarts from
            // its first frame.
            StopAllActions();
            _frogSprite.RunAction(jumpAction);
            _frogSpriteEat.RunAction(jumpFoodAction);
            _frogSpriteBlink.RunAction(jumpBlinkAction);
            // Adds an upward impulse of 80 on top of the current velocity, so jumping while
            // falling gives a smaller net rise.
            _frogBody.ApplyLinearImpulse(new b2Vec2(0, _jumpImpulse), _frogBody.Position);
            IsSwimming = false;
        }

        public void Swim()
        {
            if (IsDead)
            {
                return;
            }
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_bubble_kill.wav", false);
            // Vertical velocity is zeroed before the impulse of 10, so each stroke gives the same
            // upward speed however fast the frog was moving vertically; horizontal velocity is
            // kept.
            b2Vec2 velocity = _frogBody.LinearVelocity;
            velocity.y = 0;
            _frogBody.LinearVelocity = velocity;
            _frogBody.ApplyLinearImpulse(new b2Vec2(0, 10), _frogBody.Position);
            IsSwimming = true;
        }

        public void Eat()
        {
            // Restarts the 0.1 s window in which TickSpriteMode shows the eating sprite.
            _eatDurationCounter = 0;
        }

        public void SetInSoap()
        {
            // While InSoap, Tick stops applying the gravity force.
            InSoap = true;
            StopAllActions();
        }

        public void SetNotInSoap()
        {
            // The guard makes repeat calls silent; the sound plays only on the change out of soap.
            if (InSoap)
            {
                CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_bubble_kill.wav", false);
                InSoap = false;
            }
        }

        public void StartGameOverAction()
        {
            // Setting IsDead stops Tick from updating animation and makes Jump and Swim do
            // nothing.
            IsDead = true;
            StopAllActions();
            _frogSprite.RunAction(gameOverAction);
            // Visibility is forced here because TickSpriteMode no longer runs once IsDead is set.
            _frogSprite.Visible = true;
            _frogSpriteEat.Visible = false;
            _frogSpriteBlink.Visible = false;
        }

        public void StartPowerMode()
        {
            IsInPowerMode = true;
            // Resetting the timer means a call while already powered gives a fresh 3 s from this
            // call.
            _powerModeCounter = 0;
        }

        /// <summary>
        /// Hides CCNode.StopAllActions rather than overriding it, so a call through a CCNode
        /// reference stops only this node's own actions, not the sprites'.
        /// </summary>
        public new void StopAllActions()
        {
            base.StopAllActions();
            _frogSprite.StopAllActions();
            _frogSpriteEat.StopAllActions();
            _frogSpriteBlink.StopAllActions();
        }

        public b2Body FrogBody()
        {
            return _frogBody;
        }

        public CCSprite FrogSprite()
        {
            return _frogSprite;
        }

        /// <summary>
        /// All three sprites flip together so switching visibility never shows a mirrored pose.
        /// </summary>
        public void FlipX(bool flipX)
        {
            _frogSprite.FlipX = flipX;
            _frogSpriteEat.FlipX = flipX;
            _frogSpriteBlink.FlipX = flipX;
        }
    }
}
