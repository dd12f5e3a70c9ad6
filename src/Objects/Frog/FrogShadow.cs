/*
 * Keeps a faint shadow under the frog by repositioning this node from the frog's position every
 * frame.
 */
using Obnelio.ToadsWorld.Shared;
using CocosSharp;

namespace Obnelio.ToadsWorld.Objects.Frog
{
    public class FrogShadow : CCNode
    {
        private Frog _frog;

        public FrogShadow(Frog frog)
        {
            _frog = frog;

            var frogShadowSprite = new CCSprite("sprite_shadow.png");
            frogShadowSprite.Position = new CCPoint(100, 47);
            frogShadowSprite.Opacity = 100;
            AddChild(frogShadowSprite, 0);

            Schedule(Tick);
        }

        public void Tick(float dt)
        {
            // For a frog at Y 145, delta is 10, giving X = frog X − 101 and Y = −16; the 100
            // cancels the sprite's local X offset.
            float delta = (_frog.Position.Y - 45) * 0.1f;
            Position = new CCPoint(_frog.Position.X - (100 + delta * 0.1f), -delta - 6);
        }
    }
}
