/*
 * Base layer for menu screens that show a scrolling list inside a panel, with a title and two
 * footer buttons supplied by subclasses. The scroller is never drawn directly; on each position
 * update, and in UpdateScrollerSize, it is visited into a render texture shown by a textured
 * rectangle in the black box. Touch drags move the scroller by the finger's vertical travel since
 * the touch began. Because the base constructor calls the virtual button methods, subclass
 * overrides run before the subclass constructor body.
 */
using System.Collections.Generic;
using System.Linq;
using CocosSharp;
using Obnelio.ToadsWorld.Helpers;

namespace Obnelio.ToadsWorld.Layers.Menu
{
	public class MenuScrollerBaseLayer : MenuBaseLayer
	{
		private CCSprite _backgroundBox;
		private CCPoint _startTouchPoint;
		private float _currentScrollPosition;
		private CCRenderTexture _scoresTexture;

		public string MenuTitle { get; set; }

		public CCVerticalScroller Scroller { get; set; }

		public MenuScrollerBaseLayer()
		{
			var mainResolution = SceneManager.Current.GameView.DesignResolution;

			// setup menu background
			var backgroundLeft = new CCSprite("sprite_ui_menu_background2.png");
			backgroundLeft.Position = new CCPoint(0, mainResolution.Height / 2);
			backgroundLeft.AnchorPoint = new CCPoint(0f, 0.5f);
			AddChild(backgroundLeft);

			// setup background
			_backgroundBox = new CCSprite("sprite_ui_background1.png");
			_backgroundBox.Position = new CCPoint(mainResolution.Width / 2, 184);
			AddChild(_backgroundBox);

			var playerStatsBox = new CCDrawNode();
			playerStatsBox.ContentSize = new CCSize(414, 184);
			playerStatsBox.AnchorPoint = new CCPoint(0.5f, 0.5f);
			// A 414×184 box, centred 1 unit left of the panel's middle and 108 units up.
			playerStatsBox.Position = new CCPoint(_backgroundBox.ContentSize.Width / 2 - 1, 108);
			var rect = new CCRect(0, 0, 414f, 184f);
			playerStatsBox.DrawRect(rect, CCColor4B.Black);
			_backgroundBox.AddChild(playerStatsBox);

			Scroller = new CCVerticalScroller(playerStatsBox, rect);
			Scroller.ScrollTop = 0;
			Scroller.ScrollBottom = -17;
			Scroller.LineHeight = 22;
			Scroller.PositionUpdated += OnScrollerPositionUpdated;

			// render target for the scroller content
			_scoresTexture = new CCRenderTexture(playerStatsBox.ContentSize, playerStatsBox.ContentSize * 2 * SceneManager.Current.RenderTargetScale);
			_scoresTexture.Texture.IsAntialiased = true;

			var scoresTextureNode = new CCGeometryNodeRect(new CCPoint(0, 0),
				new CCSize
				{
					Width = playerStatsBox.ContentSize.Width,
					Height = playerStatsBox.ContentSize.Height - 1
				}, _scoresTexture.Texture);
			playerStatsBox.AddChild(scoresTextureNode);

			var leftButton = SetupLeftButton();
			var rightButton = SetupRightButton();

			var buttons = new CCMenu(leftButton, rightButton);
			buttons.AlignItemsHorizontally(20.0f);
			buttons.Position = new CCPoint(mainResolution.Width / 2, 36);
			AddChild(buttons);

			AddInputElements(Scroller, leftButton, rightButton);
			
			InitItems();

			// touch handling
			var touchListener = new CCEventListenerTouchAllAtOnce();
			touchListener.OnTouchesBegan = OnTouchesBegan;
			touchListener.OnTouchesMoved = OnTouchesMoved;
			touchListener.OnTouchesEnded = OnTouchesEnded;
			AddEventListener(touchListener);
		}

		public virtual string GetTitleSpriteName()
		{
			return null;
		}

		public virtual CCMenuItemSpriteOverlay SetupLeftButton()
		{
			return null;
		}

		public virtual CCMenuItemSpriteOverlay SetupRightButton()
		{
			return null;
		}

		/// <summary>
		/// Uses tag 22 to remove the previous title before adding a new one, so repeated calls
		/// leave a single title. It also empties the scroller and removes any tag-22 children of
		/// the layer itself.
		/// </summary>
		public override void InitMenu()
		{
			base.InitMenu();

			// find title and remove it
			foreach (var child in _backgroundBox.Children)
			{
				if (child.Tag == 22)
				{
					_backgroundBox.RemoveChild(child);
				}
			}

			// setup title
			var title = new CCSprite(GetTitleSpriteName());
			title.Position = new CCPoint(_backgroundBox.ContentSize.Width / 2, _backgroundBox.ContentSize.Height - 16.5f);
			title.Tag = 22;
			_backgroundBox.AddChild(title);

			Scroller.RemoveAllChildren();
			
			foreach (var child in Children)
			{
				if (child.Tag == 22)
				{
					RemoveChild(child);
				}
			}
		}

		private void OnScrollerPositionUpdated(object sender, System.EventArgs e)
		{
			UpdateRenderTexture();
		}

		private void UpdateRenderTexture()
		{
			// Clears to transparent before Visit, so rows from an earlier position do not remain
			// in the texture.
			_scoresTexture.BeginWithClear(CCColor4B.Transparent);
			Scroller.Visit();
			_scoresTexture.End();
		}

		public void UpdateScrollerSize()
		{
			// Width is fixed at 400 and height is rows × line height; 10 rows give 220. The
			// position is then reset to ScrollTop and the texture is redrawn.
			Scroller.ContentSize = new CCSize(400, Scroller.RowsCount * Scroller.LineHeight);
			Scroller.Position = new CCPoint(0, Scroller.ScrollTop);
			UpdateRenderTexture();
		}

		private void OnTouchesBegan(List<CCTouch> touches, CCEvent touchEvent)
		{
			if (touches.Any())
			{
				_startTouchPoint = touches.First().Location;
				// Only the first touch counts; its location and the scroller's Y are the base for
				// the drag.
				_currentScrollPosition = Scroller.Position.Y;
			}
		}

		private void OnTouchesMoved(List<CCTouch> touches, CCEvent touchEvent)
		{
			if (touches.Any())
			{
				var now = touches.First().Location;
				// Example: a start Y of 100 and a scroller Y of 0, with the finger now at 140,
				// gives SetPosition(40).
				var scrollPos = _currentScrollPosition + (now.Y - _startTouchPoint.Y);
				Scroller.SetPosition(scrollPos);
			}
		}

		private void OnTouchesEnded(List<CCTouch> touches, CCEvent touchEvent)
		{
			if (touches.Any())
			{
				// Stores where the drag ended; the next touch-began overwrites it with the
				// scroller's Y again.
				_currentScrollPosition = Scroller.Position.Y;
			}
		}
	}
}
