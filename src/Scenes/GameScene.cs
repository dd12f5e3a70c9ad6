/*
 * Runs one level. The constructor builds a Box2D world, stacks the background, mountain, cloud,
 * level, frog and item layers under a game layer that a zoom-follow action keeps on the frog, and
 * puts the HUD and achievement layers above it. Each Tick steps physics, copies body positions to
 * nodes, toggles super flow mode and drains energy and bonus time while the frog is active. It
 * also refreshes the HUD, moves to the next level past the right edge, and handles item and ground
 * contacts gathered by the contact listener, which is cleared at the end of every tick. The pause,
 * game over, finished and end-of-free-version overlays exclude one another through
 * IsMenuScreenActive.
 */
using System.Collections.Generic;
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Game;
using Obnelio.ToadsWorld.Layers.Menu;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Obnelio.ToadsWorld.Helpers;
using Obnelio.ToadsWorld.Objects.Frog;
using Obnelio.ToadsWorld.Objects.Items;
using Box2D.Dynamics;
using Obnelio.ToadsWorld.Score;
using Xamarin.Essentials;


namespace Obnelio.ToadsWorld.Scenes
{
    public class GameScene : CCScene
    {
        private World _world;
        private ContactListener _contactListener;
        private GameLayer _gameLayer;
        private LevelLayer _levelLayer;
        private FrogLayer _frogLayer;
        private ItemsLayer _itemsLayer;
        private BackgroundLayer _backgroundLayer;
        private MountainLayer _mountainLayer;
        private CloudLayer _cloudLayer;
        private HudLayer _hudLayer;
        private AchievementLayer _achievementLayer;
        private MenuPauseLayer _pauseLayer;
        private MenuGameOverLayer _gameOverLayer;
        private MenuGameFinishedLayer _gameFinishedLayer;
        private MenuEndOfFreeVersionLayer _endOfFreeVersionLayer;
        private float _sceneLifeTimeAfterDead;
        private float _sceneLifeTimeAfterDeadCounter;
        /// <summary>
        /// Records whether super flow has already been applied, so the frog and score multiplier
        /// are switched only when the state changes.
        /// </summary>
        private bool _frogSuperFlowEnabled;

        public GameScene( CCGameView gameView, CCTileMap levelData ) : base( gameView )
        {
			_world = new World();
			// Tick reads this listener's _contacts and _endContacts lists after each world step
			// and clears them as its last step.
			_contactListener = _world.ContactListener();

            _gameLayer = new GameLayer();
            _levelLayer = new LevelLayer( levelData, _world );
            _frogLayer = new FrogLayer( _world );
            // Items receive the frog, so the frog layer has to exist before this line.
            _itemsLayer = new ItemsLayer( levelData, _world, _frogLayer.Frog );
            _backgroundLayer = new BackgroundLayer( levelData, _world, _gameLayer);
            _mountainLayer = new MountainLayer( levelData, _world, _gameLayer );
            _cloudLayer = new CloudLayer( levelData, _world, _gameLayer );
            _hudLayer = new HudLayer();
            _achievementLayer = new AchievementLayer();

            // Children are added back to front, with the background first and the items last.
            _gameLayer.AddChild(_backgroundLayer );
            _gameLayer.AddChild(_mountainLayer );
			_gameLayer.AddChild(_cloudLayer );
			_gameLayer.AddChild(_levelLayer );
			_gameLayer.AddChild(_frogLayer );
			_gameLayer.AddChild(_itemsLayer );

			AddChild(_gameLayer);
			AddChild(_hudLayer);
			AddChild(_achievementLayer);

            _sceneLifeTimeAfterDead = 2; // after death, stay in the scene for 2 seconds until the game over layer is displayed over the game
            _sceneLifeTimeAfterDeadCounter = 0; // track time after the frog dies and the wait time to show the game over layer
			_frogSuperFlowEnabled = false;


            // The follow bounds stop one tile short of the level width, the same value Tick uses
            // to decide that the level is finished.
            CCAction action = new CCFollowWithZoom(_frogLayer.Frog, _gameLayer, new CCRect( 0 , 0 , SceneManager.Current.GetLevelWidthInPixelsOneTileSmaller() , SceneManager.Current.GetLevelHeightInPixels() ) );
			_gameLayer.RunAction( action );

			// start up the Tick() method
			Schedule(Tick);
		} // GameScene()

