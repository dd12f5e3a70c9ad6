/*
 * Builds the store screen for the single level package: a background, a panel with a title, a
 * black box showing the product image and a hidden owned marker. On construction, if the settings
 * do not yet mark the package active, it asks the store service whether it was bought before and
 * saves a positive answer. InitStore then builds the bottom button row from that flag, and a
 * successful purchase sets the flag, saves settings and rebuilds the row through InitStore.
 */
namespace Obnelio.ToadsWorld.Layers.Menu;

using System;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

public class MenuStoreLayer : MenuBaseLayer
{
    #region Private Properties

    CCSprite _productImage;
    /// <summary>
    /// Owned marker drawn over the product, hidden until InitStore finds the package active.
    /// </summary>
    CCSprite _boughtImage;

    #endregion
    #region Constructor

    public MenuStoreLayer()
    {
        CCSizeI visibleSize = SceneManager.Current.GameView.DesignResolution;

        CCSprite background = new CCSprite("sprite_ui_menu_background2.png");
        background.Position = new CCPoint(0, visibleSize.Height / 2);
        // Anchor (0, 0.5) at x 0 pins the image's left edge to the screen edge and centres it
        // vertically.
        background.AnchorPoint = new CCPoint(0, 0.5f);
        this.AddChild(background);

        CCSprite background1 = new CCSprite("sprite_ui_background1.png");
        background1.Position = new CCPoint(visibleSize.Width / 2, 184);
        this.AddChild(background1);

        CCSprite titleSprite = new CCSprite("sprite_text_menu_store.png");
        titleSprite.Position = new CCPoint(background1.ContentSize.Width / 2, background1.ContentSize.Height - 16.5f);
        background1.AddChild(titleSprite);

        CCDrawNode product1 = new CCDrawNode();
        product1.ContentSize = new CCSize(414, 184);
        product1.AnchorPoint = new CCPoint(0.5f, 0.5f);
        product1.Position = new CCPoint(background1.ContentSize.Width / 2 - 1, 108);
        // Fills the whole 414 by 184 content area in black behind the product image.
        product1.DrawRect(new CCRect(0, 0, 414, 184), CCColor4B.Black);
        background1.AddChild(product1);

        // Loads the store sprite sheet's frames into the shared cache before the product and owned
        // sprites are created.
        CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames(string.Format("{0}/spritesheet_help_and_store.plist", SceneManager.Current.ImagePath));
        _productImage = new CCSprite("sprite_store_level_package_1.png");
        _productImage.Position = new CCPoint(product1.ContentSize.Width / 2, product1.ContentSize.Height / 2);
        _productImage.Scale = 0.9f;
        product1.AddChild(_productImage);

        _boughtImage = new CCSprite("sprite_text_button_owned.png");
        // As a child of _productImage it is centred in that sprite's local space and shares its
        // 0.9 scale.
        _boughtImage.Position = new CCPoint(_productImage.ContentSize.Width / 2, _productImage.ContentSize.Height / 2);
        _boughtImage.Visible = false;
        _productImage.AddChild(_boughtImage);

        // Check for past purchases
        if (!SettingsManager.Current.IsLevelPackage1Active)
        {
            // Blocks on the task's Result, so the constructor waits for the store service's
            // answer, and a true answer is saved so the query is skipped once the flag is set.
            if (SceneManager.Current.StoreService.IsProductPurchased("ch.obnelio.toadsworld.level_package_1").Result)
            {
                SettingsManager.Current.IsLevelPackage1Active = true;
                SettingsManager.Current.SaveSettings();
            }
        }

        InitStore();
        InitItems();
    }

    void InitStore()
    {
        CCSizeI visibleSize = SceneManager.Current.GameView.DesignResolution;
        // clean up
        this.RemoveChildByTag(0, true);
        RemoveAllInputElements();

        var buttonMenu = new CCMenuItemSpriteOverlay(new CCSprite("sprite_ui_button1_normal.png"), new CCSprite("sprite_ui_button1_pressed.png"), GoToMainMenu);
        buttonMenu.SetOverlayImage(new CCSprite("sprite_text_button_menu.png"));

        var buttonStore = new CCMenuItemSpriteOverlay(new CCSprite("sprite_ui_button1_normal.png"), new CCSprite("sprite_ui_button1_pressed.png"), BuyLevelPackage1);
        buttonStore.SetOverlayImage(new CCSprite("sprite_text_button_buy.png"));

        if (SettingsManager.Current.IsLevelPackage1Active)
        {
            // 128 of 255 draws the owned product at about half opacity, and this branch offers
            // only the menu button.
            _productImage.Opacity = 128;
            _boughtImage.Visible = true;
            CCMenu menu = new CCMenu();
            menu.Tag = 0;
            menu.AddChild(buttonMenu);
            menu.Position = new CCPoint(visibleSize.Width / 2, 36);
            this.AddChild(menu, 0);

            AddInputElements(buttonMenu);
        }
        else
        {
            CCMenu menu = new CCMenu();
            menu.Tag = 0;
            menu.AddChild(buttonMenu);
            menu.AddChild(buttonStore);
            // The two buttons sit side by side 20 units apart, centred 36 units above the bottom.
            menu.AlignItemsHorizontally(20);
            menu.Position = new CCPoint(visibleSize.Width / 2, 36);

            this.AddChild(menu, 0);

            AddInputElements(buttonMenu, buttonStore);
        }
    }

    #endregion
    #region Events

    public void GoToMainMenu(Object sender)
    {
        CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
        SceneManager.Current.PauseSchedulerAndActionsRecursive(this.Director.RunningScene);
        SceneManager.Current.ResetGame();
        SceneManager.Current.StartMainMenuSceneFromSubMenu();
    }

    public void BuyLevelPackage1(Object sender)
    {
        // On success the flag is set and saved, and InitStore rebuilds the row and marks the
        // product owned; the second callback changes nothing.
        SceneManager.Current.StoreService.BuyProduct(
            "ch.obnelio.toadsworld.level_package_1",
            () =>
            {
                SettingsManager.Current.IsLevelPackage1Active = true;
                SettingsManager.Current.SaveSettings();
                InitStore();
            },
            () =>
            {
            });
    }
    #endregion
}
