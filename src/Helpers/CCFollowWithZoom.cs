using System;
using CocosSharp;

namespace Obnelio.ToadsWorld.Helpers
{
    /// <summary>
    /// Follows a node inside a boundary like CCFollow, and zooms the layer out as the node climbs,
    /// so the node and the ground below it stay in view. The layer is anchored at its bottom-left
    /// corner, so it scales from there and the ground stays at the bottom of the screen.
    /// </summary>
    public class CCFollowWithZoom : CCFollow
    {
        /// <summary>
        /// Space kept free above the followed node, in pixels.
        /// </summary>
        private const float TopMargin = 64f;

        private readonly CCNode _zoomedLayer;

        public CCFollowWithZoom(CCNode followedNode, CCNode zoomedLayer, CCRect rect) : base(followedNode, rect)
        {
            _zoomedLayer = zoomedLayer;
        }

        protected override CCActionState StartAction(CCNode target)
        {
            return new CCFollowWithZoomState(this, target);
        }

        private class CCFollowWithZoomState : CCFollowState
        {
            public CCFollowWithZoomState(CCFollowWithZoom follow, CCNode target) : base(follow, target)
            {
            }

            public override void Step(float dt)
            {
                var layer = ((CCFollowWithZoom)Follow)._zoomedLayer;
                var screen = layer.Scene.GameView.DesignResolution;
                var rect = Follow.WorldBoundary;
                var followed = Follow.FollowedNode.Position;

                // Scale 1 while the node is low; above that the layer shrinks until the whole
                // boundary height fits on the screen.
                float minScale = Math.Min(1f, screen.Height / rect.Size.Height);
                float scale = Clamp(screen.Height / (followed.Y + TopMargin), minScale, 1f);
                layer.Scale = scale;

                base.Step(dt);
                layer.Position = new CCPoint(layer.Position.X, -rect.MinY * scale);
            }
        }
    }
}
