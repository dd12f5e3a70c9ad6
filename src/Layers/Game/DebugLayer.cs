/*
 * Draws the Box2D world's shape outlines for debugging by queuing a custom render command on each
 * visit, so the drawing happens in the renderer's pass using this layer's transform and depth.
 */
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class DebugLayer : CCLayer
    {
        private b2World _world;
        private CCBox2dDraw _debugDraw;
        private CCCustomCommand _renderDebugCommand;

        public DebugLayer(World world)
        {
            _world = world.b2World();
            _debugDraw = new CCBox2dDraw(48);
            _world.SetDebugDraw(_debugDraw);
            _renderDebugCommand = new CCCustomCommand(RenderDebug);

            var flags = b2DrawFlags.e_shapeBit;
            _debugDraw.SetFlags(flags);
        }

        protected override void VisitRenderer(ref CCAffineTransform worldTransform)
        {
            base.VisitRenderer(ref worldTransform);
            // A single command is reused every frame, and its transform and depth are refreshed
            // before it is queued again.
            _renderDebugCommand.WorldTransform = worldTransform;
            _renderDebugCommand.GlobalDepth = worldTransform.Tz;
            Renderer.AddCommand(_renderDebugCommand);
        }

        public void RenderDebug()
        {
            _debugDraw.Begin();
            _world.DrawDebugData();
            _debugDraw.End();
        }
    }
}
