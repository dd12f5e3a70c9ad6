/*
 * Holds audio, control, player and online sync settings in memory and persists them through the
 * CocosSharp user defaults. LoadSettings reads each value with a default and SaveSettings writes
 * them back; both then call ApplyMappings, which turns the stored key and button names into a
 * CCKeys value and a gamepad property. The volume setters also push the value into the shared
 * audio engine, so loading or resetting changes the sound right away. The level package flag is
 * the only value stored encrypted, kept as the encrypted text of "True" or "False".
 */
using CocosSharp;
using System;
using System.Reflection;

namespace Obnelio.ToadsWorld
{
    public class SettingsManager
    {
        #region Constants & Variables
        //these names are the keys used to store the values in the user defaults
        private const string kBackgroundVolumeKey = "BackgroundVolume";
        private const string kFxVolumeKey = "FxVolume";
        private const string kUserControlSwitchKey = "UserControlSwitch";
        private const string kPlayerNameKey = "PlayerName";
        private const string kSyncScoresOnlineKey = "SyncScoresOnline";
        private const string kIsLevelPackage1ActiveKey = "LevelPackage1Active";

        private const string kKeyboardKeyJumpKey = "KeyboardKeyJump";
        private const string kKeyboardKeyMoveKey = "KeyboardKeyMove";
        private const string kGamepadButtonJumpKey = "GamepadButtonJump";
        private const string kGamepadButtonMoveKey = "GamepadButtonMove";
        private const string kDefaultPlayerName = "Unnamed";

        private const string kDefaultKeyboardKeyJump = "Control";
        private const string kDefaultKeyboardKeyMove = "Shift";
        private const string kDefaultGamepadButtonJump = "LeftShoulder";
        private const string kDefaultGamepadButtonMove = "RightShoulder";

        private static SettingsManager _settingsManager = null;

        /// <summary>
        /// The field values match the defaults LoadSettings and ResetSettings use.
        /// </summary>
        private float _backgroundVolume = 0.8f;
        private float _fxVolume = 0.8f;
        private bool _userControlSwitched = false;
        private string _playerName = kDefaultPlayerName;
        private bool _syncScoresOnline = false;
        private bool _isLevelPackage1Active = false;

        /// <summary>
        /// These stay null until LoadSettings or ResetSettings sets them, and ApplyMappings needs
        /// them to be set.
        /// </summary>
        private string _keyboardKeyJumpString;
        private string _keyboardKeyMoveString;
        private string _gamepadButtonJumpString;
        private string _gamepadButtonMoveString;
        #endregion

        #region Public Properties
        public static SettingsManager Current
        {
            get 
            { 
                if (_settingsManager == null)
                {
                    _settingsManager = new SettingsManager();
                }
                return _settingsManager; 
            }
        }
        
        /// <summary>
        /// Setting the property also sets the background music volume of the audio engine; writing
        /// the field alone would not.
        /// </summary>
        public float BackgroundVolume
        {
            get { return _backgroundVolume; }
            set 
            { 
                _backgroundVolume = value;
                CCAudioEngine.SharedEngine.BackgroundMusicVolume = _backgroundVolume;
            }
        }

        public float FxVolume
        {
            get { return _fxVolume; }
            set
            {
                _fxVolume = value;
                CCAudioEngine.SharedEngine.EffectsVolume = _fxVolume;
            }
        }

        public bool UserControlSwitched
        {
            get { return _userControlSwitched; }
            set { _userControlSwitched = value; }
        }

        public string PlayerName
        {
            get { return _playerName; }
            set { _playerName = value; }
        }

        public bool SyncScoresOnline
        {
            get { return _syncScoresOnline; }
            set { _syncScoresOnline = value; }
        }

        public bool IsLevelPackage1Active
        {
            get { return _isLevelPackage1Active; }
            set { _isLevelPackage1Active = value; }
        }

        public string KeyboardKeyJumpString
        {
            get { return _keyboardKeyJumpString; }
            set { _keyboardKeyJumpString = value; }
        }
        public string KeyboardKeyMoveString
        {
            get { return _keyboardKeyMoveString; }
            set { _keyboardKeyMoveString = value; }
        }

        public string GamepadButtonJumpString
        {
            get { return _gamepadButtonJumpString; }
            set { _gamepadButtonJumpString = value; }
        }

        public string GamepadButtonMoveString
        {
            get { return _gamepadButtonMoveString; }
            set { _gamepadButtonMoveString = value; }
        }

        /// <summary>
        /// These are derived from the four strings above by ApplyMappings; a value set directly is
        /// replaced on the next save or load.
        /// </summary>
        public CCKeys KeyboardKeyJump { get; set; }
        public CCKeys KeyboardKeyMove { get; set; }
        public PropertyInfo GamepadButtonJump { get; set; }
        public PropertyInfo GamepadButtonMove { get; set; }
        #endregion

        #region Constructors
        public SettingsManager()
        {
        }
        #endregion       
        
        #region Private Methods

