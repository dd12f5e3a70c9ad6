// Stand-in for the CocosSharp engine: the scene graph, its scheduler and its action manager.
// Nothing is drawn; the graph, the ticks, the actions and the events run as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CocosSharp
{
    /// <summary>Child list whose enumeration runs over a snapshot, so a child may be removed in the loop.</summary>
    public class CCRawList<T> : IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();

        public int Count => Items.Count;
        public T this[int index] => Items[index];

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items.ToArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CCNode
    {
        private static int _arrivalCounter;
        private CCRawList<CCNode> _children;
        private int _arrival;
        private bool _paused;
        private CCScene _scene;

        public CCRawList<CCNode> Children => _children;
        public CCNode Parent { get; private set; }
        public int Tag { get; set; } = -1;
        public int ZOrder { get; set; }
        public virtual CCPoint Position { get; set; }
        public CCPoint AnchorPoint { get; set; }
        public virtual CCSize ContentSize { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Scale { get => ScaleX; set { ScaleX = value; ScaleY = value; } }
        public float Rotation { get; set; }
        /// <summary>
        /// RotationX only reads Rotation here, while in CocosSharp it is a settable property of its
        /// own, so skew rotations cannot be set through this stub.
        /// </summary>
        public float RotationX => Rotation;
        public bool Visible { get; set; } = true;
        public virtual byte Opacity { get; set; } = 255;
        public virtual CCColor3B Color { get; set; } = CCColor3B.White;
        public bool IsRunning { get; private set; }
        internal bool IgnoreAnchorPointForPosition { get; set; }
        internal bool IsPaused => _paused;

        public CCScene Scene => _scene;
        public CCDirector Director => _scene?.GameView?.Director;
        protected CCRenderer Renderer { get; } = new CCRenderer();

        public CCNode()
        {
            _arrival = _arrivalCounter++;
        }

        public CCAffineTransform NodeToParentTransform()
        {
            float rad = -Rotation * (float)Math.PI / 180f;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            var anchor = IgnoreAnchorPointForPosition ? CCPoint.Zero
                : new CCPoint(AnchorPoint.X * ContentSize.Width, AnchorPoint.Y * ContentSize.Height);
            var t = new CCAffineTransform { A = cos * ScaleX, B = sin * ScaleX, C = -sin * ScaleY, D = cos * ScaleY };
            t.Tx = Position.X - (t.A * anchor.X + t.C * anchor.Y);
            t.Ty = Position.Y - (t.B * anchor.X + t.D * anchor.Y);
            return t;
        }

        public CCAffineTransform NodeToWorldTransform()
        {
            var t = NodeToParentTransform();
            return Parent == null ? t : Parent.NodeToWorldTransform().Concat(t);
        }

        public CCRect BoundingBox => NodeToParentTransform().Transform(new CCRect(0, 0, ContentSize.Width, ContentSize.Height));

        public CCRect BoundingBoxTransformedToWorld =>
            NodeToWorldTransform().Transform(new CCRect(0, 0, ContentSize.Width, ContentSize.Height));

        /// <summary>Visible, and every ancestor visible.</summary>
        internal bool IsVisibleInTree => Visible && (Parent == null || Parent.IsVisibleInTree);

        #region Children

        public void AddChild(CCNode child) => AddChild(child, child.ZOrder);

        public virtual void AddChild(CCNode child, int zOrder)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("child already added to another node");
            }
            _children ??= new CCRawList<CCNode>();
            child.ZOrder = zOrder;
            child._arrival = _arrivalCounter++;
            child.Parent = this;
            _children.Items.Add(child);
            if (_scene != null)
            {
                child.SetScene(_scene);
            }
            if (IsRunning)
            {
                child.OnEnter();
                child.OnEnterTransitionDidFinish();
            }
        }

        public void RemoveChild(CCNode child, bool cleanup = true)
        {
            if (child == null || _children == null || !_children.Items.Remove(child))
            {
                return;
            }
            if (child.IsRunning)
            {
                child.OnExit();
            }
            if (cleanup)
            {
                child.Cleanup();
            }
            child.Parent = null;
            child.SetScene(null);
        }

        public void RemoveChildByTag(int tag, bool cleanup = true)
        {
            var child = _children?.Items.FirstOrDefault(c => c.Tag == tag);
            RemoveChild(child, cleanup);
        }

        public void RemoveAllChildren(bool cleanup = true)
        {
            if (_children != null)
            {
                foreach (var child in _children)
                {
                    RemoveChild(child, cleanup);
                }
            }
        }

        /// <summary>Children in drawing order: by z-order, then in the order they were added.</summary>
        internal IEnumerable<CCNode> SortedChildren =>
            _children == null ? Enumerable.Empty<CCNode>() : _children.Items.OrderBy(c => c.ZOrder).ThenBy(c => c._arrival).ToList();

        internal void SetScene(CCScene scene)
        {
            bool added = scene != null && _scene != scene;
            _scene = scene;
            if (added)
            {
                AddedToScene();
            }
            if (_children != null)
            {
                foreach (var child in _children)
                {
                    child.SetScene(scene);
                }
            }
        }

        #endregion

        #region Lifecycle

        protected virtual void AddedToScene() { }

        public virtual void OnEnter()
        {
            IsRunning = true;
            foreach (var child in SortedChildren)
            {
                child.OnEnter();
            }
        }

        public virtual void OnEnterTransitionDidFinish()
        {
            foreach (var child in SortedChildren)
            {
                child.OnEnterTransitionDidFinish();
            }
        }

        public virtual void OnExit()
        {
            foreach (var child in SortedChildren)
            {
                child.OnExit();
            }
            IsRunning = false;
        }

        internal void Cleanup()
        {
            CCScheduler.UnscheduleAll(this);
            StopAllActions();
            CCEventDispatcher.RemoveListeners(this);
            if (_children != null)
            {
                foreach (var child in _children)
                {
                    child.Cleanup();
                }
            }
        }

        /// <summary>Stops this node's ticks, actions and event listeners until Resume.</summary>
        public void Pause() => _paused = true;

        public void Resume() => _paused = false;

        #endregion

        #region Scheduler, actions, events

        public void Schedule(Action<float> selector) => CCScheduler.Schedule(this, selector, 0);

        public void Schedule(Action<float> selector, float interval) => CCScheduler.Schedule(this, selector, interval);

        public void Unschedule(Action<float> selector) => CCScheduler.Unschedule(this, selector);

        public void RunAction(CCAction action) => CCActionManager.Add(action.StartAction(this));

        public void StopAllActions() => CCActionManager.RemoveAll(this);

        public int NumberOfRunningActions => CCActionManager.Count(this);

        public void AddEventListener(CCEventListener listener) => AddEventListener(listener, this);

        public void AddEventListener(CCEventListener listener, CCNode node) => CCEventDispatcher.Add(listener, node);

        #endregion

        #region Rendering

        /// <summary>
        /// Visit draws nothing and does not visit the children here; in the engine it renders the
        /// node and then its children in z-order.
        /// </summary>
        public virtual void Visit()
        {
            CCRenderTexture.Active?.Record(this);
        }

        protected virtual void VisitRenderer(ref CCAffineTransform worldTransform) { }

        #endregion
    }

    public class CCLayer : CCNode
    {
        public CCLayer()
        {
            IgnoreAnchorPointForPosition = true;
        }
    }

    public class CCScene : CCNode
    {
        public CCGameView GameView { get; }

        public CCScene(CCGameView gameView)
        {
            GameView = gameView;
            IgnoreAnchorPointForPosition = true;
            SetScene(this);
        }
    }

    public class CCDirector
    {
        private CCScene _nextScene;

        public CCScene RunningScene { get; private set; }

        internal void RunWithScene(CCScene scene)
        {
            RunningScene = scene;
            scene.OnEnter();
            scene.OnEnterTransitionDidFinish();
        }

        /// <summary>The new scene takes over at the end of the current frame.</summary>
        public void ReplaceScene(CCScene scene) => _nextScene = scene;

        /// <summary>One frame: ticks, actions, then a pending scene change.</summary>
        internal void Update(float dt)
        {
            CCScheduler.Update(dt);
            CCActionManager.Update(dt);
            if (_nextScene != null)
            {
                var next = _nextScene;
                _nextScene = null;
                var old = RunningScene;
                if (old != null)
                {
                    old.OnExit();
                    old.Cleanup();
                }
                RunWithScene(next);
            }
        }
    }

    /// <summary>Per-node timers, run each frame for running, unpaused nodes in the order scheduled.</summary>
    internal static class CCScheduler
    {
        private class Timer
        {
            public CCNode Node;
            public Action<float> Selector;
            public float Interval;
            public float Elapsed;
            public bool Removed;
        }

        private static readonly List<Timer> Timers = new List<Timer>();

        public static void Schedule(CCNode node, Action<float> selector, float interval)
        {
            var timer = Timers.FirstOrDefault(t => t.Node == node && t.Selector.Equals(selector) && !t.Removed);
            if (timer != null)
            {
                timer.Interval = interval;
                return;
            }
            Timers.Add(new Timer { Node = node, Selector = selector, Interval = interval });
        }

        public static void Unschedule(CCNode node, Action<float> selector)
        {
            foreach (var timer in Timers.Where(t => t.Node == node && t.Selector.Equals(selector)))
            {
                timer.Removed = true;
            }
        }

        public static void UnscheduleAll(CCNode node)
        {
            foreach (var timer in Timers.Where(t => t.Node == node))
            {
                timer.Removed = true;
            }
        }

        public static void Update(float dt)
        {
            foreach (var timer in Timers.ToArray())
            {
                if (timer.Removed || !timer.Node.IsRunning || timer.Node.IsPaused)
                {
                    continue;
                }
                timer.Elapsed += dt;
                if (timer.Elapsed >= timer.Interval)
                {
                    float elapsed = timer.Elapsed;
                    timer.Elapsed = 0;
                    timer.Selector(elapsed);
                }
            }
            Timers.RemoveAll(t => t.Removed);
        }

        internal static void Reset() => Timers.Clear();
    }
}
