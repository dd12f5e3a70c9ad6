/*
 * Builds the help screen: a fixed frame and title, a 414 by 184 viewing area showing seven help
 * pages laid out side by side, and a back button. The pages live in a horizontal scroller that is
 * drawn into a render texture, and that texture is what the viewing area shows. Whenever the
 * scroller reports a position change the texture is redrawn, so keyboard or gamepad scrolling from
 * the base input layer and touch dragging here both update the visible page. The back button
 * returns to the main menu.
 */
using System;
using System.Linq;
using Obnelio.ToadsWorld.Helpers;
using CocosSharp;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class MenuHelpLayer : MenuBaseLayer
    {
        /// <summary>
        /// Holds the rendered image of the scroller's pages; refreshed by UpdateRenderTexture.
        /// </summary>
        CCRenderTexture _pagesTexture;

        /// <summary>
        /// Touch location and scroller X at the start of a drag; each move is measured against
        /// both, not against the previous move.
        /// </summary>
        CCPoint _startTouchPoint;
        float _currentScrollPosition;

        public CCHorizontalScroller Scroller { get; set; }

        public MenuHelpLayer()
        {
            var viewSize = SceneManager.Current.GameView.DesignResolution;

            var backgroundLeft = new CCSprite("sprite_ui_menu_background2.png") { Position = new CCPoint(0, viewSize.Height / 2), AnchorPoint = new CCPoint(0f, 0.5f) };
            AddChild(backgroundLeft);

            var backgroundCenter = new CCSprite("sprite_ui_background1.png") { Position = new CCPoint(viewSize.Width / 2, 184) };
            AddChild(backgroundCenter);

            var title = new CCSprite("sprite_text_menu_help.png") { Position = new CCPoint(backgroundCenter.ContentSize.Width / 2, backgroundCenter.ContentSize.Height - 16.5f) };
            backgroundCenter.AddChild(title);

            var scrollerBackground = new CCDrawNode();
            scrollerBackground.ContentSize = new CCSize(414, 184);
            scrollerBackground.AnchorPoint = new CCPoint(0.5f, 0.5f);
            scrollerBackground.Position = new CCPoint(backgroundCenter.ContentSize.Width / 2 - 1f, 108);
            var scrollerBounds = new CCRect(0, 0, 414, 184);
            scrollerBackground.DrawRect(scrollerBounds, CCColor4B.Black);
            backgroundCenter.AddChild(scrollerBackground);

            // The logical size matches the viewing area while the pixel size is twice that times
            // the render-target scale, giving the texture more pixels than points.
            _pagesTexture = new CCRenderTexture(scrollerBackground.ContentSize, scrollerBackground.ContentSize * 2 * SceneManager.Current.RenderTargetScale);
            _pagesTexture.Texture.IsAntialiased = true;

            var textureSprite = new CCGeometryNodeRect(new CCPoint(0f, 0f), new CCSize { Width = scrollerBackground.ContentSize.Width, Height = scrollerBackground.ContentSize.Height - 1 }, _pagesTexture.Texture);
            scrollerBackground.AddChild(textureSprite);

            // Registers the sheet's frames before the page sprites below are created by name.
            CCSpriteFrameCache.SharedSpriteFrameCache.AddSpriteFrames(string.Format("{0}/spritesheet_help_and_store.plist", SceneManager.Current.ImagePath));

            // Each page is a node the size of the viewing area with its picture centred in it.
            var r1 = new CCNode();
            var i1 = new CCSprite("sprite_help_1.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r1.ContentSize = scrollerBackground.ContentSize;
            r1.AddChild(i1);

            var r2 = new CCNode();
            var i2 = new CCSprite("sprite_help_2.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r2.ContentSize = scrollerBackground.ContentSize;
            r2.AddChild(i2);

            var r3 = new CCNode();
            var i3 = new CCSprite("sprite_help_3.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r3.ContentSize = scrollerBackground.ContentSize;
            r3.AddChild(i3);

            var r4 = new CCNode();
            var i4 = new CCSprite("sprite_help_4.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r4.ContentSize = scrollerBackground.ContentSize;
            r4.AddChild(i4);

            var r5 = new CCNode();
            var i5 = new CCSprite("sprite_help_5.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r5.ContentSize = scrollerBackground.ContentSize;
            r5.AddChild(i5);

            var r6 = new CCNode();
            var i6 = new CCSprite("sprite_help_6.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r6.ContentSize = scrollerBackground.ContentSize;
            r6.AddChild(i6);

            var r7 = new CCNode();
            var i7 = new CCSprite("sprite_help_7.png") { Position = new CCPoint(scrollerBackground.ContentSize.Width / 2, scrollerBackground.ContentSize.Height / 2) };

            r7.ContentSize = scrollerBackground.ContentSize;
            r7.AddChild(i7);


            var rows = new[] { r1, r2, r3, r4, r5, r6, r7 };
            Scroller = new CCHorizontalScroller(scrollerBackground, scrollerBounds);
            Scroller.PageWidth = r1.ContentSize.Width;
            Scroller.ScrollLeft = 0;
            // Scrolling moves content left, so the right limit is negative: with 7 pages of width
            // 414 it is -(6 x 414) = -2484, which brings the last page into view.
            Scroller.ScrollRight = -(rows.Length - 1) * Scroller.PageWidth;
            Scroller.PositionUpdated += OnScrollerPositionUpdated;

            // Pages sit side by side: page i is centred at x = i*414 + 207, y = 92, so the third
            // page (i = 2) is at x = 1035; the 0.9 scale around the centre leaves a margin inside
            // each page.
            for (int i = 0; i < rows.Length; ++i)
            {
                rows[i].AnchorPoint = new CCPoint(0.5f, 0.5f);
                rows[i].Position = new CCPoint(i * rows[i].ContentSize.Width + rows[i].ContentSize.Width / 2, rows[i].ContentSize.Height / 2);
                rows[i].Scale = 0.9f;
                Scroller.AddChild(rows[i], 0);
            }

            var backButton = new CCMenuItemSpriteOverlay(
                                     new CCSprite("sprite_ui_button1_normal.png"),
                                     new CCSprite("sprite_ui_button1_pressed.png"),
                                     BackToMenu);
            backButton.SetOverlayImage(new CCSprite("sprite_text_button_back.png"));

            var menu = new CCMenu(backButton);
            menu.Position = new CCPoint(viewSize.Width / 2, 36);
            AddChild(menu);

            // Scroller first, then the back button, so the first Down focuses the scroller and
            // Left/Right then reach its Scroll call.
            AddInputElements(new CCNode[] { Scroller, backButton });
            
            InitItems();
            // The texture is drawn once here so the first page is visible before any scroll event.
            UpdateRenderTexture();

            var touchListener = new CCEventListenerTouchAllAtOnce();
            touchListener.OnTouchesBegan = OnTouchesBegan;
            touchListener.OnTouchesMoved = OnTouchesMoved;
            touchListener.OnTouchesEnded = OnTouchesEnded;
            AddEventListener(touchListener, this);
        }

        void OnScrollerPositionUpdated(object sender, EventArgs e)
        {
            UpdateRenderTexture();
        }

        /// <summary>
        /// Clears to transparent and then draws the scroller and its pages into the texture; it
        /// must run after the pages are added.
        /// </summary>
        void UpdateRenderTexture()
        {
            _pagesTexture.BeginWithClear(CCColor4B.Transparent);
            Scroller.Visit();
            _pagesTexture.End();
        }

        /// <summary>
        /// Used as the back button's activation callback: plays the click sound, then leaves for
        /// the main menu.
        /// </summary>
        public void BackToMenu(object sender)
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_menu_button.wav");

            SceneManager.Current.StartMainMenuSceneFromSubMenu();
        }


        /// <summary>
        /// Only the first touch is tracked; the drag origin is stored together with the scroller's
        /// X at that moment.
        /// </summary>
        public void OnTouchesBegan(System.Collections.Generic.List<CCTouch> touches, CCEvent touchEvent)
        {
            if (touches.Any())
            {
                _startTouchPoint = touches.First().Location;
                _currentScrollPosition = Scroller.Position.X;
            }
        }

        public void OnTouchesMoved(System.Collections.Generic.List<CCTouch> touches, CCEvent touchEvent)
        {
            if (touches.Any())
            {
                var touchPoint = touches.First().Location;

                // Example: scroller at -414, touch starts at x = 300 and moves to x = 250, giving
                // -464.
                float newScrollX = _currentScrollPosition + (touchPoint.X - _startTouchPoint.X);

                Scroller.SetPosition(newScrollX);

            }
        }

        public void OnTouchesEnded(System.Collections.Generic.List<CCTouch> touches, CCEvent touchEvent)
        {
            if (touches.Any())
            {
                // Keeps the scroller's X as it stands after the drag.
                _currentScrollPosition = Scroller.Position.X;
            }
        }
    }
}
