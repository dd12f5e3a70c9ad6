/*
 * Items the frog can eat are placed in the level as sleeping static Box2D sensor circles, shown
 * only near the player, and faded out once eaten. The constructor sets position and references,
 * and a subclass must assign Sprite before calling InitItem, because the body radius is read from
 * the sprite. Tick copies the body position into CurrentPosition, toggles visibility and wakes the
 * body in range. After Eaten it runs a timed fade and then removes the node. Eaten chooses between
 * normal, bonus and balloon-bounce rewards using the per-group counters kept on the parent
 * ItemsLayer.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Layers.Game;
using Obnelio.ToadsWorld.Objects.Frog;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Item : CCNode
    {
        public const int ITEM_TAG = 2;

        /// <summary>
        /// Set once by CheckIfMissed, so the super-flow reset happens at most once per item.
        /// </summary>
        private bool _itemMissed;
        /// <summary>
        /// Once true, Tick stops skipping the fade branch and counts down to RemoveItem.
        /// </summary>
        protected bool _eaten;

        protected b2Vec2 CurrentPosition;

        public int? GroupId { get; set; }
        public CCSprite Sprite { get; set; }
        public CCSprite ScoreBonusSprite { get; set; }
        public World World { get; set; }
        public Frog.Frog Frog { get; set; }
        public b2Body Body { get; set; }
        public float TotalFadeOutTime { get; set; }
        public float CurrentFadeOutTime { get; set; }
        /// <summary>
        /// Half the visible window in Box2D units, since the design width is divided by PTM_RATIO.
        /// </summary>
        public float WinSizeWidth { get; set; }

        public Item(CCPoint position, string filename, World world, Frog.Frog frog)
        {
            Tag = ITEM_TAG;
            Position = position;
            // Stays hidden until the first Tick finds it within WinSizeWidth of the player.
            Visible = false;
            World = world;
            Frog = frog;

            var winSize = (CCSize)SceneManager.Current.GameView.DesignResolution;
            WinSizeWidth = winSize.Width / World.PTM_RATIO;
        }

        public virtual void InitItem()
        {
            var b2World = World.b2World();

            var bodyDef = new b2BodyDef { type = b2BodyType.b2_staticBody };
            bodyDef.position.Set(Position.X / World.PTM_RATIO, Position.Y / World.PTM_RATIO);
            bodyDef.userData = this;
            bodyDef.fixedRotation = true;

            // The radius is a quarter of the sprite width in world units: a 64 px sprite with a
            // PTM_RATIO of 32 gives 0.5.
            var dynamicCircle = new b2CircleShape { Radius = Sprite.ContentSize.Width / World.PTM_RATIO / 4 };

            var fixtureDef = new b2FixtureDef
            {
                shape = dynamicCircle,
                density = 0.1f,
                friction = 1.0f,
                restitution = 0.9f,
                isSensor = true
            };

            Body = b2World.CreateBody(bodyDef);
            Body.CreateFixture(fixtureDef);
            // Starts asleep; Tick wakes it the first time it comes into view and never puts it
            // back to sleep.
            Body.SetAwake(false);

            _eaten = false;
            TotalFadeOutTime = 0.5f;
            CurrentFadeOutTime = 0;

            InitScoreSpriteSheet();
        }

        public void InitScoreSpriteSheet()
        {
            ScoreBonusSprite = new CCSprite("sprite_text_message_bonus.png");
            ScoreBonusSprite.Visible = false;
            AddChild(ScoreBonusSprite);
        }

        public virtual void Tick(float dt)
        {
            CurrentPosition = Body.Position;
            var playerPositionX = World.GetPlayerBodyPositionX();
            // Visible only when strictly within WinSizeWidth on either side of the player,
            // measured on x alone.
            var canBeSeen = CurrentPosition.x < playerPositionX + WinSizeWidth && CurrentPosition.x > playerPositionX -  WinSizeWidth;
            Visible = canBeSeen;
            if (canBeSeen && !Body.IsAwake())
            {
                Body.SetAwake(canBeSeen);
            }

            if (!_eaten) return;

            var isScoreBonusSpriteVisible = ScoreBonusSprite.Visible;
            // Fade time advances by dt each tick, and the removal check runs before either effect.
            CurrentFadeOutTime += dt;
            if (CurrentFadeOutTime >= TotalFadeOutTime)
            {
                RemoveItem();
                return;
            }

            if (isScoreBonusSpriteVisible)
            {
                ScoreBonusSpriteScaleEffect(dt);
            }
            else
            {
                SpriteScaleEffect(dt);
            }
        }

        public virtual void SpriteScaleEffect(float dt)
        {
            // ScaleX shrinks from 1 to 0 while ScaleY grows: at a fade time of 0.25 of 0.5, ScaleX
            // is 0.5 and ScaleY is 1.75.
            Sprite.ScaleX = (TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime;
            Sprite.ScaleY = 1 + (3 * CurrentFadeOutTime);

            // Together with the dt added in Tick, the sprite fade advances 4·dt per tick, so it
            // ends after about 0.125 s instead of 0.5 s.
            CurrentFadeOutTime += (3 * dt);
        }

        public void ScoreBonusSpriteScaleEffect(float dt)
        {
            ScoreBonusSprite.Scale = 1 + (3 * CurrentFadeOutTime);

            // Opacity falls linearly with the remaining fade: at 0.25 of 0.5 it is 127.
            ScoreBonusSprite.Opacity = (byte)(((TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime) * 255);
        }

        public virtual void Eaten()
        {
            Frog.Eat();
            
            // With the body destroyed, the item can produce no further contacts.
            World.b2World().DestroyBody(Body);
            _eaten = true;
            ScoreBonusSprite.Position = Sprite.Position;

            // The direct cast requires the item to be a child of an ItemsLayer.
            var itemsLayer = (ItemsLayer)Parent;

            if (GroupId.HasValue)
            {
                var numberPerGroup = itemsLayer.ItemGroups[GroupId.Value];
                // While the group counter is above zero, each eaten item decrements it and scores
                // normally. Once it is zero, it is not decremented again, so every further item
                // eaten in that group takes the bonus path.
                if (numberPerGroup > 0)
                {
                    numberPerGroup--;
                    itemsLayer.ItemGroups[GroupId.Value] = numberPerGroup;
                    IncreaseScoreAndEnergyNormal();
                }
                else
                {
                    // Making the bonus sprite visible switches Tick to ScoreBonusSpriteScaleEffect
                    // for the full 0.5 s fade.
                    Sprite.Visible = false;
                    ScoreBonusSprite.Visible = true;
                    var lastBounce = SceneManager.Current.GetScore().GetAchievementState().lastBounce;
                    // A last bounce off a balloon earns the larger bounce bonus; solid ground and a
                    // pond do not.
                    if (lastBounce == Balloon.BALLOON_BOUNCE)
                    {
                        ScoreBonusSprite.Color = new CCColor3B(255, 227, 158);
                        IncreaseScoreAndEnergyBounceBonus();
                    }
                    else
                    {
                        IncreaseScoreAndEnergyBonus();
                    }
                }

            }
            else
            {
                IncreaseScoreAndEnergyNormal();
            }
        }

        /// <summary>
        /// Detaches the item with cleanup from its parent layer, which must be a CCLayer.
        /// </summary>
        public void RemoveItem()
        {
            ((CCLayer)Parent).RemoveChild(this, true);
        }

        public void CheckIfMissed()
        {
            if (!_eaten && !_itemMissed)
            {
                var playerPosition = World.GetPlayerBodyPositionX();
                var itemPosition = CurrentPosition.x;

                // Counts as missed once its x is more than one world unit behind the player.
                if (itemPosition < playerPosition - 1)
                {
                    _itemMissed = true;
                    SceneManager.Current.GetScore().GetAchievementState().ResetSuperFlowMode();
                }
            }
        }

        /// <summary>
        /// Normal 25 points, bonus 100 and bounce bonus 500, with energy rising 0.045, 0.06 and
        /// 0.1.
        /// </summary>
        public virtual void IncreaseScoreAndEnergyNormal()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food.wav", false);
            SceneManager.Current.GetScore().AddScore(25);
            SceneManager.Current.GetScore().AddEnergy(0.045f);
        }

        public virtual void IncreaseScoreAndEnergyBonus()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.06f);
        }

        public virtual void IncreaseScoreAndEnergyBounceBonus()
        {
            SceneManager.Current.GetScore().GetAchievementState().numberOfBalloonTricksTotal++;
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_super_bonus.wav", false);
            SceneManager.Current.GetScore().AddScore(500);
            SceneManager.Current.GetScore().AddEnergy(0.1f);
        }
    }
}
