/*
 * Shows the game-over panel with a title, the current level, the score, and buttons to restart or
 * return to the main menu. The constructor lays these out on a background sprite centered in the
 * design resolution. It fills the labels through UpdateGameStatistics and registers both buttons
 * for input. UpdateGameStatistics reads the level and score from SceneManager and saves the score
 * through ScoreManager when it is positive. Both handlers play the button sound, pause the running
 * scene and reset the game, then start either the next-level scene or the main menu scene.
 */
namespace Obnelio.ToadsWorld.Layers.Menu;

using System;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

public class MenuGameOverLayer : MenuBaseInputLayer
{
    #region Private Properties

    CCLabel _levelLabel;
    CCLabel _scoreLabel;

    #endregion
    #region Constructor

    public MenuGameOverLayer() : base()
    {
        CCSizeI visibleSize = SceneManager.Current.GameView.DesignResolution;

        CCSprite background3 = new CCSprite("sprite_ui_background3.png");
        background3.Position = new CCPoint(visibleSize.Width / 2, visibleSize.Height / 2);
        this.AddChild(background3);

        CCSprite titleSprite = new CCSprite("sprite_text_menu_game_over.png");
        // The title is 30 units below the panel top, higher than the 55 used by the other end
        // screens, which leaves room for the level label at center plus 40.
        titleSprite.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height - 30);
        background3.AddChild(titleSprite);

        var restartButton = new CCMenuItemSpriteOverlay(
            new CCSprite("sprite_ui_button1_normal.png"),
            new CCSprite("sprite_ui_button1_pressed.png"), this.StartGame);
        restartButton.SetOverlayImage(new CCSprite("sprite_text_button_restart.png"));

        var menuButton = new CCMenuItemSpriteOverlay(new CCSprite("sprite_ui_button1_normal.png"), new CCSprite("sprite_ui_button1_pressed.png"), this.MenuGame);
        menuButton.SetOverlayImage(new CCSprite("sprite_text_button_menu.png"));

        var menu = new CCMenu(restartButton, menuButton);
        menu.AlignItemsVertically(10);
        // Two buttons are stacked with 10 units between them, 60 units below center. On a 400-high
        // panel the level and score labels land at y 240 and 210 and the menu at y 140.
        menu.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 - 60);
        background3.AddChild(menu);

        _levelLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
        _levelLabel.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 + 40);
        _levelLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
        _levelLabel.Scale = 0.5f * SceneManager.Current.FontScale;

        _scoreLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
        _scoreLabel.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 + 10);
        _scoreLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
        _scoreLabel.Scale = 0.5f * SceneManager.Current.FontScale;

        // Needs _levelLabel and _scoreLabel to exist already. It runs before they are attached, so they
        // appear with their text set.
        UpdateGameStatistics();

        background3.AddChild(_levelLabel);
        background3.AddChild(_scoreLabel);

        AddInputElements(restartButton, menuButton);
    }
    #endregion
    #region Public Methods

    public void UpdateGameStatistics()
    {
        var score = SceneManager.Current.GetScore();
        // The level number comes from SceneManager.GetCurrentLevel, not from the score object.
        string levelText = string.Format("Level {0}", SceneManager.Current.GetCurrentLevel());
        string scoreText = string.Format("Score {0}", score.ScoreValue);
        _levelLabel.Text = levelText;
        _scoreLabel.Text = scoreText;

        // Zero scores are shown but not saved. Each call with a positive score saves it again.
        if (score.ScoreValue > 0)
        {
            ScoreManager.Current.SaveScore(score);
        }
    }

    #endregion
    #region Events

    /// <summary>
    /// Uses the same sound, pause and reset steps as MenuGame, but ResetGame is followed by
    /// StartNextLevelScene, so that scene starts from the reset game state.
    /// </summary>
    public void StartGame(Object sender)
    {
        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
        SceneManager.Current.PauseSchedulerAndActionsRecursive(this.Director.RunningScene);
        SceneManager.Current.ResetGame();
        SceneManager.Current.StartNextLevelScene();
    }

    public void MenuGame(Object sender)
    {
        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
        SceneManager.Current.PauseSchedulerAndActionsRecursive(this.Director.RunningScene);
        SceneManager.Current.ResetGame();
        SceneManager.Current.StartMainMenuScene();
    }
    #endregion
}
