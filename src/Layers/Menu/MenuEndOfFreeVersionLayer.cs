/*
 * Builds a centered panel with a title, a score line and two buttons, one leading to the store
 * scene and one to the main menu. The constructor creates the score label and fills it through
 * UpdateGameStatistics before attaching it to the panel. It then registers both buttons through
 * AddInputElements. UpdateGameStatistics reads the score from SceneManager and passes it to
 * ScoreManager for saving when it is above zero. Both button handlers pause the running scene,
 * reset the game and then switch scenes.
 */
namespace Obnelio.ToadsWorld.Layers.Menu;

using System;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

public class MenuEndOfFreeVersionLayer : MenuBaseInputLayer
{
    #region Private Properties

    /// <summary>
    /// Only field. UpdateGameStatistics rewrites its text each time it runs.
    /// </summary>
    CCLabel _scoreLabel;

    #endregion
    #region Constructor

    public MenuEndOfFreeVersionLayer() : base()
    {
        CCSizeI visibleSize = SceneManager.Current.GameView.DesignResolution;

        CCSprite background3 = new CCSprite("sprite_ui_background3.png");
        // Children of background3 are placed in the panel's own content coordinates, so the
        // offsets below are relative to the panel, not the screen.
        background3.Position = new CCPoint(visibleSize.Width / 2, visibleSize.Height / 2);
        this.AddChild(background3);

        CCSprite titleSprite = new CCSprite("sprite_text_menu_end_of_free_version.png");
        titleSprite.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height - 55);
        titleSprite.Scale = 0.8f;
        background3.AddChild(titleSprite);

        var storeButton = new CCMenuItemSpriteOverlay(new CCSprite("sprite_ui_button1_normal.png"), new CCSprite("sprite_ui_button1_pressed.png"), this.GoToStore);
        storeButton.SetOverlayImage(new CCSprite("sprite_text_button_store.png"));

        var menuButton = new CCMenuItemSpriteOverlay(new CCSprite("sprite_ui_button1_normal.png"), new CCSprite("sprite_ui_button1_pressed.png"), this.MenuGame);
        menuButton.SetOverlayImage(new CCSprite("sprite_text_button_menu.png"));

        var menu = new CCMenu(new CCMenuItem[] { storeButton, menuButton });
        // Stacks the two buttons with 10 units between them. The menu sits 60 units below the
        // panel center, for example at y 140 on a 400-high panel, under the score label at y 200.
        menu.AlignItemsVertically(10);
        menu.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 - 60);
        background3.AddChild(menu);

        _scoreLabel = new CCLabel(SceneManager.Current.Font, "", CCSize.Zero, CCLabelFormat.BitMapFont);
        _scoreLabel.Position = new CCPoint(background3.ContentSize.Width / 2, background3.ContentSize.Height / 2 + 0);
        _scoreLabel.AnchorPoint = new CCPoint(0.5f, 0.5f);
        _scoreLabel.Scale = 0.5f * SceneManager.Current.FontScale;

        // This must run after _scoreLabel exists, because it writes _scoreLabel.Text.
        UpdateGameStatistics();

        background3.AddChild(_scoreLabel);

        // Registers the same two buttons that are in the menu with the base class's input
        // handling.
        AddInputElements(storeButton, menuButton);
    }
    #endregion
    #region Public Methods

    /// <summary>
    /// Formats the score as "Score N" and saves it through ScoreManager only when N is above zero,
    /// so a zero score is shown but never saved. Each call with a positive score saves it again.
    /// </summary>
    public void UpdateGameStatistics()
    {
        var score = SceneManager.Current.GetScore();
        string scoreText = string.Format("Score {0}", score.ScoreValue);
        _scoreLabel.Text = scoreText;

        if (score.ScoreValue > 0)
        {
            ScoreManager.Current.SaveScore(score);
        }
    }

    #endregion
    #region Events

    /// <summary>
    /// Plays the button sound, pauses the running scene's scheduler and actions, resets the game,
    /// then opens the store scene with no transition. MenuGame follows the same steps but ends in
    /// StartMainMenuScene.
    /// </summary>
    public void GoToStore(Object sender)
    {
        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
        SceneManager.Current.PauseSchedulerAndActionsRecursive(this.Director.RunningScene);
        SceneManager.Current.ResetGame();
        SceneManager.Current.StartStoreSceneWithoutTransition();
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
