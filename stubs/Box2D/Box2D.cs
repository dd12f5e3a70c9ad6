// Stand-in for the Box2D port that comes with CocosSharp: a small rigid-body world. Bodies do not
// rotate; convex polygons and circles collide by separating axes. Step integrates dynamic bodies,
// reports contacts of overlapping fixtures of active bodies, and pushes a dynamic body out of a
// non-sensor fixture with a bounce of the larger restitution.
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.Collision;
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics.Contacts;

namespace Box2D.Common
{
    public struct b2Vec2
    {
        public float x;
        public float y;

        public b2Vec2(float x, float y) { this.x = x; this.y = y; }

        public void Set(float x, float y) { this.x = x; this.y = y; }

        public static b2Vec2 operator +(b2Vec2 a, b2Vec2 b) => new b2Vec2(a.x + b.x, a.y + b.y);
        public static b2Vec2 operator -(b2Vec2 a, b2Vec2 b) => new b2Vec2(a.x - b.x, a.y - b.y);
        public static b2Vec2 operator *(float f, b2Vec2 a) => new b2Vec2(f * a.x, f * a.y);
        internal float Dot(b2Vec2 o) => x * o.x + y * o.y;
        internal float Length => (float)Math.Sqrt(x * x + y * y);
    }

    [Flags]
    public enum b2DrawFlags
    {
        e_shapeBit = 0x1
    }

    public class b2Draw
    {
        public void SetFlags(b2DrawFlags flags) { }
    }
}

namespace Box2D.Collision
{
    public class b2Manifold { }
}

namespace Box2D.Controllers
{
    public abstract class b2Controller { }
}

namespace Box2D.Collision.Shapes
{
    public abstract class b2Shape
    {
        internal abstract float Area { get; }
    }

    public class b2CircleShape : b2Shape
    {
        public float Radius { get; set; }
        internal override float Area => (float)Math.PI * Radius * Radius;
    }

    public class b2PolygonShape : b2Shape
    {
        internal b2Vec2[] Vertices = new b2Vec2[0];

        public void Set(b2Vec2[] vertices, int count) => Vertices = vertices.Take(count).ToArray();

        public void SetAsBox(float hx, float hy) =>
            Vertices = new[] { new b2Vec2(-hx, -hy), new b2Vec2(hx, -hy), new b2Vec2(hx, hy), new b2Vec2(-hx, hy) };

        internal override float Area
        {
            get
            {
                float area = 0;
                for (int i = 0; i < Vertices.Length; i++)
                {
                    var a = Vertices[i];
                    var b = Vertices[(i + 1) % Vertices.Length];
                    area += a.x * b.y - b.x * a.y;
                }
                return Math.Abs(area) / 2;
            }
        }
    }
}

namespace Box2D.Dynamics.Contacts
{
    public class b2Contact
    {
        private readonly Box2D.Dynamics.b2Fixture _a;
        private readonly Box2D.Dynamics.b2Fixture _b;

        internal b2Contact(Box2D.Dynamics.b2Fixture a, Box2D.Dynamics.b2Fixture b) { _a = a; _b = b; }

        public Box2D.Dynamics.b2Fixture GetFixtureA() => _a;
        public Box2D.Dynamics.b2Fixture GetFixtureB() => _b;
    }

    public struct b2ContactImpulse { }
}

namespace Box2D.Dynamics
{
    public enum b2BodyType
    {
        b2_staticBody,
        b2_kinematicBody,
        b2_dynamicBody
    }

    public class b2BodyDef
    {
        public b2BodyType type;
        public b2Vec2 position;
        public object userData;
        public bool fixedRotation;
    }

    public class b2FixtureDef
    {
        public b2Shape shape;
        public float density;
        public float friction;
        public float restitution;
        public bool isSensor;
    }

    public class b2Fixture
    {
        internal b2Shape Shape;
        internal float Restitution;
        internal float Friction;
        internal bool IsSensor;

        public b2Body Body { get; internal set; }
    }

    public class b2Body
    {
        internal readonly List<b2Fixture> Fixtures = new List<b2Fixture>();
        internal b2BodyType Type;
        internal float Mass;
        internal b2Vec2 Force;
        private bool _awake = true;
        private bool _active = true;

        public b2Vec2 Position { get; internal set; }
        public b2Vec2 LinearVelocity { get; set; }
        public object UserData { get; internal set; }
        public b2Body Next { get; internal set; }

        public b2Fixture CreateFixture(b2FixtureDef def)
        {
            // The shape is copied, so the definition's shape may be changed for the next fixture.
            b2Shape shape = def.shape is b2PolygonShape polygon
                ? new b2PolygonShape { Vertices = polygon.Vertices.ToArray() }
                : new b2CircleShape { Radius = ((b2CircleShape)def.shape).Radius };
            var fixture = new b2Fixture { Shape = shape, Restitution = def.restitution, Friction = def.friction, IsSensor = def.isSensor, Body = this };
            Fixtures.Add(fixture);
            if (Type == b2BodyType.b2_dynamicBody)
            {
                Mass += def.density * shape.Area;
            }
            return fixture;
        }

