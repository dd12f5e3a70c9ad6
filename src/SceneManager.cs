/*
 * Holds the game's global state as a lazily created singleton reached through Current: the score,
 * the index of the next level, the current level's pixel size and the service objects. It also has
 * a method for each scene change, most of which log an App Center event. Init must run once
 * ImagePath is set; it loads settings, purchases, achievements, the font, the menu and first level
 * spritesheets and the sounds, then resets the game. StartNextLevelScene drives progress and calls
 * LoadLevelData to build each level from its tile map. Pause, Resume and the level-end path freeze
 * or thaw the whole running scene by walking its node tree.
 */
using CocosSharp;
using Microsoft.AppCenter.Analytics;
using Obnelio.ToadsWorld.Scenes;
using Obnelio.ToadsWorld.Services;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Obnelio.ToadsWorld
{
    public class SceneManager
    {
        private static SceneManager _sceneManager;

        /// <summary>
        /// Shared generator for game objects, such as the balloon's starting phase.
        /// </summary>
        public static CCFastRandom Random = new CCFastRandom();

        public CCGameView GameView { get; set; }

        public CCFontFNT Font { get; private set; }

        public string ImagePath { get; set; }

        public float FontScale { get; set; }

        public float RenderTargetScale { get; set; }

        public float PondOffset { get; set; }

        public bool IsCheatModeOn { get; set; }

        public bool IsLevelTestModeOn { get; set; }

        public StoreService StoreService { get; set; }

        public ApplicationService ApplicationService { get; set; }

        public GameService GameService { get; set; }

        public static SceneManager Current
        {
            get
            {
                if (_sceneManager == null)
                {
                    _sceneManager = new SceneManager();
                }

                return _sceneManager;
            }
        }

        private Score.Score _score;
        /// <summary>
        /// Zero-based index of the next level to load. It is raised after each level scene is
        /// built, so while a level is played it equals that level's 1-based number. The first call
        /// loads key "0" and leaves 1.
        /// </summary>
        private int _currentLevel;
        private int _levelWidthInPixels;
        private int _levelWidthInPixelsOneTileSmaller;
        private int _levelHeightInPixels;
        /// <summary>
        /// Level that ResetGame returns to; the constructor sets it to 0.
        /// </summary>
        private int _startLevel;

        public SceneManager()
        {
            _startLevel = 0;

            IsCheatModeOn = false;
            IsLevelTestModeOn = false;
        }

        public void Init()
        {
            _score = new Score.Score();
            StoreService = new StoreService();
            ApplicationService = new ApplicationService();
            GameService = new GameService();

            SettingsManager.Current.LoadSettings();

            // Blocks on the store query through Result, and only while the package is not yet
            // recorded as active. Once found, the flag is saved, so later starts skip the query.
            if (!SettingsManager.Current.IsLevelPackage1Active && StoreService.IsProductPurchased("ch.obnelio.toadsworld.level_package_1").Result)
            {
                SettingsManager.Current.IsLevelPackage1Active = true;
                SettingsManager.Current.SaveSettings();
            }

            ScoreManager.Current.LoadAchievements(_score);

            if (SettingsManager.Current.SyncScoresOnline)
            {
                // Connect runs on a separate task that is never awaited, so Init continues without
                // waiting for the connection.
                var task = new Task(() =>
                {
                    GameService.Connect();
                });
                task.Start();
            }

            var result = CCContentManager.SharedContentManager.Load<PlistDocument>("Data/sprite_info.plist");
            var spriteInfo = result.Root.AsDictionary;

            // Needs ImagePath set beforehand, as do the spritesheet paths below.
            Font = new CCFontFNT($"{Current.ImagePath}/font.fnt");

            // Fix: In this line of code, the library is initialized or something like that.
            // Otherwise, if a label is created later, it will remain empty
            new CCLabel(Font, "Dummy", CCSize.Zero, CCLabelFormat.BitMapFont);

            CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames($"{Current.ImagePath}/spritesheet_menu.plist");
            CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames($"{Current.ImagePath}/spritesheet_help_and_store.plist");
            // The first level spritesheet is loaded here; LoadLevelData removes it once the level
            // index reaches 5.
            CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames($"{Current.ImagePath}/spritesheet_level_switzerland.plist");

            // Loads each effect ahead of its first play.
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_bubble_kill.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_jump.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_menu_button.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_power_up.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_balloon_collision.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_food.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_food_bonus.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_food_super_bonus.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_vegetables.wav");
            CCAudioEngine.SharedEngine.PreloadEffect("Sounds/sound_dead.wav");

            CCAudioEngine.SharedEngine.PreloadBackgroundMusic("Sounds/frog_tune.mp3");

            ResetGame();
        }

        public void ResetGame()
        {
            _currentLevel = _startLevel;
            _score.Reset();
        }

        public void StartNextLevelScene()
        {
            Analytics.TrackEvent("StartNextLevelScene", new Dictionary<string, string> {
                {"Level", (_currentLevel + 1).ToString() }
                });

            // Freezes the finished level before any end layer shows or the scene is replaced.
            Current.PauseSchedulerAndActionsRecursive(GameView.Director.RunningScene);

            // The time bonus is added first so the saved level score includes it.
            _score.AddTimeBonusToScore();
            ScoreManager.Current.SaveLevelScore(_score);

            // Without the level package, play stops after five levels: after the fifth,
            // _currentLevel is 5, so the end-of-free-version layer shows. With the package, the
            // game runs on until 10. Either end layer resets the index to 0 and returns, and this
            // happens only if the running scene is a GameScene.
            if (_currentLevel >= 5 && !SettingsManager.Current.IsLevelPackage1Active)
            {
                CCScene runningScene = GameView.Director.RunningScene;

                if (runningScene is GameScene gameScene)
                {
                    gameScene.GetHudLayer().SetScore(_score.ScoreValue);
                    gameScene.ShowEndOfFreeVersion();
                    _currentLevel = 0;
                    return;
                }
            }
            else if (_currentLevel >= 10)
            {
                CCScene runningScene = GameView.Director.RunningScene;

                if (runningScene is GameScene gameScene)
                {
                    gameScene.ShowGameFinishedLayer();
                    _currentLevel = 0;
                    return;
                }
            }
            else
            {
                // Tells the score which level index starts, before the map is loaded.
                _score.StartNextLevel(_currentLevel);

                GameScene gameSceneData = LoadLevelData();
                GameView.Director.ReplaceScene(gameSceneData);
                // Raised after ReplaceScene, so LoadLevelData read the index of the level being
                // loaded.
                _currentLevel++;
            }
        }

        private GameScene LoadLevelData()
        {
            // From index 5 on, every country sheet is dropped before the map's own sheet is added;
            // below 5 the sheet loaded in Init stays.
            if (_currentLevel >= 5)
            {
                // Remove spritesheet because of memory constraints on mobile (only one level spritesheet should be loaded into memory at any moment in time)
                CCSpriteFrameCache.SharedSpriteFrameCache.RemoveSpriteFrames($"{Current.ImagePath}/spritesheet_level_switzerland.plist");
                CCSpriteFrameCache.SharedSpriteFrameCache.RemoveSpriteFrames($"{Current.ImagePath}/spritesheet_level_mexico.plist");
                CCSpriteFrameCache.SharedSpriteFrameCache.RemoveSpriteFrames($"{Current.ImagePath}/spritesheet_level_usa.plist");
                CCSpriteFrameCache.SharedSpriteFrameCache.RemoveSpriteFrames($"{Current.ImagePath}/spritesheet_level_japan.plist");
                CCSpriteFrameCache.SharedSpriteFrameCache.RemoveSpriteFrames($"{Current.ImagePath}/spritesheet_level_russia.plist");
            }

            var result = CCContentManager.SharedContentManager.Load<PlistDocument>("Data/level_info.plist");
            var levelInfo = result.Root.AsDictionary;
            // level_info.plist maps the index, as a string, to a map file under Data, such as key
            // "3" for the fourth level.
            var levelFile = levelInfo[_currentLevel.ToString()].AsString;

            CCTileMap tileMap = new CCTileMap(Path.Combine("Data", levelFile));

            int tileSizeInPixels = (int)tileMap.TileTexelSize.Width;
            int levelSizeInTiles = (int)tileMap.MapDimensions.Size.Width;

            // Width is tiles times tile size. For example, 100 tiles of 32 px give 3200, and one
            // tile smaller gives 3168. The height is always two tiles, here 64, whatever the map's
            // own height.
            _levelWidthInPixels = levelSizeInTiles * tileSizeInPixels;
            _levelWidthInPixelsOneTileSmaller = (levelSizeInTiles * tileSizeInPixels) - tileSizeInPixels;
            _levelHeightInPixels = 2 * tileSizeInPixels;

            Dictionary<string, string> properties = tileMap.ObjectGroupNamed("Background").Properties;

            // Each map must carry timeLimit and spritesheet properties on its Background object
            // group; a missing key throws KeyNotFoundException.
            _score.GetTimeBonus().AddLevelTime(float.Parse(properties["timeLimit"]));

            string spriteSheetFilename = $"{Current.ImagePath}/{properties["spritesheet"]}.plist";

            CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames(spriteSheetFilename);

            return new GameScene(GameView, tileMap);
        }

        public void StartIntroScene()
        {
            Analytics.TrackEvent("StartIntroScene");

            IntroScene introScene = new IntroScene(GameView);
            // RunWithScene starts the first scene; later changes use ReplaceScene on the director.
            GameView.RunWithScene(introScene);
        }

        public void StartMainMenuScene()
        {
            Analytics.TrackEvent("StartMainMenuScene");

            // Starts the looping tune; StartMainMenuSceneFromSubMenu does the same without this
            // call.
            CCAudioEngine.SharedEngine.PlayBackgroundMusic("Sounds/frog_tune.mp3", true);

            MenuScene menuScene = new MenuScene(GameView);
            GameView.Director.ReplaceScene(menuScene);
        }

        public void StartMainMenuSceneFromSubMenu()
        {
            Analytics.TrackEvent("StartMainMenuSceneFromSubMenu");

            MenuScene menuScene = new MenuScene(GameView);
            GameView.Director.ReplaceScene(menuScene);
        }

        public void StartMenuOptionsScene()
        {
            Analytics.TrackEvent("StartMenuOptionsScene");

            MenuOptionsScene menuOptionsScene = new MenuOptionsScene(GameView);
            GameView.Director.ReplaceScene(menuOptionsScene);
        }

        public void StartOptionsSceneWithoutTransition()
        {
            // Apart from the event name, this matches StartMenuOptionsScene, and the other
            // WithoutTransition methods likewise match their pairs.
            Analytics.TrackEvent("StartOptionsSceneWithoutTransition");

            MenuOptionsScene menuOptionsScene = new MenuOptionsScene(GameView);
            GameView.Director.ReplaceScene(menuOptionsScene);
        }

        public void StartInputOptionsSceneWithoutTransition()
        {
            Analytics.TrackEvent("StartInputOptionsSceneWithoutTransition");

            MenuInputOptionsScene menuInputOptionsScene = new MenuInputOptionsScene(GameView);
            GameView.Director.ReplaceScene(menuInputOptionsScene);
        }

        public void StartHighScoreScene()
        {
            Analytics.TrackEvent("StartHighScoreScene");

            MenuHighScoreScene menuHighScoreScene = new MenuHighScoreScene(GameView);
            // Built with InitMenu before it replaces the current scene.
            menuHighScoreScene.InitMenu();
            GameView.Director.ReplaceScene(menuHighScoreScene);
        }

        public void StartHighScoreSceneWithoutTransition()
        {
            Analytics.TrackEvent("StartHighScoreSceneWithoutTransition");

            MenuHighScoreScene menuHighScoreScene = new MenuHighScoreScene(GameView);
            menuHighScoreScene.InitMenu();
            GameView.Director.ReplaceScene(menuHighScoreScene);
        }

        public void StartAchievementsScene()
        {
            Analytics.TrackEvent("StartAchievementsScene");

            MenuAchievementsScene menuAchievementsScene = new MenuAchievementsScene(GameView);
            menuAchievementsScene.InitMenu();
            GameView.Director.ReplaceScene(menuAchievementsScene);
        }

        public void StartAchievementsSceneWithoutTransition()
        {
            Analytics.TrackEvent("StartAchievementsSceneWithoutTransition");

            MenuAchievementsScene menuAchievementsScene = new MenuAchievementsScene(GameView);
            menuAchievementsScene.InitMenu();
            GameView.Director.ReplaceScene(menuAchievementsScene);
        }

        public void StartStoreScene()
        {
            Analytics.TrackEvent("StartStoreScene");

            MenuStoreScene menuStoreScene = new MenuStoreScene(GameView);
            GameView.Director.ReplaceScene(menuStoreScene);
        }

        public void StartStoreSceneWithoutTransition()
        {
            Analytics.TrackEvent("StartStoreSceneWithoutTransition");

            MenuStoreScene menuStoreScene = new MenuStoreScene(GameView);
            GameView.Director.ReplaceScene(menuStoreScene);
        }

        public void StartHelpScene()
        {
            Analytics.TrackEvent("StartHelpScene");

            MenuHelpScene menuHelpScene = new MenuHelpScene(GameView);
            GameView.Director.ReplaceScene(menuHelpScene);
        }

        public void StartPauseScene()
        {
            Analytics.TrackEvent("StartPauseScene");

            Pause();
        }

        public void ResumeToGameScene()
        {
            Analytics.TrackEvent("ResumeToGameScene");

            Resume();
        }

        public Score.Score GetScore()
        {
            return _score;
        }

        public int GetCurrentLevel()
        {
            return _currentLevel;
        }

        public void Pause()
        {
            // The cast throws InvalidCastException unless a GameScene is running. While its menu
            // screen is active, nothing is paused or shown.
            GameScene gameScene = (GameScene)GameView.Director.RunningScene;

            if (!gameScene.IsMenuScreenActive())
            {
                PauseSchedulerAndActionsRecursive(gameScene);
                gameScene.ShowPauseLayer();
            }
        }

        public void Resume()
        {
            // Resumes and hides the pause layer with no menu check, and shares Pause's GameScene
            // requirement.
            ResumeSchedulerAndActionsRecursive(GameView.Director.RunningScene);
            ((GameScene)GameView.Director.RunningScene).HidePauseLayer();
        }

        /// <summary>
        /// The three size getters return 0 until LoadLevelData has run, then describe the latest
        /// level.
        /// </summary>
        public int GetLevelWidthInPixels()
        {
            return _levelWidthInPixels;
        }

        public int GetLevelWidthInPixelsOneTileSmaller()
        {
            return _levelWidthInPixelsOneTileSmaller;
        }

        public int GetLevelHeightInPixels()
        {
            return _levelHeightInPixels;
        }

        public void PauseSchedulerAndActionsRecursive(CCNode node)
        {
            // Each node is paused by itself and the walk repeats the call for every descendant;
            // nodes without children end the recursion.
            node.Pause();

            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    PauseSchedulerAndActionsRecursive(child);
                }
            }
        }

        public void ResumeSchedulerAndActionsRecursive(CCNode node)
        {
            // Mirror of the pause walk, resuming each node before its descendants.
            node.Resume();

            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    ResumeSchedulerAndActionsRecursive(child);
                }
            }
        }
    }
}
