/*
 * Draws two particle effects around the frog, each from a pool of ten child nodes reused
 * round-robin. PowerMode watches Frog.IsInPowerMode and, on the frame it turns on, bursts all ten
 * PowerModeParticles at random points around the frog; each then drifts outward relative to the
 * frog's current position while growing and fading over 0.8 s. SuperFlowMode, while the frog's
 * super flow flag is set, fires one SuperFlowModeParticle every 0.07 s that grows and fades in
 * place over 0.4 s. A particle adds its sprite when shown and removes it when its time runs out.
 */
using System;
using System.Collections.Generic;
using Obnelio.ToadsWorld.Shared;
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Frog
{
    public class PowerModeParticle : CCNode
    {
        private bool _active;
        private float _currentTime;
        private Frog _frog;
        /// <summary>
        /// Lifetime in seconds; _currentTime starts equal to it, so a new particle counts as dead
        /// until ShowParticle.
        /// </summary>
        private float _lifeTime;
        private CCSprite _particleSprite;
        private int _rotationAngle;
        private CCPoint _startPoint;
        /// <summary>
        /// Offset from the frog at show time; Tick scales it up and adds it to the frog's current
        /// position, so the particle follows the frog while moving away from it.
        /// </summary>
        private CCPoint _vector;

        public PowerModeParticle(Frog frog)
        {
            _frog = frog;
            _lifeTime = 0.8f;
            _currentTime = _lifeTime;
            _particleSprite = new CCSprite("sprite_candy_power.png");
            _active = false;
            Schedule(Tick);
        }

        public bool IsDead()
        {
            return _currentTime >= _lifeTime;
        }

        public void ShowParticle(float x, float y)
        {
            _startPoint = new CCPoint(x, y);
            _vector = new CCPoint(x - _frog.Position.X, y - _frog.Position.Y);
            Position = _startPoint;
            _particleSprite.Opacity = 255;
            _currentTime = 0;
            _particleSprite.Scale = 0;
            // Random.Next() is non-negative, so r is 0 to 359 and the stored spin angle ranges
            // from -180 to 179.
            int r = SceneManager.Random.Next() % 360;
            _particleSprite.Rotation = _rotationAngle;
            _rotationAngle = r - 180;
            // _active stops the sprite being added twice when a live particle is shown again.
            if (!_active)
            {
                AddChild(_particleSprite);
                _active = true;
            }
        }

        public void Tick(float dt)
        {
            _currentTime += dt;
            if (IsDead())
            {
                _particleSprite.Opacity = 0;
                // Removed without cleanup so the next ShowParticle can add the same sprite again.
                RemoveChild(_particleSprite, false);
                _active = false;
                return;
            }
            // The horizontal offset grows twice as fast as the vertical; at dt = 1/60 they grow by
            // about 6.7% and 3.3% per frame.
            _vector.X *= 1.0f + dt * 4.0f;
            _vector.Y *= 1.0f + dt * 2.0f;
            float newX = _vector.X + _frog.Position.X;
            float newY = _vector.Y + _frog.Position.Y;
            Position = new CCPoint(newX, newY);
            // Spins by a twentieth of the stored angle each tick.
            _particleSprite.Rotation = _particleSprite.RotationX + _rotationAngle * 0.05f;
            // Scale climbs linearly from 0.5 to 2.5 over the lifetime.
            _particleSprite.Scale = 2.0f * _currentTime / _lifeTime + 0.5f;
            // Opacity falls linearly from 255; halfway through, at 0.4 s, it is 127.
            _particleSprite.Opacity = (byte)((_lifeTime - _currentTime) / _lifeTime * 255);
        }
    }

    public class PowerMode : CCNode
    {
        private float _diameter;
        private Frog _frog;
        /// <summary>
        /// Last seen value of the frog's power flag, so a burst fires only on the frame it turns
        /// on, not on every frame while it stays on.
        /// </summary>
        private bool _isInPowerMode;
        private List<PowerModeParticle> _particleArray;
        private int _currentArrayPosition;

        public PowerMode(Frog frog)
        {
            _particleArray = new List<PowerModeParticle>();

            for (int i = 0; i < 10; i++)
            {
                var particle = new PowerModeParticle(frog);
                _particleArray.Add(particle);
                AddChild(particle);
            }

            _frog = frog;
            _diameter = frog.FrogSprite().ContentSize.Height;
            _isInPowerMode = false;
            Schedule(Tick);
        }

        public void Tick(float dt)
        {
            if (_frog.IsInPowerMode)
            {
                if (!_isInPowerMode)
                {
                    _isInPowerMode = true;
                    int arrayLength = _particleArray.Count;
                    for (int i = 0; i < arrayLength; i++)
                    {
                        CCPoint frogPosition = _frog.Position;
                        // A random integer from 0 to the diameter minus 1, shifted by half the
                        // diameter: with a 40-pixel sprite height, offsets run from -20 to 19
                        // around the frog. The cast truncates the height, and a height below 1
                        // makes the modulus zero, which throws.
                        float x = SceneManager.Random.Next() % (int)_diameter - _diameter * 0.5f + frogPosition.X;
                        float y = SceneManager.Random.Next() % (int)_diameter - _diameter * 0.5f + frogPosition.Y;
                        // Round-robin index into the pool; with ten particles and ten per burst,
                        // each burst reuses every particle.
                        int currentArrayPosition = _currentArrayPosition++ % _particleArray.Count;
                        _particleArray[currentArrayPosition].ShowParticle(x, y);
                    }
                }
            }
            else
            {
                _isInPowerMode = false;
            }

        }
    }

    public class SuperFlowMode : CCNode
    {
        private float _diameter;
        private Frog _frog;
        private List<SuperFlowModeParticle> _particleArray;
        private int _currentArrayPosition;

        public SuperFlowMode(Frog frog)
        {
            _particleArray = new List<SuperFlowModeParticle>();

            for (int i = 0; i < 10; i++)
            {
                var particle = new SuperFlowModeParticle();
                _particleArray.Add(particle);
                AddChild(particle);
            }

            _frog = frog;
            _diameter = frog.FrogSprite().ContentSize.Height;
            // Fires every 0.07 s rather than every frame; with a 0.4 s lifetime about six
            // particles are alive at once, and a particle is reused only after 0.7 s, so none is
            // restarted while still visible.
            Schedule(Tick, 0.07f);
        }

        public void Tick(float dt)
        {
            if (_frog.IsSuperFlowModeEnabled())
            {
                CCPoint frogPosition = _frog.Position;
                float x = SceneManager.Random.Next() % (int)_diameter - _diameter * 0.5f + frogPosition.X;
                float y = SceneManager.Random.Next() % (int)_diameter - _diameter * 0.5f + frogPosition.Y;
                int currentArrayPosition = _currentArrayPosition++ % _particleArray.Count;
                _particleArray[currentArrayPosition].ShowParticle(x, y);
            }
        }
    }

    public class SuperFlowModeParticle : CCNode
    {
        private bool _active;
        private float _currentTime;
        private float _lifeTime;
        private CCSprite _particleSprite;

        public SuperFlowModeParticle()
        {
            _lifeTime = 0.4f;
            _currentTime = _lifeTime;
            _particleSprite = new CCSprite("sprite_candy_power.png");
            _active = false;
            Schedule(Tick);
        }

        public bool IsDead()
        {
            return _currentTime >= _lifeTime;
        }

        public void ShowParticle(float x, float y)
        {
            // Unlike PowerModeParticle, this moves the sprite rather than the node, and the point
            // stays fixed after showing.
            _particleSprite.Position = new CCPoint(x, y);
            _particleSprite.Opacity = 255;
            _currentTime = 0;
            _particleSprite.Scale = 0;
            int r = SceneManager.Random.Next();
            _particleSprite.Rotation = r % 360;
            // One random number drives both rotation and tint: red 180 to 254, green full, blue 0
            // to 254.
            _particleSprite.Color = new CCColor3B((byte)(r % 75 + 180), 255, (byte)(r % 255));
            if (!_active)
            {
                AddChild(_particleSprite);
                _active = true;
            }
        }

        public void Tick(float dt)
        {
            _currentTime += dt;
            if (IsDead())
            {
                _particleSprite.Opacity = 0;
                RemoveChild(_particleSprite, false);
                _active = false;
                return;
            }
            // Scale grows from 0.2 to 0.9 while opacity fades from 255 to 0 over the 0.4 s
            // lifetime.
            _particleSprite.Scale = 0.7f * _currentTime / _lifeTime + 0.2f;
            _particleSprite.Opacity = (byte)((_lifeTime - _currentTime) / _lifeTime * 255);
        }
    }
}
