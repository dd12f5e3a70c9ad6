// Stand-in for the Android system's part: launches an activity as Android does, lays its game view
// out at the screen size, pumps frames of 1/60 s on its own thread, delivers input and shows dialogs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CocosSharp;

namespace Android.App
{
    public class AndroidHost
    {
        public const float FrameTime = 1f / 60f;

        private readonly ConcurrentQueue<Action> _uiQueue = new ConcurrentQueue<Action>();
        private readonly Thread _uiThread = Thread.CurrentThread;
        private int _nextTouchId;
        private readonly List<CCTouch> _touches = new List<CCTouch>();

        public Activity Activity { get; }
        public CCGameView GameView { get; }
        public List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();

        /// <summary>Whether the device's player is signed in to Play Games.</summary>
        public bool PlayGamesSignedIn { get; internal set; }

        /// <summary>Creates the activity, calls OnCreate, and lays out the view it set, which raises ViewCreated.</summary>
        public AndroidHost(Type activityType, string contentFolder, string dataFolder, int width, int height,
            bool touchScreen = true, bool keyboard = false, bool gamepad = false, bool signedIn = true)
        {
            PlayGamesSignedIn = signedIn;
            CCScheduler.Reset();
            CCActionManager.Reset();
            CCEventDispatcher.Reset();
            CCSpriteFrameCache.SharedSpriteFrameCache.Reset();
            CCAudioEngine.SharedEngine.Reset();
            Plugin.InAppBilling.CrossInAppBilling.Reset();
            Android.Gms.Games.GamesClass.Reset();
            CCContentManager.SharedContentManager.RootDirectory = contentFolder;
            CCUserDefault.SharedUserDefault.Open(dataFolder);
            CCDevice.IsTouchScreenPresent = touchScreen;
            CCDevice.IsKeyboardPresent = keyboard;
            CCDevice.IsGamepadPresent = gamepad;

            Activity = (Activity)Activator.CreateInstance(activityType);
            Activity.Host = this;
            Activity.Create(null);
            GameView = Activity.Views.OfType<CCGameView>().First();
            GameView.LayOut(width, height);
        }

        public CCScene RunningScene => GameView.Director.RunningScene;

        internal void Post(Action action)
        {
            if (Thread.CurrentThread == _uiThread) action();
            else _uiQueue.Enqueue(action);
        }

        internal void Enqueue(Action action) => _uiQueue.Enqueue(action);

        /// <summary>Paces frames at 60 a second, as a device does; otherwise they run as fast as they can.</summary>
        public bool RealTime { get; set; }

        private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        private double _nextFrame;