        public void ApplyForce(b2Vec2 force, b2Vec2 point)
        {
            // The point is ignored: the force only adds to a sum that Step uses and then clears,
            // whereas Box2D also turns the body by the torque from that point.
            Force += force;
            _awake = true;
        }

        public void ApplyLinearImpulse(b2Vec2 impulse, b2Vec2 point)
        {
            if (Mass > 0)
            {
                LinearVelocity += (1f / Mass) * impulse;
            }
            _awake = true;
        }

        /// <summary>
        /// The angle is ignored, unlike Box2D, which also sets the body's rotation.
        /// </summary>
        public void SetTransform(b2Vec2 position, float angle) => Position = position;

        /// <summary>
        /// Box2D also clears the velocity and forces when a body is put to sleep. Here only the
        /// flag changes, so the old velocity resumes when the body wakes.
        /// </summary>
        public void SetAwake(bool flag) => _awake = flag;
        public bool IsAwake() => _awake;
        /// <summary>
        /// Box2D ends the body's contacts as soon as it is deactivated. Here they end at the next
        /// Step, which leaves inactive bodies out of the touching set.
        /// </summary>
        public void SetActive(bool flag) => _active = flag;
        public bool IsActive() => _active;
    }

    public abstract class b2ContactListener
    {
        public abstract void BeginContact(b2Contact contact);
        public abstract void EndContact(b2Contact contact);
        public abstract void PreSolve(b2Contact contact, b2Manifold oldManifold);
        public abstract void PostSolve(b2Contact contact, ref b2ContactImpulse impulse);
    }

    public class b2World
    {
        private readonly b2Vec2 _gravity;
        private readonly List<b2Body> _bodies = new List<b2Body>();
        private readonly Dictionary<(b2Fixture, b2Fixture), b2Contact> _contacts = new Dictionary<(b2Fixture, b2Fixture), b2Contact>();
        private b2ContactListener _listener;

        public b2World(b2Vec2 gravity)
        {
            _gravity = gravity;
        }

        public b2Body BodyList => _bodies.FirstOrDefault();

        public void SetContactListener(b2ContactListener listener) => _listener = listener;

        /// <summary>
        /// Debug drawing does nothing here, whereas Box2D draws each shape through the b2Draw
        /// callbacks when DrawDebugData is called.
        /// </summary>
        public void SetDebugDraw(b2Draw draw) { }

        public void DrawDebugData() { }

        public b2Body CreateBody(b2BodyDef def)
        {
            var body = new b2Body { Type = def.type, Position = def.position, UserData = def.userData };
            body.Next = _bodies.FirstOrDefault();
            _bodies.Insert(0, body);
            return body;
        }

        public void DestroyBody(b2Body body)
        {
            foreach (var key in _contacts.Keys.Where(k => k.Item1.Body == body || k.Item2.Body == body).ToList())
            {
                var contact = _contacts[key];
                _contacts.Remove(key);
                _listener?.EndContact(contact);
            }
            int index = _bodies.IndexOf(body);
            if (index > 0) _bodies[index - 1].Next = body.Next;
            _bodies.Remove(body);
        }

        /// <summary>
        /// Both iteration counts are ignored: each Step is one integration and one pass of pushing
        /// apart. Unlike in Box2D, no body ever falls asleep by itself.
        /// </summary>
        public void Step(float dt, int velocityIterations, int positionIterations)
        {
            foreach (var body in _bodies.Where(b => b.Type == b2BodyType.b2_dynamicBody && b.IsActive()))
            {
                if (body.IsAwake() && body.Mass > 0)
                {
                    body.LinearVelocity += dt * (_gravity + (1f / body.Mass) * body.Force);
                    // There is no continuous collision here, so a fast body can pass through a
                    // thin fixture within one step. Box2D's time-of-impact stage stops this for
                    // dynamic bodies against static ones.
                    body.Position += dt * body.LinearVelocity;
                }
                body.Force = new b2Vec2(0, 0);
            }

            var touching = new HashSet<(b2Fixture, b2Fixture)>();
            var active = _bodies.Where(b => b.IsActive()).ToList();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    var a = active[i];
                    var b = active[j];
                    if (a.Type != b2BodyType.b2_dynamicBody && b.Type != b2BodyType.b2_dynamicBody) continue;
                    foreach (var fa in a.Fixtures)
                    {
                        foreach (var fb in b.Fixtures)
                        {
                            if (!Overlap(fa, fb, out var normal, out var depth)) continue;
                            touching.Add((fa, fb));
                            if (!fa.IsSensor && !fb.IsSensor) Resolve(fa, fb, normal, depth);
                        }
                    }
                }
            }

