/*
 * Shows a centred splash image while SceneManager.Current.Init runs on a background task. It then
 * opens the main menu after more than two seconds of ticks or on the first touch, whichever comes
 * first. Both paths unschedule the tick and block on a reset event until the task signals, so the
 * menu does not start before Init returns.
 */
using System;
using System.Collections.Generic;
using CocosSharp;
using System.Threading.Tasks;
using System.Threading;

namespace Obnelio.ToadsWorld.Layers.Menu
{
    public class IntroLayerWithDelay : CCLayer
    {
        /// <summary>
        /// Starts unsignalled and is set by the background task only after Init completes.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent(false);
		private float _splashScreenAccumulator;


        public IntroLayerWithDelay () {

			CCSizeI designResolution = SceneManager.Current.GameView.DesignResolution;

			CCSprite sprite = new CCSprite( String.Format( "{0}/splashscreen.png", SceneManager.Current.ImagePath ) );
			sprite.Position = new CCPoint( designResolution.Width / 2, designResolution.Height / 2 );
			AddChild( sprite );

			_splashScreenAccumulator = 0;

			var listener = new CCEventListenerTouchAllAtOnce();
			listener.OnTouchesBegan = OnTouchesBegan;

			AddEventListener( listener, this );

			new Task( () => {
			    SceneManager.Current.Init();
			    initEvent.Set();
			}).Start();

			// Ticks about every 0.1 seconds, and dt adds up the real elapsed time.
			Schedule( Tick, 0.1f );
		}

		public void Tick( float dt ) {

			_splashScreenAccumulator += dt;

			if( _splashScreenAccumulator > 2.0f ) {
				Unschedule( Tick );
			    initEvent.WaitOne();
				SceneManager.Current.StartMainMenuScene();
			}
		}

		void OnTouchesBegan( List<CCTouch> touches, CCEvent touchEvent ) {
			Unschedule( Tick );
		    initEvent.WaitOne();
			SceneManager.Current.StartMainMenuScene();
		}
	}
}