        public void Frame()
        {
            if (RealTime)
            {
                _nextFrame = Math.Max(_nextFrame + FrameTime, _clock.Elapsed.TotalSeconds - FrameTime);
                var wait = _nextFrame - _clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            while (_uiQueue.TryDequeue(out var action)) action();
            GameView.Director.Update(FrameTime);
        }

        public void RunFrames(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>Puts a finger down; fingers already down stay down.</summary>
        public void TouchDown(float x, float y)
        {
            var touch = new CCTouch { Id = _nextTouchId++, Location = new CCPoint(x, y) };
            _touches.Add(touch);
            CCEventDispatcher.DispatchTouch(RunningScene, touch, TouchPhase.Began);
        }

        /// <summary>Moves the last finger put down.</summary>
        public void TouchMove(float x, float y)
        {
            var touch = _touches.Last();
            touch.Location = new CCPoint(x, y);
            CCEventDispatcher.DispatchTouch(RunningScene, touch, TouchPhase.Moved);
        }

        /// <summary>Lifts the last finger put down.</summary>
        public void TouchUp()
        {
            var touch = _touches.Last();
            _touches.Remove(touch);
            CCEventDispatcher.DispatchTouch(RunningScene, touch, TouchPhase.Ended);
        }

        public void Tap(float x, float y)
        {
            TouchDown(x, y);
            Frame();
            TouchUp();
            Frame();
        }

        public void Key(CCKeys key, bool pressed) => CCEventDispatcher.DispatchKey(RunningScene, key, pressed);

        /// <summary>A pad button by its property name (A, B, X, Y, LeftShoulder, RightShoulder, Start, Back).</summary>
        public void PadButton(string button, bool pressed)
        {
            var ev = new CCEventGamePadButton();
            typeof(CCEventGamePadButton).GetProperty(button).SetValue(ev, pressed ? CCGamePadButtonStatus.Pressed : CCGamePadButtonStatus.Released);
            CCEventDispatcher.DispatchGamePad(RunningScene, ev, null);
        }

        /// <summary>A d-pad direction by name (Up, Down, Left, Right).</summary>
        public void DPad(string direction, bool pressed)
        {
            var ev = new CCEventGamePadDPad();
            typeof(CCEventGamePadDPad).GetProperty(direction).SetValue(ev, pressed ? CCGamePadButtonStatus.Pressed : CCGamePadButtonStatus.Released);
            CCEventDispatcher.DispatchGamePad(RunningScene, null, ev);
        }

        /// <summary>Presses the button with that text on the open dialog that has one, and closes it.</summary>
        public bool PressDialogButton(string text)
        {
            var dialog = Dialogs.FirstOrDefault(d => d.Buttons.Any(b => b.Text == text));
            if (dialog == null) return false;
            Dialogs.Remove(dialog);
            dialog.Buttons.First(b => b.Text == text).Handler?.Invoke(dialog, new DialogClickEventArgs());
            return true;
        }

        public void Stop() => Activity.Stop();

        /// <summary>What the screen shows: visible sprites (also those partly on the screen) by frame name,
        /// labels by text, and menu items with where to tap them, in drawing order; then any open dialog.</summary>
        public List<string> Screen()
        {
            var lines = new List<string>();
            void Walk(CCNode node, CCAffineTransform parent, CCRect? clip)
            {
                if (!node.Visible) return;
                var world = parent.Concat(node.NodeToParentTransform());
                var box = world.Transform(new CCRect(0, 0, node.ContentSize.Width, node.ContentSize.Height));
                var center = new CCPoint((box.MinX + box.MaxX) / 2, (box.MinY + box.MaxY) / 2);
                bool shown = clip.Value.ContainsPoint(center);
                switch (node)
                {
                    case CCMenuItem item when shown:
                        var images = new List<string>();
                        void Names(CCNode n) { if (n is CCSprite s && s.Visible) images.Add(s.SpriteFrame.Name); n.Children?.ToList().ForEach(Names); }
                        Names(item);
                        lines.Add($"button {string.Join(" + ", images)} tap {center}");
                        return;
                    case CCMenuItem:
                        return;
                    case CCLabel label when shown && label.Text.Length > 0:
                        lines.Add($"label \"{label.Text.Replace("\n", " ")}\" at {center}");
                        break;
                    case CCSprite sprite when box.MaxX > clip.Value.MinX && box.MinX < clip.Value.MaxX &&
                                              box.MaxY > clip.Value.MinY && box.MinY < clip.Value.MaxY:
                        lines.Add($"sprite {sprite.SpriteFrame.Name} at {center}");
                        break;
                    case CCGeometryNode geometry:
                        var texture = geometry.Instances.FirstOrDefault()?.GeometryPacket.Texture?.Owner;
                        if (texture != null)
                        {
                            var area = world.Transform(new CCRect(0, 0, texture.ContentSize.Width, texture.ContentSize.Height));
                            texture.Visited.ForEach(v => Walk(v, world, area));
                        }
                        break;
                }
                foreach (var child in node.SortedChildren) Walk(child, world, clip);
            }
            var screen = GameView.DesignResolution;
            if (RunningScene != null) Walk(RunningScene, CCAffineTransform.Identity, new CCRect(0, 0, screen.Width, screen.Height));
            foreach (var dialog in Dialogs)
            {
                lines.Add($"dialog \"{dialog.Title}\": {dialog.Message} [{string.Join("] [", dialog.ButtonTexts)}]");
            }
            return lines;
        }
    }
}
