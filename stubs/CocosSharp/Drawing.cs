// Stand-in for the CocosSharp engine: drawing nodes. They keep what they are told and draw nothing.
using System;
using System.Collections.Generic;
using Box2D.Common;
using Microsoft.Xna.Framework.Graphics;

namespace CocosSharp
{
    public class CCDrawNode : CCNode
    {
        internal readonly List<CCRect> Rects = new List<CCRect>();

        /// <summary>
        /// The colours are ignored and only the rectangle is kept; the real draw node draws a
        /// filled rectangle.
        /// </summary>
        public void DrawRect(CCRect rect, CCColor4B fillColor) => Rects.Add(rect);

        public void DrawRect(CCRect rect, CCColor4B fillColor, float borderWidth, CCColor4B borderColor) => Rects.Add(rect);

        public void Clear() => Rects.Clear();
    }

    public class CCLayerColor : CCLayer
    {
        protected CCV3F_C4B[] SquareVertices = new CCV3F_C4B[4];

        protected virtual void UpdateVerticesPosition() { }
    }

    public class CCLayerGradient : CCLayerColor
    {
        public CCColor4B StartColor { get; }
        public CCColor4B EndColor { get; }

        public CCLayerGradient(CCColor4B start, CCColor4B end)
        {
            StartColor = start;
            EndColor = end;
            UpdateVerticesPosition();
        }
    }

    /// <summary>Records the nodes visited between Begin and End, in the texture's own space.</summary>
    public class CCRenderTexture
    {
        internal static CCRenderTexture Active;
        internal readonly List<CCNode> Visited = new List<CCNode>();

        public CCTexture2D Texture { get; } = new CCTexture2D();
        public CCSize ContentSize { get; }

        public CCRenderTexture(CCSize contentSize, CCSize textureSizeInPixels)
        {
            ContentSize = contentSize;
            Texture.Owner = this;
        }

        public void BeginWithClear(CCColor4B color)
        {
            Visited.Clear();
            Active = this;
        }

        public void End() => Active = null;

        internal void Record(CCNode node) => Visited.Add(node);
    }

    public class CCTexture2D
    {
        internal CCRenderTexture Owner;

        public bool IsAntialiased { get; set; }
    }

    public class CCGeometryPacket
    {
        public CCV3F_C4B_T2F[] Vertices;
        public int[] Indicies;
        public CCTexture2D Texture;
    }

    public class CCGeometryInstance
    {
        public CCGeometryPacket GeometryPacket { get; } = new CCGeometryPacket();
    }

    public class CCGeometryNode : CCNode
    {
        internal readonly List<CCGeometryInstance> Instances = new List<CCGeometryInstance>();

        public CCGeometryNode(int bufferSize) { }

        public CCGeometryInstance CreateGeometryInstance(int vertexCount, int indexCount, PrimitiveType primitiveType)
        {
            var instance = new CCGeometryInstance();
            instance.GeometryPacket.Vertices = new CCV3F_C4B_T2F[vertexCount];
            instance.GeometryPacket.Indicies = new int[indexCount];
            Instances.Add(instance);
            return instance;
        }
    }

    public class CCCustomCommand
    {
        public CCAffineTransform WorldTransform { get; set; }
        public float GlobalDepth { get; set; }
        internal readonly Action Action;

        public CCCustomCommand(Action action) { Action = action; }
    }

    public class CCRenderer
    {
        /// <summary>
        /// The command is dropped and its action never runs, whereas the real renderer queues it
        /// and calls it while drawing.
        /// </summary>
        public void AddCommand(CCCustomCommand command) { }
    }

    public class CCBox2dDraw : b2Draw
    {
        public CCBox2dDraw(int ptmRatio) { }

        public void Begin() { }

        public void End() { }
    }
}
