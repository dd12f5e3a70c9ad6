// Stand-in for the CocosSharp engine: menus and menu items.
using System;
using System.Linq;

namespace CocosSharp
{
    public class CCMenuItem : CCNode
    {
        private readonly Action<object> _target;
        private bool _selected;

        public bool Enabled { get; set; } = true;

        public CCMenuItem(Action<object> target)
        {
            _target = target;
            AnchorPoint = new CCPoint(0.5f, 0.5f);
        }

        public virtual bool Selected
        {
            get => _selected;
            set => _selected = value;
        }

        public virtual void Activate()
        {
            if (Enabled)
            {
                _target?.Invoke(this);
            }
        }
    }

    public class CCMenuItemImage : CCMenuItem
    {
        private CCSprite _normalImage;
        private CCSprite _selectedImage;

        public CCMenuItemImage(CCSprite normalSprite, CCSprite selectedSprite, Action<object> target) : base(target)
        {
            NormalImage = normalSprite;
            SelectedImage = selectedSprite;
        }

        public CCSprite NormalImage
        {
            get => _normalImage;
            set => _normalImage = Replace(_normalImage, value, true);
        }

        public CCSprite SelectedImage
        {
            get => _selectedImage;
            set => _selectedImage = Replace(_selectedImage, value, false);
        }

        public override bool Selected
        {
            get => base.Selected;
            set
            {
                base.Selected = value;
                _normalImage.Visible = !value || _selectedImage == null;
                if (_selectedImage != null) _selectedImage.Visible = value;
            }
        }

        private CCSprite Replace(CCSprite old, CCSprite image, bool normal)
        {
            RemoveChild(old);
            if (image != null)
            {
                image.AnchorPoint = CCPoint.Zero;
                image.Position = CCPoint.Zero;
                image.Visible = normal != Selected;
                AddChild(image);
                if (normal) ContentSize = image.ContentSize;
            }
            return image;
        }
    }

    public class CCMenuItemToggle : CCMenuItem
    {
        private readonly CCMenuItem[] _items;
        private int _selectedIndex = -1;

        public CCMenuItemToggle(Action<object> target, params CCMenuItem[] items) : base(target)
        {
            _items = items;
            SelectedIndex = 0;
        }

        public CCMenuItem SelectedItem => _items[_selectedIndex];

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex >= 0) RemoveChild(SelectedItem, false);
                _selectedIndex = value;
                var item = SelectedItem;
                item.AnchorPoint = CCPoint.Zero;
                item.Position = CCPoint.Zero;
                AddChild(item);
                ContentSize = item.ContentSize;
            }
        }

        public override bool Selected
        {
            get => base.Selected;
            set { base.Selected = value; SelectedItem.Selected = value; }
        }

        /// <summary>Moves to the next item, then calls the target with the toggle.</summary>
        public override void Activate()
        {
            if (Enabled)
            {
                SelectedIndex = (_selectedIndex + 1) % _items.Length;
            }
            base.Activate();
        }
    }

    /// <summary>Holds menu items around its position; a touch selects the item under it, lifting activates it.</summary>
    public class CCMenu : CCNode
    {
        private CCMenuItem _selectedItem;

        public CCMenu(params CCMenuItem[] items)
        {
            IgnoreAnchorPointForPosition = true;
            foreach (var item in items)
            {
                AddChild(item);
            }
            var listener = new CCEventListenerTouchOneByOne { IsSwallowTouches = true };
            listener.OnTouchBegan = (touch, ev) =>
            {
                if (!IsVisibleInTree) return false;
                _selectedItem = ItemAt(touch.Location);
                if (_selectedItem == null) return false;
                _selectedItem.Selected = true;
                return true;
            };
            listener.OnTouchMoved = (touch, ev) =>
            {
                var item = ItemAt(touch.Location);
                if (item != _selectedItem)
                {
                    if (_selectedItem != null) _selectedItem.Selected = false;
                    _selectedItem = item;
                    if (item != null) item.Selected = true;
                }
            };
            listener.OnTouchEnded = (touch, ev) =>
            {
                var item = _selectedItem;
                _selectedItem = null;
                if (item != null)
                {
                    item.Selected = false;
                    item.Activate();
                }
            };
            AddEventListener(listener);
        }

        private CCMenuItem ItemAt(CCPoint location) =>
            Children?.OfType<CCMenuItem>().FirstOrDefault(i => i.Visible && i.Enabled && i.BoundingBoxTransformedToWorld.ContainsPoint(location));

        public void AlignItemsVertically(float padding)
        {
            var items = Children.OfType<CCMenuItem>().ToList();
            float height = items.Sum(i => i.ContentSize.Height * i.ScaleY) + padding * (items.Count - 1);
            float y = height / 2f;
            foreach (var item in items)
            {
                float h = item.ContentSize.Height * item.ScaleY;
                item.Position = new CCPoint(0, y - h / 2f);
                y -= h + padding;
            }
        }

        public void AlignItemsHorizontally(float padding)
        {
            var items = Children.OfType<CCMenuItem>().ToList();
            float width = items.Sum(i => i.ContentSize.Width * i.ScaleX) + padding * (items.Count - 1);
            float x = -width / 2f;
            foreach (var item in items)
            {
                float w = item.ContentSize.Width * item.ScaleX;
                item.Position = new CCPoint(x + w / 2f, 0);
                x += w + padding;
            }
        }
    }
}
