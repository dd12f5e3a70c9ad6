using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using CocosSharp;
using Obnelio.ToadsWorld;
using Obnelio.ToadsWorld.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToadsWorld.Tests
{
    /// <summary>
    /// A fresh game launched through MainActivity and the host stand-in, as the start command does,
    /// with a fresh data folder unless one is handed on.
    /// </summary>
    public class Game
    {
        static Game()
        {
            // The game starts a task every half second of play; frames run faster than that here,
            // so the pool gets threads at once rather than after its injection delay.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
        }

        public AndroidHost Host { get; }
        public string DataFolder { get; }

        public Game(string dataFolder = null, int width = 960, int height = 640, bool touch = true, bool keyboard = false,
            bool gamepad = false, bool ownLevelPackage = false, bool signedIn = true)
        {
            ResetSingletons();
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("toadsworld-test").FullName;
            Host = new AndroidHost(typeof(MainActivity), Path.Combine(AppContext.BaseDirectory, "Content"), DataFolder,
                width, height, touch, keyboard, gamepad, signedIn);
            if (ownLevelPackage)
            {
                Plugin.InAppBilling.CrossInAppBilling.Current.RegisterOwnedProduct("ch.obnelio.toadsworld.level_package_1");
            }
        }

        /// <summary>Clears the game's process-wide singletons, as a new process would have them.</summary>
        public static void ResetSingletons()
        {
            foreach (var type in new[] { typeof(SceneManager), typeof(SettingsManager), typeof(ScoreManager) })
            {
                type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.FieldType == type).SetValue(null, null);
            }
        }

        /// <summary>Starts and waits for the main menu.</summary>
        public static Game AtMainMenu(string dataFolder = null, bool touch = true, bool keyboard = false, bool gamepad = false,
            bool ownLevelPackage = false, bool signedIn = true)
        {
            var game = new Game(dataFolder, touch: touch, keyboard: keyboard, gamepad: gamepad, ownLevelPackage: ownLevelPackage,
                signedIn: signedIn);
            game.Run(1.5f);
            Assert.Equal("MenuScene", game.SceneName);
            return game;
        }

        public Obnelio.ToadsWorld.Layers.Game.FrogLayer FrogLayer =>
            Host.RunningScene.Children[0].Children.OfType<Obnelio.ToadsWorld.Layers.Game.FrogLayer>().First();

        public Obnelio.ToadsWorld.Objects.Frog.Frog Frog => FrogLayer.Frog;

        public string SceneName => Host.RunningScene?.GetType().Name;

        public string[] Screen => Host.Screen().ToArray();

        public bool Shows(string text) => Screen.Any(line => line.Contains(text));

        public void Run(float seconds) => Host.RunFrames(seconds);

        /// <summary>Runs frames until the condition holds, giving the game's background tasks time to finish.</summary>
        public bool RunUntil(Func<bool> condition, float seconds)
        {
            for (int frame = 0; frame < seconds * 60; frame++)
            {
                if (condition()) return true;
                Host.Frame();
                System.Threading.Thread.Sleep(4);
            }
            return condition();
        }

        /// <summary>Where the screen shows the first line that contains the text.</summary>
        public CCPoint Where(string text) => At(Screen.First(l => l.Contains(text)));

        /// <summary>Taps the button whose images include the named sprite, as the screen shows it.</summary>
        public void TapButton(string spriteName) => TapAt(At(Screen.First(l => l.StartsWith("button ") && l.Contains(spriteName))));

        public void Tap(string text) => TapAt(Where(text));

        /// <summary>Drags sideways from the point by dx.</summary>
        public void Drag(CCPoint from, float dx)
        {
            Host.TouchDown(from.X, from.Y);
            Host.TouchMove(from.X + dx, from.Y);
            Host.TouchUp();
        }

        private void TapAt(CCPoint at)
        {
            Host.Tap(at.X, at.Y);
            Run(0.1f);
        }

        private static CCPoint At(string line)
        {
            var at = line.Substring(line.LastIndexOf(' ') + 1).Split(',');
            return new CCPoint(float.Parse(at[0], CultureInfo.InvariantCulture), float.Parse(at[1], CultureInfo.InvariantCulture));
        }

        public void Key(CCKeys key)
        {
            Host.Key(key, true);
            Host.Key(key, false);
            Host.Frame();
        }
    }
}