        public void Tick( float dt ) {
            
            Score.Score score = SceneManager.Current.GetScore();

			// Steps physics by the frame time with 5 velocity and 5 position iterations before any
			// body position or contact is read below.
			_world.b2World().Step( dt, 5, 5 );

			TickMoveItems();
            TickCheckSuperFlowMode();

		    if( score.IsDead() ) {
				// Runs on every tick while dead, so the insect streak stays at zero.
				score.GetAchievementState().hitNumberOfInsectsInARow = 0;
                _sceneLifeTimeAfterDeadCounter += dt;
                // Keeps calling ShowGameOverLayer after the wait, but once the overlay exists,
                // IsMenuScreenActive stops further ones from being added.
                if( _sceneLifeTimeAfterDeadCounter > _sceneLifeTimeAfterDead ) {
                    ShowGameOverLayer();
                }

				_frogLayer.Frog.StartGameOverAction();
            } else {
                Frog frog = _frogLayer.Frog;
                // Energy drains only after the frog layer has been touched and not while the frog
                // is in power mode.
                if( !frog.IsInPowerMode && _frogLayer.HasLayerBeenTouched ) {
                    int level = SceneManager.Current.GetCurrentLevel();
                    // Drain per second is 0.045 below level 3 and 0.085 above level 6, and rises
                    // 0.008 per level in between. For example, level 3 gives 0.045 + 1 * 0.04 / 5
                    // = 0.053 and level 6 gives 0.045 + 4 * 0.008 = 0.077.
                    if( level < 3 ) {
                        score.DecrementEnergy( 0.045f * dt );
                    } else if( level > 6 ) {
                        score.DecrementEnergy( 0.085f * dt );
                    } else {
                        score.DecrementEnergy( ( 0.045f + ( ( level-2 ) * 0.04f / 5 ) ) * dt );
                    }
                    score.GetAchievementState().IncreaseTime(dt);
                }
                // Checked again after the drain, so the death sound plays on the same tick that
                // the drain empties the energy.
                if( score.IsDead() ) {
                    CCAudioEngine.SharedEngine.PlayEffect( "Sounds/sound_dead.wav" );
                }

                if( _frogLayer.HasLayerBeenTouched && ! frog.IsInPowerMode ) {
                    SceneManager.Current.GetScore().GetTimeBonus().DecreaseBonusTime( dt );
                }
                
                _hudLayer.SetEnergy( score.GetCurrentEnergy(), frog.IsInPowerMode );
                _hudLayer.SetScore( score.ScoreValue );
                _hudLayer.SetTime( score.GetTimeBonus().GetTotalBonusTime(), frog.IsInPowerMode );

                // The test-mode check compares both sides scaled by UnitScale, so it amounts to
                // the body passing x = 32 in world units.
                if ( _world.GetPlayerBodyPositionX() * WorldSettings.UnitScale > SceneManager.Current.GetLevelWidthInPixelsOneTileSmaller() || ( SceneManager.Current.IsLevelTestModeOn && _world.GetPlayerBodyPositionX() * WorldSettings.UnitScale > 32 * WorldSettings.UnitScale ) ) {
					SceneManager.Current.StartNextLevelScene();
				}
                // Item contacts are handled only while alive, whereas ground and pond contacts
                // below are handled in both states.
                TickItemCollision();
            }
            TickGroundCollision();

            _contactListener.ClearList();
        }

		/// <summary>
		/// Moves only player- and item-tagged nodes to their bodies' positions, scaled from world
		/// units to pixels. It then stores the frog body's unscaled x, which the level-end check in
		/// Tick multiplies by UnitScale.
		/// </summary>
		public void TickMoveItems() {
            // step through the list of objects
            // move to the coresponding place

            for(b2Body body = _world.b2World().BodyList; body != null; body=body.Next) {

				if ( body.UserData != null ) {

                    // The cast throws if a body carries user data that is not a CCNode.
                    CCNode node = (CCNode)body.UserData;
                    if( node.Tag == (int) TagType.TAG_PLAYER ||  node.Tag == ( int ) TagType.TAG_OBJECT_ITEM ) {
                        node.Position = new CCPoint( body.Position.x * WorldSettings.UnitScale, body.Position.y * WorldSettings.UnitScale );
                    }
                }
			}

			b2Body playerBody = _frogLayer.Frog.FrogBody();

			_world.SetPlayerBodyPositionX( playerBody.Position.x );
		}

        /// <summary>
        /// Acts only on transitions: entering super flow switches the frog's mode on and sets the
        /// score multiplier to 2, and leaving it switches the mode off and sets the multiplier back
        /// to 1.
        /// </summary>
        public void TickCheckSuperFlowMode() {

            if( SceneManager.Current.GetScore().GetAchievementState().IsInSuperFlowMode() ) {
                if( ! _frogSuperFlowEnabled ) {
                    _frogLayer.Frog.SetSuperFlowMode(true);
					SceneManager.Current.GetScore().SetScoreMultiplier(2);
					_frogSuperFlowEnabled = true;
				}
            } else {
                if( _frogSuperFlowEnabled ) {
                    _frogLayer.Frog.SetSuperFlowMode(false);
					SceneManager.Current.GetScore().SetScoreMultiplier(1);
					_frogSuperFlowEnabled = false;
				}

            }
        }

