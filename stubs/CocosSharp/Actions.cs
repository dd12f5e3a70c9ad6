// Stand-in for the CocosSharp engine: actions. An action is a definition; each run makes a state,
// so one action object can run again or on several targets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CocosSharp
{
    public abstract class CCAction
    {
        protected internal abstract CCActionState StartAction(CCNode target);
    }

    public abstract class CCActionState
    {
        public CCNode Target { get; }
        public virtual bool IsDone => false;

        protected CCActionState(CCNode target)
        {
            Target = target;
        }

        public abstract void Step(float dt);
    }

    public abstract class CCFiniteTimeAction : CCAction
    {
        public float Duration { get; protected set; }
    }

    public class CCSpriteFrame
    {
        internal string Name;
        internal CCSize ContentSizeInPixels;

        public CCPoint OffsetInPixels { get; internal set; }
        public CCSize ContentSize => ContentSizeInPixels * (1f / CCSprite.DefaultTexelToContentSizeRatio);
    }

    public class CCAnimation
    {
        public List<CCSpriteFrame> Frames { get; }
        public float DelayPerUnit { get; }
        public bool RestoreOriginalFrame { get; set; }

        public CCAnimation(List<CCSpriteFrame> frames, float delay)
        {
            Frames = frames;
            DelayPerUnit = delay;
        }
    }

    /// <summary>Shows the animation's frames on a sprite, each for the animation's delay.</summary>
    public class CCAnimate : CCFiniteTimeAction
    {
        public CCAnimation Animation { get; }

        public CCAnimate(CCAnimation animation)
        {
            Animation = animation;
            Duration = animation.Frames.Count * animation.DelayPerUnit;
        }

        protected internal override CCActionState StartAction(CCNode target) => new CCAnimateState(this, target);

        private class CCAnimateState : CCActionState
        {
            private readonly CCAnimate _animate;
            private readonly CCSpriteFrame _original;
            private float _elapsed;
            private bool _done;

            public CCAnimateState(CCAnimate animate, CCNode target) : base(target)
            {
                _animate = animate;
                _original = (target as CCSprite)?.SpriteFrame;
                Show(0);
            }

            public override bool IsDone => _done;

            public override void Step(float dt)
            {
                _elapsed += dt;
                if (_elapsed >= _animate.Duration)
                {
                    _done = true;
                    if (_animate.Animation.RestoreOriginalFrame && _original != null)
                    {
                        ((CCSprite)Target).SpriteFrame = _original;
                    }
                    return;
                }
                Show((int)(_elapsed / _animate.Animation.DelayPerUnit));
            }

            private void Show(int index)
            {
                var frames = _animate.Animation.Frames;
                if (Target is CCSprite sprite && frames.Count > 0)
                {
                    sprite.SpriteFrame = frames[Math.Min(index, frames.Count - 1)];
                }
            }
        }
    }

    public class CCRepeatForever : CCAction
    {
        private readonly CCFiniteTimeAction _inner;

        public CCRepeatForever(CCFiniteTimeAction action)
        {
            _inner = action;
        }

        protected internal override CCActionState StartAction(CCNode target) => new CCRepeatForeverState(_inner, target);

        private class CCRepeatForeverState : CCActionState
        {
            private readonly CCFiniteTimeAction _inner;
            private CCActionState _state;

            public CCRepeatForeverState(CCFiniteTimeAction inner, CCNode target) : base(target)
            {
                _inner = inner;
                _state = inner.StartAction(target);
            }

            /// <summary>
            /// When a run ends, the time past its end is dropped, so each loop restarts from zero.
            /// The real CocosSharp repeat carries that excess into the next run.
            /// </summary>
            public override void Step(float dt)
            {
                _state.Step(dt);
                if (_state.IsDone)
                {
                    _state = _inner.StartAction(Target);
                }
            }
        }
    }

    /// <summary>Keeps the followed node centred on the screen, without showing anything outside the boundary.</summary>
    public class CCFollow : CCAction
    {
        public CCNode FollowedNode { get; }
        public CCRect WorldBoundary { get; }

        public CCFollow(CCNode followedNode, CCRect rect)
        {
            FollowedNode = followedNode;
            WorldBoundary = rect;
        }

        protected internal override CCActionState StartAction(CCNode target) => new CCFollowState(this, target);
    }

    public class CCFollowState : CCActionState
    {
        protected CCFollow Follow { get; }

        public CCFollowState(CCFollow follow, CCNode target) : base(target)
        {
            Follow = follow;
        }

        public override void Step(float dt)
        {
            var screen = Target.Scene.GameView.DesignResolution;
            float scale = Target.ScaleX;
            var rect = Follow.WorldBoundary;
            var followed = Follow.FollowedNode.Position;
            Target.Position = new CCPoint(
                Clamp(screen.Width / 2f - followed.X * scale, screen.Width - rect.MaxX * scale, -rect.MinX * scale),
                Clamp(screen.Height / 2f - followed.Y * scale, screen.Height - rect.MaxY * scale, -rect.MinY * scale));
        }

        /// <summary>Clamps into [min, max]; where the boundary is smaller than the screen, min wins.</summary>
        protected static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    internal static class CCActionManager
    {
        private static readonly List<CCActionState> States = new List<CCActionState>();

        public static void Add(CCActionState state) => States.Add(state);

        public static void RemoveAll(CCNode target) => States.RemoveAll(s => s.Target == target);

        public static int Count(CCNode target) => States.Count(s => s.Target == target && !s.IsDone);

        public static void Update(float dt)
        {
            foreach (var state in States.ToArray())
            {
                if (!States.Contains(state) || !state.Target.IsRunning || state.Target.IsPaused)
                {
                    continue;
                }
                state.Step(dt);
            }
            States.RemoveAll(s => s.IsDone);
        }

        internal static void Reset() => States.Clear();
    }
}
