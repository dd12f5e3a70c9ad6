/*
 * A menu item built from normal and selected sprites that can show one extra sprite on top, placed
 * from the normal sprite's position and size.
 */
using CocosSharp;
using System;

namespace Obnelio.ToadsWorld.Helpers
{
    public class CCMenuItemSpriteOverlay : CCMenuItemImage
    {
        private CCSprite _normalSprite;

        public CCSprite OverlayImage { get; set; }

        #region Constructors

        public CCMenuItemSpriteOverlay(CCSprite normalSprite, CCSprite selectedSprite, Action<object> target)
            : base(normalSprite, selectedSprite, target)
        {
            _normalSprite = normalSprite;
        }

        #endregion

        #region Overlay image

        public void SetOverlayImage(CCSprite image)
        {
            // A new overlay replaces the one before, which may be the same sprite.
            if (OverlayImage != null)
            {
                RemoveChild(OverlayImage);
            }
            OverlayImage = image;
            // Half the normal sprite's size is added to its position, plus 0.5 in y: a normal
            // sprite at (0,0) sized 40x30 puts the overlay at (20,15.5).
            OverlayImage.Position = new CCPoint(_normalSprite.Position.X + _normalSprite.ContentSize.Width / 2,
                _normalSprite.Position.Y + _normalSprite.ContentSize.Height / 2 + 0.5f);
            AddChild(OverlayImage, 0);
        }

        #endregion
    }
}