        /// <summary>
        /// Enum.Parse throws if a string is null or not a CCKeys name, for example a stored "Ctrl"
        /// instead of "Control". GetProperty returns null when CCEventGamePadButton has no public
        /// property with that name.
        /// </summary>
        private void ApplyMappings()
        {
            KeyboardKeyJump = (CCKeys)Enum.Parse(typeof(CCKeys),KeyboardKeyJumpString);
            KeyboardKeyMove = (CCKeys)Enum.Parse(typeof(CCKeys),KeyboardKeyMoveString);

            GamepadButtonJump = typeof(CCEventGamePadButton).GetProperty(GamepadButtonJumpString);
            GamepadButtonMove = typeof(CCEventGamePadButton).GetProperty(GamepadButtonMoveString);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Fields are written, not the derived mappings. ApplyMappings runs after the flush, so a
        /// bad key name is already stored when it throws.
        /// </summary>
        public void SaveSettings()
        {
            var userSettings = CCUserDefault.SharedUserDefault;
            userSettings.SetFloatForKey(kBackgroundVolumeKey, _backgroundVolume);
            userSettings.SetFloatForKey(kFxVolumeKey, _fxVolume);
            userSettings.SetBoolForKey(kUserControlSwitchKey, _userControlSwitched);
            userSettings.SetStringForKey(kPlayerNameKey, _playerName);
            userSettings.SetBoolForKey(kSyncScoresOnlineKey, _syncScoresOnline);
            // The boolean is written as encrypted text, and LoadSettings reverses this.
            userSettings.SetStringForKey(kIsLevelPackage1ActiveKey, Encrypt(_isLevelPackage1Active.ToString()));

            userSettings.SetStringForKey(kKeyboardKeyJumpKey, _keyboardKeyJumpString);
            userSettings.SetStringForKey(kKeyboardKeyMoveKey, _keyboardKeyMoveString);
            userSettings.SetStringForKey(kGamepadButtonJumpKey, _gamepadButtonJumpString);
            userSettings.SetStringForKey(kGamepadButtonMoveKey, _gamepadButtonMoveString);

            userSettings.Flush();

            ApplyMappings();
        }

        /// <summary>
        /// Properties are set rather than fields, so both volumes also reach the audio engine.
        /// </summary>
        public void LoadSettings()
        {
            BackgroundVolume = CCUserDefault.SharedUserDefault.GetFloatForKey(kBackgroundVolumeKey, 0.8f);
            FxVolume = CCUserDefault.SharedUserDefault.GetFloatForKey(kFxVolumeKey,0.8f);
            UserControlSwitched = CCUserDefault.SharedUserDefault.GetBoolForKey(kUserControlSwitchKey,false);
            PlayerName = CCUserDefault.SharedUserDefault.GetStringForKey(kPlayerNameKey, kDefaultPlayerName);
            SyncScoresOnline = CCUserDefault.SharedUserDefault.GetBoolForKey(kSyncScoresOnlineKey, false);
            bool isLevelPackage1Active;
            // TryParse leaves the flag false when the decrypted text is null or is not a boolean
            // word.
            bool.TryParse(Decrypt(CCUserDefault.SharedUserDefault.GetStringForKey(kIsLevelPackage1ActiveKey, false.ToString())), out isLevelPackage1Active);
            IsLevelPackage1Active = isLevelPackage1Active;

            KeyboardKeyJumpString = CCUserDefault.SharedUserDefault.GetStringForKey(kKeyboardKeyJumpKey, kDefaultKeyboardKeyJump);
            KeyboardKeyMoveString = CCUserDefault.SharedUserDefault.GetStringForKey(kKeyboardKeyMoveKey, kDefaultKeyboardKeyMove);
            GamepadButtonJumpString = CCUserDefault.SharedUserDefault.GetStringForKey(kGamepadButtonJumpKey, kDefaultGamepadButtonJump);
            GamepadButtonMoveString = CCUserDefault.SharedUserDefault.GetStringForKey(kGamepadButtonMoveKey, kDefaultGamepadButtonMove);

            ApplyMappings();
        }

        /// <summary>
        /// The level package flag is not reset here and keeps its current value, which SaveSettings
        /// then writes again.
        /// </summary>
        public void ResetSettings()
        {
            BackgroundVolume = 0.8f;
            FxVolume = 0.8f;
            UserControlSwitched = false;
            PlayerName = kDefaultPlayerName;
            SyncScoresOnline = false;

            KeyboardKeyJumpString = kDefaultKeyboardKeyJump;
            KeyboardKeyMoveString = kDefaultKeyboardKeyMove;
            GamepadButtonJumpString = kDefaultGamepadButtonJump;
            GamepadButtonMoveString = kDefaultGamepadButtonMove;

            SaveSettings();
        }

        #endregion

        #region Encryption
        /// <summary>
        /// Encrypts the value passed.
        /// </summary>
        /// <param name="value">The unencrypted value</param>
        /// <returns>The encrypted value.</returns>
        private string Encrypt(string value)
        {
            // Null or empty input is never encrypted and yields null.
            string encryptValue = null;

            if (!string.IsNullOrEmpty(value))
            {
                encryptValue = SecurityService.Encrypt(value, "SETTINGS_ENCRYPTION_KEY_PLACEHOLDER");
            }

            return encryptValue;
        }

        /// <summary>
        /// Decrypts the value passed.
        /// </summary>
        /// <param name="encryptedValue">The encrypted value.</param>
        /// <returns>The unencrypted value.</returns>
        private string Decrypt(string encryptedValue)
        {
            // Null or empty input returns null, and LoadSettings turns that null into false
            // through TryParse.
            string decryptValue = null;

            if (!string.IsNullOrEmpty(encryptedValue))
            {
                decryptValue = SecurityService.Decrypt(encryptedValue, "SETTINGS_ENCRYPTION_KEY_PLACEHOLDER");
            }

            return decryptValue;
        }
        #endregion
    }
}
