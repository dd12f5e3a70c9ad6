using System;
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
        public AndroidHost Host { get; }
        public string DataFolder { get; }

        public Game(string dataFolder = null, int width = 960, int height = 640, bool touch = true, bool keyboard = false,
            bool gamepad = false, bool ownLevelPackage = false)
        {
            ResetSingletons();
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("toadsworld-test").FullName;
            Host = new AndroidHost(typeof(MainActivity), Path.Combine(AppContext.BaseDirectory, "Content"), DataFolder,
                width, height, touch, keyboard, gamepad);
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
            bool ownLevelPackage = false)
        {
            var game = new Game(dataFolder, touch: touch, keyboard: keyboard, gamepad: gamepad, ownLevelPackage: ownLevelPackage);
            game.Run(1.5f);
            Assert.Equal("MenuScene", game.SceneName);
            return game;
        }

        public string SceneName => Host.RunningScene?.GetType().Name;

        public string[] Screen => Host.Screen().ToArray();

        public bool Shows(string text) => Screen.Any(line => line.Contains(text));

        public void Run(float seconds) => Host.RunFrames(seconds);

        /// <summary>Taps the button whose images include the named sprite, as the screen shows it.</summary>
        public void TapButton(string spriteName)
        {
            var line = Screen.First(l => l.StartsWith("button ") && l.Contains(spriteName));
            var at = line.Substring(line.LastIndexOf(" tap ") + 5).Split(',');
            Host.Tap(float.Parse(at[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture));
            Run(0.1f);
        }

        public void Key(CCKeys key)
        {
            Host.Key(key, true);
            Host.Key(key, false);
            Host.Frame();
        }
    }
}