		public void TickItemCollision() {
            // The first pass takes the item side of each player–item contact in either fixture
            // order, and the second pass calls Eaten on each. An item in several contacts appears
            // once per contact.
            List<b2Body> bodiesHitByFrog = new List<b2Body>();
			foreach (Contact contact in _contactListener._contacts) {
				b2Body bodyA = contact.FixtureA.Body;
				b2Body bodyB = contact.FixtureB.Body;

				if ( bodyA.UserData != null && bodyB.UserData != null ) {
					CCNode nodeA = ( CCNode ) bodyA.UserData;
					CCNode nodeB = ( CCNode ) bodyB.UserData;
					if ( nodeA.Tag == ( int ) TagType.TAG_PLAYER && nodeB.Tag == ( int ) TagType.TAG_OBJECT_ITEM ) {
						bodiesHitByFrog.Add( bodyB );
					} else if ( nodeA.Tag == ( int ) TagType.TAG_OBJECT_ITEM && nodeB.Tag == ( int ) TagType.TAG_PLAYER ) {
						bodiesHitByFrog.Add( bodyA );
					}
				}
			}

			foreach ( b2Body body in bodiesHitByFrog ) {
				if ( body.UserData != null ) {
					Item item = ( Item ) body.UserData;
					if ( item.Tag == ( int ) TagType.TAG_OBJECT_ITEM ) {
						item.Eaten();
					}
				}
            }
		}

		/// <summary>
		/// Works on contacts that have ended. A frog–ground separation calls the ground's
		/// HitGround, counts a jump once the layer has been touched, and makes the frog jump. A
		/// frog–pond separation calls HitPond and makes the frog swim, and the scan continues.
		/// </summary>
		public void TickGroundCollision() {

			foreach ( Contact contact in _contactListener._endContacts ) {
				b2Body bodyA = contact.FixtureA.Body;
				b2Body bodyB = contact.FixtureB.Body;

				if ( bodyA.UserData != null && bodyB.UserData != null ) {
					CCNode nodeA = ( CCNode ) bodyA.UserData;
					CCNode nodeB = ( CCNode ) bodyB.UserData;
					if ( ( nodeA.Tag == ( int ) TagType.TAG_PLAYER && nodeB.Tag == ( int ) TagType.TAG_OBJECT_GROUND ) ||
						 ( nodeA.Tag == ( int ) TagType.TAG_OBJECT_GROUND && nodeB.Tag == ( int ) TagType.TAG_PLAYER ) ) {
						// Whichever node carries the ground tag is the one cast to SolidGround.
						if ( nodeB.Tag == ( int ) TagType.TAG_OBJECT_GROUND ) {
							( ( SolidGround ) nodeB ).HitGround();
						} else {
							( ( SolidGround ) nodeA ).HitGround();
						}

						if ( _frogLayer.HasLayerBeenTouched ) {
							SceneManager.Current.GetScore().GetAchievementState().IncrementNumberOfJumps();
						}
						_frogLayer.Frog.Jump();
						// Returning at the first frog–ground end contact limits the frog to one
						// jump per tick and skips the remaining entries.
						return;
					} else if ( ( nodeA.Tag == ( int ) TagType.TAG_PLAYER && nodeB.Tag == ( int ) TagType.TAG_OBJECT_POND ) ||
								( nodeA.Tag == ( int ) TagType.TAG_OBJECT_POND && nodeB.Tag == ( int ) TagType.TAG_PLAYER ) ) {
						if ( nodeB.Tag == ( int ) TagType.TAG_OBJECT_POND ) {
							( ( Pond ) nodeB ).HitPond();
						} else {
							( ( Pond ) nodeA ).HitPond();
						}
						_frogLayer.Frog.Swim();
					}
				}
			}
		}

		public HudLayer GetHudLayer() {
			return _hudLayer;
		}

		public void ShowGameOverLayer() {
			if ( !IsMenuScreenActive() ) {
				_gameOverLayer = new MenuGameOverLayer();
				AddChild( _gameOverLayer );
			}
		}

		public void ShowGameFinishedLayer() {
			if ( !IsMenuScreenActive() ) {
				_gameFinishedLayer = new MenuGameFinishedLayer();
				AddChild( _gameFinishedLayer );
			}
		}

        public void ShowEndOfFreeVersion()
        {
            if (!IsMenuScreenActive()) {
                _endOfFreeVersionLayer = new MenuEndOfFreeVersionLayer();
				AddChild(_endOfFreeVersionLayer);
            }
        }


		public void ShowPauseLayer() {
			if ( !IsMenuScreenActive() ) {
				_pauseLayer = new MenuPauseLayer();
				AddChild( _pauseLayer );
			}
		}

        public bool IsMenuScreenActive() {
			// Only HidePauseLayer clears a field, so after a game over, finished or
			// end-of-free-version layer appears, no other overlay can be shown in this scene.
			return _gameOverLayer != null || _gameFinishedLayer != null || _endOfFreeVersionLayer != null || _pauseLayer != null;
		}




		/// <summary>
		/// Clearing the field after removal lets IsMenuScreenActive report false again, so another
		/// overlay or a new pause layer can be shown.
		/// </summary>
		public void HidePauseLayer() {
			RemoveChild( _pauseLayer );
			_pauseLayer = null;
		}
	}
}
