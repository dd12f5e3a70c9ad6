/*
 * Builds the main menu: a background pinned to the right screen edge, a credits toggle made of a
 * frog button and a hidden speech bubble, and a vertical column of navigation buttons. The Quit
 * button exists only on devices without a touch screen. Each navigation handler plays the menu
 * sound and asks SceneManager.Current to start another scene, and Play resets the game first. The
 * constructor creates the credits and button items and registers them through AddInputElements
 * before calling InitItems.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuLayer : MenuBaseLayer
	{
		/// <summary>
		/// Held as fields so ShowCredits can flip the bubble's visibility and swap the frog's
		/// normal image.
		/// </summary>
		CCMenuItemSpriteOverlay _frogButton;
		CCMenuItemSpriteOverlay _credits;

		public MenuLayer () : base ()
		{
			var screenSize = SceneManager.Current.GameView.DesignResolution;

			// Background image
			var background = new CCSprite ("sprite_ui_menu_background1.png") {
				AnchorPoint = new CCPoint (1, 0.5f),
				Position = new CCPoint (screenSize.Width, screenSize.Height / 2)
			};
			AddChild (background);

			InitCredits ();

			InitMenuElements ();

			InitItems ();
		}

		public void InitCredits ()
		{
			var screenSize = SceneManager.Current.GameView.DesignResolution;

			// Credits
			_frogButton = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_frog_1.png"),
				new CCSprite ("sprite_frog_10.png"),
				ShowCredits);
			_credits = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_credits_bubble.png"),
				new CCSprite ("sprite_ui_credits_bubble.png"),
				ShowCredits);
			// Centering the bubble at half its size plus (10, 4) puts its lower-left corner 10
			// units right of and 4 units above the menu's origin.
			_credits.Position = new CCPoint (_credits.ContentSize.Width / 2 + 10, _credits.ContentSize.Height / 2 + 4);
			// The bubble starts hidden, and both items call ShowCredits, so tapping either the
			// frog or the open bubble toggles the credits.
			_credits.Visible = false;
			CCMenu credits = new CCMenu (_frogButton, _credits);
			// The credits menu's origin sits 420 units left of the right screen edge and 35 units
			// above the bottom.
			credits.Position = new CCPoint (screenSize.Width - 420, 35);
			AddChild (credits);

			// Credits text
			CCSprite creditsText = new CCSprite ("sprite_2.png");
			creditsText.Position = new CCPoint (screenSize.Width - 331.5f, creditsText.ContentSize.Height / 2 - 1);
			AddChild (creditsText);
		}

		public void InitMenuElements ()
		{
			var screenSize = SceneManager.Current.GameView.DesignResolution;

			// Buttons
			CCMenuItemSpriteOverlay PlayItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				StartGame);
			PlayItem.SetOverlayImage (new CCSprite ("sprite_text_button_play.png"));

			CCMenuItemSpriteOverlay OptionsItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				StartMenuOptions);
			OptionsItem.SetOverlayImage (new CCSprite ("sprite_text_button_options.png"));

			CCMenuItemSpriteOverlay ScoreItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				StartHighScore);
			ScoreItem.SetOverlayImage (new CCSprite ("sprite_text_button_scores.png"));

			CCMenuItemSpriteOverlay StoreItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				StartStore);
			StoreItem.SetOverlayImage (new CCSprite ("sprite_text_button_store.png"));
			
			CCMenuItemSpriteOverlay HelpItem = new CCMenuItemSpriteOverlay (
				new CCSprite ("sprite_ui_button1_normal.png"),
				new CCSprite ("sprite_ui_button1_pressed.png"),
				StartHelp);
			HelpItem.SetOverlayImage(new CCSprite("sprite_text_button_help.png"));

			CCMenuItemSpriteOverlay QuitItem = null;
			// QuitItem stays null on touch devices; every later use of it is guarded by the same
			// check.
			if (!CCDevice.IsTouchScreenPresent) {
				QuitItem = new CCMenuItemSpriteOverlay (
				   new CCSprite ("sprite_ui_button1_normal.png"),
				   new CCSprite ("sprite_ui_button1_pressed.png"),
				   QuitApp);
				QuitItem.SetOverlayImage (new CCSprite ("sprite_text_button_quit.png"));
			}

			// Menu with buttons
			CCMenu buttonHolder = new CCMenu (PlayItem, OptionsItem, ScoreItem, StoreItem, HelpItem);
			// Six buttons are spaced 5 apart, while the five-button touch layout gets 10.
			if (!CCDevice.IsTouchScreenPresent) {
				buttonHolder.AddChild (QuitItem);
				buttonHolder.AlignItemsVertically (5);
			} else {
				buttonHolder.AlignItemsVertically (10);
			}
			// The height is always five button heights plus 40, even when Quit is a sixth item;
			// for example, 60-high buttons give 340.
			buttonHolder.ContentSize = new CCSize (PlayItem.ContentSize.Width, 5 * PlayItem.ContentSize.Height + 40);
			buttonHolder.AnchorPoint = new CCPoint (1, 0.5f);
			// x is the screen width minus 30 minus half the column width, for example 1024 minus
			// 30 minus 100 gives 894 for a 200-wide button; the column is centered vertically.
			buttonHolder.Position = new CCPoint (screenSize.Width - 30 - buttonHolder.ContentSize.Width / 2, screenSize.Height / 2);
			AddChild (buttonHolder);

			// The order matches the column from top to bottom, and Quit is registered last, only
			// when it was created.
			AddInputElements (PlayItem, OptionsItem, ScoreItem, StoreItem, HelpItem);
			if (!CCDevice.IsTouchScreenPresent) {
				AddInputElement (QuitItem);
			}
		}

		/// <summary>
		/// Each call flips the bubble: opening it shows frog frame 10 (the same image as the
		/// pressed state) and plays the jump sound, while closing it restores frame 1 silently.
		/// </summary>
		public void ShowCredits (object sender)
		{
			if (_credits.Visible) {
				_credits.Visible = false;
				_frogButton.NormalImage = new CCSprite ("sprite_frog_1.png");
			} else {
				_credits.Visible = true;
				_frogButton.NormalImage = new CCSprite ("sprite_frog_10.png");
				CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_jump.wav");
			}
		}

		public void StartGame (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			// ResetGame runs before StartNextLevelScene, so the level scene that is started comes
			// after the reset.
			SceneManager.Current.ResetGame ();
			SceneManager.Current.StartNextLevelScene ();
		}

		public void StartMenuOptions (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartMenuOptionsScene ();
		}

		public void StartHighScore (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartHighScoreScene ();
		}

		public void StartStore (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect ("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartStoreScene ();
		}

		public void StartHelp (object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");

			SceneManager.Current.StartHelpScene();
		}

		/// <summary>
		/// Only the Quit item calls this, and it does so without the menu sound, passing control
		/// straight to the application service.
		/// </summary>
		private void QuitApp (object sender)
		{
			SceneManager.Current.ApplicationService.QuitApp ();
		}
	}
}
