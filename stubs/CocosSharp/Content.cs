// Stand-in for the CocosSharp engine: content loading (plists, sprite sheets, images, bitmap fonts),
// sprites and labels. Nothing is drawn: a sprite keeps its frame and size, a label its text and size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CocosSharp
{
    public class CCContentManager
    {
        public static CCContentManager SharedContentManager { get; } = new CCContentManager();

        /// <summary>The content folder; the host sets it.</summary>
        internal string RootDirectory { get; set; } = "Content";

        public List<string> SearchPaths { get; set; } = new List<string>();

        internal string FullPath(string path)
        {
            var full = Path.Combine(RootDirectory, path);
            if (!File.Exists(full))
            {
                throw new FileNotFoundException($"content file not found: {path}", full);
            }
            return full;
        }

        public T Load<T>(string path) where T : class
        {
            if (typeof(T) == typeof(PlistDocument))
            {
                // Unlike the real CocosSharp content manager, which loads many content types, this
                // stub loads only PlistDocument and throws NotSupportedException for every other
                // type.
                return new PlistDocument(XDocument.Load(FullPath(path))) as T;
            }
            throw new NotSupportedException(typeof(T).Name);
        }

        /// <summary>Width and height of a PNG file, read from its header.</summary>
        internal CCSize ImageSize(string path)
        {
            var bytes = File.ReadAllBytes(FullPath(path));
            int Read(int offset) => (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
            return new CCSize(Read(16), Read(20));
        }
    }

    public class PlistObjectBase
    {
        public virtual string AsString => throw new InvalidCastException();
        public virtual PlistDictionary AsDictionary => throw new InvalidCastException();
    }

    public class PlistString : PlistObjectBase
    {
        private readonly string _value;

        public PlistString(string value) { _value = value; }
        public override string AsString => _value;
    }

    public class PlistArray : PlistObjectBase
    {
        public List<PlistObjectBase> Items { get; } = new List<PlistObjectBase>();
    }

    public class PlistDictionary : PlistObjectBase
    {
        private readonly Dictionary<string, PlistObjectBase> _items = new Dictionary<string, PlistObjectBase>();

        public PlistObjectBase this[string key] => _items[key];
        public bool ContainsKey(string key) => _items.ContainsKey(key);
        public IEnumerable<string> Keys => _items.Keys;
        public override PlistDictionary AsDictionary => this;
        internal void Add(string key, PlistObjectBase value) => _items[key] = value;
    }

    public class PlistDocument
    {
        public PlistObjectBase Root { get; }

        public PlistDocument(XDocument document)
        {
            Root = Parse(document.Root.Elements().First());
        }

        /// <summary>
        /// Integers, reals and booleans all become PlistString here, keeping their text or their
        /// tag name; the real CocosSharp plist reader has its own types for these.
        /// </summary>
        private static PlistObjectBase Parse(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    var dictionary = new PlistDictionary();
                    var children = element.Elements().ToList();
                    for (int i = 0; i + 1 < children.Count; i += 2)
                    {
                        dictionary.Add(children[i].Value, Parse(children[i + 1]));
                    }
                    return dictionary;
                case "array":
                    var array = new PlistArray();
                    array.Items.AddRange(element.Elements().Select(Parse));
                    return array;
                case "true":
                case "false":
                    return new PlistString(element.Name.LocalName);
                default:
                    // string, integer and real keep their text.
                    return new PlistString(element.Value);
            }
        }
    }

    public class CCSpriteFrameCache
    {
        public static CCSpriteFrameCache SharedSpriteFrameCache { get; } = new CCSpriteFrameCache();

        private readonly Dictionary<string, CCSpriteFrame> _frames = new Dictionary<string, CCSpriteFrame>();
        private readonly Dictionary<string, List<string>> _sheets = new Dictionary<string, List<string>>();

        public CCSpriteFrame this[string name]
        {
            get { lock (_frames) return _frames.TryGetValue(name, out var frame) ? frame : null; }
        }

        /// <summary>Adds the frames of a sheet plist ("frames": name → "frame" {{x,y},{w,h}}, "offset" {x,y}).</summary>
        public void AddSpriteFrames(string plistFileName)
        {
            var root = CCContentManager.SharedContentManager.Load<PlistDocument>(plistFileName).Root.AsDictionary;
            var texture = root["metadata"].AsDictionary["textureFileName"].AsString;
            // The sheet's texture file is only checked to exist. It is never loaded, whereas the
            // real cache loads the texture the frames belong to.
            CCContentManager.SharedContentManager.FullPath(Path.Combine(Path.GetDirectoryName(plistFileName), texture));
            var frames = root["frames"].AsDictionary;
            lock (_frames)
            {
                _sheets[plistFileName] = frames.Keys.ToList();
                foreach (var name in frames.Keys)
                {
                    var entry = frames[name].AsDictionary;
                    var numbers = Numbers(entry["frame"].AsString);
                    var offset = entry.ContainsKey("offset") ? Numbers(entry["offset"].AsString) : new float[] { 0, 0 };
                    _frames[name] = new CCSpriteFrame
                    {
                        Name = name,
                        ContentSizeInPixels = new CCSize(numbers[2], numbers[3]),
                        OffsetInPixels = new CCPoint(offset[0], offset[1])
                    };
                }
            }
        }

        public void RemoveSpriteFrames(string plistFileName)
        {
            lock (_frames)
            {
                if (_sheets.Remove(plistFileName, out var names))
                {
                    names.ForEach(name => _frames.Remove(name));
                }
            }
        }

        private static float[] Numbers(string text) =>
            text.Split(new[] { '{', '}', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        internal void Reset()
        {
            lock (_frames)
            {
                _frames.Clear();
                _sheets.Clear();
            }
        }
    }

    public class CCSprite : CCNode
    {
        private CCSpriteFrame _spriteFrame;

        /// <summary>Texture pixels per content unit for the image set in use.</summary>
        public static float DefaultTexelToContentSizeRatio { get; set; } = 1f;

        public bool FlipX { get; set; }

        public CCSprite()
        {
            AnchorPoint = new CCPoint(0.5f, 0.5f);
        }

        public CCSprite(CCSpriteFrame frame) : this()
        {
            SpriteFrame = frame ?? throw new ArgumentNullException(nameof(frame));
        }

        /// <summary>A frame of the frame cache by that name, else an image file of the content folder.</summary>
        public CCSprite(string fileName) : this()
        {
            var frame = CCSpriteFrameCache.SharedSpriteFrameCache[fileName];
            if (frame == null)
            {
                // Only the width and height in a PNG header are read here, and nothing is loaded;
                // the real CocosSharp sprite loads the image as a texture.
                var size = CCContentManager.SharedContentManager.ImageSize(fileName);
                frame = new CCSpriteFrame { Name = fileName, ContentSizeInPixels = size };
            }
            SpriteFrame = frame;
        }

        public CCSpriteFrame SpriteFrame
        {
            get => _spriteFrame;
            set
            {
                _spriteFrame = value;
                ContentSize = value.ContentSize;
            }
        }
    }

    public class CCFontFNT
    {
        internal float LineHeight;
        internal readonly Dictionary<char, float> Advances = new Dictionary<char, float>();

        /// <summary>Reads a text BMFont file: "common lineHeight=…" and "char id=… xadvance=…".</summary>
        public CCFontFNT(string fntFile)
        {
            // Only lineHeight and each character's xadvance are read. Kerning and the glyph page
            // images are ignored, which the real font uses when it lays out and draws text.
            foreach (var line in File.ReadAllLines(CCContentManager.SharedContentManager.FullPath(fntFile)))
            {
                var values = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1)
                    .Select(pair => pair.Split('=')).Where(pair => pair.Length == 2)
                    .ToDictionary(pair => pair[0], pair => pair[1]);
                if (line.StartsWith("common "))
                {
                    LineHeight = float.Parse(values["lineHeight"], CultureInfo.InvariantCulture);
                }
                else if (line.StartsWith("char "))
                {
                    Advances[(char)int.Parse(values["id"])] = float.Parse(values["xadvance"], CultureInfo.InvariantCulture);
                }
            }
        }
    }

    public enum CCLabelFormat
    {
        BitMapFont
    }

    /// <summary>A bitmap-font label; its content size follows its text, in the font's pixels.</summary>
    public class CCLabel : CCNode
    {
        private readonly CCFontFNT _font;
        private string _text;

        /// <summary>
        /// Dimensions and labelFormat are ignored here, so text never wraps and the size comes only
        /// from the text. In the real label, dimensions bound and lay out the text.
        /// </summary>
        public CCLabel(CCFontFNT font, string text, CCSize dimensions, CCLabelFormat labelFormat)
        {
            _font = font;
            AnchorPoint = new CCPoint(0.5f, 0.5f);
            Text = text;
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                var lines = _text.Split('\n');
                float width = lines.Max(l => l.Sum(c => _font.Advances.TryGetValue(c, out var a) ? a : 0f));
                ContentSize = new CCSize(width, _font.LineHeight * lines.Length);
            }
        }
    }
}
