/*
 * Wraps the Box2D world used by the items. The world is created with zero gravity and a registered
 * ContactListener, and it stores the player's body X so items can check how far they are from the
 * player. PTM_RATIO converts between pixels and Box2D meters.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld
{
    public class World
    {
        public b2World b2World() { return _b2World; }

        public ContactListener ContactListener() { return _contactListener; }

        /// <summary>
        /// 48 pixels per meter, so 96 px is 2 m.
        /// </summary>
        public const float PTM_RATIO = 48f;

        private b2World _b2World;
        private ContactListener _contactListener;
        /// <summary>
        /// Stays 0 until SetPlayerBodyPositionX is called; Balloon reads it on every tick.
        /// </summary>
        private float _playerBodyPositionX;

        public World()
        {
            // With zero gravity, bodies move only through forces, contacts or direct placement.
            b2Vec2 gravity = new b2Vec2(0f, 0f);
            _b2World = new b2World(gravity);
            _contactListener = new ContactListener();
            _b2World.SetContactListener(_contactListener);

            _playerBodyPositionX = 0f;
        }

        public void SetPlayerBodyPositionX(float position)
        {
            _playerBodyPositionX = position;
        }

        public float GetPlayerBodyPositionX()
        {
            return _playerBodyPositionX;
        }
    }
}
