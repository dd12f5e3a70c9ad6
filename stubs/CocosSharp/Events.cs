// Stand-in for the CocosSharp engine: input events and their dispatch. Listeners of running,
// unpaused nodes get events, top-most node first; one-by-one touch listeners come before
// all-at-once ones, and a swallowed touch reaches no later listener.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CocosSharp
{
    public class CCEvent { }

    public class CCTouch
    {
        internal int Id;
        public CCPoint Location { get; internal set; }
    }

    public enum CCKeys
    {
        None = 0,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Shift = 160,
        Control = 162,
        Alt = 164,
    }

    public class CCEventKeyboard : CCEvent
    {
        public CCKeys Keys { get; internal set; }
    }

    public enum CCGamePadButtonStatus
    {
        NotApplicable,
        Pressed,
        Released
    }

    public class CCEventGamePadButton : CCEvent
    {
        public CCGamePadButtonStatus A { get; internal set; }
        public CCGamePadButtonStatus B { get; internal set; }
        public CCGamePadButtonStatus X { get; internal set; }
        public CCGamePadButtonStatus Y { get; internal set; }
        public CCGamePadButtonStatus LeftShoulder { get; internal set; }
        public CCGamePadButtonStatus RightShoulder { get; internal set; }
        public CCGamePadButtonStatus Start { get; internal set; }
        public CCGamePadButtonStatus Back { get; internal set; }
    }

    public class CCEventGamePadDPad : CCEvent
    {
        public CCGamePadButtonStatus Up { get; internal set; }
        public CCGamePadButtonStatus Down { get; internal set; }
        public CCGamePadButtonStatus Left { get; internal set; }
        public CCGamePadButtonStatus Right { get; internal set; }
    }

    public abstract class CCEventListener
    {
        internal CCNode Node;
    }

    public class CCEventListenerTouchOneByOne : CCEventListener
    {
        public bool IsSwallowTouches { get; set; }
        public Func<CCTouch, CCEvent, bool> OnTouchBegan { get; set; }
        public Action<CCTouch, CCEvent> OnTouchMoved { get; set; }
        public Action<CCTouch, CCEvent> OnTouchEnded { get; set; }
        internal readonly HashSet<int> Claimed = new HashSet<int>();
    }

    public class CCEventListenerTouchAllAtOnce : CCEventListener
    {
        public Action<List<CCTouch>, CCEvent> OnTouchesBegan { get; set; }
        public Action<List<CCTouch>, CCEvent> OnTouchesMoved { get; set; }
        public Action<List<CCTouch>, CCEvent> OnTouchesEnded { get; set; }
    }

    public class CCEventListenerKeyboard : CCEventListener
    {
        public Action<CCEventKeyboard> OnKeyPressed { get; set; }
        public Action<CCEventKeyboard> OnKeyReleased { get; set; }
    }

    public class CCEventListenerGamePad : CCEventListener
    {
        public Action<CCEventGamePadButton> OnButtonStatus { get; set; }
        public Action<CCEventGamePadDPad> OnDPadStatus { get; set; }
    }

    internal enum TouchPhase { Began, Moved, Ended }

    internal static class CCEventDispatcher
    {
        private static readonly List<CCEventListener> Listeners = new List<CCEventListener>();

        public static void Add(CCEventListener listener, CCNode node)
        {
            listener.Node = node;
            Listeners.Add(listener);
        }

        public static void RemoveListeners(CCNode node) => Listeners.RemoveAll(l => l.Node == node);

        internal static void Reset() => Listeners.Clear();

        /// <summary>Live listeners of the type, top-most node first.</summary>
        private static List<T> Live<T>(CCScene scene) where T : CCEventListener
        {
            var order = new Dictionary<CCNode, int>();
            void Walk(CCNode node)
            {
                var children = node.SortedChildren.ToList();
                foreach (var child in children.Where(c => c.ZOrder < 0)) Walk(child);
                order[node] = order.Count;
                foreach (var child in children.Where(c => c.ZOrder >= 0)) Walk(child);
            }
            Walk(scene);
            return Listeners.OfType<T>()
                .Where(l => order.ContainsKey(l.Node) && l.Node.IsRunning && !l.Node.IsPaused)
                .OrderByDescending(l => order[l.Node]).ToList();
        }

        public static void DispatchTouch(CCScene scene, CCTouch touch, TouchPhase phase)
        {
            var ev = new CCEvent();
            foreach (var listener in Live<CCEventListenerTouchOneByOne>(scene))
            {
                bool claimed;
                if (phase == TouchPhase.Began)
                {
                    claimed = listener.OnTouchBegan != null && listener.OnTouchBegan(touch, ev);
                    if (claimed) listener.Claimed.Add(touch.Id);
                }
                else
                {
                    claimed = listener.Claimed.Contains(touch.Id);
                    if (claimed && phase == TouchPhase.Moved) listener.OnTouchMoved?.Invoke(touch, ev);
                    if (claimed && phase == TouchPhase.Ended)
                    {
                        listener.Claimed.Remove(touch.Id);
                        listener.OnTouchEnded?.Invoke(touch, ev);
                    }
                }
                if (claimed && listener.IsSwallowTouches)
                {
                    return;
                }
            }
            // Each touch reaches the all-at-once listeners alone, in a one-item list. The real
            // dispatcher groups all touches of a frame into one list.
            var touches = new List<CCTouch> { touch };
            foreach (var listener in Live<CCEventListenerTouchAllAtOnce>(scene))
            {
                var handler = phase == TouchPhase.Began ? listener.OnTouchesBegan
                    : phase == TouchPhase.Moved ? listener.OnTouchesMoved : listener.OnTouchesEnded;
                handler?.Invoke(touches, ev);
            }
        }

        public static void DispatchKey(CCScene scene, CCKeys key, bool pressed)
        {
            var ev = new CCEventKeyboard { Keys = key };
            foreach (var listener in Live<CCEventListenerKeyboard>(scene))
            {
                (pressed ? listener.OnKeyPressed : listener.OnKeyReleased)?.Invoke(ev);
            }
        }

        public static void DispatchGamePad(CCScene scene, CCEventGamePadButton buttons, CCEventGamePadDPad dpad)
        {
            foreach (var listener in Live<CCEventListenerGamePad>(scene))
            {
                if (buttons != null) listener.OnButtonStatus?.Invoke(buttons);
                if (dpad != null) listener.OnDPadStatus?.Invoke(dpad);
            }
        }
    }
}
