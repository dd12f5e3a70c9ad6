// Stand-in for the CocosSharp engine: geometry and colour value types.
using System;

namespace CocosSharp
{
    public struct CCPoint
    {
        public float X;
        public float Y;
        public static readonly CCPoint Zero = new CCPoint(0, 0);

        public CCPoint(float x, float y) { X = x; Y = y; }

        public static CCPoint operator +(CCPoint a, CCPoint b) => new CCPoint(a.X + b.X, a.Y + b.Y);
        public static CCPoint operator -(CCPoint a, CCPoint b) => new CCPoint(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"{X:0.#},{Y:0.#}";
    }

    public struct CCSize
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public static readonly CCSize Zero = new CCSize(0, 0);

        public CCSize(float width, float height) { Width = width; Height = height; }

        public static CCSize operator *(CCSize s, float f) => new CCSize(s.Width * f, s.Height * f);
        public static bool operator ==(CCSize a, CCSize b) => a.Width == b.Width && a.Height == b.Height;
        public static bool operator !=(CCSize a, CCSize b) => !(a == b);
        public static explicit operator CCSize(CCSizeI s) => new CCSize(s.Width, s.Height);
        public override bool Equals(object obj) => obj is CCSize s && s == this;
        public override int GetHashCode() => HashCode.Combine(Width, Height);
    }

    public struct CCSizeI
    {
        public int Width;
        public int Height;

        public CCSizeI(int width, int height) { Width = width; Height = height; }
    }

    public struct CCRect
    {
        public CCPoint Origin;
        public CCSize Size;

        public CCRect(float x, float y, float width, float height)
        {
            Origin = new CCPoint(x, y);
            Size = new CCSize(width, height);
        }

        public float MinX => Origin.X;
        public float MinY => Origin.Y;
        public float MaxX => Origin.X + Size.Width;
        public float MaxY => Origin.Y + Size.Height;

        public bool ContainsPoint(CCPoint p) => p.X >= MinX && p.X <= MaxX && p.Y >= MinY && p.Y <= MaxY;
    }

    public struct CCColor3B
    {
        public byte R, G, B;
        public static readonly CCColor3B White = new CCColor3B(255, 255, 255);

        public CCColor3B(byte r, byte g, byte b) { R = r; G = g; B = b; }
    }

    public struct CCColor4B
    {
        public byte R, G, B, A;
        public static readonly CCColor4B White = new CCColor4B(255, 255, 255, 255);
        public static readonly CCColor4B Black = new CCColor4B(0, 0, 0, 255);
        public static readonly CCColor4B Transparent = new CCColor4B(0, 0, 0, 0);

        public CCColor4B(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
    }

    /// <summary>A 2D affine transform: x' = A x + C y + Tx, y' = B x + D y + Ty.</summary>
    public struct CCAffineTransform
    {
        public float A, B, C, D, Tx, Ty, Tz;
        public static readonly CCAffineTransform Identity = new CCAffineTransform { A = 1, D = 1 };

        public CCPoint Transform(CCPoint p) => new CCPoint(A * p.X + C * p.Y + Tx, B * p.X + D * p.Y + Ty);

        /// <summary>The transform that applies <paramref name="inner"/> first, then this one.</summary>
        public CCAffineTransform Concat(CCAffineTransform inner) => new CCAffineTransform
        {
            A = A * inner.A + C * inner.B,
            B = B * inner.A + D * inner.B,
            C = A * inner.C + C * inner.D,
            D = B * inner.C + D * inner.D,
            Tx = A * inner.Tx + C * inner.Ty + Tx,
            Ty = B * inner.Tx + D * inner.Ty + Ty,
        };

        public CCRect Transform(CCRect r)
        {
            var p1 = Transform(new CCPoint(r.MinX, r.MinY));
            var p2 = Transform(new CCPoint(r.MaxX, r.MinY));
            var p3 = Transform(new CCPoint(r.MinX, r.MaxY));
            var p4 = Transform(new CCPoint(r.MaxX, r.MaxY));
            float minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            float maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            float minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            float maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));
            return new CCRect(minX, minY, maxX - minX, maxY - minY);
        }
    }

    public class CCFastRandom
    {
        private readonly Random _random = new Random();

        public int Next() { lock (_random) return _random.Next(); }
        public double NextDouble() { lock (_random) return _random.NextDouble(); }
    }

    public struct CCVertex3F { public float X, Y, Z; }
    public struct CCTex2F { public float U, V; }
    public struct CCV3F_C4B_T2F { public CCVertex3F Vertices; public CCColor4B Colors; public CCTex2F TexCoords; }
    public struct CCV3F_C4B { public CCVertex3F Position; public CCColor4B Color; }
}
