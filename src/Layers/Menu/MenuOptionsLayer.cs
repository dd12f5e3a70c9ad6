/*
 * Builds the options screen, where the player can edit a name, set two volume levels, switch
 * online score syncing and reset the game. The constructor lays out sprites on a panel and wires
 * each control to a private handler. It then registers the controls for input navigation and only
 * after that calls InitItems. The volume handlers write straight into SettingsManager.Current, and
 * the sync toggle saves settings itself. The typed name is copied back into settings only when the
 * player leaves through the back or input button.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuOptionsLayer : MenuBaseLayer
	{
		private CCTextBox _playerTextField;
		private CCSliderControl _musicVolumeSlider;
		private CCSliderControl _fxVolumeSlider;

		private CCMenuItemSpriteOverlay _syncScoresOnlineOnItem;
		private CCMenuItemSpriteOverlay _syncScoresOnlineOffItem;

		public MenuOptionsLayer()
		{
			var mainResolution = SceneManager.Current.GameView.DesignResolution;

			// setup menu background
			var backgroundLeft = new CCSprite("sprite_ui_menu_background2.png");
			// The left-middle anchor pins the sprite to the screen's left edge, centred
			// vertically.
			backgroundLeft.Position = new CCPoint(0, mainResolution.Height / 2);
			backgroundLeft.AnchorPoint = new CCPoint(0, 0.5f);
			AddChild(backgroundLeft);

			// setup custom keyboard
			var keyboard = new CCKeyboard(SceneManager.Current.Font, OnKeyboardEvent);
			// Anchored bottom-centre 10 units above the bottom edge; z-order 1 at the AddChild
			// below draws it above the children added at default order.
			keyboard.Position = new CCPoint(mainResolution.Width / 2, 10);
			keyboard.AnchorPoint = new CCPoint(0.5f, 0);
			keyboard.Visible = false;
			AddChild(keyboard, 1);

			// setup background
			var panel = new CCSprite("sprite_ui_background1.png");
			panel.Position = new CCPoint(mainResolution.Width / 2, 184);
			AddChild(panel);

			// setup player text
			var playerText = new CCSprite("sprite_text_menu_player.png");
			// Labels share a left margin of 20 and sit on rows 42 units apart: 200, 158, 116, 74
			// and 32.
			playerText.Position = new CCPoint(20, 200);
			playerText.AnchorPoint = new CCPoint(0, 0.5f);
			panel.AddChild(playerText);

			// setup volume text
			var volumeText = new CCSprite("sprite_text_menu_background_music.png");
			volumeText.Position = new CCPoint(20, 158);
			volumeText.AnchorPoint = new CCPoint(0, 0.5f);
			panel.AddChild(volumeText);

			// setup SFX text
			var sfxText = new CCSprite("sprite_text_menu_sound_fx.png");
			sfxText.Position = new CCPoint(20, 116);
			sfxText.AnchorPoint = new CCPoint(0, 0.5f);
			panel.AddChild(sfxText);

			// setup reset text
			var playerReset = new CCSprite("sprite_text_menu_reset_game.png");
			playerReset.Position = new CCPoint(20, 74);
			playerReset.AnchorPoint = new CCPoint(0, 0.5f);
			panel.AddChild(playerReset);

			var syncScoresOnline = new CCSprite("sprite_text_menu_sync_scores_online.png");
			syncScoresOnline.Position = new CCPoint(20, 32);
			syncScoresOnline.AnchorPoint = new CCPoint(0, 0.5f);
			panel.AddChild(syncScoresOnline);

			// draw player name box
			var playerBox = new CCSprite("sprite_ui_player_textbox.png");
			// A right anchor at width minus 20 gives every control in the right column the same
			// 20-unit right margin, on its label's row.
			playerBox.Position = new CCPoint(panel.ContentSize.Width - 20, playerText.Position.Y);
			playerBox.AnchorPoint = new CCPoint(1.0f, 0.5f);
			panel.AddChild(playerBox);

			// Starts with the stored name and receives the hidden keyboard; edits stay in the box
			// until a navigation handler copies them back.
			_playerTextField = new CCTextBox(SceneManager.Current.Font, SettingsManager.Current.PlayerName, playerBox, keyboard);
			_playerTextField.Position = new CCPoint(10, playerBox.ContentSize.Height / 2);
			_playerTextField.AnchorPoint = new CCPoint(0, 0.6f);
			// The font's own scale is multiplied by 0.7, so a FontScale of 1 draws text at 70%
			// size.
			_playerTextField.Scale = 0.7f * SceneManager.Current.FontScale;
			playerBox.AddChild(_playerTextField);

			// setup music volume slider
			_musicVolumeSlider = new CCSliderControl(
				new CCSprite("sprite_ui_slider_background.png"),
				new CCSprite("sprite_ui_slider_indicator.png"),
				ChangeMusicVolume);
			// Raised 4 units above the label's row; the initial value comes from the stored
			// background volume.
			_musicVolumeSlider.Position = new CCPoint(panel.ContentSize.Width - 20, volumeText.Position.Y + 4);
			_musicVolumeSlider.AnchorPoint = new CCPoint(1.0f, 0.5f);
			_musicVolumeSlider.SetValue(SettingsManager.Current.BackgroundVolume, true);
			panel.AddChild(_musicVolumeSlider);

			// setup SFX volume slider
			_fxVolumeSlider = new CCSliderControl(
				new CCSprite("sprite_ui_slider_background.png"),
				new CCSprite("sprite_ui_slider_indicator.png"),
				ChangeFxVolume);
			_fxVolumeSlider.Position = new CCPoint(panel.ContentSize.Width - 20, sfxText.Position.Y + 4);
			_fxVolumeSlider.AnchorPoint = new CCPoint(1.0f, 0.5f);
			_fxVolumeSlider.SetValue(SettingsManager.Current.FxVolume, true);
			panel.AddChild(_fxVolumeSlider);

			var resetButtonBox = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button3_normal.png"),
				new CCSprite("sprite_ui_button3_pressed.png"),
				ResetGame
			);
			resetButtonBox.SetOverlayImage(new CCSprite("sprite_text_button_reset.png"));
			var resetButton = new CCMenu(resetButtonBox);
			resetButton.ContentSize = resetButtonBox.ContentSize;
			// Half the menu's width is subtracted from the shared right margin; for a 100-unit
			// button this gives x = panel width minus 70.
			resetButton.Position = new CCPoint(panel.ContentSize.Width - 20 - resetButton.ContentSize.Width / 2, playerReset.Position.Y);
			resetButton.AnchorPoint = new CCPoint(1, 0.5f);
			panel.AddChild(resetButton);

			// setup menu items
			_syncScoresOnlineOnItem = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_button_switch_on.png"),
				new CCSprite("sprite_button_switch_on.png"),
				null);
			_syncScoresOnlineOffItem = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_button_switch_off.png"),
				new CCSprite("sprite_button_switch_off.png"),
				null);

			CCMenuItemToggle syncScoresOnlineItem = new CCMenuItemToggle(ToggleSyncScoresOnline,
				_syncScoresOnlineOnItem, _syncScoresOnlineOffItem);
			// Index 0 is the "on" item and 1 is "off", matching the order in which they were
			// passed to the toggle.
			syncScoresOnlineItem.SelectedIndex = SettingsManager.Current.SyncScoresOnline ? 0 : 1;

			CCMenu buttonMenu = new CCMenu(syncScoresOnlineItem);
			buttonMenu.ContentSize = syncScoresOnlineItem.ContentSize;
			buttonMenu.Position = new CCPoint(panel.ContentSize.Width - 20 - buttonMenu.ContentSize.Width / 2, syncScoresOnline.Position.Y);
			buttonMenu.AnchorPoint = new CCPoint(1, 0.5f);
			panel.AddChild(buttonMenu);

			var backButtonBox = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button1_normal.png"),
				new CCSprite("sprite_ui_button1_pressed.png"),
				GoToMainMenu
			);
			backButtonBox.SetOverlayImage(new CCSprite("sprite_text_button_back.png"));

			var inputButtonBox = new CCMenuItemSpriteOverlay(
				new CCSprite("sprite_ui_button1_normal.png"),
				new CCSprite("sprite_ui_button1_pressed.png"),
				GoToInputOptions
			);
			inputButtonBox.SetOverlayImage(new CCSprite("sprite_text_button_input.png"));

			var buttons = new CCMenu(backButtonBox, inputButtonBox);
			buttons.AlignItemsHorizontally(20.0f);
			buttons.Position = new CCPoint(mainResolution.Width / 2, 36);
			AddChild(buttons);

			// The toggle is registered separately below, so all seven controls are input elements
			// before InitItems runs.
			AddInputElements(_playerTextField, _musicVolumeSlider, _fxVolumeSlider,
				resetButtonBox, backButtonBox, inputButtonBox);

			AddInputElement(syncScoresOnlineItem);
			
			InitItems();
		}
		
		private void OnKeyboardEvent(CCKeyboardEvent keyboardEvent)
		{
			// The "BACK" key deletes the last character; every other event appends its PrintChar.
			if (keyboardEvent.SpecialChar == "BACK")
			{
				_playerTextField.RemoveFromEnd(true);
				return;
			}

			_playerTextField.Append(keyboardEvent.PrintChar, true);
		}

		private void ChangeFxVolume(object sender, float value)
		{
			SettingsManager.Current.FxVolume = value;
			// Plays a sample effect after each change, so the new effect volume can be heard at
			// once.
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_jump.wav");
		}

		private void ChangeMusicVolume(object sender, float value)
		{
			SettingsManager.Current.BackgroundVolume = value;
		}

		private void ResetGame(object sender)
		{
			// Nothing is reset unless the player confirms. Settings are reset first, then scores
			// and achievements, and achievements are reloaded from the current score. Finally the
			// name box and sliders are refreshed from the reset settings so the screen matches
			// them.
			SceneManager.Current.ApplicationService.ShowConfirmation("Reset Game", "Do you want to reset all game settings, scores and achievements?", () =>
			{
				SettingsManager.Current.ResetSettings();
				ScoreManager.Current.ResetScoresAndAchievements();
				ScoreManager.Current.LoadAchievements(SceneManager.Current.GetScore());

				_playerTextField.SetText(SettingsManager.Current.PlayerName);
				_musicVolumeSlider.SetValue(SettingsManager.Current.BackgroundVolume, true);
				_fxVolumeSlider.SetValue(SettingsManager.Current.FxVolume, true);
			});
		}

		private void ToggleSyncScoresOnline(object sender)
		{
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");

			// The cast relies on this handler being attached only to the toggle built in the
			// constructor.
			var menuToggle = (CCMenuItemToggle)sender;

			// SelectedItem is compared by reference with the two stored items, which tells whether
			// the switch now reads on or off.
			if (menuToggle.SelectedItem == _syncScoresOnlineOnItem)
			{
				SettingsManager.Current.SyncScoresOnline = true;
				SceneManager.Current.GameService.Connect();
			}
			else if (menuToggle.SelectedItem == _syncScoresOnlineOffItem)
			{
				SettingsManager.Current.SyncScoresOnline = false;
				SceneManager.Current.GameService.Disconnect();
			}

			// Settings are saved after either branch.
			SettingsManager.Current.SaveSettings();
		}

		private void GoToMainMenu(object sender)
		{
			// The typed name is saved before leaving, because this screen's text box is not read
			// again after the scene changes.
			SettingsManager.Current.PlayerName = _playerTextField.GetText();
			SettingsManager.Current.SaveSettings();
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
			SceneManager.Current.StartMainMenuSceneFromSubMenu();
		}

		private void GoToInputOptions(object sender)
		{
			SettingsManager.Current.PlayerName = _playerTextField.GetText();
			SettingsManager.Current.SaveSettings();
			CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");
			SceneManager.Current.StartInputOptionsSceneWithoutTransition();
		}
	}
}