            foreach (var key in _contacts.Keys.Where(k => !touching.Contains(k)).ToList())
            {
                var contact = _contacts[key];
                _contacts.Remove(key);
                _listener?.EndContact(contact);
            }
            foreach (var key in touching.Where(k => !_contacts.ContainsKey(k)).ToList())
            {
                var contact = new b2Contact(key.Item1, key.Item2);
                _contacts[key] = contact;
                // PreSolve and PostSolve are never called here. BeginContact and EndContact come
                // only after every body has moved and been pushed apart, unlike Box2D, which
                // reports them during its contact update.
                _listener?.BeginContact(contact);
            }
        }

        /// <summary>Pushes the dynamic body (both, by mass, when both are dynamic) out along the normal
        /// from a to b, reflects the closing speed with the larger restitution, and slows the sliding
        /// speed by friction (the geometric mean of both frictions).</summary>
        private static void Resolve(b2Fixture fa, b2Fixture fb, b2Vec2 normal, float depth)
        {
            var a = fa.Body;
            var b = fb.Body;
            float invA = a.Type == b2BodyType.b2_dynamicBody && a.Mass > 0 ? 1f / a.Mass : 0;
            float invB = b.Type == b2BodyType.b2_dynamicBody && b.Mass > 0 ? 1f / b.Mass : 0;
            if (invA + invB == 0) return;
            a.Position -= (depth * invA / (invA + invB)) * normal;
            b.Position += (depth * invB / (invA + invB)) * normal;
            float closing = (b.LinearVelocity - a.LinearVelocity).Dot(normal);
            if (closing >= 0) return;
            // Box2D ignores restitution when the closing speed is under its velocity threshold of
            // about 1 unit a second, so resting bodies settle. Here every closing speed bounces,
            // for example a 0.1 unit a second approach with restitution 0.5 leaves at 0.05.
            float restitution = Math.Max(fa.Restitution, fb.Restitution);
            float impulse = -(1 + restitution) * closing / (invA + invB);
            a.LinearVelocity -= (impulse * invA) * normal;
            b.LinearVelocity += (impulse * invB) * normal;

            var tangent = new b2Vec2(-normal.y, normal.x);
            float sliding = (b.LinearVelocity - a.LinearVelocity).Dot(tangent);
            float maxFriction = (float)Math.Sqrt(fa.Friction * fb.Friction) * impulse;
            float friction = Math.Max(-maxFriction, Math.Min(maxFriction, -sliding / (invA + invB)));
            a.LinearVelocity -= (friction * invA) * tangent;
            b.LinearVelocity += (friction * invB) * tangent;
        }

        private static b2Vec2[] WorldVertices(b2Fixture fixture) =>
            ((b2PolygonShape)fixture.Shape).Vertices.Select(v => v + fixture.Body.Position).ToArray();

        /// <summary>Separating-axis test; the normal points from a to b, depth is the overlap along it.</summary>
        private static bool Overlap(b2Fixture fa, b2Fixture fb, out b2Vec2 normal, out float depth)
        {
            normal = new b2Vec2(0, 1);
            depth = float.MaxValue;
            var circleA = fa.Shape as b2CircleShape;
            var circleB = fb.Shape as b2CircleShape;
            var ca = fa.Body.Position;
            var cb = fb.Body.Position;
            if (circleA != null && circleB != null)
            {
                var d = cb - ca;
                float distance = d.Length;
                depth = circleA.Radius + circleB.Radius - distance;
                normal = distance > 0 ? (1f / distance) * d : new b2Vec2(0, 1);
                return depth > 0;
            }

            var polygonA = circleA == null ? WorldVertices(fa) : null;
            var polygonB = circleB == null ? WorldVertices(fb) : null;
            var axes = new List<b2Vec2>();
            foreach (var polygon in new[] { polygonA, polygonB }.Where(p => p != null))
            {
                for (int i = 0; i < polygon.Length; i++)
                {
                    var edge = polygon[(i + 1) % polygon.Length] - polygon[i];
                    if (edge.Length > 0) axes.Add((1f / edge.Length) * new b2Vec2(-edge.y, edge.x));
                }
            }
            if (circleA != null || circleB != null)
            {
                var center = circleA != null ? ca : cb;
                var polygon = polygonA ?? polygonB;
                var closest = polygon.OrderBy(v => (v - center).Length).First();
                var toCenter = center - closest;
                if (toCenter.Length > 0) axes.Add((1f / toCenter.Length) * toCenter);
            }

            foreach (var axis in axes)
            {
                Project(polygonA, ca, circleA, axis, out float minA, out float maxA);
                Project(polygonB, cb, circleB, axis, out float minB, out float maxB);
                float overlap = Math.Min(maxA, maxB) - Math.Max(minA, minB);
                if (overlap <= 0) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    // Orient from a to b.
                    normal = (minA + maxA) / 2 <= (minB + maxB) / 2 ? axis : -1f * axis;
                }
            }
            return true;
        }

        private static void Project(b2Vec2[] polygon, b2Vec2 center, b2CircleShape circle, b2Vec2 axis, out float min, out float max)
        {
            if (circle != null)
            {
                float c = center.Dot(axis);
                min = c - circle.Radius;
                max = c + circle.Radius;
                return;
            }
            min = polygon.Min(v => v.Dot(axis));
            max = polygon.Max(v => v.Dot(axis));
        }
    }
}
