/*
 * Startup handler that sizes the design resolution to the device's aspect ratio, picks an image
 * set and scale factors by screen size, then hands the view to SceneManager and starts the intro
 * scene.
 */
using System;
using CocosSharp;

namespace Obnelio.ToadsWorld.Shared
{
    public static class GameDelegate
    {
        public static void LoadGame(object sender, EventArgs e)
        {
            var view = sender as CCGameView;
            
            // If the sender isn't a CCGameView, nothing is configured.
            if (view != null)
            {
                CCSizeI viewSize = view.ViewSize;
                // Height is fixed at 320 and width follows the aspect ratio, capped at 2:1: a
                // 1920×1080 view gives 568×320, and a 2.5:1 view gives 640×320.
                var ratio = (float) viewSize.Width / (float) viewSize.Height;
                var sizeX = (int) (320 * Math.Min(ratio, 2f));
                var sizeY = 320;
                view.DesignResolution = new CCSizeI(sizeX, sizeY);
                view.Stats.Enabled = false;
                view.ContentManager.SearchPaths = new System.Collections.Generic.List<string>();
                // There are three tiers by view size: above 960 wide or 640 high uses the 4×
                // assets, above 480 or 320 the 2× assets, otherwise 1×; FontScale and PondOffset
                // fall as the tier rises.
                if (view.Width > 960 || view.Height > 640)
                {
                    CCSprite.DefaultTexelToContentSizeRatio = 4.0f;
                    SceneManager.Current.ImagePath = "Images/XHD";
                    SceneManager.Current.FontScale = 0.5f;
                    SceneManager.Current.RenderTargetScale = 4.0f;
                    SceneManager.Current.PondOffset = 0f;
                }
                else if (view.Width > 480 || view.Height > 320)
                {
                    CCSprite.DefaultTexelToContentSizeRatio = 2.0f;
                    SceneManager.Current.ImagePath = "Images/HD";
                    SceneManager.Current.FontScale = 1.0f;
                    SceneManager.Current.RenderTargetScale = 2.0f;
                    SceneManager.Current.PondOffset = 0.15f;
                }
                else
                {
                    CCSprite.DefaultTexelToContentSizeRatio = 1.0f;
                    SceneManager.Current.ImagePath = "Images/LD";
                    SceneManager.Current.FontScale = 2.0f;
                    SceneManager.Current.RenderTargetScale = 1.0f;
                    SceneManager.Current.PondOffset = 0.5f;
                }
                // GameView is set before the intro scene starts.
                SceneManager.Current.GameView = view;
                SceneManager.Current.StartIntroScene();
            }
        }
    }
}
