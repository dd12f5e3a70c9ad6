/*
 * Draws the energy bar: a background sprite centered on the node and a foreground sprite stretched
 * horizontally to the given percentage and tinted by level. SetPercentage scales the foreground
 * and then either applies a fixed frozen tint or passes the 0–1 value to SetColor.
 */
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class HudFoodBar : CCNode
    {
        private readonly CCSize _contentSize;
        private readonly CCSprite _energyBar;

        public HudFoodBar()
        {
            _energyBar = new CCSprite("sprite_ui_hud_energybar_fg.png");
            // The left-middle anchor, set half a width to the left, lines the fill up with the
            // background's left end, so scaling X shrinks it toward that end.
            _energyBar.Position = new CCPoint(-(_energyBar.ContentSize.Width / 2), 0) + new CCPoint(-1.2f, 1.2f);
            _energyBar.AnchorPoint = new CCPoint(0, 0.5f);
            _energyBar.Opacity = 180;
            // Lower ZOrder than the background, which is drawn over it.
            _energyBar.ZOrder = 0;
            _contentSize = _energyBar.ContentSize;

            AddChild(_energyBar);

            var energyBarBg = new CCSprite("sprite_ui_hud_energybar_bg.png");
            energyBarBg.Position = new CCPoint(0, 0);
            energyBarBg.Opacity = 255;
            energyBarBg.ZOrder = 1;

            AddChild(energyBarBg);
        }

        public void SetPercentage(float percentage, bool isFrozen)
        {
            // 100 gives full width, 50 gives half.
            _energyBar.ScaleX = percentage / 100f;

            percentage /= 100f;

            if (!isFrozen)
            {
                SetColor(percentage);
            }
            else
            {
                _energyBar.Color = new CCColor3B(220, 230, 255);
            }
        }

        public void SetColor(float normalizedValue)
        {
            byte colorRed;
            byte colorGreen;
            byte colorBlue;

            // Goes from red to yellow over the lower half and from yellow to green over the upper
            // half: 0.25 gives green 127 with full red, and 0.75 gives red 127 with full green.
            if (normalizedValue < 0.5f)
            {
                normalizedValue *= 2f;
                colorRed = 255;
                colorGreen = (byte)(normalizedValue * 255);
                colorBlue = 0;
            }
            else
            {
                normalizedValue -= 0.5f;
                normalizedValue *= 2f;
                colorRed = (byte)((1f - normalizedValue) * 255);
                colorGreen = 255;
                colorBlue = 0;
            }

            _energyBar.Color = new CCColor3B(colorRed, colorGreen, colorBlue);
        }
    }
}
