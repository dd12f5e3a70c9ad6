// Stand-in for the CocosSharp engine: the game view and director host, audio, user defaults,
// the device flags and tile maps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CocosSharp
{
    public class CCStats
    {
        /// <summary>
        /// Enabled only stores the flag here; in the engine, setting it shows frame statistics on
        /// the view.
        /// </summary>
        public bool Enabled { get; set; }
    }

    /// <summary>The Android view the engine draws into; the host lays it out and pumps its frames.</summary>
    public class CCGameView : Android.Views.View
    {
        public CCGameView(Android.Content.Context context) : base(context) { }

        public event EventHandler ViewCreated;

        public CCSizeI DesignResolution { get; set; }
        public CCSizeI ViewSize => new CCSizeI(Width, Height);
        public CCStats Stats { get; } = new CCStats();
        public CCContentManager ContentManager => CCContentManager.SharedContentManager;
        public CCDirector Director { get; } = new CCDirector();

        public void RunWithScene(CCScene scene) => Director.RunWithScene(scene);

        internal void LayOut(int width, int height)
        {
            Width = width;
            Height = height;
            ViewCreated?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class CCDevice
    {
        /// <summary>
        /// These flags are fixed defaults here: touch is present, and keyboard and gamepad are
        /// absent. The engine reads them from the device instead.
        /// </summary>
        public static bool IsTouchScreenPresent { get; internal set; } = true;
        public static bool IsKeyboardPresent { get; internal set; }
        public static bool IsGamepadPresent { get; internal set; }
    }

    /// <summary>Plays nothing; a sound file must still be in the content folder.</summary>
    public class CCAudioEngine
    {
        public static CCAudioEngine SharedEngine { get; } = new CCAudioEngine();

        public float BackgroundMusicVolume { get; set; } = 1f;
        public float EffectsVolume { get; set; } = 1f;
        public string BackgroundMusic { get; private set; }
        public string LastEffect { get; private set; }

        public void PreloadEffect(string path) => CCContentManager.SharedContentManager.FullPath(path);

        public void PreloadBackgroundMusic(string path) => CCContentManager.SharedContentManager.FullPath(path);

        /// <summary>
        /// The loop flag is ignored and the result is always 0, while the engine returns an id for
        /// the effect it starts.
        /// </summary>
        public int PlayEffect(string path, bool loop = false)
        {
            CCContentManager.SharedContentManager.FullPath(path);
            LastEffect = path;
            return 0;
        }

        public void PlayBackgroundMusic(string path, bool loop = false)
        {
            CCContentManager.SharedContentManager.FullPath(path);
            BackgroundMusic = path;
        }

        internal void Reset()
        {
            BackgroundMusic = null;
            LastEffect = null;
        }
    }

    /// <summary>Key/value settings kept in an XML file in the data folder the host names.</summary>
    public class CCUserDefault
    {
        public static CCUserDefault SharedUserDefault { get; } = new CCUserDefault();

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private string _file;

        internal void Open(string dataFolder)
        {
            lock (_values)
            {
                Directory.CreateDirectory(dataFolder);
                _file = Path.Combine(dataFolder, "UserDefault.xml");
                _values.Clear();
                if (File.Exists(_file))
                {
                    foreach (var element in XDocument.Load(_file).Root.Elements())
                    {
                        _values[(string)element.Attribute("key")] = element.Value;
                    }
                }
            }
        }

        public string GetStringForKey(string key, string defaultValue)
        {
            lock (_values) return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>A null value removes the key.</summary>
        public void SetStringForKey(string key, string value)
        {
            lock (_values)
            {
                if (value == null) _values.Remove(key);
                else _values[key] = value;
            }
        }

        public float GetFloatForKey(string key, float defaultValue) =>
            float.TryParse(GetStringForKey(key, null), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public void SetFloatForKey(string key, float value) =>
            SetStringForKey(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

        public bool GetBoolForKey(string key, bool defaultValue) =>
            bool.TryParse(GetStringForKey(key, null), out var value) ? value : defaultValue;

        public void SetBoolForKey(string key, bool value) => SetStringForKey(key, value.ToString());

        public void Flush()
        {
            lock (_values)
            {
                new XElement("userDefault", _values.Select(p => new XElement("value", new XAttribute("key", p.Key), p.Value)))
                    .Save(_file);
            }
        }
    }

    public class CCTileMapObjectGroup
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        public List<Dictionary<string, string>> Objects { get; } = new List<Dictionary<string, string>>();
    }

    public struct CCTileMapCoordinates
    {
        public CCSizeI Size;
    }

    /// <summary>A TMX tile map: its size, tile size and object groups. An object keeps its
    /// attributes and properties as written; its y is its height above the map's bottom less 512.</summary>
    public class CCTileMap : CCNode
    {
        private readonly Dictionary<string, CCTileMapObjectGroup> _groups = new Dictionary<string, CCTileMapObjectGroup>();

        public CCSize TileTexelSize { get; }
        public CCTileMapCoordinates MapDimensions { get; }

        /// <summary>
        /// Only the map and tile sizes and the object groups are read here. No tile layer nodes are
        /// built, while the engine loads the tilesets and adds a layer child for each tile layer.
        /// </summary>
        public CCTileMap(string tmxFile)
        {
            var map = XDocument.Load(CCContentManager.SharedContentManager.FullPath(tmxFile)).Root;
            TileTexelSize = new CCSize((int)map.Attribute("tilewidth"), (int)map.Attribute("tileheight"));
            MapDimensions = new CCTileMapCoordinates { Size = new CCSizeI((int)map.Attribute("width"), (int)map.Attribute("height")) };
            foreach (var groupElement in map.Elements("objectgroup"))
            {
                var group = new CCTileMapObjectGroup();
                ReadProperties(groupElement, group.Properties);
                foreach (var objectElement in groupElement.Elements("object"))
                {
                    var values = objectElement.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
                    ReadProperties(objectElement, values);
                    group.Objects.Add(values);
                }
                _groups[(string)groupElement.Attribute("name")] = group;
            }
        }

        private static void ReadProperties(XElement element, Dictionary<string, string> into)
        {
            foreach (var property in element.Elements("properties").Elements("property"))
            {
                into[(string)property.Attribute("name")] = (string)property.Attribute("value");
            }
        }

        public CCTileMapObjectGroup ObjectGroupNamed(string name) => _groups.TryGetValue(name, out var group) ? group : null;
    }
}
